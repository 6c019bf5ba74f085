/*
 * Keeps the last server time in a static field, refreshed by a POST through GetWWWCrypt every
 * secondesBetweenCheckServer seconds while the instance updates. CallbackGetServerTime stores the
 * parsed time and forwards it to the callback of the instance returned by GetInstance; GetWWWCrypt
 * also calls it for replies carrying promo and time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GetTimeStamp : MonoBehaviour
{	
	static GetTimeStamp Instance = null;
	
    private GetTimeStamp()
	{
	}
	
	public string url = "gateway.php?action=ts_nrj";
	static int lastServerTime;
	
	GetTimeStamp.CallbackEventHandler callback;
	public delegate void CallbackEventHandler(int t);
	
	
	public void Start ()
	{
		if(Instance == null)
		{
			Instance = this;
		}
	}
	
	public float elapseTime = 0;
	public float secondesBetweenCheckServer = 10;
	
	void Update ()
	{
		elapseTime += Time.deltaTime;
		if(elapseTime > secondesBetweenCheckServer)
		{
			elapseTime = 0;
			// Polling passes an empty callback, so it only refreshes lastServerTime.
			StartCoroutine(GetServerTime(delegate(int t){}));
		}
	}
	
	public static GetTimeStamp GetInstance()
	{
		if(Instance== null)
		{
			Instance = new GameObject("GetTimeStampContainer").AddComponent<GetTimeStamp>();
		}
		return Instance;
	}
	
	public int GetLastServerTime()
	{
		return lastServerTime;
	}
	
	public IEnumerator GetServerTime(GetTimeStamp.CallbackEventHandler c)
	{
		Debug.LogWarning("GetServerTime");
		
		GetWWWCrypt.GetInstance().POST(url,new SortedDictionary<string, string>(),delegate (SortedDictionary<string, string> SD)
		{
			// Set at the reply, so each request calls back its own caller.
			callback = c;
			CallbackGetServerTime(SD);
		},
		delegate ()
		{
		});
		yield return 1;
	}
	
	public static void CallbackGetServerTime(SortedDictionary<string, string> SD)
	{
		// SD must hold an integer under time; otherwise this line throws.
		int t = int.Parse(SD["time"]);
		lastServerTime = t;
		if(GetInstance().callback != null)
		{
			GetInstance().callback(t);
		}
	}
}
