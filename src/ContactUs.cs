/*
 * Opens the mail client on a support message whose body carries diagnostic details. These are the
 * install id, the Facebook id when logged in, bundle and version, OS, device, story position when
 * a story instance exists, and language.
 */
using UnityEngine;
using System;

using Facebook.Unity;

public class ContactUs : MonoBehaviour {
	
	public void OnClick () {
	
		string mailTo = "";
	
		mailTo = "mailto:" + Config.GetInstance().supportEmail + "?";
		
		// EscapeURL turns spaces into plus signs, which a mail client would show literally, so
		// each plus becomes %20; an OS name such as "A B" arrives as "A+B" and leaves as "A%20B".
		// In the body, %0a is a line break.
		mailTo += "subject=" +	WWW.EscapeURL(
									i18n.GetInstance().getTranslation( "SUPPORT_TITLE" )
								).Replace("+","%20")
								+ "&";
	
		mailTo += "body=";
		mailTo += "%0a%0a%0a" + "-----" + "%0a";
		
		mailTo += "Id%20:%20" + UniqueId.GetUniqueId() + "%0a";
		
		if ( FB.IsLoggedIn ) {
			mailTo += "FB%20:%20" + FBCaller.GetFBUserId() + "%0a";
		}

		mailTo += "Bundle%20:%20" + Config.GetInstance().Bundle + "%20/%20" + CurrentBundleVersion.version + "%0a";
		
		mailTo += "OS%20:%20" + 
					WWW.EscapeURL(
						SystemInfo.operatingSystem
					).Replace("+","%20")
					+ "%0a";
		
		mailTo += "Device%20:%20" + 
					WWW.EscapeURL(
						SystemInfo.deviceModel
					).Replace("+","%20")
					+ "%0a";
		
		if ( HistoireGoogleFU.GetInstance() != null ) {
			
			mailTo += "H%20:%20" 
						+ HistoireGoogleFU.GetInstance().chapitre
						+ "/"
						+ HistoireGoogleFU.GetInstance().scene
						+ "/"
						+ HistoireGoogleFU.GetInstance().phrase
						+ "%0a";
		}

		mailTo += "Lang%20:%20" + 
					i18n.GetInstance().GetLangue().Replace("+","%20")
					+ "%0a";

		Debug.Log(mailTo);

		Application.OpenURL (mailTo );
	}
}
