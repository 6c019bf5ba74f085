/*
 * Writes the store's localized price into this Text, for the product of the buyOnclick two levels
 * up. It retries with a growing delay until the store returns a price.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class DisplayInAppPrice : MonoBehaviour {

	private string key;
	public bool UpperCase;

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

		// The key is read again from productId on each try, so the variant suffix appended below
		// is never added twice.
		key = this.transform.parent.parent.GetComponent<buyOnclick>().productId;
		
		if ( key.Contains( "inapp" ) ) {
			if ( ! Config.GetInstance().abBanqueInit ) {
				return;
			}
			key += Config.GetInstance().abBanque;
		}

		string msg = Banque.GetLocalizedPrice(Config.GetInstance().inAppRoot + key);
	
		Debug.Log( "price " + msg + " key " + key );

		// An empty, null or "0" result means the store has no price yet. mStarted stays false, so
		// polling continues.
		if ( msg == "" || msg == null || msg == "0" ) {
			return;
		}

		mStarted = true;
		this.GetComponent<Text>().text = msg;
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
