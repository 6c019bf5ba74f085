/*
 * Counts down from sec seconds and writes the time left into the Text on the same object. SetSec
 * and SetCallback configure the timer, and Go starts it. FixedUpdate then adds the fixed step to
 * the elapsed time and redraws. At zero the timer fires the callback and can deactivate its
 * object.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class Chrono : MonoBehaviour {

	public float sec = -1.0F;

	private float startTime;
	private bool started;
	private float elapseTime;

	public bool end;

	private CallbackEventHandler callback;
	private bool DisableAfterTime;

	public delegate void CallbackEventHandler();

	public void SetSec( float s )
	{
		sec = s;

		if ( sec > 0 ) {
			this.gameObject.SetActive( true );
		}
	}

	public void SetCallback( bool _DisableAfterTime, CallbackEventHandler c )
	{
		callback = c;
		DisableAfterTime = _DisableAfterTime;
	}

	public void Go()
	{
		// elapseTime keeps growing and is never reset, so the countdown starts from the current
		// elapsed value. Calling Go again restarts a full sec.
		startTime = elapseTime;
		started = true;
		end = false;
	}

	private void Display()
	{
		float toTime = sec - (elapseTime - startTime);

		if ( toTime <= 0 ) {
			toTime = 0;
			// The callback runs once, when the countdown first reaches zero.
			if ( callback != null && !end ) {
				callback();
			}
			end = true;
			if ( DisableAfterTime ) {
				this.gameObject.SetActive( false );
			}
		}


        // Hours appear only when they are nonzero: 90 s left shows 01:30, and 3700 s shows
        // 01:01:40.
        TimeSpan t = TimeSpan.FromSeconds( toTime );

		string answer = "";

		if ( t.Hours > 0 ) {
			answer = string.Format("{0:D2}:{1:D2}:{2:D2}", 
			                            t.Hours, 
			                            t.Minutes,
			                            t.Seconds);
		} else {
			answer = string.Format("{0:D2}:{1:D2}", 
				                            t.Minutes,
				                            t.Seconds);
		}

		this.GetComponent<Text>().text = answer;

	}

	void FixedUpdate () {

		if ( started ) {
			elapseTime += Time.fixedDeltaTime;
			Display();
		}

	}
}
