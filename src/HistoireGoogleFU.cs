/*
 * Drives an interactive story one screen at a time. A server reply gives the player's position
 * (chapter, scene, phrase and a second phrase) and the JSON rows for that screen; these are loaded
 * into an HistoireDB, then the code builds background, character and foreground layers, sound and
 * the dialogue UI for the current row. Update reveals the text like a typewriter and runs choice
 * timers and cutscene countdowns with tap prompts. Once the text is complete, a tap or a timer
 * calls next, which spends energy through the Energie script; a granted reply reloads position and
 * rows from that reply and stores the screen just left in previousEcran, so Calques can keep
 * layers and sounds that did not change. Awake must run before Start, and the first
 * LoadAndPlayScreen call comes one second after Start.
 */
using UnityEngine;
using System.Globalization;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine.UI;
using UnityEngine.EventSystems;

using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;

/// <summary>
/// Scene-level controller; Awake puts the running instance in a static field so other scripts reach
/// it through GetInstance.
/// </summary>
public class HistoireGoogleFU : MonoBehaviour
{
    /// <summary>
    /// Used in the analytics progress string and in the influence pref keys
    /// "influence_&lt;histoire&gt;_chapitre_&lt;n&gt;".
    /// </summary>
    public string histoire = "Otome-histoire1";
    public string histoireFallback = "Otome-histoire1";

	public HistoireDB H;
	/// <summary>
	/// Position taken from every server reply. Rows are looked up as
	/// "PHRASE_&lt;chapitre&gt;_&lt;scene&gt;_&lt;phrase&gt;", and on a choice screen phrase2 names
	/// the row of the second branch.
	/// </summary>
	[HideInInspector] public int chapitre = 1,
	                             scene = 1,
	                             phrase = 1,
	                             phrase2 = 1;
	/// <summary>
	/// The row shown now, with tokens already replaced. Calques compares it with previousEcran, the
	/// row of the screen just left, to decide which layers to rebuild.
	/// </summary>
	[HideInInspector] public HistoireDBRow ecran;
	[HideInInspector] public HistoireDBRow previousEcran;
    /// <summary>
    /// One of "choix", "cutscene", "input", "viral", "time" or "dialogue". It is set in
    /// CallbackLoadAndPlayScreen and selects the branch taken in DisplayInterfaceGUI.
    /// </summary>
    [HideInInspector] public string ecranType = "dialogue";

    public GameObject MainCamera;

	/// <summary>
	/// Relative gateway path handed to GetWWWCrypt.POST together with the language.
	/// </summary>
	public string urlGetProgressAndInfo = "gateway.php?action=histoire_progress";
	
	public GameObject Backgrounds,
	                  Foregrounds,
	                  Characters;
	
	/// <summary>
	/// The BGn_tmp objects exist only during a blur swap, where a second copy of the same
	/// background fades in over BGn. The next Calques call destroys them first.
	/// </summary>
	private GameObject BG1,
	                   BG2,
	                   BG3,
	                   BG4,
	                   BG1_tmp,
	                   BG2_tmp,
	                   BG3_tmp,
	                   BG4_tmp,
	                   FG1,
	                   FG2,
	                   FG3,
	                   FG4,
	                   CH1,
	                   CH2,
	                   CH3,
	                   CH4,
					   CUTSCENE_HAUT,
	                   CUTSCENE_BAS;
	
	/// <summary>
	/// Set when a layer started a blur swap on the previous screen. The next Calques call then
	/// rebuilds that layer and clears the fade left on the old row.
	/// </summary>
	private bool BG1Transition = false;
	private bool BG2Transition = false;
	private bool BG3Transition = false;
	private bool BG4Transition = false;
	
	public GameObject GOSound1;
	public GameObject GOSound1b;
	public GameObject GOSound2;
	public GameObject GOSound3;
	public GameObject GOSound4;
	
	/// <summary>
	/// Name last started on each sound channel, compared with the new row so that a track only
	/// restarts when its name changes.
	/// </summary>
	private string Sound1,
	               Sound2,
	               Sound3,
	               Sound4;
	
	/// <summary>
	/// Alternates channel 1 between GOSound1 and GOSound1b, so a new track starts on one source
	/// while the other is stopped.
	/// </summary>
	private bool Sound1b;
	
	/// <summary>
	/// Set by nextCallback when the next marker is "-2". On the following load, the chapter popup
	/// is shown in place of the usual phrase-1 fade.
	/// </summary>
	public bool MustDisplayNewChapter;	
	/// <summary>
	/// At 20 characters per second, a 50-character line is fully shown after 2.5 s.
	/// </summary>
	public float tw_charsPerSecond = 20f;
	private string textOnScreen = "";
	
	private UnityEngine.UI.Text PnjTexteText;

    private int influenceServer;
	
	/// <summary>
	/// Seconds since the screen loaded; it drives the typewriter. Setting it to 1000000 forces the
	/// full text on the next frame.
	/// </summary>
	private float effect_timeElapsed = 0;
	/// <summary>
	/// Set once the full text is on screen. Only then does a tap on the text advance the story.
	/// </summary>
	public bool tw_finish;
    /// <summary>
    /// Choice-timer state: bTimer_choix starts the count, bTimer_ecran_rouge marks the red warning
    /// as shown, and bTimer_choix_done stops the timeout from firing twice.
    /// </summary>
    public bool bTimer_choix = false;
    public bool bTimer_choix_done = false;
    public bool bTimer_ecran_rouge = false;
    private float timer_choix;
	
	/// <summary>
	/// Token values keyed by name without the "$"; ReplaceTokensInString substitutes
	/// "$&lt;key&gt;".
	/// </summary>
	private Dictionary<string, string> hashTokens;
	
	/// <summary>
	/// Created in Start. GainImage sets hashImagesGains[name] = 1 whenever a row grants an image.
	/// </summary>
	[HideInInspector] public Dictionary<string, int> hashImagesGains;
	[HideInInspector] public Dictionary<string, string> hashImagesGainsCondition;
	[HideInInspector] public Dictionary<string, string> hashImagesGainsConditionDesc;
	[HideInInspector] public List<string> arrImagesGains;
    public GameObject GainImagePopup;
	
	public GameObject InterfaceGUI;
    private GameObject PnjChoixGO,
		               PnjTexteGO,
					   PnjInputGO,
					   PnjViralGO,
					   PnjTimeGO;
		
	public GameObject PopupSecretGO;
	public GameObject PopupLongueGO;
	public GameObject PopupLongueConfirmGO;
	public GameObject PopupNewChapitre;
	public GameObject BtnPopupLongStoryGO;

    private UnityEngine.UI.Text PnjNameUILabel,
			                    PnjTexteChoix1UILabel,
			                    PnjTexteChoix2UILabel,
			                    PnjTexteUILabel,
								PnjViralUILabel,
								PnjTimeUILabel;
	
	public string urlUnlockImage = "gateway.php?action=imagegain_unlock";
	public string urlGetUnlockedImage = "gateway.php?action=imagegain_get";
	public Energie EnergieScript;
	
	public GameObject AlertTextPopup;
	
	/// <summary>
	/// Handed to ObscuredPrefs.SetNewCryptoKey in Awake.
	/// </summary>
	public string cryptokey = "CRYPTO_KEY_PLACEHOLDER";
	
	/// <summary>
	/// Used by "time" screens. With 20 hours, a first visit stores the last server time plus 72000
	/// seconds, and the objective becomes the current TimeConsumingNbFilleul plus
	/// TimeConsumingNbFilleulStep.
	/// </summary>
	[HideInInspector]public int TimeConsumingNbFilleulObjective;
	[HideInInspector]public int TimeConsumingTimeStamp;
	public int TimeConsumingNbFilleulStep = 5;
	public int TimeConsumingTimeInHours = 20;
	// the pref holding the end of the wall shown now, so that it is set once
	public string TimeConsumingKey { get { return "timeconsuming-" + chapitre + "_" + scene + "_" + phrase; } }
    public int TimeConsumingNbFilleul = 0;

	private static HistoireGoogleFU Instance;


