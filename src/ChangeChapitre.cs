/*
 * Builds the chapter-select popup. Chapters 1 up to the current one each get a button; after a
 * confirmation it posts the chosen chapter to the server and reloads the Main scene. The remaining
 * chapters up to Config ChapitreMax appear greyed out and only show an alert. ChapitreTitre turns
 * a chapter number into its label, with chapter 1 as the tutorial and a season split for longer
 * stories.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class ChangeChapitre: MonoBehaviour
{
	private Vector2 scrollPosition;
	private HistoireGoogleFU goH;
	private int chapitre;
	public GameObject ChapitrePopup;

	public GameObject ConfirmTextPopup;

	public GameObject prefabChoixChapitreBtn;

	public string urlRebootChapter = "gateway.php?action=chapter_reboot";


    private i18n Translator;

    
    void Start() {
        Translator = i18n.GetInstance();
    }

    /// <summary>
    /// Sends the chapter number to urlRebootChapter. On success the Main scene is reloaded; on
    /// failure a connection-error alert is shown.
    /// </summary>
    void Teleport( int ch ) {
		GetWWWCrypt GWWWC = GetWWWCrypt.GetInstance();
		SortedDictionary<string, string> SD = new SortedDictionary<string, string>();

		SD.Add("chapitre", ch.ToString());

		GWWWC.POST(urlRebootChapter, SD, delegate (SortedDictionary<string, string> SD2)
		{
			Application.LoadLevel("Main");
		}
		, delegate ()
		{
			Alert.GetInstance().Display(delegate () { }, i18n.GetInstance().getTranslation("ERROR_CONNEXION_SERVER"));
		});
	}

	IEnumerator _Teleport( int ch ) {
		
		yield break;
	}

	public void Close()
	{
		ChapitrePopup.GetComponent<TweenUIPosition>().PlayReverse();
		EventSystem.current.SetSelectedGameObject(ChapitrePopup.transform.parent.Find("MenuBtn").gameObject);
	}

	IEnumerator DisplayAds()
	{
		yield return new WaitForSeconds(0.5f);
		AdsManager.GetInstance().showInterstitial();
	}


	public void Open()
	{
		EventSystem.current.SetSelectedGameObject(ChapitrePopup.transform.Find("CloseBtn").gameObject);
		BackButton.GetInstance().Register(Close);

		GameObject go;
		GameObject ScrollView_VLG = ChapitrePopup.transform.Find("ScrollView/VLG").gameObject;


		// The current chapter is read from the HistoireGoogleFU component on this same GameObject.
		goH = gameObject.GetComponent<HistoireGoogleFU>();
		chapitre = goH.chapitre;


		// Old buttons are first gathered into a list and then destroyed.
		List<GameObject> children = new List<GameObject>();
		foreach (Transform child in ScrollView_VLG.transform) children.Add(child.gameObject);
		children.ForEach(child => Destroy(child));

		// The array is indexed from 1 to match chapter numbers, so index 0 stays empty.
		GameObject[] arrGameObjects = new GameObject[chapitre+1];
		for ( int i = 1; i <= chapitre; i++) {
			go = Instantiate(prefabChoixChapitreBtn);
			go.GetComponentInChildren<Text>().text = ChapitreTitre(i);
			go.GetComponent<ChangeChapitreBtn>().chapter = i;
			go.GetComponent<ChangeChapitreBtn>().callback = DisplayConfirm;
			go.transform.parent = ScrollView_VLG.transform;
			go.transform.localScale = Vector3.one;
			arrGameObjects[i] = go;
		}
		Navigation Nav;
		// Up and down move two buttons back or forward, and the first two buttons go up to the
		// close button. For example, with chapitre = 5, button 3 goes up to 1 and down to 5.
		for (int i = 1; i <= chapitre; i++) {
			Nav = arrGameObjects[i].GetComponent<Button>().navigation;
			if( i <= 2 ){
				Nav.selectOnUp = ChapitrePopup.transform.Find("CloseBtn").gameObject.GetComponent<Button>();
			}
			else{
				Nav.selectOnUp = arrGameObjects[i-2].GetComponent<Button>();
			}
			if( i <= chapitre -2 ){
				Nav.selectOnDown = arrGameObjects[i+2].GetComponent<Button>();
			}
			if( i > 1 ){
				Nav.selectOnLeft = arrGameObjects[i-1].GetComponent<Button>();
			}
			if( i < chapitre ){
				Nav.selectOnRight = arrGameObjects[i+1].GetComponent<Button>();
			}
			arrGameObjects[i].GetComponent<Button>().navigation = Nav;
			ColorBlock colors = arrGameObjects[i].GetComponent<Button>().colors;
			colors.highlightedColor = Config.GetInstance().HighlightedButtonColor;
			arrGameObjects[i].GetComponent<Button>().colors = colors;
		}
		Nav = ChapitrePopup.transform.Find("CloseBtn").gameObject.GetComponent<Button>().navigation;
		// This link assumes chapitre is at least 1, since arrGameObjects[1] is read.
		Nav.selectOnDown = arrGameObjects[1].GetComponent<Button>();
		ChapitrePopup.transform.Find("CloseBtn").gameObject.GetComponent<Button>().navigation = Nav;
		
		
		// Locked chapters get disabled-looking colors but no explicit navigation links.
		for ( int i = chapitre+1; i <= Config.GetInstance().ChapitreMax; i++) {
			go = Instantiate(prefabChoixChapitreBtn);
			go.GetComponentInChildren<Text>().text = ChapitreTitre(i);
			go.GetComponent<ChangeChapitreBtn>().chapter = i;
			go.GetComponent<ChangeChapitreBtn>().callback = AlertChapterNotAvailable;
			ColorBlock colors = go.GetComponent<Button>().colors;
			colors.normalColor = colors.disabledColor;
			colors.highlightedColor = colors.disabledColor;
			go.GetComponent<Button>().colors = colors;
			go.transform.parent = ScrollView_VLG.transform;
			go.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// The default season boundary is 12. With ChapitreMax at or below the boundary, i = 5 reads as
	/// chapter 4. Otherwise, i = 14 becomes season 2 with i = 3 and reads as chapter 2, or chapter
	/// 1 when the mysteryspell flag is set.
	/// </summary>
	public static string ChapitreTitre( int i ){
		
		if (i == 1)
        {
            return i18n.GetInstance().getTranslation("TUTORIAL");
        }
        else
        {

			int fall_blue_chapEnding = 12;
			// Two bundle identifiers move the season boundary to 26.
			if (Config.GetInstance().Bundle == "net.talritor.fallenroad" ||
			    Config.GetInstance().Bundle == "net.talritor.blueswan"){
				fall_blue_chapEnding = 26;
			}


            bool mysteryspell = Config.GetInstance().Bundle == "net.talritor.mysteryspell.drogo";

            if (Config.GetInstance().ChapitreMax <= fall_blue_chapEnding)
            {
                return i18n.GetInstance().getTranslation("CHAPITRE") + " " + (i - 1);
            }
            else
            {

                int season = 1;
                if (i > fall_blue_chapEnding)
                {
                    season = 2;
                    i = i - (fall_blue_chapEnding - 1);
                    if(mysteryspell)
                    {
                        i--;
                    }
                }
                return i18n.GetInstance().getTranslation("SAISON") + " " + season + "\n" + i18n.GetInstance().getTranslation("CHAPITRE") + " " + (i - 1);
            }

		
		}


	}

	private void DisplayConfirm( int i)
	{
		ConfirmTextPopup.GetComponent<Confirm>().Display(() => CallbackConfirm(i), Translator.getTranslation("CHAPITRE_CHANGER"));
	}

	/// <summary>
	/// Close runs right after the request is sent, without waiting for the server reply.
	/// </summary>
	private void CallbackConfirm( int i )
	{
		Teleport( i );
		Close();
	}
	/// <summary>
	/// The chapter number is ignored; every locked chapter shows the same ordering message.
	/// </summary>
	private void AlertChapterNotAvailable( int i ){
		Alert.GetInstance().Display(delegate ()
		{
		}
		, i18n.GetInstance().getTranslation("CHAPITRE_ORDRE"));
	}
}
