/*
 * Button handler that turns a short product id into a full store id, starts the purchase through
 * Banque, then records a try-to-buy event.
 */
using UnityEngine;

public class buyOnclick : MonoBehaviour {

	public string productId;

	public void OnClick() {
		string inApp = productId;

		// Only ids containing "inapp" get the A/B suffix, so "inapp3" in cohort "c" becomes
		// inAppRoot + "inapp3c", while "earlybird" stays unchanged.
		if(inApp.Contains("inapp"))
			inApp += Config.GetInstance().abBanque;

		Banque.purchase(Config.GetInstance().inAppRoot+inApp);

		// Each short id has a fixed EUR amount; ids not listed here are bought without this
		// tracking event.
		if(productId == "inapp1")
		{
			FBCaller.GetInstance().TrackTryToBuy(2.793f, "EUR");
		}
		else if(productId == "inapp2")
		{
			FBCaller.GetInstance().TrackTryToBuy(3.493f, "EUR");
		}
		else if(productId == "inapp3")
		{
			FBCaller.GetInstance().TrackTryToBuy(6.293f, "EUR");
		}
		else if(productId == "inapp4")
		{
			FBCaller.GetInstance().TrackTryToBuy(13.993f, "EUR");
		}
		else if(productId == "inapp5")
		{
			FBCaller.GetInstance().TrackTryToBuy(34.993f, "EUR");
		}
		else if(productId == "earlybird")
		{
			FBCaller.GetInstance().TrackTryToBuy(6.993f, "EUR");
		}

		Debug.Log("buyOnClick "+inApp);
	}

	public void Restore() {
		
		Debug.Log("Restore");
		Banque.restore();
	}
}
