/*
 * Offers a rating popup after enough play: FixedUpdate counts time only outside chapter 1 and the
 * first four scenes of chapter 2, and once playTimer is reached it opens the popup if energy
 * remains, then does not try again that session. Either answer stores the current bundle version
 * under the rater key, which blocks the prompt until the version changes; a first session, where
 * the key did not exist yet, never prompts.
 */
using UnityEngine;

public class Rater : MonoBehaviour
{
	// Afficher une popup avec la proposition de noter le jeu
	// Si pas accepté : on ferme la popup

	float playSinceBeginning = 0;
	public float playTimer = 120; // On demande de noter après 2 minutes de jeu.

	public GameObject RaterPopup;

	public string RaterUrlApple = "itms-apps://itunes.apple.com/app/id";
	public string RaterUrlAndroid = "fourni par l'api";
	public string RaterUrlAmazon = "fourni par l'api";

	i18n Translator;

	bool alreadyRate = false;
	bool alreadyDisplay = false;

	string lastRate;
	// Use this for initialization
	void Start(){
		Translator = i18n.GetInstance ();
		lastRate = PlayerPrefs.GetString ("rater", "-1");
		// Writing 0 means the next launch no longer reads -1, while lastRate keeps -1 for this
		// whole session.
		if (lastRate == "-1")
			PlayerPrefs.SetString("rater", "0");
	}
	
	void FixedUpdate(){
		if (lastRate == "-1") {
			return;
		}

		if (HistoireGoogleFU.GetInstance () == null
			|| HistoireGoogleFU.GetInstance ().chapitre == 1
			|| (HistoireGoogleFU.GetInstance ().scene <= 4 && HistoireGoogleFU.GetInstance ().chapitre == 2)){
			return;
		}

		if (Config.GetInstance ().Bundle == "net.isitlove.blueswan") {
			return;
		}
	

		if (string.Compare (lastRate, CurrentBundleVersion.version) != 0) { // stop si il a déjà sélectionné
			if(!alreadyRate && !alreadyDisplay){
				playSinceBeginning += Time.deltaTime;
				if(playSinceBeginning >= playTimer){
					// alreadyDisplay is set even when no energy remains, so a session with zero
					// energy at that moment never prompts.
					if(Energie.GetInstance().sumEnergieRestante > 0){
						Open ();
					}
					alreadyDisplay = true;
				}
			}
		}
	}
	
	void Open() {
		RaterPopup.GetComponent<TweenUIPosition>().PlayForward();

		BackButton.GetInstance ().Register (Close);
	}
	
	public void Close() {
		RaterPopup.GetComponent<TweenUIPosition>().PlayReverse();

		BackButton.GetInstance ().Unregister (Close);
	}
	
	public void OpenRater() {
		Close();
		
		PlayerPrefs.SetString ("rater", CurrentBundleVersion.version);


		FBCaller.GetInstance ().TrackRated (5);

		Prime31.EtceteraAndroid.openReviewPageInPlayStore (Amazon.isItAmazon ());

	}
	
	public void OpenMailer() {
		Close();

		FBCaller.GetInstance ().TrackRated (3);

		PlayerPrefs.SetString ("rater", CurrentBundleVersion.version);

		// EscapeURL turns spaces into +, which a mailto link does not read as a space, so each +
		// is replaced with %20.
		Application.OpenURL("mailto:" + Config.GetInstance().raterEmail + "?" + 
		                    "subject=" + WWW.EscapeURL(Translator.getTranslation("MON_AVIS_SUR_LE_JEU")).Replace("+","%20") + "&" +
		                    "body=" + WWW.EscapeURL(Translator.getTranslation("JE_PENSE_MOINS_DE_5_ETOILES")).Replace("+","%20") + "&");
	}
}
