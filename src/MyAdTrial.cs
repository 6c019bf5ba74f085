/*
 * Holds a scene-wide ad trial component registered in Start; Available reports false in every case
 * and PlayVideo takes a callback but runs no code, so Test has no effect.
 */
using UnityEngine;

public class MyAdTrial : MonoBehaviour
{
	/// <summary>
	/// Returns null until Start has run.
	/// </summary>
	public static MyAdTrial GetInstance()
	{
		return instance;
	}

	void Start()
	{
		instance = this;
	}

	void OnAdTrialReady(bool success) { }

	void OnAdTrialResultNoAd() { }

	void OnAdTrialResultAdNoReward() { }

	void OnAdTrialResultAdRewarded() { }
	
	public string urlAdTrial = "gateway.php?action=adtrial";
	public string callbackStr = "null";

	private static MyAdTrial instance;
	
	public delegate void CallbackEventHandler();
	public CallbackEventHandler callback;
	
	public bool bAdTrialActive;
	
	public bool Available()
	{
		bool ret = false;
		
		return ret;
	}
	
    public void Test()
    {
		PlayVideo(delegate() { return; });		
    }
	
	public void PlayVideo(CallbackEventHandler C)
	{
		
	}
}
