/*
 * Opens urlAndroid, either directly through Open or after the user accepts a translated Confirm
 * prompt through ConfirmBeforeOpen.
 */
using UnityEngine;

public class OpenAppStore : MonoBehaviour{
	public string urlApple = "itms://itunes.com/apps/bririzo" ;
	public string urlAndroid = "https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID";
	public GameObject ConfirmTextPopup;

	public void Open(){
		Application.OpenURL (urlAndroid);
	}

	public void ConfirmBeforeOpen(){
		ConfirmTextPopup.GetComponent<Confirm> ().Display (() => {
			Open ();
		},  i18n.GetInstance().getTranslation("PLUS_DE_JEUX_CONFIRM"));
	}
}
