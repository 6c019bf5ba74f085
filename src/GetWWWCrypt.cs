/*
 * Sends form POSTs to Config's host, then checks and routes the JSON replies. POST adds the
 * caller's fields plus identity fields and a checksum, then starts WaitForRequest, which waits for
 * the reply, checks its checksum, hands recognised keys to other singletons and only then calls
 * the caller back. Both directions use GetCheckSum, so CryptoKey must match the server's.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class GetWWWCrypt : MonoBehaviour
{
	public string CryptoKey = "";
	public string apps = "";
	static GetWWWCrypt Instance = null;
	
    private GetWWWCrypt()
	{
	}
	
	public void Start ()
	{
		CryptoKey = Config.GetInstance().CryptoKey;
		apps = Config.GetInstance().apps;
	}
	
	public static GetWWWCrypt GetInstance()
	{
		if(Instance == null)
		{
			// Config values are copied here as well as in Start, because Start runs only later and
			// a POST may come first.
			Instance = new GameObject("GetWWWCryptContainer").AddComponent<GetWWWCrypt>();
			Instance.CryptoKey = Config.GetInstance().CryptoKey;
			Instance.apps = Config.GetInstance().apps;
		}
		return Instance;
	}
	
	public WWW POST(string url,SortedDictionary<string, string> post,CallbackEventHandler callback,CallbackEventErrorHandler callbackError)
	{
		WWWForm form = new WWWForm();
		url = Config.GetInstance().host + url;
		// An empty apps triggers a reload of both values from Config before sending.
		if(apps == "")
		{
			CryptoKey = Config.GetInstance().CryptoKey;
			apps = Config.GetInstance().apps;
			Debug.LogWarning("apps is empty APPS IS EMPTY APPS IS EMPTY APPS IS EMPTY APPS IS EMPTY");
		}
		string checksum_raw = "";
		foreach(KeyValuePair<string, string> pair in post)
		{
			form.AddField(pair.Key,pair.Value);
			// Only the caller's fields enter the checksum, in sorted key order: {a:1, b:2} gives
			// a=1&b=2& and the checksum is the MD5 of that text followed by CryptoKey.
			checksum_raw = checksum_raw + pair.Key + "=" + pair.Value + "&";
		}
		
		string checksum = GetCheckSum(checksum_raw);
		
		form.AddField("apps", apps);
		
		
		form.AddField("longId", UniqueId.GetUniqueId());
		
		form.AddField("Portail_PlayerId", MyGameCenter.GetInstance().PlayerId);
		form.AddField("Portail_PortailName", MyGameCenter.GetInstance().PortailName);
		form.AddField("connect_idfa", Joueur.GetIDFA());
		form.AddField("connect_idfv", SystemInfo.deviceUniqueIdentifier);
		form.AddField("connect_idfa_first", Joueur.GetInstance().GetFirstIDFA());
		form.AddField("connect_idfv_first", Joueur.GetInstance().GetFirstDeviceId());
		if(FBCaller.GetFBUserId() != null)
		{
			form.AddField("fbid", FBCaller.GetFBUserId());
		}
		if(GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated)
		{
			form.AddField("gpid", GooglePlayGames.PlayGamesPlatform.Instance.localUser.id);
		}
		form.AddField("checksum", checksum);
		form.AddField("platform", "android");
		form.AddField("version", CurrentBundleVersion.shortVersion);
		
		Debug.LogWarning("POST " + url + " " + checksum_raw + " " + checksum + " " + apps + " " + UniqueId.GetUniqueId());
		
		WWW www = new WWW(url,form);
		
		StartCoroutine(WaitForRequest(www,callback,callbackError));
		
		// The returned WWW lets callers watch the request; callbacks still come through
		// WaitForRequest.
		return www;
	}
	
	private IEnumerator WaitForRequest(WWW www,CallbackEventHandler callback,CallbackEventErrorHandler callbackError)
	{
		yield return www;
		
		// Replies over 409600 characters are dropped with neither callback called.
		if(www.text.Length > 409600)
		{
			Debug.LogWarning("RETURN WWW 409600 " + www.text.Length);
			yield break;
		}
		
		// check for errors
		if(www.error == null)
		{
			Debug.Log("WWW Ok!: " + www.text.Substring(0,Mathf.Min(80960,www.text.Length)) + " " + callback);
			
			bool bCallback = false;
			SortedDictionary<string, string> copy = new SortedDictionary<string, string>();
			JSONNode jsonDATA = JSON.Parse(www.text);
			string checksum_raw = "";
			// The raw text is rebuilt from every reply key except checksum, in the order Keys
			// yields them, so the check passes only if the server built its checksum in that same
			// order.
			foreach(string key in jsonDATA.Keys)
			{
				if(key != "checksum")
				{
					checksum_raw = checksum_raw + key + "=" + jsonDATA[key].Value + "&";
					copy.Add(key,jsonDATA[key].Value);
				}
			}
			string checksum = GetCheckSum(checksum_raw);
			Debug.Log(checksum + " " + jsonDATA["checksum"].Value);
			Debug.Log(checksum_raw);
			// A reply with a bad checksum dispatches nothing and calls neither callback.
			if(ChecksumValid(checksum_raw,jsonDATA["checksum"].Value))
			{
				if(copy.ContainsKey("image"))
				{
					Album.GetInstance().CallbackGetImageGain(copy);
				}
				if(copy.ContainsKey("token"))
				{
					Debug.LogWarning("TOKEN " + copy["token"]);
					JSONNode jsonT = JSON.Parse(copy["token"]);
					HistoireGoogleFU.GetInstance().CallbackLoadTokens(jsonT);
				}
				if(copy.ContainsKey("actu_id"))
				{
					Actu.GetInstance().CallbackGetActu(copy);
				}
				if(copy.ContainsKey("version_ok"))
				{
					Config.GetInstance().CallbackCheckVersion(copy);
				}
				if(copy.ContainsKey("cohorte"))
				{
					Config.GetInstance().CallbackGetAbBanque(copy);
				}
				if(copy.ContainsKey("energie"))
				{
					// A reply with energie must also carry energie_bonus, or the lookup throws.
					Energie.GetInstance().DisplayNRJ(int.Parse(copy["energie"]),int.Parse(copy["energie_bonus"]));
				}
				if(copy.ContainsKey("minigame"))
				{
					MiniGame.GetInstance().Pastille.GetComponent<Pastille>().SetBadge(int.Parse(copy["minigame"]));
				}
				if(copy.ContainsKey("pastille"))
				{
					int pastille = int.Parse(copy["pastille"]);
					for(int i=0;i<PastillePointer.GetInstance().pastille.Length;i++)
					{
						PastillePointer.GetInstance().pastille[i].GetComponent<Pastille>().SetBadge(pastille);
					}
				}
				if(copy.ContainsKey("promo"))
				{
					Earlybird.GetInstance().CallbackGetServerPromo(copy);
				}
				if(copy.ContainsKey("chapitre_max"))
				{
					Config.GetInstance().ChapitreMax = int.Parse(copy["chapitre_max"]);
				}
				// The time is applied only alongside promo; timestamp is copied under time first,
				// and Add throws if both keys are present.
				if(copy.ContainsKey("promo"))
				{
					if(copy.ContainsKey("timestamp"))
					{
						copy.Add("time",copy["timestamp"]);
					}
					if(copy.ContainsKey("time"))
					{
						GetTimeStamp.CallbackGetServerTime(copy);
					}
				}
				// reload equal to 1 restores the fader, fades in instantly and loads the Main
				// scene asynchronously.
				if(copy.ContainsKey("reload") && int.Parse(copy["reload"]) == 1)
				{
					Debug.Log("Reload Reload Reload Reload Reload !!");
					
					FadeOut.GetInstance().RestoreFader();
					Fader.Instance.FadeIn(0.0f);

					Application.LoadLevelAsync("Main");
				}

				// Progression triggers a reload only while the story sits at chapitre 1, scene 1,
				// phrase 1.
				if(copy.ContainsKey("histoire_progression") && int.Parse(copy["histoire_progression"]) == 1
                    && HistoireGoogleFU.GetInstance().chapitre == 1 && HistoireGoogleFU.GetInstance().scene == 1
                    && HistoireGoogleFU.GetInstance().phrase == 1)
                {
                    Debug.Log("Reload Reload Reload Reload Reload !!");
					Application.LoadLevelAsync("Main");
				}

				if(copy.ContainsKey("video_jour"))
				{
					Config.GetInstance().video_jour = int.Parse(copy["video_jour"]) == 1;
				}
				
				bCallback = true;
			} else {
				Debug.LogError("Checksum non valide");
				Debug.LogError(checksum_raw + "  " + checksum + " " + jsonDATA["checksum"].Value);
				Debug.LogError(checksum + " <-> " + jsonDATA["checksum"].Value);
			}
			// Config.NoCallbackNow suppresses the caller's callback even after a valid reply; the
			// dispatch above has already happened.
			if(bCallback && !Config.GetInstance().NoCallbackNow)
			{
				callback(copy);
			}
		}
		else {
			Debug.Log("WWW Error: "+ www.error);
			// The error callback runs before the exception, which ends this coroutine.
			callbackError();
			
			
			throw new System.Exception("getwww2 " + www.error);
		}
	}
	
	private string GetCheckSum(string text)
	{
		Debug.LogWarning("CHECKSUM " + text + "  " + MD5.Md5Sum(text + CryptoKey));
		return MD5.Md5Sum(text + CryptoKey);
	}
	
	private bool ChecksumValid(string text,string checksum)
	{
		// Comparison is exact string equality, so the digest's letter case must match.
		return GetCheckSum(text) == checksum;
	}
	
    public delegate void CallbackEventHandler(SortedDictionary<string, string> post);
	
	public delegate void CallbackEventErrorHandler();
}
