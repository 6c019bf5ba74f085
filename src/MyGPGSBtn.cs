using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;

/// <summary>
/// Button that signs in or out of Google Play Games and shows a list button while signed in. On
/// Amazon both are hidden and nothing else runs in Start. Each frame, Update sets the label to the
/// translated CONNECT or DISCONNECT and the list button's visibility from the authentication state,
/// clearing the silent-login flag while signed out. MyGPGS reaches it through GetInstance.
/// </summary>
public class MyGPGSBtn : MonoBehaviour
{
	public GameObject listBtn;
	private static MyGPGSBtn Instance;
	
	public bool  MustUpdateChecked;
	
	void Start() {
		Instance = this;
		
		if (Amazon.isItAmazon()) { 
			gameObject.SetActive (false);
			listBtn.SetActive(false);
			return; 
		}
        gameObject.SetActive (true);

        Debug.Log ("START GPGS authenticated? " + PlayGamesPlatform.Instance.localUser.authenticated);
        if (PlayGamesPlatform.Instance.localUser.authenticated) {
			transform.Find("Text").gameObject.GetComponent<Text> ().text = i18n.GetInstance().getTranslation("DISCONNECT");
			listBtn.SetActive(true);
		} else {
			transform.Find("Text").gameObject.GetComponent<Text> ().text = i18n.GetInstance().getTranslation("CONNECT");
			listBtn.SetActive(false);
		}

    }
	

	
	/// <summary>
	/// Runs every frame, so it overrides any label or visibility set elsewhere within one frame.
	/// </summary>
	void Update() {
        if (PlayGamesPlatform.Instance.localUser.authenticated) {
			transform.Find("Text").gameObject.GetComponent<Text> ().text = i18n.GetInstance().getTranslation("DISCONNECT");
			listBtn.SetActive(true);
		} else {
			transform.Find("Text").gameObject.GetComponent<Text> ().text = i18n.GetInstance().getTranslation("CONNECT");
			listBtn.SetActive(false);
            MyPlayerPrefs.SetInt ("gpgs_SilentLoginMaybeAvailable", 0);
        }
	}
	
	public static MyGPGSBtn GetInstance() {
		return Instance;
	}
	
	/// <summary>
	/// Sign-out hides the list at once. Sign-in shows it only from the success callback.
	/// </summary>
	public void Toggle() {
        if (PlayGamesPlatform.Instance.localUser.authenticated) {
			MyGPGS.GetInstance().SignOut();
			listBtn.SetActive(false);
		} else {
			MyGPGS.GetInstance().SignIn(()=>{
				listBtn.SetActive(true);
			});
		}
	}

	public void ShowAchievementsList() {
		// Set just before opening the achievements UI.
		MustUpdateChecked = true;
		MyGPGS.GetInstance().ShowAchievements();
	}
}
