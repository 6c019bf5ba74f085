/*
 * Shows a one-button native Android alert through EtceteraAndroid and runs a caller's callback
 * when that button is pressed. Display subscribes Yes and No to the manager's static click and
 * cancel events. Whichever one fires clears the busy flag and unsubscribes both.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Prime31;

public class Alert : MonoBehaviour{

	public delegate void CallbackEventHandler();

	private CallbackEventHandler callback;
	private static Alert Instance;
	/// <summary>
	/// While true, Display returns at once and drops the new text and callback.
	/// </summary>
	private bool InProgress;
	
	void Start(){
		Instance = this;

		int themeID = 4;
		Debug.Log ("AndroidVersion.GetSDKLevel () "+AndroidVersion.GetSDKLevel ());
		if(AndroidVersion.GetSDKLevel () >= 23){
			themeID = 16974545;
		}
		EtceteraAndroid.setAlertDialogTheme(themeID);
		
	}
	
	/// <summary>
	/// Falls back to a scene search, then to a new GameObject named Alert, so the result is never
	/// null.
	/// </summary>
	public static Alert GetInstance(){
		if(Instance == null){
			Instance = FindObjectOfType<Alert>();
		}
		if(Instance == null){
			Instance = new GameObject("Alert").AddComponent<Alert>();
        }
		return Instance;
	}
	
	public void Display(CallbackEventHandler c, string confirmText){
		
		if(InProgress){
			return;
		}
		
		InProgress = true;
		
		callback = c;
		EtceteraAndroid.showAlert(i18n.GetInstance().getTranslation("ALERTE"), confirmText, i18n.GetInstance().getTranslation("OK"));	
		EtceteraAndroidManager.alertButtonClickedEvent += Yes;
		EtceteraAndroidManager.alertCancelledEvent += No;
		
	}

	public void Yes (string s){
		InProgress = false;
		if(callback != null){
			callback();
		}
		EtceteraAndroidManager.alertButtonClickedEvent -= Yes;
		EtceteraAndroidManager.alertCancelledEvent -= No;
	}

	private void No (){
		InProgress = false;
		EtceteraAndroidManager.alertButtonClickedEvent -= Yes;
		EtceteraAndroidManager.alertCancelledEvent -= No;
	}

}