	/// <summary>
	/// Runs before any Start, so the singleton, the loaded pref keys and the anti-cheat key are
	/// ready before tokens are read from prefs.
	/// </summary>
	private void Awake() {
		Instance = this;

        MyPlayerPrefs.LoadKeys();

        ObscuredPrefs.SetNewCryptoKey(cryptokey);	// AntiCheat
    }
	
	public static HistoireGoogleFU GetInstance() {
		return Instance;
	}
	
	/// <summary>
	/// The GUI references and dictionaries must exist before LoadTokens fills hashTokens and before
	/// the first screen is drawn one second later.
	/// </summary>
	private void Start() {
		GetReferenceGUI();
		
		hashTokens = new Dictionary<string, string>();
		hashImagesGains = new Dictionary<string, int>();
		hashImagesGainsCondition = new Dictionary<string, string>();
		hashImagesGainsConditionDesc = new Dictionary<string, string>();
		arrImagesGains = new List<string>();
		H = new HistoireDB();
	    LoadTokens();
		StartCoroutine(WaitAndLoadNextScreen(1f));
	}
	
	/// <summary>
	/// The very first screen of a session fades out right away. Clearing this flag stops
	/// CallbackLoadAndPlayScreen from running a second phrase-1 fade on that same screen.
	/// </summary>
	private bool firstPhraseSession = true;
	
	IEnumerator WaitAndLoadNextScreen(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		LoadAndPlayScreen();
	}
		
	/// <summary>
	/// Fetches the current position and rows without spending energy. The reply must contain
	/// chapitre, scene, phrase, phrase2, influence and info, or int.Parse or the indexer throws. On
	/// failure the alert returns the player to the "Main" scene.
	/// </summary>
	public void LoadAndPlayScreen() {
		GetWWWCrypt getWWWCrypt = GetWWWCrypt.GetInstance () ;
		SortedDictionary<string,string> SD = new SortedDictionary<string,string>();
        SD.Add("langue", i18n.GetInstance().GetLangue());

		getWWWCrypt.POST (urlGetProgressAndInfo, SD, (SortedDictionary<string,string> SD2) => {
			chapitre = int.Parse(SD2["chapitre"]);
			scene = int.Parse(SD2["scene"]);
			phrase = int.Parse(SD2["phrase"]);
			phrase2 = int.Parse(SD2["phrase2"]);
            influenceServer = int.Parse(SD2["influence"]);

            // The JSON objects are wrapped as one array. An info object plus an alternative object
            // gives {"HistoireDB":[<info>,<alternative>]}, with secret appended last when present.
            string jsonBuilder = "{\"HistoireDB\":[";
            jsonBuilder += SD2["info"];
			bool hasChoix = false;
			// An "alternative" key in the reply is the only thing that marks a choice screen.
			if(SD2.ContainsKey("alternative")) {
				hasChoix = true;
                jsonBuilder += ",";
                jsonBuilder += SD2["alternative"];
			}
			if(SD2.ContainsKey("secret")) {
                jsonBuilder += ",";
                jsonBuilder += SD2["secret"];
			}
            jsonBuilder += "]}";
			CallbackLoadAndPlayScreen(hasChoix, jsonBuilder);
			
		}, () => {
			Alert.GetInstance().Display(() => {
				Application.LoadLevelAsync("Main");
			}, i18n.GetInstance().getTranslation("ERROR_CONNEXION_SERVER"));
		});	
	}

	/// <summary>
	/// The order matters: the rows are loaded, the screen type is chosen, the row is fetched and
	/// token-replaced, and per-screen timers are reset before Calques, because DisplayInterfaceGUI
	/// reads ecranType and the fresh row.
	/// </summary>
	private void CallbackLoadAndPlayScreen(bool choix, string str) {
		H.LoadJSON(str);

		bool noFade = false;
		if(firstPhraseSession) {
			firstPhraseSession = false;
			noFade = true;
			StartCoroutine(FadeOut.GetInstance().Display());
		}
			
		if(choix) {
			ecranType = "choix";
		}
		else {
			ecranType = EcranType(chapitre, scene, phrase);
		}
		// For example, chapitre 2, scene 3, phrase 1 looks up "PHRASE_2_3_1".
		ecran = H.GetRow("PHRASE_" + chapitre + "_" + scene + "_" + phrase);
		ecran = ReplaceTokens(ecran);
		
		// These resets restart the typewriter from zero and clear any timer bar, red overlay or
		// heartbeat sound left by the previous screen.
		effect_timeElapsed = 0;
		tw_finish = false;
        bTimer_choix = false;
        bTimer_choix_done = false;
        bTimer_ecran_rouge = false;
        Config.GetInstance().timerRedScreen.GetComponent<TweenUIRedAlpha>().pingPong = false;
        Config.GetInstance().timerBar.SetActive(false);
        Config.GetInstance().timerRedScreen.SetActive(false);
        SoundManager.StopSound(GameObject.Find("Sounds/Sound_ui"));
        timer_choix = 0;
		
		Calques(ecran);
		
		// The first phrase of a scene fades in, unless the session's first fade already ran or the
		// chapter popup takes its place.
		if(phrase == 1 && !noFade && !MustDisplayNewChapter) {
			StartCoroutine(FadeOut.GetInstance().Display());
		}
		
		if(MustDisplayNewChapter) {
			DisplayNewChapitre();	
		}
	}

	/// <summary>
	/// Blocks double taps while a request or fade is pending. Every early return in next resets it,
	/// and so does nextCallback.
	/// </summary>
	public bool nextInProgress = false;
	/// <summary>
	/// Checks end markers on the current row first. A _NEXT of "-5" always ends the story so far,
	/// and "-2" ends it once the chapter has reached ChapitreMax. Connection and version checks
	/// follow; only then does Energie.Decrease make the request, and its reply goes to
	/// nextCallback.
	/// </summary>
	void next(HistoireDBRow e) {
		if(nextInProgress) return;
		nextInProgress = true;		
		
		if(ecran == null) {
			return;
		}
		
		if(ecran._NEXT == "-5") {
			Alert.GetInstance().Display(() => {
			}, i18n.GetInstance().getTranslation("FIN_ACTUELLE_HISTOIRE"));
			nextInProgress = false;
			return;
		}
		
		if(ecran._NEXT == "-2" && chapitre >= Config.GetInstance().ChapitreMax) {
			Alert.GetInstance().Display(() => {
			}, i18n.GetInstance().getTranslation("FIN_ACTUELLE_HISTOIRE"));
			nextInProgress = false;
			return;				
		}

		if(!Config.GetInstance().Connected) {
			Alert.GetInstance().Display(delegate() {
			}, i18n.GetInstance().getTranslation("CONNEXION_EN_COURS"));
			nextInProgress = false;
			return;
		}
		
		if(!Config.GetInstance().Connected) {
			Alert.GetInstance().Display(delegate() {
			}, i18n.GetInstance().getTranslation("CONNEXION_EN_COURS"));
			nextInProgress = false;
			return;
		}
		
		if(!Config.GetInstance().VersionOK) {
			Confirm.GetInstance().Display(() => {
				Application.OpenURL(Config.GetInstance().versionDLUrl);
			}, i18n.GetInstance().getTranslation("VERSION_OUT_OF_DATE"));
			nextInProgress = false;
			return;
		}

        MyGameAnalytics.GetInstance().LogScreen("Story");

		EnergieScript.Decrease(delegate (SortedDictionary<string,string> SD2) {
            inCutScene = false; // a cutscene is over once its next screen is granted, so it is asked once
            StartCoroutine(nextCallback(SD2));
		});
	}

