/*
 * Holds project-wide settings edited in the inspector and exposes them through a static instance
 * set in Awake. On start it asks the server whether this build version is still current. When A/B
 * testing is on, it also fetches shop parameters: the free-buy flag, maximum energy, energy tiers,
 * shop version and a cohort suffix. These values are written into the public fields the shop
 * scripts read, such as abBanque, which buyOnclick appends to product ids.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Config : MonoBehaviour {

	private static Config instance;
	public string AppName = "Otome1";
	public string Bundle = "com.s1492.app2";
	public string iOSID = "";
	public string supportEmail = "support@studio.example";
	public string raterEmail = "opinion@studio.example";
	public string urlCheckVersion = "gateway.php?action=version";
	public string WinVersion = "0.1";
	public string MacVersion = "0.1";
	[HideInInspector]
	public string versionDLUrl = "";

	public string host = "http://common.example/";
	[Tooltip("Utiliser uniquement sur l'editor")]
	public string host2 = "http://localhost:12080/";
	public string host3 = "http://test-histoire.example/dev/";


	public int fps = 60;
	public int MaxNrj = 150;
	public int ChapitreMax = 1;
	public bool NoCallbackNow = false;

	public Color HighlightedButtonColor;
	[HideInInspector]
	public bool VersionOK = false;
	[Tooltip("Utiliser uniquement sur l'editor")]
	public bool useHost2 = false;
	[Tooltip("Utiliser uniquement sur l'editor")]
	public bool useHost3 = false;
 	
	public bool FBConnectAvailable;

	public string CryptoKey = "YOUR_CRYPTO_KEY";
	public string apps = "apps1";

	/// <summary>
	/// Full product ids are built by plain concatenation: root, then the short id, then any cohort
	/// suffix.
	/// </summary>
	[Tooltip("Il faut que cela finisse par un point (.)")]
	public string inAppRoot = "net.isitlove.cartercorp.gabriel.";

	public GameObject ViralPic;
	public GameObject timerBar;
	public GameObject timerRedScreen;
	public bool activateABTesting;
	public string urlAbBanque = "gateway.php?action=ab_get&ab_key=bank";
	public string BanqueWebUrl = "Banque/web.php?user_id={USER_ID}&apps={APPS}&packageName={PACKAGE_NAME}&product={PRODUCT}&histoire={HISTOIRE}&chapitre={CHAPITRE}&scene={SCENE}&phrase={PHRASE}";
	/// <summary>
	/// Cohort suffix appended to "inapp" product ids: empty, "b" or "c".
	/// </summary>
	public string abBanque = "";
	public string BanqueVersion = "v1";
	public bool saveServer = true;
	public bool abBanqueInit = false;

	public bool freeBuy = false;

	/// <summary>
	/// Filled from the A/B response, so the array must already hold at least six entries, or eight
	/// when palier6 and palier7 are sent.
	/// </summary>
	public int[] BanquePalierEnergie;
	public int BanquePalierEnergieEarlybird;
	public string UnityAdsIOSId = "YOUR_UNITY_ADS_IOS_ID";
	public string UnityAdsAndroidId = "YOUR_UNITY_ADS_ANDROID_ID";

	public string crashReportingProjectId = "YOUR_CRASH_REPORTING_PROJECT_ID";
	public string OneSignalAppId = "";
	public string AdTrialAndroid = "YOUR_AD_TRIAL_ANDROID_ID";
	public string AdTrialiOS = "YOUR_AD_TRIAL_IOS_ID";

	public GameObject QTEBtn;

	public bool Connected;
	public bool video_jour;

	public bool NoAds;

	public static Config GetInstance() {
		return instance;
	}

	void Awake() {
		instance = this;
		// The frame-rate cap is read from fps only here, so changes to fps after Awake are not
		// applied by this code.
		Application.targetFrameRate = fps;
	}

	// Use this for initialization
	void Start () {
		CheckVersion();
		GetAbBanque();
	}

	void GetAbBanque() {
		if(!activateABTesting)
			return;

		// Sends an empty request. On failure, WaitAndGetAbBanqueAgain retries after two seconds,
		// and this repeats until a request succeeds or activateABTesting is turned off.
		GetWWWCrypt.GetInstance().POST(urlAbBanque, 
		new SortedDictionary<string, string> {
		}, 
		CallbackGetAbBanque, 
		delegate() 
		{
			StartCoroutine(WaitAndGetAbBanqueAgain()); 
		});
	}

	public void CallbackGetAbBanque(SortedDictionary<string, string> SD2)
	{
		if(SD2.ContainsKey("freebuy"))
		{
			// freeBuy becomes true only when the server sends "0"; any other value sets it to
			// false.
			this.freeBuy = SD2["freebuy"] == "0" ? true : false;
		}

		if(SD2.ContainsKey("max_nrj"))
		{
			MaxNrj = int.Parse(SD2["max_nrj"]);
		}

		// The presence of palier1 is taken as a sign that the full set was sent. palier0 to
		// palier5 and palier_early must then all be present and numeric, because the dictionary
		// indexer and int.Parse throw otherwise.
		if(SD2.ContainsKey("palier1"))
		{
			BanquePalierEnergie[0] = int.Parse(SD2["palier0"]);
			BanquePalierEnergie[1] = int.Parse(SD2["palier1"]);
			BanquePalierEnergie[2] = int.Parse(SD2["palier2"]);
			BanquePalierEnergie[3] = int.Parse(SD2["palier3"]);
			BanquePalierEnergie[4] = int.Parse(SD2["palier4"]);
			BanquePalierEnergie[5] = int.Parse(SD2["palier5"]);
			BanquePalierEnergieEarlybird = int.Parse(SD2["palier_early"]);
		}

		if(SD2.ContainsKey("palier6"))
		{
			BanquePalierEnergie[6] = int.Parse(SD2["palier6"]);
		}

		if(SD2.ContainsKey("palier7"))
		{
			BanquePalierEnergie[7] = int.Parse(SD2["palier7"]);
		}

		if(SD2.ContainsKey("bv") && SD2["bv"] == "v2")
		{
			BanqueVersion = "v2";
		}

		// Marks the A/B data as received and clears the suffix, so a missing or unknown cohort
		// leaves the base product ids in use.
		abBanqueInit = true;
		abBanque = "";

		if(!activateABTesting)
			return;

		// Init a/b test with version verte
		if(SD2.ContainsKey("cohorte"))
		{
			if(SD2["cohorte"] == "1")
			{
				abBanqueInit = true;
				abBanque = "";
			}
			else if(SD2["cohorte"] == "2")
			{
				abBanqueInit = true;
				abBanque = "b";
			}
			else if(SD2["cohorte"] == "3")
				{
				abBanqueInit = true;
				abBanque = "c";
			}
		}
	}

	IEnumerator WaitAndGetAbBanqueAgain() {
		if(!activateABTesting)
			yield break;

		yield return new WaitForSeconds(2);
		GetAbBanque();
	}


	void CheckVersion()
	{
		// Sends the platform and short bundle version. A failed request is ignored, which leaves
		// VersionOK at false.
		GetWWWCrypt.GetInstance().POST(urlCheckVersion, 
		new SortedDictionary<string, string> {
			{"platform", "android"}, 
			{"version", CurrentBundleVersion.shortVersion}
		}, 
		CallbackCheckVersion, 
		delegate() 
		{  
		});
	}

	public static string LangFallBack = "EN";

	public void CallbackCheckVersion(SortedDictionary<string, string> SD2)
	{
		// Without version_ok nothing changes. A value of "0" also needs version_url; the URL is
		// stored and a confirmation is shown whose action opens it when clicked. Any other value
		// marks the version as current.
		if(SD2.ContainsKey("version_ok")) {
			Debug.LogWarning("Version "+CurrentBundleVersion.shortVersion);
			// nouvelle version
			if(SD2["version_ok"] == "0") {

				versionDLUrl = SD2["version_url"];
				Debug.Log("-->"+Config.GetInstance().versionDLUrl);
				Confirm.GetInstance().Display(delegate {
					Debug.Log("---->"+Config.GetInstance().versionDLUrl);
					Application.OpenURL(Config.GetInstance().versionDLUrl);
				}, i18n.GetInstance().getTranslation("VERSION_OUT_OF_DATE"));
				VersionOK = false;

			} else {
				VersionOK = true;
			}

		}
	}
}
