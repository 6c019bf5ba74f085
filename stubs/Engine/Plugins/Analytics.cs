// Stand-in for the analytics and push SDKs (Google Analytics v4, AppsFlyer, OneSignal): each call prints what it would send.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// The Google Analytics component the scene holds.
public class GoogleAnalyticsV4 : MonoBehaviour
{
	public string productName, bundleIdentifier, bundleVersion;

	public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping, string currencyCode)
	{
		Device.Print("analytics", "transaction " + transID + " " + affiliation + " " + revenue.ToString(CultureInfo.InvariantCulture) + " " + currencyCode
			+ " (tax " + tax.ToString(CultureInfo.InvariantCulture) + ", shipping " + shipping.ToString(CultureInfo.InvariantCulture) + ") for "
			+ productName + " " + bundleIdentifier + " " + bundleVersion);
	}
}

public static class AppsFlyer
{
	internal static string appId;
	internal static bool debug;

	/// <summary>
	/// An empty body: the key is dropped.
	/// </summary>
	public static void setAppsFlyerKey(string key) { }
	public static void setIsDebug(bool on) { debug = on; }
	public static void setAppID(string id) { appId = id; }

	/// <summary>
	/// Ignores both arguments and only prints the app id from setAppID; nothing is sent.
	/// </summary>
	public static void init(string key, string callbackObjectName)
	{
		Device.Print("analytics", "appsflyer tracking " + appId + (debug ? " (debug)" : ""));
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Device.Print("analytics", "appsflyer " + eventName + " " + string.Join(", ", eventValues.Select(p => p.Key + "=" + p.Value)) + " for " + appId);
	}

	internal static void Reset() { appId = null; debug = false; }
}

public static class OneSignal
{
	internal static Dictionary<string, string> tags = new Dictionary<string, string>();

	/// <summary>
	/// Only prints; the project number is ignored.
	/// </summary>
	public static void Init(string oneSignalAppId, string googleProjectNumber)
	{
		Device.Print("notification", "push registered for app " + oneSignalAppId);
	}

	public static void DeleteTags(IList<string> keys)
	{
		foreach (string k in keys) tags.Remove(k);
		Device.Print("notification", "push tags deleted: " + string.Join(", ", keys));
	}

	public static void SendTags(IDictionary<string, string> newTags)
	{
		foreach (var p in newTags) tags[p.Key] = p.Value;
		Device.Print("notification", "push tags: " + string.Join(", ", tags.Select(p => p.Key + "=" + p.Value)));
	}

	internal static void Reset() { tags.Clear(); }
}