    private bool tw_off = false;
	/// <summary>
	/// A reply with "ok" = "0" refuses the step and only unlocks input. Otherwise running tweens
	/// stop, analytics are sent, and the fades for "-2" (new chapter, in and out over 2 s) or "-1"
	/// (fade in over 2 s) finish before the new screen loads.
	/// </summary>
	IEnumerator nextCallback(SortedDictionary<string, string> SD2) {
		// On regarde si le service web est d'accord pour incrementer la phrase

		if(SD2.ContainsKey("ok") && SD2["ok"] == "0") {
			nextInProgress = false;
			yield break;
		}
		
		// On peut continuer
		tw_off = false;
        
        EndEffectNOW();

		FBCaller.GetInstance().TrackLevel(chapitre);
        MyGameAnalytics.GetInstance().TrackProgress("Progress:" + histoire + ":" + chapitre.ToString("00") + ":" + scene.ToString("00") + ":" + phrase.ToString("00"));
		
		// The position fields still hold the screen being left here, so this tutorial event fires
		// when leaving chapter 2, phrase 1.
		if(chapitre == 2 && phrase == 1) {
			FBCaller.GetInstance().TrackTutorial();
		}
		
		if(ecran._NEXT == "-2") {
			FadeOut.GetInstance().RestoreFader();
			MustDisplayNewChapter = true;
			Fader.Instance.FadeIn(2).FadeOut(2);
			yield return new WaitForSeconds(2);
		} else if(ecran._NEXT == "-1") {
			FadeOut.GetInstance().RestoreFader();		
			Fader.Instance.FadeIn(2);
			yield return new WaitForSeconds(2);
		}			
		
		// Suite du chargement
		nextInProgress = false;
		// Must be set before CallbackLoadAndPlayScreen, so that Calques compares the new row with
		// the one just left.
		previousEcran = ecran;
		chapitre = int.Parse(SD2["chapitre"]);
		scene = int.Parse(SD2["scene"]);
		phrase = int.Parse(SD2["phrase"]);
		phrase2 = int.Parse(SD2["phrase2"]);
        influenceServer = int.Parse(SD2["influence"]);

        string jsonBuilder = "{\"HistoireDB\":[";
        jsonBuilder += SD2["info"];
        bool hasChoix = false;
        if (SD2.ContainsKey("alternative"))
        {
            hasChoix = true;
            jsonBuilder += ",";
            jsonBuilder += SD2["alternative"];
        }
        if (SD2.ContainsKey("secret"))
        {
            jsonBuilder += ",";
            jsonBuilder += SD2["secret"];
        }
        jsonBuilder += "]}";
        CallbackLoadAndPlayScreen(hasChoix, jsonBuilder);

        // Influence
        if (ecran._INFLUENCE != 0)
        {
            int influence = MyPlayerPrefs.GetInt("influence_" + histoire + "_chapitre_" + ecran._CHAPITRE, 0);
            influence += ecran._INFLUENCE;
            MyPlayerPrefs.SetInt("influence_" + histoire + "_chapitre_" + ecran._CHAPITRE, influence);
        }

        // Gains
        StartCoroutine(GainImage(ecran));
    }
	
	/// <summary>
	/// A first tap during the reveal jumps to the full text; a tap after it is complete advances
	/// the story.
	/// </summary>
	public void ClickOnPnjTexte() {
		if(tw_finish) {
			next(ecran);
			return;
		} else {
			effect_timeElapsed = 1000000;
		}
	}

    /// <summary>
    /// Overrides the current row's _NEXT with the chosen phrase id, so next and nextCallback act on
    /// that id.
    /// </summary>
    public void ClickOnLongStory(int phraseId)
    {
        ecran._NEXT = phraseId.ToString();
        next(ecran);
    }

    /// <summary>
    /// pid 1 picks the phrase2 row, the one labelled B; any other value picks the phrase row,
    /// labelled A. tw_off freezes Update's text writing while the request runs, and the chosen row
    /// becomes ecran, so it is checked in next and kept as previousEcran.
    /// </summary>
    public void ClickOnChoix(int pid)
    {
        tw_off = true;
        ecran = H.GetRow("PHRASE_" + chapitre + "_" + scene + "_" + (pid == 1 ? phrase2 : phrase));
        next(ecran);
    }

    /// <summary>
    /// Called when every prompt of a cutscene was tapped. The id is QTEPid, the last field of the
    /// row's QTE string.
    /// </summary>
    public void ClickOnQTE(int phraseId)
    {
        tw_off = true;
        ecran._NEXT = phraseId.ToString();
        next(ecran);
    }
    /// <summary>
    /// Called when a choice timer runs out, with the last comma field of the row's _TYPE.
    /// </summary>
    public void ClickTimer(int phraseId)
    {
        tw_off = true;
        ecran._NEXT = phraseId.ToString();
        next(ecran);
    }

    /// <summary>
    /// Saves the typed text under the row's _VAR name, then clears both the shown Text and the
    /// InputField value before advancing.
    /// </summary>
    public void SubmitInputPnjTexte() {
		UnityEngine.UI.Text input = InterfaceGUI.transform.Find("PnjInput/InputField/Text").GetComponent<UnityEngine.UI.Text>();
		
		SaveInput(ecran._VAR, input.text);
		InterfaceGUI.transform.Find("PnjInput/InputField/Text").GetComponent<UnityEngine.UI.Text>().text = "";
		InterfaceGUI.transform.Find("PnjInput/InputField").GetComponent<InputField>().text = "";
		
		next(ecran);
	}	
	
	
	/// <summary>
	/// The typewriter runs only while a row is loaded and tw_off is false. In a cutscene, the end
	/// of the countdown restores the hidden objects and forces the full text. ClickOnPnjTexte only
	/// advances once tw_finish is true, so the check repeats each frame until the energy callback
	/// clears inCutScene, and nextInProgress blocks repeated requests.
	/// </summary>
	void Update() {
		if(ecran != null && tw_off == false) {
            effect_timeElapsed += Time.deltaTime;
            if (bTimer_choix)
            {
                timer_choix += Time.deltaTime;
            }
            TypeWriterEffect();
			PnjTexteText.text = textOnScreen;
		}

        if (inCutScene)
        {
            CutSceneDuration -= Time.deltaTime;

            if (CutSceneDuration <= 0)
            {
                effect_timeElapsed = 1000000;
                for (int i = 0; i < cutSceneHideGO.Length; i++)
                {
                    cutSceneHideGO[i].SetActive(true);
                }

                // An empty prompt list counts as not done, so a cutscene without prompts always
                // takes the ClickOnPnjTexte path.
                bool isAllQTEDone = true;
                if (QTEList.Count <= 0)
                {
                    isAllQTEDone = false;
                }
                for (int i = 0; i < QTEList.Count; i++)
                {
                    if (!QTEList[i].tapped)
                    {
                        isAllQTEDone = false;
                        break;
                    }
                }
                if (isAllQTEDone)
                {
                    ClickOnQTE(QTEPid);
                } else
                {
                    ClickOnPnjTexte();
                }
            } else if (CutSceneDuration <= 2 && outCutscene == false)
            {
                outCutscene = true;
                LaunchEffects(CUTSCENE_HAUT, "out|4", "verticalout|8|9", 0, 11, false, "");
                LaunchEffects(CUTSCENE_BAS, "out|4", "verticalout|-8|9", 0, -11, false, "");
            }
            

            // QTE
            timeInScreen += Time.deltaTime;
            // Shows the first untapped prompt whose window [delay, delay + duration] contains the
            // time. With delay 3, duration 2 and time 3.4, the label reads Round(1.6) = "2".
            bool foundQTE = false;
            for (int i = 0; i < QTEList.Count; i++)
            {
                QTE qte = QTEList[i];
                if (!qte.tapped && qte._DELAY <= timeInScreen && qte._DELAY + qte._DURATION >= timeInScreen)
                {
                    foundQTE = true;
                    var newButton = Config.GetInstance().QTEBtn;
                    newButton.SetActive(true);
                    newButton.GetComponent<RectTransform>().localPosition = new Vector2(qte._X, qte._Y);
                    newButton.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = Mathf.Round(qte._DELAY + qte._DURATION - timeInScreen).ToString();
                    break;
                }
            }
            if (!foundQTE)
            {
                Config.GetInstance().QTEBtn.SetActive(false);
            }
        }
    }

    public bool inCutScene;
    private bool outCutscene = false;
    public GameObject[] cutSceneHideGO;

    /// <summary>
    /// Seconds accumulated while inCutScene; the prompt windows are measured against it.
    /// </summary>
    private float timeInScreen = 0.0f;
    private List<QTE> QTEList;
    private int QTEPid = 0;

    /// <summary>
    /// Marks the first prompt whose window is open, whether or not it was already tapped, and hides
    /// the button.
    /// </summary>
    public void TapOnQTE()
    {
        
        for (int i = 0; i < QTEList.Count; i++)
        {
            QTE qte = QTEList[i];
            if (qte._DELAY <= timeInScreen && qte._DELAY + qte._DURATION >= timeInScreen)
            {
                qte.tapped = true;
                Config.GetInstance().QTEBtn.SetActive(false);
                break;
            }
        }
    }
    
