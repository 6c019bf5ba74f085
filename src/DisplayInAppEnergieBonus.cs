/*
 * Shows, as a percentage in this Text, how much more energy per unit of price a product gives than
 * the reference in-app product. It retries with the same growing delay as the other store labels
 * until the configuration and both prices are available.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class DisplayInAppEnergieBonus : MonoBehaviour {

	public int palier;
	public string productId;
	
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

		string otherInApp = "inapp1";
		string product = this.productId;

		if ( ! Config.GetInstance().abBanqueInit ) {
			return;
		}
		otherInApp += Config.GetInstance().abBanque;

		int pbonus = 0;
		int pclassique = 0;

		// For palier -1 the product id is used as it is, with the early-bird amount. Otherwise the
		// id gets the store variant suffix and uses its tier amount.
		if ( palier == -1 ) {
			pclassique = Config.GetInstance().BanquePalierEnergieEarlybird;
		} else {
			product += Config.GetInstance().abBanque;
			pclassique = Config.GetInstance().BanquePalierEnergie[palier];
		}
		pbonus = Config.GetInstance().BanquePalierEnergie[1];

		decimal tarifparclassique = Banque.GetPriceWithoutCurrency( Config.GetInstance().inAppRoot + otherInApp );
		// A zero or negative price means prices have not loaded yet. Returning here leaves
		// mStarted false, so a later retry checks again.
		if ( tarifparclassique <= 0 ) {
			return;
		}

		decimal tarifparbonus = Banque.GetPriceWithoutCurrency( Config.GetInstance().inAppRoot + product );
		if ( tarifparbonus <= 0 ) {
			return;
		}

		Debug.LogError("TARIF " 
		               + palier + " " 
		               + pbonus + " " + pclassique + " "
		               + tarifparclassique + " "
		               + tarifparbonus );

		// Computes energy per unit of price for each product. With 100 energy at price 2 and 300
		// at price 4, the rates are 50 and 75, and the label reads +50%.
		float classique = pbonus / (float)tarifparclassique;
		float bonus = pclassique / (float)tarifparbonus;

		string msg = "+" + Mathf.Round( (bonus/classique-1)*100 ) + "%";
		
		// Gains above 150 percent are shown without a number.
		if ( Mathf.Round( (bonus/classique-1)*100 ) > 150 ) {
			msg = "+ %";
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
