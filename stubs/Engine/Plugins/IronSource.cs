// Stand-in for the ironSource ads SDK: rewarded videos that load at once and play through opened, started, ended, rewarded and closed.
using System;
using UnityEngine;

public static class IronSourceAdUnits
{
	public const string REWARDED_VIDEO = "rewardedvideo";
}

public class IronSourcePlacement
{
	readonly string placementName, rewardName;
	readonly int rewardAmount;
	public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
	{
		this.placementName = placementName; this.rewardName = rewardName; this.rewardAmount = rewardAmount;
	}
	public override string ToString() { return placementName + " : " + rewardName + " : " + rewardAmount; }
}

public class IronSourceError
{
	readonly int code;
	readonly string description;
	public IronSourceError(int code, string description) { this.code = code; this.description = description; }
	public override string ToString() { return code + " : " + description; }
}

public static class IronSourceEvents
{
	public static event Action onRewardedVideoAdOpenedEvent, onRewardedVideoAdClosedEvent, onRewardedVideoAdStartedEvent, onRewardedVideoAdEndedEvent;
	public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

	internal static void Raise(Action a) { if (a != null) a(); }
	internal static void Opened() { Raise(onRewardedVideoAdOpenedEvent); }
	internal static void Started() { Raise(onRewardedVideoAdStartedEvent); }
	internal static void Ended() { Raise(onRewardedVideoAdEndedEvent); }
	internal static void Closed() { Raise(onRewardedVideoAdClosedEvent); }
	internal static void Availability(bool available) { if (onRewardedVideoAvailabilityChangedEvent != null) onRewardedVideoAvailabilityChangedEvent(available); }
	internal static void Rewarded(IronSourcePlacement p) { if (onRewardedVideoAdRewardedEvent != null) onRewardedVideoAdRewardedEvent(p); }
	internal static void ShowFailed(IronSourceError e) { if (onRewardedVideoAdShowFailedEvent != null) onRewardedVideoAdShowFailedEvent(e); }
	internal static void Reset()
	{
		onRewardedVideoAdOpenedEvent = null; onRewardedVideoAdClosedEvent = null; onRewardedVideoAdStartedEvent = null; onRewardedVideoAdEndedEvent = null;
		onRewardedVideoAvailabilityChangedEvent = null; onRewardedVideoAdRewardedEvent = null; onRewardedVideoAdShowFailedEvent = null;
	}
}

public class IronSource
{
	static IronSource agent;
	public static IronSource Agent { get { if (agent == null) agent = new IronSource(); return agent; } }

	string appKey, userId;
	bool rewardedVideo, paused;

	public void setUserId(string id) { userId = id; }
	public void setAdaptersDebug(bool enabled) { Debug.Log("ironSource: adapters debug " + enabled); }
	public void validateIntegration() { Debug.Log("ironSource: integration of app " + appKey + (rewardedVideo ? " with rewarded video" : " without ad units")); }
	public void onApplicationPause(bool pause) { paused = pause; }

	/// Starts the SDK; the rewarded video unit, if asked for, is loaded at once.
	public void init(string key, params string[] adUnits)
	{
		appKey = key;
		rewardedVideo = Array.IndexOf(adUnits, IronSourceAdUnits.REWARDED_VIDEO) >= 0;
		// Availability is raised at once during init; ironSource reports it later, once an ad has
		// actually loaded.
		if (rewardedVideo) IronSourceEvents.Availability(true);
	}

	public bool isRewardedVideoAvailable() { return rewardedVideo && !paused; }

	/// Plays the video through; the next one is loaded at once.
	public void showRewardedVideo()
	{
		// The placement and its reward ("reward", 1) are fixed here instead of coming from the
		// placement settings ironSource serves.
		string placementName = "DefaultRewardedVideo";
		if (!isRewardedVideoAvailable())
		{
			IronSourceEvents.ShowFailed(new IronSourceError(509, "no rewarded video loaded"));
			return;
		}
		Device.Print("ad", "rewarded video " + placementName + " for " + userId);
		// All five callbacks fire synchronously inside this call and in this order; the SDK
		// delivers them asynchronously while the ad plays.
		IronSourceEvents.Opened();
		IronSourceEvents.Started();
		IronSourceEvents.Ended();
		IronSourceEvents.Rewarded(new IronSourcePlacement(placementName, "reward", 1));
		IronSourceEvents.Closed();
	}

	internal static void Reset() { agent = null; IronSourceEvents.Reset(); }
}
