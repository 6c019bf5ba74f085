// Stand-in for the Google Mobile Ads (AdMob) plugin: interstitials that load at once and print when shown.
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum Gender { Female }

	public class AdRequest
	{
		public Gender? Gender { get; private set; }

		public class Builder
		{
			Gender? gender;
			public Builder SetGender(Gender g) { gender = g; return this; }
			public AdRequest Build() { return new AdRequest { Gender = gender }; }
		}
	}

	public class InterstitialAd
	{
		readonly string adUnitId;
		AdRequest loaded;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request)
		{
			loaded = request;
			Debug.Log("AdMob: interstitial " + adUnitId + " loaded");
		}

		public bool IsLoaded() { return loaded != null; }

		/// Shows the loaded ad once; it must be loaded again to show again.
		public void Show()
		{
			if (loaded == null) { Debug.Log("AdMob: interstitial " + adUnitId + " not loaded"); return; }
			Device.Print("ad", "interstitial " + adUnitId + (loaded.Gender.HasValue ? " (audience " + loaded.Gender.Value + ")" : ""));
			loaded = null;
		}
	}
}