    /// <summary>
    /// Choice screens and rows without text finish at once. Otherwise the text finishes when
    /// elapsed time × rate exceeds its length: 0.5 s at 20 per second on 30 characters shows the
    /// first 10. Because bTimer_choix is only set after the text finishes, a choice timer counts
    /// from the moment the full text is shown.
    /// </summary>
    void TypeWriterEffect() {

        if (ecranType == "choix")
        {
            tw_finish = true;
        }
        
		if(ecran._TEXT == null) {
			tw_finish = true;
		} else if(effect_timeElapsed * tw_charsPerSecond > ecran._TEXT.Length) {
			tw_finish = true;
        }

		if(tw_finish) {
            string[] type = ecran._TYPE.Split(',');
            if (bTimer_choix)
            {
                // Timer
                if (!bTimer_ecran_rouge && timer_choix > float.Parse(type[1], CultureInfo.InvariantCulture) - 4)
                {
                    bTimer_ecran_rouge = true;
                    Config.GetInstance().timerRedScreen.SetActive(true);
                    SoundManager.PlaySound(GameObject.Find("Sounds/Sound_ui"), "coeur", 1);
                    Config.GetInstance().timerRedScreen.GetComponent<Image>().color = new Color(0.77f, 0.1f, 0.13f, 0.16f);
                    Config.GetInstance().timerRedScreen.GetComponent<TweenUIRedAlpha>().Destination = 0;
                    Config.GetInstance().timerRedScreen.GetComponent<TweenUIRedAlpha>().Origine = 0.16f;
                    Config.GetInstance().timerRedScreen.GetComponent<TweenUIRedAlpha>().Duration = 0.8f;
                    Config.GetInstance().timerRedScreen.GetComponent<TweenUIRedAlpha>().pingPong = true;
                    Config.GetInstance().timerRedScreen.GetComponent<TweenUIRedAlpha>().PlayForward();

                    Config.GetInstance().timerRedScreen.transform.Find("fill").gameObject.GetComponent<TweenUIScale>().PlayForward();

                }
                if (!bTimer_choix_done && timer_choix > float.Parse(type[1], CultureInfo.InvariantCulture))
                {
                    ClickTimer(int.Parse(type[type.Length - 1]));
                    bTimer_choix_done = true;
                }
            } else
            {
                // Au début

                if (type[0] == "timer")
                {
                    bTimer_choix = true;
                    Config.GetInstance().timerBar.SetActive(true);
                    Config.GetInstance().timerBar.transform.Find("fill").localScale = new Vector3(1, 1, 1);
                    Config.GetInstance().timerBar.transform.Find("fill").gameObject.GetComponent<TweenUIScale>().Duration = float.Parse(type[1], CultureInfo.InvariantCulture);
                    Config.GetInstance().timerBar.transform.Find("fill").gameObject.GetComponent<TweenUIScale>().PlayForward();
                }
            }

			textOnScreen = ecran._TEXT;
		} else {
			textOnScreen = ecran._TEXT.Substring(0, (int)(effect_timeElapsed * tw_charsPerSecond));
		}
	}
	
	/// <summary>
	/// Removing "$" keeps a typed value from containing a token marker that ReplaceTokensInString
	/// would expand later. The name loses its "$" because hashTokens keys are stored without it.
	/// </summary>
	private void SaveInput(string varName, string varValue) {
		// Supprimer les $, trim, sauvegarder MyPlayerPrefs, ajouter token avec sauvegarde server
		varValue = varValue.Replace("$", "");
		varValue = varValue.Trim();
		
		varName = varName.Replace("$", "");
		
		MyPlayerPrefs.SetString(varName, varValue);
		hashTokens[varName] = varValue;

		Token.Save(varName, varValue);
	}
	
	/// <summary>
	/// Plain substring replacement in dictionary order. With the token "name" set to "X", the text
	/// "Hi $name" becomes "Hi X". Null or empty input is returned unchanged.
	/// </summary>
	public string ReplaceTokensInString(string str) {
		string finalString = str;
	
		if(finalString == null || finalString == "") {
			return finalString;
		}
		
		foreach(string key in hashTokens.Keys) {
			finalString = finalString.Replace("$"+key, hashTokens[key]);
		}
		
		return finalString;
	}

	/// <summary>
	/// Stops every running iTween animation before the screen changes. A UnityException is logged
	/// and not rethrown.
	/// </summary>
	private void EndEffectNOW() {
		try {
			iTween.Stop();
		}
		catch(UnityException e) {
		    Debug.LogError(e);
		}
	}
	
	/// <summary>
	/// Only acts on rows with a non-empty _IMAGEGAIN. It marks the image locally, loads Resources
	/// "GAIN/&lt;name&gt;" into the popup, slides the popup in and gives focus to its share button.
	/// After one yield it starts the frame fill and posts the unlock; both callbacks are empty, so
	/// the server's answer does not change anything here.
	/// </summary>
	private IEnumerator GainImage(HistoireDBRow e) {
		if(e._IMAGEGAIN != null && e._IMAGEGAIN != "") {
			string name = e._IMAGEGAIN;
			MyPlayerPrefs.SetInt("imagegain_" + name, 1);
			hashImagesGains[name] = 1;
			
			// Affichage image
            GameObject go = GainImagePopup.transform.Find("Image").gameObject;
			
			// On charge l'image
			var sprite = Resources.Load("GAIN/" + name, typeof(Sprite)) as Sprite;
			
			// On remplace l'image
			go.GetComponent<UnityEngine.UI.Image>().sprite = sprite;
			
			// On deplace la popup
			GainImagePopup.SetActive(true);
			GainImagePopup.GetComponent<TweenUIPosition>().PlayForward();
			
			// On prend la main sur la popup
			EventSystem.current.SetSelectedGameObject(GainImagePopup.transform.Find("ShareBtn").gameObject);
			
			// On attend que la popup arrive a destination
			yield return new WaitForSeconds(0);

            // On anime le cadre
            go.GetComponent<ImageFill>().FillItStart();
				
			// On envoie au serveur le deblocage	
			GetWWWCrypt getWWWCrypt = GetWWWCrypt.GetInstance () ;
			SortedDictionary<string,string> SD = new SortedDictionary<string,string>();
			SD.Add("image", name);
			getWWWCrypt.POST (urlUnlockImage, SD, (SortedDictionary<string,string> SD2) => {
			}, () => {
			});				
		}
	}
	
	/// <summary>
	/// The flag is cleared first so the popup is shown once per chapter change. The chapter number
	/// is also stored in prefs and reported to the achievements and tracking helpers. The connect
	/// popup appears only from chapter 2 on, when that feature is available and no user id is
	/// known.
	/// </summary>
	private void DisplayNewChapitre() {
		MustDisplayNewChapter = false;
		PopupNewChapitre.SetActive(true);
		PopupNewChapitre.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = ChangeChapitre.ChapitreTitre(chapitre);
		
		EventSystem.current.SetSelectedGameObject(PopupNewChapitre);

        if (Config.GetInstance().FBConnectAvailable && chapitre > 1 && FBCaller.GetFBUserId() == null)
        {
            FBConnectPopup.GetInstance().Open();
        }
		
		MyGPGS.GetInstance().UnlockChapter(chapitre);

        MyPlayerPrefs.SetInt("chapitre", chapitre);
        AppsFlyerTracking.TrackProgress(chapitre);
	}
	
	public void HideNewChapitre() {
		PopupNewChapitre.SetActive(false);
	}
	
	/// <summary>
	/// Only missing keys are added, so values already set by server callbacks or SaveInput are not
	/// overwritten by prefs. Besides the three fixed keys, every row's _VAR name without "$" is
	/// seeded from prefs.
	/// </summary>
	private void LoadTokens_local() {
		string hashname = "";
		if(!hashTokens.ContainsKey("firstname")) {
			hashTokens["firstname"] = MyPlayerPrefs.GetString("firstname", "");
		}
		if(!hashTokens.ContainsKey("name")) {
			hashTokens["name"] = MyPlayerPrefs.GetString("name", "");
		}
		if(!hashTokens.ContainsKey("blanchette")) {
            hashTokens["blanchette"] = MyPlayerPrefs.GetString("blanchette", "");
        }
		// Ils ne suivent pas cette nomenclature (en dur dans le code ligne toutes les 3 minutes :
		foreach(string k in H.Rows.Keys) {
            hashname = H.Rows[k]._VAR.Replace("$", "");
			if(hashname != "" && hashname != null && !hashTokens.ContainsKey(hashname)) {
				hashTokens[hashname] = MyPlayerPrefs.GetString(hashname, "");
			}
		}	
	}
	
