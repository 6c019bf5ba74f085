/*
 * Open passes url unchanged to Application.OpenURL.
 */
using UnityEngine;

public class MoreAppsBtn : MonoBehaviour {
	public string url = "http://" ;

	public void Open(){
		Application.OpenURL(url);
	}
}
