/*
 * Runs visual effects on its game object through iTween: alpha fades over the object and its
 * children, and timed slides relative to a home position. defaultX and defaultY hold that home;
 * SaveDefaultXY captures it once, Translation overwrites it from its parameters, and Reset returns
 * the object there at full alpha. bFadeIn and bFadeOut record the last fade so EndEffectNOW can
 * replay it at zero duration.
 */
using UnityEngine;
using System.Globalization;
using System.Collections;

public class FX : MonoBehaviour
{
	public static void Vibrate()
	{
		// Vibrates only when a VibrationMute instance exists and reports vibration available.
		if(VibrationMute.GetInstance() != null && VibrationMute.GetInstance().VibrationAvailable())
		{
			Handheld.Vibrate();
			Debug.Log("viiiiiibration");
		}
	}
	
	/// <summary>
	/// -1000 marks the home as not yet captured; SaveDefaultXY checks only defaultX for it.
	/// </summary>
	private float defaultX = -1000;
	private float defaultY = -1000;
		
	public void SaveDefaultXY()
	{
		if(defaultX == -1000)
		{
			defaultX = transform.position.x;
			defaultY = transform.position.y;
		}
	}

	IEnumerator Reset()
	{
		paramsTranslation = null;
		bFadeIn = false;
		bFadeOut = false;
		SaveDefaultXY ();
		transform.position = new Vector3(defaultX,defaultY,transform.position.z);
		
		iTween.FadeTo(gameObject,iTween.Hash("alpha", 1, "time", 0));
		yield return 1;
	}
	
	private void EndEffectNOW()
	{
		if(bFadeOut)
		{
			// Fade out is checked first, so it wins if both flags are set.
			StartCoroutine(FadeOut (0.0f));
		}
		else if(bFadeIn)
		{
			StartCoroutine(FadeIn (0.0f));
		}
	}
	
	private bool bFadeIn = false;
	private bool bFadeOut = false;
	IEnumerator FadeOut(float d)
	{
		Debug.Log("FadeOut " + d);
		if(!bFadeOut)
		{
			bFadeOut = true;
			// On the first fade out the object is forced fully opaque, so the fade always starts
			// from alpha 1.
			iTween.FadeTo(gameObject,iTween.Hash("alpha", 1, "time", 0,"includechildren", true));
			yield return new WaitForSeconds(0.01f);
		}
		iTween.FadeTo(gameObject,iTween.Hash("alpha", 0, "time", d, "includechildren", true));
		bFadeIn = false;
	}
	
	IEnumerator FadeIn(float d)
	{
		// Repeated FadeIn calls are ignored until a FadeOut clears bFadeIn.
		if(!bFadeIn)
		{
			iTween.FadeFrom(gameObject,iTween.Hash("alpha", 0.0f, "time", d, "includechildren", true));
			yield return 1;
			bFadeIn = true;
		}
	}
	
	string[] paramsTranslation = null;
	Vector3 Destination;
	Vector3 LastDestination;
	/// <summary>
	/// param holds mode, distance d, duration t, home x and home y, in that order; a parse failure
	/// is rethrown with its index and the current chapitre, scene and phrase.
	/// </summary>
	IEnumerator Translation(string[] param)
	{
		if(param.Length < 5)
		{
			throw new System.Exception("translation " + HistoireGoogleFU.GetInstance().chapitre + " " + HistoireGoogleFU.GetInstance().scene + " " + HistoireGoogleFU.GetInstance().phrase);
		}
		
		paramsTranslation = param;
		string s = paramsTranslation[0];
		float d = 0.0f;
		try {d = float.Parse(paramsTranslation[1], CultureInfo.InvariantCulture);}
			catch(System.Exception e) {throw new System.Exception("translation 1 " + e.Message + " " + s + " " + paramsTranslation[1] + " " + HistoireGoogleFU.GetInstance().chapitre + " " + HistoireGoogleFU.GetInstance().scene + " " + HistoireGoogleFU.GetInstance().phrase);}
		float t = 0.0f;
		try {t = float.Parse(paramsTranslation[2], CultureInfo.InvariantCulture);}
			catch(System.Exception e) {throw new System.Exception("translation 2 " + e.Message + " " + s + " " + paramsTranslation[2] + " " + HistoireGoogleFU.GetInstance().chapitre + " " + HistoireGoogleFU.GetInstance().scene + " " + HistoireGoogleFU.GetInstance().phrase);}
		
		Destination = transform.position;
		SaveDefaultXY();
		
		try {defaultX = float.Parse(paramsTranslation[3], CultureInfo.InvariantCulture);}
			catch(System.Exception e) {throw new System.Exception("translation 3 " + e.Message + " " + s + " " + paramsTranslation[3] + " " + HistoireGoogleFU.GetInstance().chapitre + " " + HistoireGoogleFU.GetInstance().scene + " " + HistoireGoogleFU.GetInstance().phrase);}
		try {defaultY = float.Parse(paramsTranslation[4], CultureInfo.InvariantCulture);}
			catch(System.Exception e) {throw new System.Exception("translation 4 " + e.Message + " " + s + " " + paramsTranslation[4] + " " + HistoireGoogleFU.GetInstance().chapitre + " " + HistoireGoogleFU.GetInstance().scene + " " + HistoireGoogleFU.GetInstance().phrase);}
		
		Destination = transform.position;
		SaveDefaultXY();
		defaultX = float.Parse(paramsTranslation[3], CultureInfo.InvariantCulture);
		defaultY = float.Parse(paramsTranslation[4], CultureInfo.InvariantCulture);
		transform.position = new Vector3(defaultX,defaultY,transform.position.z);
		// Out modes slide from the current position to home offset by d, horizontal and vertical
		// jump to home offset by d and slide back to home, and any other mode slides from the
		// current position to home. For example home (0,0), d 5, t 3, horizontal: starts at (5,0)
		// and reaches (0,0) after 1 second.
		if(s == "horizontalout")
		{
			transform.position = new Vector3(defaultX + d,defaultY,transform.position.z);
		}
		if(s == "verticalout")
		{
			transform.position = new Vector3(defaultX,defaultY + d,transform.position.z);
		}
		if(s == "horizontal")
		{
			Destination = new Vector3(defaultX + d,defaultY,transform.position.z);
		}
		if(s == "vertical")
		{
			Destination = new Vector3(defaultX,defaultY + d,transform.position.z);
		}
		LastDestination = transform.position;
		
		transform.position = Destination;
		// The tween lasts a third of t and moves the object through setPosition on each update.
		iTween.ValueTo(gameObject,iTween.Hash("from", Destination, "to", LastDestination, "time", t / 3, "easetype", "linear", "onupdate", "setPosition","oncomplete", "setLastPosition"));
		yield return 1;
	}
	
	void setPosition(Vector3 p)
	{
		this.transform.position = p;
	}
	
	void setLastPosition()
	{
	}

	Color colorStart;
	Color colorEnd;
}
