/*
 * Sets up AppsFlyer at start with the dev key and the app's bundle id, and offers two static
 * helpers that send purchase and level-reached events as string key-value maps.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppsFlyerTracking : MonoBehaviour {

	void Start(){

		string devkey = "YOUR_APPSFLYER_DEV_KEY";


		AppsFlyer.setAppsFlyerKey (devkey);
		if (Debug.isDebugBuild) {
			AppsFlyer.setIsDebug (true);
		}
			
		AppsFlyer.setAppID(Config.GetInstance().Bundle);
		
		AppsFlyer.init (devkey, "AppsFlyerTrackerCallbacks");

	}

	/// <summary>
	/// The amount is sent as revenue exactly as given, and the quantity is always reported as 1.
	/// </summary>
	public static void TrackPurchase(string curr, string amount){
		
		Dictionary<string, string> eventValues = new Dictionary<string, string>();

		eventValues.Add ("af_currency", curr);
		eventValues.Add ("af_revenue", amount);
		eventValues.Add ("af_quantity", "1");
		
		AppsFlyer.trackRichEvent ("af_purchase", eventValues);
	}

	public static void TrackProgress(int lvl){

		Dictionary<string, string> eventValues = new Dictionary<string, string>();
		
		eventValues.Add ("af_level", lvl.ToString());
		
		AppsFlyer.trackRichEvent ("af_level_achieved", eventValues);

	}
}
