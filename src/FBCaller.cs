/*
 * Wraps the Facebook SDK: one instance initializes it, can log in, and offers sharing, invites and
 * analytics events. Awake keeps the first instance as the shared one and starts initialization, or
 * only records an app activation if the SDK is already initialized. OnInitComplete activates the
 * app and logs in when FBLoginEnable is set and no one is logged in. A successful login then opens
 * a share dialog. The Track methods send their events only while the SDK is initialized.
 */
using UnityEngine;

using Facebook.Unity;

using System;

using System.Collections.Generic;

public class FBCaller : MonoBehaviour {

	/// <summary>
	/// The flag is static so that a second instance created while FB.Init is pending does not start
	/// a second initialization. OnInitComplete clears it.
	/// </summary>
	private static bool isInitializing;
    private static FBCaller Instance;
    
    public bool FBLoginEnable;
	public bool FBAppInstalled;

	void Awake()
	{
		// A later copy destroys its own GameObject, so GetInstance keeps returning the first
		// instance.
		if ( GetInstance() == null ) {
			Instance = this;
		} else {
			Destroy( this.gameObject );
		}

        if (!FB.IsInitialized)
        {
            if (!isInitializing)
            {
                if (Debug.isDebugBuild)
                {
                    Debug.Log("fb - FB.Init");
                }
                
                isInitializing = true;
                
				FB.Init(this.OnInitComplete, null );
			}
		}
		 else
        {
			FB.ActivateApp();
		}
	
	}

	private FBCaller ()
	{
	}

    private void checkOpenParams()
    {
	}

    private void AppLinkCallback(IAppLinkResult response)
    {
	}

    public static FBCaller GetInstance()
    {
        return Instance;
	}

	public static string GetFBUserId() {
		// Returns null when there is no access token, and callers use this as the not-logged-in
		// test.
		if ( AccessToken.CurrentAccessToken != null )
		{
			return AccessToken.CurrentAccessToken.UserId;
		}
		
		return null;
	}

    void OnInitComplete()
    {
        isInitializing = false;

        if (Debug.isDebugBuild)
        {
            Debug.Log("fb - OnInitComplete");
        }

        if (FB.IsInitialized)
        {
		    FB.ActivateApp();

		    if ( FB.IsLoggedIn )
		    {
                Debug.LogWarning("fb - already logged: " + GetFBUserId());
		    }
            else if (FBLoginEnable)
            {
			    Login();
            }

		}
        else
        {
            Debug.LogWarning("fb - Failed to Initialize the Facebook SDK");
        }
	}

	public void AppRequest( string msg )
    {
        // Only the message is supplied, with empty data and title. LogCallback writes the raw
        // response to the log.
        FB.AppRequest(
			msg,
			null,
			null,
			null,
			null,
			"",
			"",
			LogCallback
		);
	}

	public void ShareLink( string url, string title, string desc, string photoURL )
    {
        FB.ShareLink(new System.Uri( url ),
		             title, desc,
			new System.Uri( photoURL ),
			null);
	}

	public void AppInvite( string url, string photoURL )
	{
		FB.Mobile.AppInvite(new System.Uri( url ),
		                    new System.Uri( photoURL ),
		                    null );
	}
	
	public void AppInviteTest()
	{
		FB.Mobile.AppInvite(new System.Uri("http://app.example"),
		                    new System.Uri("http://app.example/image/logo_corp.png"),
		                    null );
	}

	private void Logout() {
		FB.LogOut();
	}

    private void Login()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("fb - LogInWithReadPermissions");
        }

		FB.LogInWithReadPermissions(null, AuthCallback);
	}
	
    private void LogCallback(IResult response)
    {
		Debug.Log( response.RawResult );
	}

    private void AuthCallback(IResult result)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("fb - AuthCallback");
        }

        if (FB.IsLoggedIn)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("fb - connected as: " + AccessToken.CurrentAccessToken.UserId);
            }
			
			// A successful login here immediately shares a fixed app link with a fixed image.
			GetInstance().ShareLink( "https://itunes.apple.com/app/sample-app/idAPP_STORE_ID",
			                        "",
									"",
			                        
									"http://app.example/image/image_top.jpg"
								   );
        }
        else
        {
            Debug.LogWarning("fb - failed to log in: " + result);
        }
    }

    public void TrackPurchase( float amount, string curr ) {
	    if (FB.IsInitialized) {
			FB.LogPurchase( amount, curr );
			// Every logged purchase also runs the first-time-spender check.
			TrackFirstTimeSpender();
		}
	}

    public void TrackLevel( int level ) {
	    if (FB.IsInitialized) {
			var parameters = new Dictionary<string, object>();
			parameters["fb_level"] = level;
			
			FB.LogAppEvent(
				"fb_mobile_level_achieved",
				null,
				parameters);
		}
	}

    public void TrackTutorial() {
	    if (FB.IsInitialized) {
			var parameters = new Dictionary<string, object>();
			
			FB.LogAppEvent(
				"fb_mobile_tutorial_completion",
				null,
				parameters);
			}
	}

    public void TrackTryToBuy( float amount, string curr ) {
			
		Debug.Log( "fb event TrackTryToBuy" );

	    if (FB.IsInitialized) {

			Debug.Log( "fb event init TrackTryToBuy" );

			var parameters = new Dictionary<string, object>();
			parameters["fb_currency"] = curr;
			
			// amount is passed as the event's value to sum, and the currency goes in the
			// parameters.
			FB.LogAppEvent(
				"fb_mobile_initiated_checkout",
				amount,
				parameters);
		}
	}

    public void TrackRated( float stars ) {
			
		Debug.Log( "fb event TrackRated" );
		
	    if (FB.IsInitialized) {

			Debug.Log( "fb event init TrackRated" );
			
			var parameters = new Dictionary<string, object>();
			
			FB.LogAppEvent(
				"fb_mobile_rate",
				stars,
				parameters);
		}
	}

    public void TrackViewRewardedVideo() {
			
         Debug.Log( "fb event TrackViewRewardedVideo" );
         
        if (FB.IsInitialized) {

             Debug.Log( "fb event init TrackViewRewardedVideo" );
             
            var parameters = new Dictionary<string, object>();
            
            // Each rewarded video is logged with a value of 1.
            FB.LogAppEvent(
                "RewardedVideo",
                1,
                parameters);
        }
    }

    public void TrackFirstTimeSpender() {
			
		Debug.Log( "fb event TrackFirstTimeSpender" );

		// The stored flag makes FirstTimeSpender fire once per saved preferences: the first
		// tracked purchase sets it to 1, and later calls skip the event. If the SDK is not yet
		// initialized, the flag stays 0 and a later call can still log the event.
		int fb_already_spent = MyPlayerPrefs.GetInt("fb_already_spent",0);
		
	    if (FB.IsInitialized && fb_already_spent == 0 ) {

			Debug.Log( "fb event init TrackFirstTimeSpender" );
			
			FB.LogAppEvent(
				"FirstTimeSpender"
				);

			MyPlayerPrefs.SetInt("fb_already_spent",1);
		}
	}
}
