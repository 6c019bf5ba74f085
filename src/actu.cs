/*
 * Fetches a news item at start by posting the lowercase language to urlActu, and shows each item
 * once: the reply's actu_id is compared with the id stored under last_actu, and only a higher id
 * opens the panel and replaces the stored value. Opening and closing tween the panel, register or
 * unregister Close with BackButton and move the UI focus.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class Actu : MonoBehaviour {
	public GameObject ActuPanel;
	
	public string urlActu = "gateway.php?action=actu";
	
	static Actu instance;
	void Awake(){
		instance = this;
	}
	public static Actu GetInstance(){
		return instance;
	}
	
	// Use this for initialization
	void Start () {
		GetActu();
	}
	
	void GetActu(){
		GetWWWCrypt mGet = GetWWWCrypt.GetInstance ();
		SortedDictionary<string, string> SD = new SortedDictionary<string, string> ();
		SD.Add ("lang", i18n.GetInstance().GetLangue().ToLower());
		
		mGet.POST (urlActu, SD, CallbackGetActu, delegate () {
			return;
		});
	}
	
	public void CallbackGetActu(SortedDictionary<string, string> SD2){
		if (SD2.ContainsKey ("actu_id")) {
			// Example: with 3 stored, a reply of 4 opens the panel and stores 4, and a later reply
			// of 4 stays hidden; a non-numeric actu_id makes int.Parse throw.
			if(MyPlayerPrefs.GetInt("last_actu", 0) < int.Parse(SD2["actu_id"])){
				Open(SD2["actu_text"]);
				MyPlayerPrefs.SetInt("last_actu", int.Parse(SD2["actu_id"]));
			}
		}
	}
	
	void Open(string s){
		ActuPanel.transform.Find ("container/Text").GetComponent<Text> ().text = s;
		
		ActuPanel.GetComponent<TweenUIPosition>().PlayForward();
		
		BackButton.GetInstance ().Register (Close);
		EventSystem.current.SetSelectedGameObject(ActuPanel.transform.Find ("CloseBtn").gameObject);
	}
	
	public void Close() {
		ActuPanel.GetComponent<TweenUIPosition>().PlayReverse();
		
		BackButton.GetInstance ().Unregister (Close);
		
		EventSystem.current.SetSelectedGameObject(ActuPanel.transform.parent.Find ("MenuBtn").gameObject);
	}
}
