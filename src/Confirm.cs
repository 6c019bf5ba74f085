/*
 * Shows a two-button native Android alert and maps the pressed button to a yes or a no callback.
 * Display stores the callbacks and subscribes ClickOnAndroid and No to the EtceteraAndroid manager
 * events. Yes and No each unsubscribe both handlers after running their callback.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Prime31;


public class Confirm : MonoBehaviour{

	public delegate void CallbackEventHandler();

	private CallbackEventHandler callback;
	private CallbackEventHandler callback2;
	private static Confirm Instance;

	void Start(){
		Instance = this;

		int themeID = 4;
		Debug.Log ("AndroidVersion.GetSDKLevel () "+AndroidVersion.GetSDKLevel ());
		if(AndroidVersion.GetSDKLevel () >= 23){
			themeID = 16974545;
        }
		EtceteraAndroid.setAlertDialogTheme(themeID);
		
	}
	
	public static Confirm GetInstance(){
		// Instance is set only in Start, so this returns null until a Confirm in the scene has
		// started.
		return Instance;
	}

	public void Display(CallbackEventHandler c, string confirmText){
		
		callback = c;
		// Clears any second callback left by the five-argument overload, so a No or a cancel here
		// only unsubscribes.
		callback2 = null;
		EtceteraAndroid.showAlert(i18n.GetInstance().getTranslation("ALERTE"), confirmText, i18n.GetInstance().getTranslation("OUI"), i18n.GetInstance().getTranslation("NON"));	
		EtceteraAndroidManager.alertButtonClickedEvent += ClickOnAndroid;
		EtceteraAndroidManager.alertCancelledEvent += No;

	}

	public void Display(CallbackEventHandler c1, CallbackEventHandler c2, string confirmText, string btn1, string btn2){
		
		callback = c1;
		callback2 = c2;
		EtceteraAndroid.showAlert(i18n.GetInstance().getTranslation("ALERTE"), confirmText, btn1, btn2);	
		EtceteraAndroidManager.alertButtonClickedEvent += ClickOnAndroid;
		EtceteraAndroidManager.alertCancelledEvent += No;
		
	}

	public void ClickOnAndroid (string s){
		// The choice is judged by the button label. A case-insensitive match with the translated
		// OUI or MINIGAME_PRENDRE counts as yes, and any other label counts as no.
		if(s.ToLower() == i18n.GetInstance().getTranslation("OUI").ToLower() || s.ToLower() == i18n.GetInstance().getTranslation("MINIGAME_PRENDRE").ToLower()){
			Yes();
		}else{
			No();
		}
	}
	
	public void Yes (){
		callback();
		EtceteraAndroidManager.alertButtonClickedEvent -= ClickOnAndroid;
		EtceteraAndroidManager.alertCancelledEvent -= No;
	}
	
	public void No (){
		if(callback2 != null){
			callback2();
		}
		EtceteraAndroidManager.alertButtonClickedEvent -= ClickOnAndroid;
		EtceteraAndroidManager.alertCancelledEvent -= No;
	}
	
}
