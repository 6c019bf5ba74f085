/*
 * Drives a language popup. Change passes the chosen language to i18n. Open slides the popup in,
 * ties Close to the back button and focuses the popup's close button. Close undoes all three steps
 * and returns focus to the sibling MenuBtn.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Facebook.Unity;

public class ChangeLanguage : MonoBehaviour {
	
	public GameObject LanguagePopup;
	public GameObject TransfertButton;

	void Start () {
	}

	public void Change( string newLangue ) {
		i18n.GetInstance().ChangeLanguage( newLangue );
	}

	public void Close() {
		LanguagePopup.GetComponent<TweenUIPosition>().PlayReverse();
		
		BackButton.GetInstance().Unregister( Close );
		
		EventSystem.current.SetSelectedGameObject(LanguagePopup.transform.parent.Find("MenuBtn").gameObject);
	}
	public void Open() {
	
		BackButton.GetInstance().Register( Close );
		LanguagePopup.GetComponent<TweenUIPosition>().PlayForward();
	
		EventSystem.current.SetSelectedGameObject(LanguagePopup.transform.Find("CloseBtn").gameObject);
		
		// The transfer button is shown only to players with no Facebook user id. When Facebook
		// connect is unavailable, the button keeps its current state.
		if ( Config.GetInstance().FBConnectAvailable )
		{
			if ( FBCaller.GetFBUserId() == null )
			{
				TransfertButton.SetActive(true);
			}
			else
			{
				TransfertButton.SetActive(false);
			}
		}
	}
}