	private void LoadTokens() {
		LoadTokens_local();
	}
	
	/// <summary>
	/// Local values are loaded first, so the server's values overwrite them for any key both sides
	/// have.
	/// </summary>
	public void CallbackLoadTokens(SortedDictionary<string,string> SD) {
		LoadTokens_local();
		foreach(string key in SD.Keys) {
			hashTokens[key] = SD[key];
		}
	}
	
	public void CallbackLoadTokens(JSONNode T) {
		LoadTokens_local();
		foreach(string key in T.Keys) {
			hashTokens[key] = T[key].Value.ToString();
		}
	}
	
	/// <summary>
	/// Sums the stored influence of chapters 0 through the current one. For chapitre 3, that is
	/// four pref reads.
	/// </summary>
	public int GetInfluence_local() {
		// Le temps perdu a demander le token, on recupere les donnees localement
		int c = 0;
		for(int i=0;i<=chapitre;i++) {
			c += MyPlayerPrefs.GetInt("influence_" + histoire + "_chapitre_" + i, 0);
		}	
		return c;
	}

    /// <summary>
    /// Returns the value from the latest server reply, which is used in place of the local sum.
    /// </summary>
    public int GetInfluence()
    {
        return influenceServer;
    }

	/// <summary>
	/// A null layer is ignored. Character layers move down 2.5, or 6 for images ending "_zoom" and
	/// 1 for "_dezoom", and images with one name prefix also move 1.5 left except in one bundle.
	/// The position is appended to the translation: "vertical|11|4" at (0, 8) becomes five parts
	/// sent as "Translation". Fade strings "in|2" or "out|2" send FadeIn or FadeOut with 2; any
	/// other value sends nothing.
	/// </summary>
	private void LaunchEffects(GameObject go, string fade, string translation, float x, float y, bool ch, string img) {
		if(go == null) {
			return;
		}
		
		float decalageCalque = 0;
		if(ch) {
			decalageCalque = -2.5f;
			if(img.EndsWith("_zoom")) {
				decalageCalque = -6;	
			}
			if(img.EndsWith("_dezoom")) {
				decalageCalque = -1;	
			}
			
			// On a standarise le corps des personnages pour les 4 premiers chapitres de rosemarie, donc il faut les deplacer de 2.5 y par rapport a blanche
			y += decalageCalque;
		
			if(img.StartsWith("adam_") && Config.GetInstance().Bundle != "net.isitlove.cartercorp.colin") {
				// Pour qu'Adam soit bien aligné sur la gueule
				x += -1.5f;
			}
		}
		
		if(translation != "") {
			translation += "|" + x.ToString(CultureInfo.InvariantCulture) + "|" + y.ToString(CultureInfo.InvariantCulture);
		}
		
		string[] tr = translation.Split('|');
		
		
		if(tr[0] != null && tr[0] != "") {
			go.SendMessage("Translation", tr);
		}
		
		tr = fade.Split("|".ToCharArray());
		if(tr[0] == "in") {
			go.SendMessage("FadeIn", float.Parse(tr[1], CultureInfo.InvariantCulture));
		}
		else if(tr[0] == "out") {
			go.SendMessage("FadeOut", float.Parse(tr[1], CultureInfo.InvariantCulture));
		}
	}
	
	/// <summary>
	/// Rebuilds the shown fields from the _BASE fields, so the tokens survive in the base and the
	/// row object is changed in place.
	/// </summary>
	private HistoireDBRow ReplaceTokens(HistoireDBRow ecran) {
		ecran._PNJ = ReplaceTokensInString(ecran._PNJ_BASE);
		ecran._TEXT = ReplaceTokensInString(ecran._TEXT_BASE);
		return ecran;
	}
	
	/// <summary>
	/// Every path must exist under InterfaceGUI, since Find results are used without checks.
	/// PnjTexteUILabel and PnjTexteText refer to the same Text.
	/// </summary>
	private void GetReferenceGUI() {
		PnjChoixGO = InterfaceGUI.transform.Find("PnjChoix").gameObject;
        PnjTexteGO = InterfaceGUI.transform.Find("PnjTexte").gameObject;
		PnjInputGO = InterfaceGUI.transform.Find("PnjInput").gameObject;
		PnjViralGO = InterfaceGUI.transform.Find("PnjViral").gameObject;
		PnjTimeGO = InterfaceGUI.transform.Find("PnjTime").gameObject;
		
		PnjNameUILabel = InterfaceGUI.transform.Find("PnjName/Text").GetComponent<UnityEngine.UI.Text>();
        PnjTexteChoix1UILabel = InterfaceGUI.transform.Find("PnjChoix/PnjTexteChoix1/Text").GetComponent<UnityEngine.UI.Text>();
        PnjTexteChoix2UILabel = InterfaceGUI.transform.Find("PnjChoix/PnjTexteChoix2/Text").GetComponent<UnityEngine.UI.Text>();
        PnjTexteUILabel = InterfaceGUI.transform.Find("PnjTexte/Text").GetComponent<UnityEngine.UI.Text>();
		PnjViralUILabel = InterfaceGUI.transform.Find("PnjViral/Text").GetComponent<UnityEngine.UI.Text>();
		PnjTimeUILabel = InterfaceGUI.transform.Find("PnjTime/Text").GetComponent<UnityEngine.UI.Text>();
		
		PnjTexteText = InterfaceGUI.transform.Find("PnjTexte/Text").GetComponent<UnityEngine.UI.Text>();	
	}
	
