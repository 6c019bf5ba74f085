/*
 * Slides a popup in and out: Open registers Close with BackButton, plays the tween forward and
 * focuses the FBConnect button, and Close undoes each step and moves focus to MenuBtn.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FBConnectPopup : MonoBehaviour {

	private static FBConnectPopup instance;

	public static FBConnectPopup GetInstance(){
		return instance;
	}


	// Use this for initialization
	void Start () {
		instance = this;
	}
	
	public void Open(){
		BackButton.GetInstance ().Register (Close);
		GetComponent<TweenUIPosition>().PlayForward();
		
		
		EventSystem.current.SetSelectedGameObject(transform.Find("container/FBConnect").gameObject);
	}
	
	public void Close(){
		BackButton.GetInstance ().Unregister (Close);
		GetComponent<TweenUIPosition>().PlayReverse();
		
		EventSystem.current.SetSelectedGameObject(transform.parent.Find("MenuBtn").gameObject);
	}
}
