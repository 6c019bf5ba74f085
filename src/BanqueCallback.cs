/*
 * Applies the effects of a purchase once the server has confirmed it, by listening for
 * Banque.PURCHASE_COMPLETE.
 */
using UnityEngine;

public class BanqueCallback : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Messenger.AddListener<string>(Banque.PURCHASE_COMPLETE, callback);
	}

	public static void callback(string sku)
	{
		// Skus are matched as Config.inAppRoot plus a short name, so a root of "a." gives
		// "a.earlybird".
		if(sku == Config.GetInstance().inAppRoot+"timeconsuming")
		{
			HistoireGoogleFU.GetInstance().TimeConsumingTimeStamp = 1;
			MyPlayerPrefs.SetInt(HistoireGoogleFU.GetInstance().TimeConsumingKey, 1);
		}
		else if(sku == Config.GetInstance().inAppRoot+"earlybird")
		{
			MyPlayerPrefs.SetInt("earlybird_already", 1);
			Earlybird.GetInstance().alreadyBought = true;
			Earlybird.GetInstance().Close();
		}

		// Every sku, whether matched or not, resets the server-check timer and skips the next
		// interstitial.
		GetTimeStamp.GetInstance ().elapseTime = GetTimeStamp.GetInstance ().secondesBetweenCheckServer + 1;
		BanquePopup.GetInstance ().nextDisplayAdsOrNot = false;
	}
}