	/// <summary>
	/// Applies the row's camera shake, phone vibration, zoom and "x|y" camera move. It then builds
	/// up to four background, character and foreground layers and the cutscene bars, and finally
	/// sets sound. Backgrounds load from "BG_flou/" in place of "BG/" whenever a character is
	/// visible on the new screen.
	/// </summary>
	public void Calques(HistoireDBRow ecran) {
		// Casse Image
		if(ecran._VIBRATIONIMAGE) {
            MainCamera.SendMessage("Shake", 1);
		}

		// Casse Telephone	
		if(ecran._VIBRATIONTEL) {
            FX.Vibrate();
		}
		
        // On remet la camera a la bonne position
		if(ecran._CAMERA_ZOOM != "") {
			CameraFX.GetInstance().orthographicSize = float.Parse(ecran._CAMERA_ZOOM, CultureInfo.InvariantCulture);
			CameraFX.GetInstance().MustZoom = true;
		}
		if(ecran._CAMERA_TRANSLATE != "") {
			string[] sz = ecran._CAMERA_TRANSLATE.Split("|"[0]);
			CameraFX.GetInstance().TranslateFinish = new Vector3(float.Parse(sz[0], CultureInfo.InvariantCulture), float.Parse(sz[1], CultureInfo.InvariantCulture), 0);
			CameraFX.GetInstance().MustTranslate = true;
		}
		
		bool pnjCurrent = PersonnageSurCetEcran(previousEcran);
		bool pnjNext = PersonnageSurCetEcran(ecran);
		
		string backgroundReplacement = "";
		if(pnjNext) {
			backgroundReplacement = "_flou";	
		}
		
		// Combien de BG ?
		int nbBGUtilises = 0;
		if(ecran._BG1IMG != "") {
			nbBGUtilises++;
		}
		if(ecran._BG2IMG != "") {
			nbBGUtilises++;
        }
		if(ecran._BG3IMG != "") {
			nbBGUtilises++;
        }
		if(ecran._BG4IMG != "") {
			nbBGUtilises++;
		}

		
		// Cas ou on détruit le BG temporaire qui est utilisé que pour les transitions
		Destroy(BG1_tmp);
		
		// BG
		if(ecran._BG1IMG != "") {
			if(BG1Transition) {
				previousEcran._BG1FADE = "";
			}

			// A layer is rebuilt when there is no previous row, the image changed, character
			// presence changed, or a swap is pending. Otherwise the existing object is kept and
			// only its effects are run again.
			if(previousEcran == null || ecran._BG1IMG != previousEcran._BG1IMG ||
					     pnjCurrent != pnjNext ||
					     BG1Transition) {
				Destroy(BG1);
				BG1Transition = false;
				
				// Creer un fade manuel sur ecran
				// Faire un clone de ce BG
				// Créer un BG comme d'hab, pondéré
				// Transition
					
				if(previousEcran != null && pnjCurrent != pnjNext && ecran._BG1IMG == previousEcran._BG1IMG &&
					     ecran._BG1FADE == "" && ecran._BG1TRANSLATION == "") {
					BG1Transition = true;
					
					string bgReplaceback = "_flou";
					if(backgroundReplacement == "_flou") {
						bgReplaceback = "";
					}
					
					BG1 = Calque.AddCalque(Backgrounds, "BG"+bgReplaceback+"/" + ecran._BG1IMG, "BG", ecran._BG1X, ecran._BG1Y, 0);
					BG1_tmp = Calque.AddCalque(Backgrounds, "BG"+backgroundReplacement+"/" + ecran._BG1IMG, "BG", ecran._BG1X, ecran._BG1Y, 0);
					BG1_tmp.name = "BG 1 tmp";
					LaunchEffects(BG1_tmp, "in|2", "", ecran._BG1X, ecran._BG1Y, false, "");
					ecran._BG1FADE = "out|2";
				} else {
					BG1 = Calque.AddCalque(Backgrounds, "BG"+backgroundReplacement+"/" + ecran._BG1IMG, "BG", ecran._BG1X, ecran._BG1Y, 0);
				}
			}			
			
			LaunchEffects(BG1, ecran._BG1FADE, ecran._BG1TRANSLATION, ecran._BG1X, ecran._BG1Y, false, "");
		} else {
			Destroy(BG1);
		}
		

		Destroy(BG2_tmp);
		// A higher background slot is only drawn when its image differs from every lower slot;
		// otherwise it is destroyed.
		if(ecran._BG2IMG != "" && ecran._BG2IMG != ecran._BG1IMG) {
			if(BG2Transition) {
				previousEcran._BG2FADE = "";
			}

			if(previousEcran == null || ecran._BG2IMG != previousEcran._BG2IMG ||
					     pnjCurrent != pnjNext ||
					     BG2Transition) {
				Destroy(BG2);
				BG2Transition = false;
				
				// Creer un fade manuel sur ecran
				// Faire un clone de ce BG
				// Créer un BG comme d'hab, pondéré
				// Transition
					
				if(previousEcran != null && pnjCurrent != pnjNext && ecran._BG2IMG == previousEcran._BG2IMG &&
					     ecran._BG2FADE == "" && ecran._BG2TRANSLATION == "") {
					BG2Transition = true;
					
					string bgReplaceback = "_flou";
					if(backgroundReplacement == "_flou") {
						bgReplaceback = "";
					}
					
					BG2 = Calque.AddCalque(Backgrounds, "BG"+bgReplaceback+"/" + ecran._BG2IMG, "BG", ecran._BG2X, ecran._BG2Y, 0);
					BG2_tmp = Calque.AddCalque(Backgrounds, "BG"+backgroundReplacement+"/" + ecran._BG2IMG, "BG", ecran._BG2X, ecran._BG2Y, 0);
					BG2_tmp.name = "BG 2 tmp";
					LaunchEffects(BG2_tmp, "in|2", "", ecran._BG2X, ecran._BG2Y, false, "");
					ecran._BG2FADE = "out|2";
				} else {
					BG2 = Calque.AddCalque(Backgrounds, "BG"+backgroundReplacement+"/" + ecran._BG2IMG, "BG", ecran._BG2X, ecran._BG2Y, 0);
				}
			}			
			
			LaunchEffects(BG2, ecran._BG2FADE, ecran._BG2TRANSLATION, ecran._BG2X, ecran._BG2Y, false, "");
		} else {
			Destroy(BG2);
		}
		
		Destroy(BG3_tmp);
		if(ecran._BG3IMG != "" && ecran._BG3IMG != ecran._BG1IMG && ecran._BG3IMG != ecran._BG2IMG) {
			if(BG3Transition) {
				previousEcran._BG3FADE = "";
			}

			if(previousEcran == null || ecran._BG3IMG != previousEcran._BG3IMG ||
					     pnjCurrent != pnjNext ||
					     BG3Transition) {
				Destroy(BG3);
				BG3Transition = false;
				
				// Creer un fade manuel sur ecran
				// Faire un clone de ce BG
				// Créer un BG comme d'hab, pondéré
				// Transition
					
				if(previousEcran != null && pnjCurrent != pnjNext && ecran._BG3IMG == previousEcran._BG3IMG &&
					     ecran._BG3FADE == "" && ecran._BG3TRANSLATION == "") {
					BG3Transition = true;
					
					string bgReplaceback = "_flou";
					if(backgroundReplacement == "_flou") {
						bgReplaceback = "";
					}
					
					BG3 = Calque.AddCalque(Backgrounds, "BG"+bgReplaceback+"/" + ecran._BG3IMG, "BG", ecran._BG3X, ecran._BG3Y, 0);
					BG3_tmp = Calque.AddCalque(Backgrounds, "BG"+backgroundReplacement+"/" + ecran._BG3IMG, "BG", ecran._BG3X, ecran._BG3Y, 0);
					BG3_tmp.name = "BG 3 tmp";
					LaunchEffects(BG3_tmp, "in|2", "", ecran._BG3X, ecran._BG3Y, false, "");
					ecran._BG3FADE = "out|2";
				} else {
					BG3 = Calque.AddCalque(Backgrounds, "BG"+backgroundReplacement+"/" + ecran._BG3IMG, "BG", ecran._BG3X, ecran._BG3Y, 0);
				}
			}			
			
			LaunchEffects(BG3, ecran._BG3FADE, ecran._BG3TRANSLATION, ecran._BG3X, ecran._BG3Y, false, "");
		} else {
			Destroy(BG3);
		}
		
		Destroy(BG4_tmp);
		if(ecran._BG4IMG != "" && ecran._BG4IMG != ecran._BG1IMG && ecran._BG4IMG != ecran._BG2IMG && ecran._BG4IMG != ecran._BG3IMG) {
			if(BG4Transition) {
				previousEcran._BG4FADE = "";
			}

			if(previousEcran == null || ecran._BG4IMG != previousEcran._BG4IMG ||
					     pnjCurrent != pnjNext ||
					     BG4Transition) {
				Destroy(BG4);
				BG4Transition = false;
				
				// Creer un fade manuel sur ecran
				// Faire un clone de ce BG
				// Créer un BG comme d'hab, pondéré
				// Transition
					
				if(previousEcran != null && pnjCurrent != pnjNext && ecran._BG4IMG == previousEcran._BG4IMG &&
					     ecran._BG4FADE == "" && ecran._BG4TRANSLATION == "") {
					BG4Transition = true;
					
					string bgReplaceback = "_flou";
					if(backgroundReplacement == "_flou") {
						bgReplaceback = "";
					}
					
					BG4 = Calque.AddCalque(Backgrounds, "BG"+bgReplaceback+"/" + ecran._BG4IMG, "BG", ecran._BG4X, ecran._BG4Y, 0);
					BG4_tmp = Calque.AddCalque(Backgrounds, "BG"+backgroundReplacement+"/" + ecran._BG4IMG, "BG", ecran._BG4X, ecran._BG4Y, 0);
					BG4_tmp.name = "BG 4 tmp";
					LaunchEffects(BG4_tmp, "in|2", "", ecran._BG4X, ecran._BG4Y, false, "");
					ecran._BG4FADE = "out|2";
				} else {
					BG4 = Calque.AddCalque(Backgrounds, "BG"+backgroundReplacement+"/" + ecran._BG4IMG, "BG", ecran._BG4X, ecran._BG4Y, 0);
				}
			}			
			
			LaunchEffects(BG4, ecran._BG4FADE, ecran._BG4TRANSLATION, ecran._BG4X, ecran._BG4Y, false, "");
		} else {
			Destroy(BG4);
		}
		
		
		
		// PNJ
		if(ecran._PNJ1IMG != "") {
			if(previousEcran == null || ecran._PNJ1IMG != previousEcran._PNJ1IMG) {
				Destroy(CH1);
				CH1 = Calque.AddCalque(Characters, "CH/" + ecran._PNJ1IMG, "CH", ecran._PNJ1X, ecran._PNJ1Y, 0);
			}
			
			LaunchEffects(CH1, "", ecran._PNJ1TRANSLATION, ecran._PNJ1X, ecran._PNJ1Y, true, ecran._PNJ1IMG);
		} else {
			Destroy(CH1);
		}
		if(ecran._PNJ2IMG != "") {
			if(previousEcran == null || ecran._PNJ2IMG != previousEcran._PNJ2IMG) {
				Destroy(CH2);			
				CH2 = Calque.AddCalque(Characters, "CH/" + ecran._PNJ2IMG, "CH", ecran._PNJ2X, ecran._PNJ2Y, 1);
			}
			LaunchEffects(CH2, "", ecran._PNJ2TRANSLATION, ecran._PNJ2X, ecran._PNJ2Y, true, ecran._PNJ2IMG);
		} else {
			Destroy(CH2);
		}
		
		if(ecran._PNJ3IMG != "") {
			if(previousEcran == null || ecran._PNJ3IMG != previousEcran._PNJ3IMG) {
				Destroy(CH3);
				CH3 = Calque.AddCalque(Characters, "CH/" + ecran._PNJ3IMG, "CH", ecran._PNJ3X, ecran._PNJ3Y, 2);
			}
			LaunchEffects(CH3, "", ecran._PNJ3TRANSLATION, ecran._PNJ3X, ecran._PNJ3Y, true, ecran._PNJ3IMG);
		} else {
			Destroy(CH3);
		}
		
		if(ecran._PNJ4IMG != "") {
			if(previousEcran == null || ecran._PNJ4IMG != previousEcran._PNJ4IMG) {
				Destroy(CH4);			
				CH4 = Calque.AddCalque(Characters, "CH/" + ecran._PNJ4IMG, "CH", ecran._PNJ4X, ecran._PNJ4Y, 3);
			}			
			LaunchEffects(CH4, "", ecran._PNJ4TRANSLATION, ecran._PNJ4X, ecran._PNJ4Y, true, ecran._PNJ4IMG);
		} else {
			Destroy(CH4);
		}	

		
		// FG
		if(ecran._FG1IMG != "") {
			if(previousEcran == null || ecran._FG1IMG != previousEcran._FG1IMG) {
				Destroy(FG1);
				FG1 = Calque.AddCalque(Foregrounds, "FG/" + ecran._FG1IMG, "FG", ecran._FG1X, ecran._FG1Y, 1);
			}
			LaunchEffects(FG1, ecran._FG1FADE, ecran._FG1TRANSLATION, ecran._FG1X, ecran._FG1Y, false, "");
		} else {
			Destroy(FG1);
		}
		
		if(ecran._FG2IMG != "") {
			if(previousEcran == null || ecran._FG2IMG != previousEcran._FG2IMG) {
				Destroy(FG2);
				FG2 = Calque.AddCalque(Foregrounds, "FG/" + ecran._FG2IMG, "FG", ecran._FG2X, ecran._FG2Y, 2);			
			}
			LaunchEffects(FG2, ecran._FG2FADE, ecran._FG2TRANSLATION, ecran._FG2X, ecran._FG2Y, false, "");
		} else {
			Destroy(FG2);
		}
		
		if(ecran._FG3IMG != "") {
			if(previousEcran == null || ecran._FG3IMG != previousEcran._FG3IMG) {
				Destroy(FG3);
				FG3 = Calque.AddCalque(Foregrounds, "FG/" + ecran._FG3IMG, "FG", ecran._FG3X, ecran._FG3Y, 3);			
			}
			LaunchEffects(FG3, ecran._FG3FADE, ecran._FG3TRANSLATION, ecran._FG3X, ecran._FG3Y, false, "");
		} else {
			Destroy(FG3);
		}
		
		if(ecran._FG4IMG != "") {
			if(previousEcran == null || ecran._FG4IMG != previousEcran._FG4IMG) {
				Destroy(FG4);
				FG4 = Calque.AddCalque(Foregrounds, "FG/" + ecran._FG4IMG, "FG", ecran._FG4X, ecran._FG4Y, 4);			
			}			
			LaunchEffects(FG4, ecran._FG4FADE, ecran._FG4TRANSLATION, ecran._FG4X, ecran._FG4Y, false, "");
		} else {
			Destroy(FG4);
		}
		
		// Must run before the cutscene block, because DisplayInterfaceGUI is what sets inCutScene.
		DisplayInterfaceGUI(ecran);

        // Two black foreground layers fade in over 3 s with opposite vertical moves, and the
        // objects in cutSceneHideGO stay hidden until Update ends the cutscene.
        if (inCutScene)
        {
            outCutscene = false;
            for (int i = 0; i < cutSceneHideGO.Length; i++)
            {
                cutSceneHideGO[i].SetActive(false);
            }
            Destroy(CUTSCENE_HAUT);
            Destroy(CUTSCENE_BAS);
            CUTSCENE_HAUT = Calque.AddCalque(Foregrounds, "FG/noir", "FG", ecran._FG4X, ecran._FG4Y, 4);
            CUTSCENE_BAS = Calque.AddCalque(Foregrounds, "FG/noir", "FG", ecran._FG4X, ecran._FG4Y, 4);
            LaunchEffects(CUTSCENE_HAUT, "in|3", "vertical|11|4", 0, 8, false, "");
            LaunchEffects(CUTSCENE_BAS, "in|3", "vertical|-11|4", 0, -8, false, "");

        } else
        {
            Destroy(CUTSCENE_HAUT);
            Destroy(CUTSCENE_BAS);
        }

        // Sound
        if (ecran._SOUND1 != "") {
			if(ecran._SOUND1 != Sound1) {
				if(Sound1b == false) {
					SoundManager.PlaySound(GOSound1, ecran._SOUND1, ecran._SOUND1_VOLUME);
					SoundManager.StopSound(GOSound1b);
				} else if(Sound1b == true) {
					SoundManager.PlaySound(GOSound1b, ecran._SOUND1, ecran._SOUND1_VOLUME);
					SoundManager.StopSound(GOSound1);
				}
				Sound1 = ecran._SOUND1;
				Sound1b = !Sound1b;
			}
		} else {
			if(Sound1b == false) {
				SoundManager.StopSound(GOSound1b);
			} else if(Sound1b == true) {
				SoundManager.StopSound(GOSound1);
			}
			Sound1 = "";
		}
		
		// Channels 2 to 4 compare against the previous name inside LaunchSoundIfNeeded, and the
		// stored name is updated on every screen, empty or not.
		SoundManager.LaunchSoundIfNeeded(ecran._SOUND2, Sound2, GOSound2, ecran._SOUND2_VOLUME);
		Sound2 = ecran._SOUND2;	
		
		SoundManager.LaunchSoundIfNeeded(ecran._SOUND3, Sound3, GOSound3, ecran._SOUND3_VOLUME);
		Sound3 = ecran._SOUND3;	
		
		SoundManager.LaunchSoundIfNeeded(ecran._SOUND4, Sound4, GOSound4, ecran._SOUND4_VOLUME);
		Sound4 = ecran._SOUND4;		
	}
	
