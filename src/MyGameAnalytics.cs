/*
 * Wires the scene's Google Analytics component and forwards purchases and progress events to Unity
 * Analytics and Google Analytics. Awake registers the instance and sets the bundle version, and
 * Start adds app identity from Config, so the static TrackPurchase needs Awake to have run.
 */
using UnityEngine;
using System;

public class MyGameAnalytics : MonoBehaviour
{
	void Awake()
	{
		instance = this;

		if (googleAnalytics == null)
		{
			googleAnalytics = GameObject.Find("GAv4").GetComponent<GoogleAnalyticsV4>();
		}
		
		googleAnalytics.bundleVersion = CurrentBundleVersion.shortVersion;
		
		Debug.Log (UniqueId.GetUniqueId () + "_" + System.Guid.NewGuid ().ToString ("N"));
	}
	
	void Start()
	{
		googleAnalytics.bundleIdentifier = Config.GetInstance().Bundle;
		googleAnalytics.productName = Config.GetInstance().AppName;
	}
	
    public static MyGameAnalytics GetInstance()
    {
        return instance;
    }
		
	private static MyGameAnalytics instance;
	
	public GoogleAnalyticsV4 googleAnalytics;

	public void LogScreen(string screenName)
	{
	}

	public static void TrackPurchase(string name, string currency, float amount)
	{	
		int iAmount = (int)amount;
		if (iAmount != amount)
		{
			iAmount = (int)(amount*100);
		}

		UnityEngine.Analytics.Analytics.Transaction(name, ((decimal)iAmount / 100), currency, null, null);
		GetInstance().googleAnalytics.LogTransaction("" + UniqueId.GetUniqueId() + "_" + System.Guid.NewGuid().ToString("N"), name, amount, 0.0, 0.0, currency);
	}
	
	public void TrackProgress(string eventName)
	{
		LogScreen(eventName);
		
		string[] t = eventName.Split(":"[0]);

		// Only names like "World:Level" send an event, with Cat World and SubCat Level; further
		// parts are dropped.
		if (t.Length >= 2)
		{
			string myEvent = "Progress";
			UnityEngine.Analytics.AnalyticsResult result = UnityEngine.Analytics.Analytics.CustomEvent(myEvent, new System.Collections.Generic.Dictionary<string,object>() { { "Cat", t[0] }, { "SubCat", t[1] } });
		}
	}
}
