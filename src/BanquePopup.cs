/*
 * Shop popup that slides in and out with a tween and shows either the free-offer element or the
 * paid items, depending on Config.freeBuy. Closing it refreshes server time and, half a second
 * later, shows an interstitial unless a purchase cleared nextDisplayAdsOrNot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BanquePopup : MonoBehaviour {

	private static BanquePopup Instance;
	public GameObject freeOneGO;
	public GameObject[] HideIfFreeOne;

	/// <summary>
	/// Purchases clear this to skip exactly one interstitial; DisplayAds sets it back to true.
	/// </summary>
	public bool nextDisplayAdsOrNot = true;

	void Awake() {
		// Single instance: GetInstance returns whichever object woke last.
		Instance = this;
	}

	public static BanquePopup GetInstance() {
		return Instance;
	}

	public void Open() {
		if(Config.GetInstance().freeBuy)
		{
			freeOneGO.SetActive(true);
			for(int i = 0; i < HideIfFreeOne.Length; i++)
				HideIfFreeOne[i].SetActive(false);
		}
		else
		{
			freeOneGO.SetActive(false);
            for (int i = 0; i < HideIfFreeOne.Length; i++)
                HideIfFreeOne[i].SetActive(true);
		}

		gameObject.GetComponent<TweenUIPosition>().PlayForward();
		// While the popup is open the back button closes it; Close unregisters the same delegate.
		BackButton.GetInstance().Register(Close);
	}

	void Close() {
		gameObject.GetComponent<TweenUIPosition>().PlayReverse();
		BackButton.GetInstance().Unregister(Close);

		Debug.LogWarning("GetServerTime call");
		StartCoroutine(GetTimeStamp.GetInstance().GetServerTime(null));

		StartCoroutine(DisplayAds());
	}

	IEnumerator DisplayAds() {
		yield return new WaitForSeconds(0.5f);

		if(nextDisplayAdsOrNot) {
			Debug.Log("DISPLAYADS");
			AdsManager.GetInstance().showInterstitial();
		}

		// Reset after each check, so a purchase suppresses only the ad of the next close.
		nextDisplayAdsOrNot = true;
	}

	IEnumerator DisplayOfferWall() {
		yield return new WaitForSeconds(0.5f);

		if(nextDisplayAdsOrNot) {
			Debug.Log("DisplayOfferWall");
		}

		nextDisplayAdsOrNot = true;
	}

}