	/// <summary>
	/// Exactly one of the five panels is active for each type, and inCutScene is cleared for every
	/// type except "cutscene". The name panel is shown at the start and hidden again at the end if
	/// the name text came out empty.
	/// </summary>
	private void DisplayInterfaceGUI(HistoireDBRow ecran) {
		// Dialogues et choix affichés mais désactivés

        // Affichage du nom du personnage en cours
        PnjNameUILabel.transform.parent.gameObject.SetActive(true);

		PnjNameUILabel.text = ReplaceTokensInString(ecran._PNJ);
		
		
		// Desactiver le bouton de long story
		BtnPopupLongStoryGO.SetActive(false);
		
		PnjChoixGO.transform.parent.gameObject.SetActive(true);
        inCutScene = false;
        if (ecranType == "cutscene")
		{
			// Desactiver les haut et bas texte, animate changement de background
			PnjChoixGO.transform.parent.gameObject.SetActive(false);
			PnjChoixGO.SetActive(false);
            PnjTexteGO.SetActive(false);
			PnjInputGO.SetActive(false);
			PnjViralGO.SetActive(false);
			PnjTimeGO.SetActive(false);
			
			inCutScene = true;
			// "cutscene,6" gives a 6 s cutscene; the bars start leaving when 2 s remain.
			string[] type = ecran._TYPE.Split(',');
            CutSceneDuration = float.Parse(type[1], CultureInfo.InvariantCulture);

            // QTE
            QTEList = new List<QTE>();
            QTEPid = 0;
            // The entries are split on "|". Every part except the last becomes a prompt, and the
            // last part is the phrase id used when all prompts were tapped.
            if (ecran._QTE != "")
            {
                string[] splitQTE = ecran._QTE.Split("|"[0]);
                for (int i = 0; i < splitQTE.Length - 1; i++)
                {
                    QTEList.Add(new QTE(splitQTE[i]));
                }
                QTEPid = int.Parse(splitQTE[splitQTE.Length - 1]);
            }
        } else if (ecranType == "choix") {
			PnjChoixGO.SetActive(true);
            PnjTexteGO.SetActive(false);
			PnjInputGO.SetActive(false);
			PnjViralGO.SetActive(false);
			PnjTimeGO.SetActive(false);
			
			// Both labels come from the two branch rows of the current position, so
			// ClickOnChoix(1) chooses the text shown after "B)".
			PnjTexteChoix1UILabel.text = "A) " + ReplaceTokensInString(H.GetRow("PHRASE_" + chapitre + "_" + scene + "_" + phrase)._TEXT);
			PnjTexteChoix2UILabel.text = "B) " + ReplaceTokensInString(H.GetRow("PHRASE_" + chapitre + "_" + scene + "_" + phrase2)._TEXT);
		} else if(ecranType == "input") {
			PnjChoixGO.SetActive(false);
            PnjTexteGO.SetActive(false);
			PnjInputGO.SetActive(true);
			PnjViralGO.SetActive(false);
			PnjTimeGO.SetActive(false);
		} else if(ecranType == "viral") {
			PnjChoixGO.SetActive(false);
            PnjTexteGO.SetActive(false);
			PnjInputGO.SetActive(false);
			PnjViralGO.SetActive(true);
			PnjTimeGO.SetActive(false);
			
			PnjNameUILabel.text = "";
			PnjViralUILabel.text = ReplaceTokensInString(H.GetRow("PHRASE_" + chapitre + "_" + scene + "_" + phrase)._TEXT);
		} else if(ecranType == "time") {
			PnjChoixGO.SetActive(false);
            PnjTexteGO.SetActive(false);
			PnjInputGO.SetActive(false);
			PnjViralGO.SetActive(false);
			PnjTimeGO.SetActive(true);
			
			PnjNameUILabel.text = "";
			PnjTimeUILabel.text = ReplaceTokensInString(H.GetRow("PHRASE_" + chapitre + "_" + scene + "_" + phrase)._TEXT);
			// A stored end time is reused; otherwise it becomes the last server time plus
			// TimeConsumingTimeInHours × 3600.
			TimeConsumingTimeStamp = MyPlayerPrefs.GetInt(TimeConsumingKey, GetTimeStamp.GetInstance().GetLastServerTime() + TimeConsumingTimeInHours * 3600);
			MyPlayerPrefs.SetInt(TimeConsumingKey, TimeConsumingTimeStamp);
			TimeConsumingNbFilleulObjective = TimeConsumingNbFilleul + TimeConsumingNbFilleulStep;
		} else {
			// type = histoire_secrete, <index>
			// es-tu sur que tu veux lire cette histoire en avance 
			
			if(ecran._TYPE.StartsWith("histoiresecrete")) {
				string[] type = ecran._TYPE.Split(',');
				if(MyPlayerPrefs.GetInt("chapitre-"+type[1], 0) == 0) {
					// On affiche une popup Secret story que si on l'a pas deja lu
					PopupSecretGO.GetComponent<TweenUIPosition>().PlayForward();
					PopupSecretGO.transform.Find("SecretStoryButton").GetComponent<SecretStoryBtn>().histoireFile = type[1];
				}
			}
			
			// secret,<histoireFileIndex>,wall,<influence>,<chapitreIndex>,<sceneIndex>,<phraseIndex>
			if(ecran._TYPE.StartsWith("secret")) {
				string[] type = ecran._TYPE.Split(',');
				PopupLongueGO.GetComponent<LongStoryExpli>().Open();
				PopupLongueConfirmGO.GetComponent<LongStory>().Init(int.Parse(type[1]),type[3], int.Parse(type[4]));
				BtnPopupLongStoryGO.SetActive(true);
			}
            PnjChoixGO.SetActive(false);
            PnjTexteGO.SetActive(true);
            PnjInputGO.SetActive(false);
			PnjViralGO.SetActive(false);
			PnjTimeGO.SetActive(false);
			
			// The label starts at the current typewriter text, and Update keeps rewriting the same
			// Text through PnjTexteText.
			PnjTexteUILabel.text = textOnScreen;
		}
		
		
		if(PnjNameUILabel.text == "") {
			PnjNameUILabel.transform.parent.gameObject.SetActive(false);
		}
	}
	
	
	/// <summary>
	/// Checks in priority order: "viral", "time", a non-empty _VAR (input), a "cutscene" prefix,
	/// otherwise "dialogue". A choice reply overrides all of these in the caller.
	/// </summary>
	public string EcranType(int chapitre, int scene, int phrase) {
		HistoireDBRow ecran = H.GetRow("PHRASE_" + chapitre + "_" + scene + "_" + phrase);
		
		if(ecran._TYPE == "viral") {
			return "viral";
		} else if(ecran._TYPE == "time") {
			return "time";
		}
		
		if(ecran._VAR != "" && ecran._VAR != null) {
			return "input";
		}
	
		if(ecran._TYPE.StartsWith("cutscene")) {
			return "cutscene";
		}
		
		return "dialogue";
	}

