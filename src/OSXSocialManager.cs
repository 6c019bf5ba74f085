/*
 * Bridges native macOS sharing to Unity. A lazily created singleton forwards Twitter, Facebook,
 * mail and media requests to OSXNativeSocial, passing static callbacks for the native side to
 * invoke. Each callback turns the native bool and message into an OSX_Result and hands it to the
 * matching public Action on the singleton, if one is assigned.
 */
using UnityEngine;
using System;


public class OSXSocialManager : MonoBehaviour {

	public Action<OSX_Result> OnTwitterPostResult;
	public Action<OSX_Result> OnFacebookPostResult;
	public Action<OSX_Result> OnMailResult;
	
	private static OSXSocialManager _instance;
	
	/// <summary>
	/// Keeps the singleton across scene loads, so callbacks arriving after a load still find the
	/// same instance and its listeners.
	/// </summary>
	void Awake() {
		DontDestroyOnLoad(gameObject);
	}


	
	
	public void ShareMedia(string text) {
		ShareMedia(text, null);
	}
	

	public void ShareMedia(string text, Texture2D texture) {
		// Passes no callback, so media sharing raises none of the result actions.
		OSXNativeSocial.ShareMedia(text, texture, null);
	
	}
	
	public void TwitterPost(string text) {
		TwitterPost(text, null);
		
	}
	
	
	public void TwitterPost(string text, Texture2D texture) {
		OSXNativeSocial.TwitterPost(text, texture, OnTwitterPostCallback);
		if(texture != null) {

		} else {

		}

	}
	
	public void FacebookPost(string text) {
		FacebookPost(text, null);
		
	}
	
	public void FacebookPost(string text, Texture2D texture) {
		OSXNativeSocial.FacebookPost(text, texture, OnFacebookPostCallback);
	
		if(texture != null) {
		

		} else {




		}
		
	}
	
	public void SendMail(string subject, string body, string recipients) {
		SendMail(subject, body, recipients, null);
	}
	
	public void SendMail(string subject, string body, string recipients, Texture2D texture) {
		OSXNativeSocial.SendMail(subject, body, recipients, texture, OnMailPostCallback);

		if(texture != null) {
		

		} else {


		}

		
	}

	/// <summary>
	/// Signature native code calls back with: a success flag plus a message that is read only on
	/// failure.
	/// </summary>
	public delegate void osxNativeCallback(bool result, string message);	

	/// <summary>
	/// Static and marked for Mono's P/Invoke callback so native code can call it; it reaches
	/// listeners through the instance property.
	/// </summary>
	[MonoPInvokeCallback(typeof(osxNativeCallback))]
	private static void OnTwitterPostCallback(bool result, string message) {
		if(instance.OnTwitterPostResult != null) {
			OSX_Result OSX_Result = new OSX_Result(result);
			
			if(!result) {
				// On failure the message is split at commas into a code and a description; data[0]
				// must parse as an integer or Convert.ToInt32 throws, and a message with no comma
				// leaves data[1] out of range.
				string[] data = message.Split(","[0]);
				
				OSX_Error er = new OSX_Error();
				er.code =  Convert.ToInt32(data[0]);
				er.description =  data[1];
				
				OSX_Result.error = er;
			}
			instance.OnTwitterPostResult(OSX_Result);


		}

	}
	
	[MonoPInvokeCallback(typeof(osxNativeCallback))]
	private static void OnFacebookPostCallback(bool result, string message) {
		if(instance.OnFacebookPostResult != null) {
			OSX_Result OSX_Result = new OSX_Result(result);
			
			if(!result) {
				string[] data = message.Split(","[0]);
				
				OSX_Error er = new OSX_Error();
				er.code =  Convert.ToInt32(data[0]);
				er.description =  data[1];
				
				OSX_Result.error = er;
			}
			instance.OnFacebookPostResult(OSX_Result);
		}
		
	}
	
	
	[MonoPInvokeCallback(typeof(osxNativeCallback))]
	private static void OnMailPostCallback(bool result, string message) {
		if(instance.OnMailResult != null) {
			OSX_Result OSX_Result = new OSX_Result(result);
			
			if(!result) {
				string[] data = message.Split(","[0]);
				
				OSX_Error er = new OSX_Error();
				er.code =  Convert.ToInt32(data[0]);
				er.description =  data[1];
				
				OSX_Result.error = er;
			}
			instance.OnMailResult(OSX_Result);
		}

		
	}

	
	
	
	
	
	
	//Instance
	public static OSXSocialManager instance {
		get {
			
			// Unity's null check also treats a destroyed component as null, so a new GameObject is
			// made if the old one is gone.
			if (_instance == null) {
				GameObject go = new GameObject("OSXSocialManager");
				_instance = go.AddComponent<OSXSocialManager>();
			}

			
			return _instance;
		}
	}	
	
	

}
