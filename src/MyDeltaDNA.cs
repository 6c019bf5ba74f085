/*
 * Holds endpoint settings and a static instance set in Start, which GetInstance returns. Its
 * tracking methods take purchase, UI interaction, sound option and level-up data as parameters.
 */
using UnityEngine;

public class MyDeltaDNA : MonoBehaviour
{
	// API EndPoint
    public string LiveKey = "YOUR_DELTADNA_LIVE_KEY";
    public string CollectURL = "YOUR_DELTADNA_COLLECT_URL";
    public string EngageURL = "YOUR_DELTADNA_ENGAGE_URL";
	/// <summary>
	/// Stays null until Start runs.
	/// </summary>
	private static MyDeltaDNA instance;


    public static MyDeltaDNA GetInstance() {
		return instance;
	}
	
	void Start() {
		instance = this;
	}
	

	//********** ADS *************
	
	public void TrackPurchase(string name, int amount, string curr) {
	}
	
	/// <summary>
	/// A UI interaction is identified only by the name passed in.
	/// </summary>
	public void TrackUIInteraction(string name) {
	}
	
	
	//********** Options *************
	
	
	public void TrackOptions(bool soundAble) {
	}
	
	public void TrackLevelUp(int level, int influence) {
	}

}
