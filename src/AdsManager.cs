/*
 * Drives interstitial ads on a timer: each physics step adds elapsed time to playSince, and when
 * it reaches playTimer an interstitial is requested through showInterstitial. A shown or requested
 * ad clears canSeeInterstitial, which stays off until delayBetweenInterstitial seconds have
 * passed. When no ad is loaded yet, bShowAfterLoad makes FixedUpdate show one as soon as loading
 * finishes, and each show, or request with nothing loaded, starts a fresh load. On devices whose
 * OS string starts with either listed Android 4.0.x prefix, the timer never runs and loading only
 * turns ads off.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class AdsManager : MonoBehaviour {
	
	public float playSince = 0;
	public float playTimer = 150;
	public bool GoogleAdMob = true;
	
	public string GoogleAdsMyAdUnitIdAndroid = "MY_AD_UNIT_ID";
	public string GoogleAdsMyAdUnitIdAndroidWithoutMediation = "MY_AD_UNIT_ID";
	public string GoogleAdsMyAdUnitIdIOS = "MY_AD_UNIT_ID";
	
	
	string GoogleAdsMyAdUnitId;
	string GoogleAdsMyAdUnitIdWithoutMediation;
	InterstitialAd GoogleAdsInterstitial;
	
	public float delaySinceLastInterstitial = 0;
	public float delayBetweenInterstitial = 120;
	public bool canSeeInterstitial = true;
	
	bool bShowAfterLoad = false;
	bool bAlreadyLoadOnce = false;
	
	
	private static AdsManager Instance;
	public static AdsManager GetInstance(){
		return Instance;
	}
	
	
	
	void Awake()
	{
		// The unit id must be set before the first load, because LoadNextGoogleInsterstitial
		// builds its ad from GoogleAdsMyAdUnitId.
		GoogleAdsMyAdUnitId = GoogleAdsMyAdUnitIdAndroid;
		GoogleAdsMyAdUnitIdWithoutMediation = GoogleAdsMyAdUnitIdAndroidWithoutMediation;
		
		LoadNextGoogleInsterstitial();

		Instance = this;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if (!SystemInfo.operatingSystem.StartsWith ("Android OS 4.0.4") && !SystemInfo.operatingSystem.StartsWith ("Android OS 4.0.3")) {
			playSince += Time.deltaTime;
			// A playTimer of 0 or less turns the periodic show off; with the default 150, a show
			// is tried every 150 s and playSince resets even when the show is refused.
			if (playSince >= playTimer && playTimer > 0) {
				showInterstitial();
				playSince = 0;
			}
			
			// This is the cooldown: with the default 120, shows stay blocked for just over 120 s
			// after canSeeInterstitial was cleared.
			if(!canSeeInterstitial){
				delaySinceLastInterstitial+=Time.deltaTime;
				if(delaySinceLastInterstitial > delayBetweenInterstitial){
					canSeeInterstitial = true;
					delaySinceLastInterstitial = 0;
				}
			}
			
			// The pending request already cleared canSeeInterstitial, so it is turned back on
			// here; otherwise showInterstitial would return early and the waiting ad would never
			// appear.
			if(bShowAfterLoad && GoogleAdsInterstitial.IsLoaded()){
				bShowAfterLoad = false;
				canSeeInterstitial = true;
				showInterstitial();
			}
		}	
	}
	
	public void showGoogle(){
		Debug.Log("show google " + GoogleAdsInterstitial.IsLoaded().ToString() + " " + GoogleAdsMyAdUnitId );
		if (GoogleAdsInterstitial.IsLoaded ()) {
			GoogleAdsInterstitial.Show ();
		} else {
			bShowAfterLoad = true;
		}

		// A new InterstitialAd replaces the current one right after Show, so the next show has its
		// own ad loading.
		LoadNextGoogleInsterstitial ();
	}
	//GOOGLE
	public void LoadNextGoogleInsterstitial(){
		if (!SystemInfo.operatingSystem.StartsWith ("Android OS 4.0.4") && !SystemInfo.operatingSystem.StartsWith ("Android OS 4.0.3")) {
			// Any exception while creating or loading is swallowed; bAlreadyLoadOnce stays false
			// if the throw comes before it is set.
			try{
				GoogleAdsInterstitial = new InterstitialAd (GoogleAdsMyAdUnitId);

				AdRequest request = new AdRequest.Builder().SetGender(Gender.Female).Build();
				GoogleAdsInterstitial.LoadAd(request);
				
				bAlreadyLoadOnce = true;
			}catch(Exception){
				
			}
		} else {
			canSeeInterstitial = false;
		}
	}
	
	public void showInterstitial()
	{
		if (!canSeeInterstitial) return;
		
		// NoAds returns before the flag is cleared, so no cooldown starts.
		if (Config.GetInstance().NoAds) return;

		canSeeInterstitial = false;
		
		// bAlreadyLoadOnce keeps this from reading an ad object that was never created.
		if (bAlreadyLoadOnce && GoogleAdsInterstitial.IsLoaded()) {
			showGoogle();
		}
		else
		{
			bShowAfterLoad = true;
			LoadNextGoogleInsterstitial();
		}
		
		return;
	}
}
