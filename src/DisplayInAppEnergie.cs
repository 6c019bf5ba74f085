/*
 * Writes the energy granted by a store tier into this Text once the store configuration has
 * loaded. Update checks for up to three frames. After that, ResetMaxTry waits 1 s, then 1.5 s,
 * then 2.25 s and so on, allowing one more check after each wait. Once mStarted is set, polling
 * stops.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class DisplayInAppEnergie : MonoBehaviour {

	public int palier;

	private bool mStarted;
	
	private int TryMax = 3;
	private float waitSec = 1.0f;
	
	private bool TryResetInProgress;

	private i18n Translator;

	void Update() {
		
		if ( mStarted ) {
			return;
		}
		
		if ( TryMax <= 0 ) {
			StartCoroutine( ResetMaxTry() );
			return;
		}
		
		TryMax--;

		if ( ! Config.GetInstance().abBanqueInit ) {
			return;
		}
		
		mStarted = true;

		Text t = this.GetComponent<Text>();
		
		// A negative palier selects the early-bird amount instead of an index into
		// BanquePalierEnergie.
		if ( palier >=0 ) {
			t.text = i18n.GetInstance().getTranslation( "ENERGIE" ) 
						+ " +" + Config.GetInstance().BanquePalierEnergie[palier];
		} else {
			t.text = i18n.GetInstance().getTranslation( "ENERGIE" ) 
						+ " +" + Config.GetInstance().BanquePalierEnergieEarlybird;
		}
	}
	
	IEnumerator ResetMaxTry() {
		
		if ( ! TryResetInProgress ) {
			TryResetInProgress = true;
			yield return new WaitForSeconds( waitSec );
			waitSec *= 1.5f;
			
			TryMax = 1;
			TryResetInProgress = false;
		}
		yield return 1;
	}
}
