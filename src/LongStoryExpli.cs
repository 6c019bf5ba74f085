/*
 * Steps a help panel through translated explanation pages and then hands over to the LongStory
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LongStoryExpli : MonoBehaviour
{
	public GameObject expliGO;
	public GameObject expliConfirm;

	private int etape = 1;
	private int nbEtape = 3;
	
	public void Open(){
		gameObject.GetComponent<TweenUIPosition>().PlayForward();
		BackButton.GetInstance().Register(Close);
	}
	
	public void Close(){
		gameObject.GetComponent<TweenUIPosition>().PlayReverse();
		BackButton.GetInstance().Unregister (Close);
		EventSystem.current.SetSelectedGameObject(transform.parent.Find("MenuBtn").gameObject);
	}

	public void OnClick(){
		// etape starts at 1, so the first two clicks show pages 2 and 3. From the third click on,
		// each click opens the LongStory panel and selects its SecretStoryButton, because etape is
		// never reset.
		etape = etape + 1;
		if(etape <= nbEtape){
			expliGO.GetComponent<Text>().text = i18n.GetInstance().getTranslation("HISTOIRE_LONGUE_EXPLI_"+etape);
        }else{
			expliConfirm.GetComponent<LongStory>().Open();
			EventSystem.current.SetSelectedGameObject(expliConfirm.transform.Find ("SecretStoryButton").gameObject);
        }
	}
}
