/*
 * Starts the game from the home screen: LaunchGame shows the loading popup and sets a flag, and
 * Update waits until MyGameCenter reports Ended or TimeOut before loading the scene named Main
 * asynchronously.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Accueil : MonoBehaviour {
	public GameObject PopupLoading;

	bool needLaunch = false;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (needLaunch) {
			if (MyGameCenter.GetInstance().Ended || MyGameCenter.GetInstance().TimeOut) {
				// The flag is cleared first so the scene load starts only once.
				needLaunch = false;
				StartCoroutine(_LaunchGame("Main"));
			}
		}
	}
	
	public void LaunchGame () {
		_DisplayLoading ();
		needLaunch = true;
	}
	
	IEnumerator _LaunchGame(string name){
		
		AsyncOperation async = Application.LoadLevelAsync (name);

		StartCoroutine(loadLevelAsync (async));

		yield return 1;
	}
	
	IEnumerator loadLevelAsync(AsyncOperation async){
		while (!async.isDone) {
			yield return 0;
		}
	}
	
	void _DisplayLoading(){
		PopupLoading.SetActive (true);
	}
}