    /// <summary>
    /// Seconds left in the current cutscene; it is set from the row's _TYPE and counted down in
    /// Update.
    /// </summary>
    private float CutSceneDuration = -1f;
	
	/// <summary>
	/// True when any of the four slots has an image that is not leaving through one of the three
	/// exit moves, so a character sliding out already counts as absent and the background can
	/// switch back to sharp. A null row gives false.
	/// </summary>
	public bool PersonnageSurCetEcran(HistoireDBRow ecran) {
		if(ecran == null) {
			return false;
		}
		
		// Pas de personnage à l'ecran ?
		bool pnjCurrent = false;
		if(ecran._PNJ1IMG != "" && 
							ecran._PNJ1TRANSLATION != "horizontalout|-16|3" &&
							ecran._PNJ1TRANSLATION != "horizontalout|16|3" &&
							ecran._PNJ1TRANSLATION != "verticalout|16|3") {
			
			pnjCurrent = true;
		} else if(ecran._PNJ2IMG != "" && 
							ecran._PNJ2TRANSLATION != "horizontalout|-16|3" &&
							ecran._PNJ2TRANSLATION != "horizontalout|16|3" &&
							ecran._PNJ2TRANSLATION != "verticalout|16|3") {
			
			pnjCurrent = true;
		} else if(ecran._PNJ3IMG != "" && 
							ecran._PNJ3TRANSLATION != "horizontalout|-16|3" &&
							ecran._PNJ3TRANSLATION != "horizontalout|16|3" &&
							ecran._PNJ3TRANSLATION != "verticalout|16|3") {
			
			pnjCurrent = true;
		} else if(ecran._PNJ4IMG != "" && 
							ecran._PNJ4TRANSLATION != "horizontalout|-16|3" &&
							ecran._PNJ4TRANSLATION != "horizontalout|16|3" &&
							ecran._PNJ4TRANSLATION != "verticalout|16|3") {
			
			pnjCurrent = true;
		}
		
		return pnjCurrent;
	}
}
