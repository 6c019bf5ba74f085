/*
 * Runs a Facebook connect or disconnect button. Update waits for the SDK to initialize and then
 * calls OnInitComplete once. OnInitComplete sets the label and, in linking mode, completes the
 * account link. Toggle logs in or out, and both a successful login and a confirmed logout run
 * OnInitComplete again so the label and linking follow the new state.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

using Facebook.Unity;


using System.Collections.Generic;
public class FBConnectBtn : MonoBehaviour {
	private bool OninitCompleteYet;

	public bool LinkAccount;

	private bool bCanLink;

	public bool LinkingInProgress;

	void CallFBInit()
    {
	}
	
	void Update() {
		// OninitCompleteYet makes this a one-time call for each state change. Logout clears the
		// flag so polling can refresh the label again.
		if ( FB.IsInitialized && ! OninitCompleteYet ) {
			OnInitComplete();
		}
	}
	void OnInitComplete()
    {
		OninitCompleteYet = true;
        if (Debug.isDebugBuild)
        {
            Debug.Log("fb - FBConnectBtn - OnInitComplete");
        }
		
		if ( FB.IsLoggedIn ) {

			// In linking mode the label keeps reading FB_CONNECT even when logged in. A pending
			// link reloads Main behind an instant fade-in. A link started from Toggle ties the
			// Facebook id to the player and then closes the popup.
			if ( LinkAccount )
			{
				gameObject.transform.Find("Text").gameObject.GetComponent<Text>().text
					= i18n.GetInstance().getTranslation( "FB_CONNECT" );

				if ( LinkingInProgress ) {
					FadeOut.GetInstance().RestoreFader();
					Fader.Instance.FadeIn(0f);
					Application.LoadLevelAsync("Main");
					LinkingInProgress = false;
				}
				
				if ( bCanLink ) {
					Joueur.GetInstance().FBLink( FBCaller.GetFBUserId(), () => {
							FBConnectPopup.GetInstance().Close();
						});

				}
			}
			else
			{
				gameObject.transform.Find("Text").gameObject.GetComponent<Text>().text
						= i18n.GetInstance().getTranslation( "FB_DISCONNECT" );
			}
		}
		else
		{
			gameObject.transform.Find("Text").gameObject.GetComponent<Text>().text
					= i18n.GetInstance().getTranslation( "FB_CONNECT" );
		}
	}
	
	public void linkingInProgress() {
		LinkingInProgress = true;
	}
	
	public void Login()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("fb - FBConnectBtn - LogInWithReadPermissions");
        }

		var perms = new List<string>(){"public_profile", "email"};

		FB.LogInWithReadPermissions(perms, AuthCallback);


	}

	public void Logout() {
		FB.LogOut();
		OninitCompleteYet = false;
		
		StartCoroutine( "CheckForSuccessfulLogout" );
	}
	
	/// <summary>
	/// Logout may not take effect at once, so the state is checked again every 0.1 s until the
	/// player is logged out, and then the label is refreshed.
	/// </summary>
	IEnumerator CheckForSuccessfulLogout() {
		if ( FB.IsLoggedIn ) {
			yield return new WaitForSeconds(0.1f);
			StartCoroutine( "CheckForSuccessfulLogout" );
		} else {
			OnInitComplete();
		}
	}

	public void Toggle() {
		// Only a user toggle sets bCanLink, so the state check at load does not start a link.
		if ( LinkAccount ) {
			bCanLink = true;
		}
		if (FB.IsLoggedIn)
		{
			Logout();
		}
		else
		{
			Login();
		}
	}

    private void AuthCallback(IResult result)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("fb - FBConnectBtn - AuthCallback");
        }

		if (FB.IsLoggedIn)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("fb - FBConnectBtn - connected as: " + FBCaller.GetFBUserId());
            }
			
			OnInitComplete();
        }
        else
        {
            Debug.LogWarning("fb - FBConnectBtn - failed to log in: " + result);
        }

	}
}
