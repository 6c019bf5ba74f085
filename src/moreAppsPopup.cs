/*
 * Shows a server-chosen image popup at start: it posts the bundle id and language, and when the
 * reply has imgPopup it keeps the reply's url, downloads the image, resizes it to 1200×627, sets
 * it as the sprite and slides the popup in with Close registered on BackButton.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MoreAppsPopup : MonoBehaviour {

	private string urlOtherGame = "";
	private string urlPromoteApps = "gateway.php?action=viralpopup";

	public GameObject MoreAppsPopupGO;
	public GameObject MoreAppsPopupImg;

	// Use this for initialization
	void Start () {
		Get ();
	}


	// Download Callback
	private void Get(){
		if (Amazon.isItAmazon ()) {
			return;
		}

		GetWWWCrypt mGet = GetWWWCrypt.GetInstance ();
		SortedDictionary<string, string> SD = new SortedDictionary<string, string> ();
		SD.Add ("apps", Config.GetInstance().Bundle);
		SD.Add ("lang", i18n.GetInstance().GetLangue());
		
		mGet.POST (urlPromoteApps, SD, CallbackGetPromoteApps, delegate () {
			return;
		});
	}
	
	private void CallbackGetPromoteApps(SortedDictionary<string, string> SD2){
		if (SD2.ContainsKey ("imgPopup")) {
			urlOtherGame = SD2["url"];
			
			WWW www = new WWW (SD2["imgPopup"]);
			StartCoroutine(GetImg(www));
		}
	}
	
	private IEnumerator GetImg(WWW www)
	{
		yield return www;
		// On a download error the popup is not shown and nothing is registered with BackButton.
		if (www.error != null) {
			yield break;
		}

		Texture2D texture = www.texture;
		TextureScale.Bilinear (texture, 1200, 627);
		
		MoreAppsPopupImg.GetComponent<Image> ().sprite = Sprite.Create (texture, new Rect(0,0,texture.width,texture.height),new Vector2(.5f,.5f));
		
		BackButton.GetInstance ().Register (Close);
		MoreAppsPopupGO.GetComponent<TweenUIPosition> ().PlayForward ();
	}





	public void Close(){
		BackButton.GetInstance ().Unregister (Close);
		MoreAppsPopupGO.GetComponent<TweenUIPosition> ().PlayReverse ();
	}


	/// <summary>
	/// urlOtherGame stays empty until a reply with imgPopup arrives.
	/// </summary>
	public void openOtherGame(){
		Application.OpenURL (urlOtherGame);
	}


}
