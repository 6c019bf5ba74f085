using UnityEngine;
using System.Collections.Generic;

public class Joueur : MonoBehaviour
{
	public string urlConnect = "gateway.php?action=connect";
	public string urlNbFilleuls = "gateway.php?action=nb_filleuls";
	public string urlFBLink = "gateway.php?action=fb_link";
	public string urlVideoJour = "gateway.php?action=video_jour";

	private static Joueur Instance;
	private string userId = "";

	public delegate void CallbackEventHandler();

	void Awake() {
		Instance = this;
	}

	public static Joueur GetInstance() {
		if(Instance == null) {
			Instance = new GameObject("JoueurContainer").AddComponent<Joueur>();
			Instance.enabled = false; // holds the ids only: the session starts from the Main scene's Joueur
		}
		return Instance;
	}

	// Session start: the server answers with the player's id (and energy, chapters...); retried until it answers
	void Start() {
		GetWWWCrypt.GetInstance().POST(urlConnect, new SortedDictionary<string, string>(), delegate(SortedDictionary<string, string> SD) {
			userId = SD["user_id"];
			Config.GetInstance().Connected = true;
			GetTimeStamp.GetInstance().elapseTime = GetTimeStamp.GetInstance().secondesBetweenCheckServer + 1; // the server time at once, for the time wall
		}, delegate() {
			Invoke("Start", 2);
		});
	}

	// No advertising id on this platform
	public static string GetIDFA() {
		return "";
	}

	public string GetFirstIDFA() {
		return First("idfa_first", GetIDFA());
	}

	public string GetFirstDeviceId() {
		return First("idfv_first", SystemInfo.deviceUniqueIdentifier);
	}

	private string First(string key, string id) {
		if(MyPlayerPrefs.GetString(key, "") == "") {
			MyPlayerPrefs.SetString(key, id);
		}
		return MyPlayerPrefs.GetString(key, "");
	}

	public string GetUserID() {
		return userId;
	}

	public void GetNbFilleuls(GetWWWCrypt.CallbackEventHandler callback) {
		GetWWWCrypt.GetInstance().POST(urlNbFilleuls, new SortedDictionary<string, string>(), callback, delegate() { });
	}

	public void FBLink(string fbid, CallbackEventHandler callback) {
		SortedDictionary<string, string> SD = new SortedDictionary<string, string>();
		SD.Add("fbid", fbid);
		GetWWWCrypt.GetInstance().POST(urlFBLink, SD, delegate(SortedDictionary<string, string> SD2) {
			callback();
		}, delegate() { });
	}

	// Low on energy: once a day the server offers a rewarded video for energy (Config.video_jour)
	public void videoDuJour() {
		if(!Config.GetInstance().video_jour || MyIronSource.GetInstance() == null || !MyIronSource.GetInstance().Available()) {
			return;
		}
		Config.GetInstance().video_jour = false;
		Confirm.GetInstance().Display(delegate() {
			MyIronSource.GetInstance().PlayVideo(delegate() {
				GetWWWCrypt.GetInstance().POST(urlVideoJour, new SortedDictionary<string, string>(), delegate(SortedDictionary<string, string> SD) {
					if(SD["ok"] == "1") {
						Alert.GetInstance().Display(delegate() { }, i18n.GetInstance().getTranslation("VOUS_AVEZ_GAGNE_X_ENERGIE").Replace("{X}", SD["nrj_win"]));
					}
				}, delegate() { });
			});
		}, i18n.GetInstance().getTranslation("VIDEO_DU_JOUR"));
	}
}
