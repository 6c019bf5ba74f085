/*
 * Wraps Google Play Games sign-in, achievements, events and player stats. Most entry points return
 * early when Amazon.isItAmazon() is true. Start decides whether to sign in automatically: once on
 * the very first run, and afterwards only while the persisted silent-login flag is 1. A successful
 * sign-in runs the caller's callback, updates the MyGPGSBtn label and list button, re-reports
 * chapter achievements and sets the flag. A failed sign-in or a sign-out clears the flag. Update
 * copies the authentication state into that flag whenever it changes, and sends player stats the
 * first time the user is seen as authenticated.
 */
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class MyGPGS : MonoBehaviour
{
	/// <summary>
	/// Relative address passed to GetWWWCrypt.POST along with the churn probability.
	/// </summary>
	private string urlPlayerStats = "gateway.php?action=playerStats";

    /// <summary>
    /// Last authentication state seen by Update. It starts true, so a first frame without
    /// authentication writes 0 to the silent-login flag.
    /// </summary>
    public bool authed = true;
	/// <summary>
	/// Loaded from prefs in Start. It also serves as forceAuthenticate for the first chapter
	/// achievement.
	/// </summary>
	public bool SilentLoginMaybeAvailable;
    /// <summary>
    /// Set by PlayerStats, so Update sends stats only once per component lifetime.
    /// </summary>
    bool bAlready;
	private static MyGPGS Instance;
	/// <summary>
	/// Holds the most recent callback given to SignIn. The authentication result reads this field,
	/// so a later SignIn replaces the earlier callback.
	/// </summary>
	public CallbackEventHandler callback;

	public delegate void CallbackEventHandler();

    void Start()
    {
        if (Amazon.isItAmazon()) { return; }

    SilentLoginMaybeAvailable = (MyPlayerPrefs.GetInt ("gpgs_SilentLoginMaybeAvailable", 0) == 1);
    Debug.Log ("GPGS Start MyGPGS authenticated?" + PlayGamesPlatform.Instance.localUser.authenticated);
    Debug.Log ("GPGS Start MyGPGS gpgs_SilentLoginMaybeAvailable?" + SilentLoginMaybeAvailable);
    Debug.Log ("GPGS Start MyGPGS gpgs_already2?" + MyPlayerPrefs.GetInt ("gpgs_already2", 0));
    // An existing session needs no sign-in, only a re-report of chapter achievements.
    if (PlayGamesPlatform.Instance.localUser.authenticated) {
        UnlockChapter (MyPlayerPrefs.GetInt ("chapitre", 0));
    } else 
	if (MyPlayerPrefs.GetInt ("gpgs_already2", 0) == 0) {
			SignIn (() => {
				});
			Debug.Log ("GPGS Start MyGPGS auto once");
			MyPlayerPrefs.SetInt ("gpgs_already2", 1);
	} else if (SilentLoginMaybeAvailable) {
			SignIn (() => {
            });
	}

        // The first instance becomes the shared one, and any later instance destroys its own
        // GameObject.
        if(GetInstance() == null)
		{
			Instance = this;
		} else {
			UnityEngine.Object.Destroy(gameObject);	
		}
			
    }

    public static MyGPGS GetInstance() {
		return Instance;
	}
	
	public void IncrementEvent(string ev) {
		if (Amazon.isItAmazon()) { return; }
		PlayGamesPlatform.Instance.Events.IncrementEvent(
			ev, 1);
	}
	
	/// <summary>
	/// Decrements ch, then reports one achievement for each threshold reached. For example, ch=4
	/// becomes 3 and unlocks the first three achievements, while ch 0 or 1 unlocks none. Only the
	/// first achievement may prompt a sign-in, and only when silent login is flagged.
	/// </summary>
	public void UnlockChapter(int ch) {
		ch--;
		if(ch >= 1) UnlockAchievement("CgkIkpjRnrMeEAIQAA",100.0f,SilentLoginMaybeAvailable);
		if(ch >= 2) UnlockAchievement("CgkIkpjRnrMeEAIQAQ",100.0f,false);
		if(ch >= 3) UnlockAchievement("CgkIkpjRnrMeEAIQAg",100.0f,false);
		if(ch >= 4) UnlockAchievement("CgkIkpjRnrMeEAIQAw",100.0f,false);
		if(ch >= 5) UnlockAchievement("CgkIkpjRnrMeEAIQBA",100.0f,false);
		if(ch >= 6) UnlockAchievement("CgkIkpjRnrMeEAIQBQ",100.0f,false);
		if(ch >= 7) UnlockAchievement("CgkIkpjRnrMeEAIQBg",100.0f,false);
		if(ch >= 8) UnlockAchievement("CgkIkpjRnrMeEAIQBw",100.0f,false);
		if(ch >= 9) UnlockAchievement("CgkIkpjRnrMeEAIQCA",100.0f,false);
		if(ch >= 10) UnlockAchievement("CgkIkpjRnrMeEAIQCQ",100.0f,false);
		if(ch >= 11) UnlockAchievement("CgkIkpjRnrMeEAIQCg",100.0f,false);
	}
	
	/// <summary>
	/// Each call persists one more screenshot and reports count*10 as progress. For example, the
	/// third screenshot reports 30.
	/// </summary>
	public void ProgressScreenshot() {
		int nbScreenshot = MyPlayerPrefs.GetInt ("nbScreenshot", 0);
		nbScreenshot++;
		UnlockAchievement("CgkIkpjRnrMeEAIQDw",nbScreenshot*10.0f,false);
		MyPlayerPrefs.SetInt ("nbScreenshot", nbScreenshot);
	}
	
	/// <summary>
	/// When not authenticated, a sign-in is started only if forceAuthenticate is set. The retry
	/// passes false, so it cannot trigger another sign-in.
	/// </summary>
	public void UnlockAchievement(string id,float progress,bool forceAuthenticate) {
		if (Amazon.isItAmazon()) { return; }
        Debug.Log("UnlockAchievement 1 " + id + " " + progress);
		if (PlayGamesPlatform.Instance.localUser.authenticated) {	
            Debug.Log("UnlockAchievement authenticated");
			PlayGamesPlatform.Instance.ReportProgress(id,progress, (bool success) => {
				Debug.LogError("GPGS Unlock success:" + success);
			});	 
		
		} else {
            Debug.Log("UnlockAchievement !authenticated");
            if (forceAuthenticate) {
                SignIn (()=>{
                    UnlockAchievement(id,progress, false);
                });
            }
        }
	}
	
	/// <summary>
	/// When signed out, it signs in first and calls itself again only on success; a failed sign-in
	/// shows nothing.
	/// </summary>
	public void ShowAchievements() {
		if (Amazon.isItAmazon()) { return; }
		if (PlayGamesPlatform.Instance.localUser.authenticated) {
            PlayGamesPlatform.Instance.ShowAchievementsUI();
		
		} else {
            SignIn (()=>{
                ShowAchievements();
            });
		}
	}

    /// <summary>
    /// The callback is stored before the Amazon check, so on Amazon it is kept but never run.
    /// </summary>
    public void SignIn(CallbackEventHandler C) {
		callback = C;
		if (Amazon.isItAmazon()) { return; }
        PlayGamesPlatform.Instance.localUser.Authenticate((bool success) => {
			Debug.LogError("GPGS Authenticate success:" + success);  
			if (success) {
                if (callback != null) { callback(); }
                if (MyGPGSBtn.GetInstance() != null) {MyGPGSBtn.GetInstance().transform.Find("Text").gameObject.GetComponent<Text> ().text = i18n.GetInstance().getTranslation("DISCONNECT");}
                if (MyGPGSBtn.GetInstance() != null) {MyGPGSBtn.GetInstance().listBtn.SetActive(true);}
                UnlockChapter (MyPlayerPrefs.GetInt ("chapitre", 0));
                MyPlayerPrefs.SetInt ("gpgs_SilentLoginMaybeAvailable", 1);
			} else {
                if (MyGPGSBtn.GetInstance() != null) {MyGPGSBtn.GetInstance().transform.Find("Text").gameObject.GetComponent<Text> ().text = i18n.GetInstance().getTranslation("CONNECT");}
				if (MyGPGSBtn.GetInstance() != null) {MyGPGSBtn.GetInstance().listBtn.SetActive(false);}
                MyPlayerPrefs.SetInt ("gpgs_SilentLoginMaybeAvailable", 0);
            }
		});
	}
	
	public void SignOut() {
		if (Amazon.isItAmazon()) { return; }
        PlayGamesPlatform.Instance.SignOut ();
        if (MyGPGSBtn.GetInstance() != null) {MyGPGSBtn.GetInstance().transform.Find("Text").gameObject.GetComponent<Text> ().text = i18n.GetInstance().getTranslation("CONNECT");}
        if (MyGPGSBtn.GetInstance() != null) {MyGPGSBtn.GetInstance().listBtn.SetActive(false);}
        MyPlayerPrefs.SetInt ("gpgs_SilentLoginMaybeAvailable", 0);
	}

    public void Update() {
        if (PlayGamesPlatform.Instance.localUser.authenticated && !bAlready) 
        {
            PlayerStats();
            Debug.Log("GPGS XXX authenticated");
        }
        // The flag is written only on a change of state, not every frame.
        if ( authed && !PlayGamesPlatform.Instance.localUser.authenticated) {
            authed = false;
            MyPlayerPrefs.SetInt ("gpgs_SilentLoginMaybeAvailable", 0);
        } else if ( !authed && PlayGamesPlatform.Instance.localUser.authenticated) {
            authed = true;
            MyPlayerPrefs.SetInt ("gpgs_SilentLoginMaybeAvailable", 1);
        }
	}

    /// <summary>
    /// Casts localUser to PlayGamesLocalUser to get stats, then posts only the churn probability.
    /// bAlready is set as soon as the request starts, not when stats arrive, so Update never starts
    /// a second request.
    /// </summary>
    public void PlayerStats()
    {
        if (Amazon.isItAmazon()) { return; }
        ((PlayGamesLocalUser)PlayGamesPlatform.Instance.localUser).GetStats((CommonStatusCodes rc, PlayerStats stats) => {
            Debug.Log("rc " + rc);
            GetWWWCrypt GWC = GetWWWCrypt.GetInstance ();
            SortedDictionary<string, string > SD = new SortedDictionary<string, string >();
            SD.Add ("churn", stats.ChurnProbability.ToString());
            GWC.POST(urlPlayerStats, SD,
                (SortedDictionary<string, string> SD2)=> {
                },()=> {
                }
            );
        });
        bAlready = true;
    }
}
