using UnityEngine;

/// <summary>
/// Rewarded-video wrapper around ironSource. GetInstance returns null until Start has run on a
/// scene instance.
/// </summary>
public class MyIronSource : MonoBehaviour
{
    public string callbackStr = "null";

    public delegate void CallbackEventHandler();
    public bool VideoViewed = false;

    public string AndroidKey = "";
    public string iOSKey = "";

    static MyIronSource instance;

    public CallbackEventHandler callback;

    public static MyIronSource GetInstance()
    {
        return instance;
    }

    void Start()
    {
        instance = this;

        string deviceId = UniqueId.GetUniqueId();

        string key = "";
        // init always receives AndroidKey, whatever the platform.
        key = AndroidKey;

        // SDK init
        IronSource.Agent.setUserId(deviceId);
        if(Debug.isDebugBuild) IronSource.Agent.setAdaptersDebug(true);
        // Handlers are attached before init so events raised during initialisation still reach
        // them.
        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
        IronSource.Agent.init(key, IronSourceAdUnits.REWARDED_VIDEO);
    }

    /// <summary>
    /// The SDK expects the app's pause and resume to be forwarded to it.
    /// </summary>
    void OnApplicationPause(bool isPaused)
    {
        IronSource.Agent.onApplicationPause(isPaused);
    }

    //Invoked when the RewardedVideo ad view has opened.
    void RewardedVideoAdOpenedEvent()
    {
        Debug.Log("MY IRON SOURCE RewardedVideoAdOpenedEvent");
    }

    //Invoked when the RewardedVideo ad view is about to be closed.
    void RewardedVideoAdClosedEvent()
    {
        Debug.Log("MY IRON SOURCE RewardedVideoAdClosedEvent");
    }

    //Invoked when there is a change in the ad availability status.
    void RewardedVideoAvailabilityChangedEvent(bool isAvailable)
    {
        Debug.Log("MY IRON SOURCE RewardedVideoAvailabilityChangedEvent: " + isAvailable);
    }

    //Invoked when the video ad starts playing. 
    void RewardedVideoAdStartedEvent()
    {
        Debug.Log("MY IRON SOURCE RewardedVideoAdStartedEvent");
    }

    //Invoked when the video ad finishes playing.
    void RewardedVideoAdEndedEvent()
    {
        Debug.Log("MY IRON SOURCE RewardedVideoAdEndedEvent");
    }

    // Invoked when the user completed the video and should be rewarded. 
    //
    // @param - placement - placement object which contains the reward data
    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        VideoViewed = true;
        FBCaller.GetInstance().TrackViewRewardedVideo();
        Debug.Log("MY IRON SOURCE RewardedVideoAdRewardedEvent " + placement + " " + callbackStr + " getinstance -> "+ GetInstance().callbackStr);
        // A callback set by PlayVideo is never cleared here, so it also runs for later rewards.
        // With no callback, the player gets three extra turns, saved at once.
        if (GetInstance().callback!=null)
        {
            GetInstance().callback();
        } else {
            MiniGame.GetInstance().turnNumber += 3;
            MiniGame.GetInstance().SaveGame();
        }
        
    }

    //Invoked when Rewarded Video failed to show
    //@param error The reason for the error
    void RewardedVideoAdShowFailedEvent(IronSourceError sourceError)
    {
        Debug.Log("MY IRON SOURCE RewardedVideoAdShowFailedEvent: " + sourceError);
    }

    public bool Available()
    {
        return IronSource.Agent.isRewardedVideoAvailable();
    }

    public void Test()
    {        
        // The empty callback replaces any stored one, so a later reward grants nothing instead of
        // the three-turn fallback.
        PlayVideo( () => {} );
        IronSource.Agent.validateIntegration();
    }

    /// <summary>
    /// Stores the callback even when no ad is available. Nothing is shown then, and the stored
    /// callback stays in place for the next reward.
    /// </summary>
    public void PlayVideo(CallbackEventHandler C)
    {
        Debug.Log("MY IRON SOURCE MyIronSource playvideo callback "+C);
        callback = C;
        callbackStr = "setted " + C;
        if (Available())
        {
            Debug.Log("MY IRON SOURCE Available "+ C);
            IronSource.Agent.showRewardedVideo();
        } 
    }


}
