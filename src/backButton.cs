/*
 * Keeps a stack of close callbacks for the Escape key: popups Register on open and Unregister on
 * close, and each Escape press pops and runs the newest one, or asks through Confirm to quit when
 * none are left.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackButton : MonoBehaviour {
	public delegate void BackButtonCallback();

	public List<BackButtonCallback> List;


	static BackButton Instance;
	void Awake(){
		Instance = this;
		
		List = new List<BackButtonCallback>();
	}
	
	public static BackButton GetInstance() {
		return Instance;
	}
	
	public void Register(BackButton.BackButtonCallback callback){
		Debug.Log("register " + callback);
		List.Add (callback);
	}
	
	public void Unregister(BackButton.BackButtonCallback callback){
		Debug.Log("Unregister " + callback);

		List.Remove (callback);
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (List.Count > 0){
				BackButtonCallback callback = List [List.Count - 1];
				// The callback is removed before it runs, so a Close that then calls Unregister on
				// itself finds no other copy unless it was registered more than once.
				List.Remove(callback);
				callback();

				Debug.Log("escape");
			}else
				CloseApp ();
		}
	}


	void CloseApp(){
		Confirm.GetInstance ().Display(() => {
			Application.Quit ();
		}, i18n.GetInstance().getTranslation("QUITTER_JEU"));
	}
}
