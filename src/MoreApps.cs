/*
 * Fetches a promoted app from the gateway at startup and shows it as an icon. Get posts the bundle
 * and language, the callback keeps the returned link and downloads the image, and GetIcon makes it
 * the sprite and slides the parent panel in.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MoreApps : MonoBehaviour
{
	public string urlPromoteApps = "gateway.php?action=moreApps";
	public string urlApps = "";

	void Start()
	{			
		Get();
	}

	void Get()
	{
		if (Amazon.isItAmazon()) {
			return;
		}

		GetWWWCrypt getWWWCrypt = GetWWWCrypt.GetInstance();
		SortedDictionary<string, string> SD = new SortedDictionary<string, string>();
		SD.Add ("apps", Config.GetInstance().Bundle);
		SD.Add ("lang", i18n.GetInstance().GetLangue());
		getWWWCrypt.POST(urlPromoteApps, SD, CallbackGetPromoteApps, delegate() { return; });
	}

	void CallbackGetPromoteApps(SortedDictionary<string, string> SD2)
	{
		// Without a url key nothing is shown and OpenUrl keeps the empty link.
		if (SD2.ContainsKey("url"))
		{
			urlApps = SD2["url"];
			WWW www = new WWW (SD2["img"]);
			StartCoroutine(GetIcon(www));
		}		
	}

	System.Collections.IEnumerator GetIcon(WWW www)
	{
		yield return www;

		Texture2D t2D = www.texture;
		TextureScale.Bilinear(t2D, 200, 200);

		GetComponent<Image>().sprite = Sprite.Create (t2D, new Rect(0, 0, t2D.width, t2D.height), new Vector2(0.5f, 0.5f));

		gameObject.transform.parent.gameObject.GetComponent<TweenUIPosition>().PlayForward();
	}

	public void OpenUrl()
	{
		Application.OpenURL(urlApps);
	}
}
