/*
 * Runs in-app purchases through Unibill and has the game server confirm each one before the item
 * is granted. Start subscribes to four Unibiller events and starts initialisation; from then on
 * everything is driven by events. purchase() starts a store purchase, onPurchased posts the
 * receipt and player identifiers to a PHP callback, and valideReceipt waits for the reply. Only a
 * reply body of exactly "1" reports the purchase to the tracking calls and broadcasts
 * PURCHASE_COMPLETE through Messenger, which BanqueCallback listens for; any other reply is sent
 * back to the server as a bank error. The static helpers read prices and purchase counts from the
 * Unibill inventory.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Unibill;
using Unibill.Impl;
using UnibillDemo;
using GooglePlayGames;

public class Banque : MonoBehaviour {

	/// <summary>
	/// Messenger event name shared with BanqueCallback; the broadcast carries the purchased item
	/// id.
	/// </summary>
	public static string PURCHASE_COMPLETE = "PURCHASE_COMPLETE";
	/// <summary>
	/// Becomes true as soon as Unibill reports back, whatever the result, so it does not mean that
	/// initialisation succeeded.
	/// </summary>
	public bool Initialised;

	void Start () {
		// Without the inventory resource the object disables itself before subscribing, so it
		// never handles purchase events.
		if(Resources.Load("unibillInventory.json") == null) {
			Debug.LogError("You must define your purchasable inventory within the inventory editor!");
			gameObject.SetActive(false);
			return;
		}

		// Handlers are attached before Initialise, so the ready event cannot fire before
		// onInitialised is listening.
		Unibiller.onBillerReady += onInitialised;
		Unibiller.onTransactionsRestored += onTransactionsRestored;
		Unibiller.onPurchaseFailed += onFailed;
		Unibiller.onPurchaseCompleteEvent += onPurchased;
		    
		// Kick off the initialisation process - everything else is event driven
		Unibiller.Initialise(null);
	}


	private void onInitialised(UnibillState result) {
        Debug.Log("Unibill onInitialised "+result);
		Initialised = true;

        if(UnibillState.CRITICAL_ERROR == result ||
        UnibillState.SUCCESS_WITH_ERRORS == result) {
                // Builds one log line with a separator after each error, so errors A and B give "A
                // ---- B ---- ". An empty Errors array leaves the string empty and nothing is
                // logged.
                string errors = "";

                // Collate error messages
                for(int i = 0; i < Unibiller.Errors.Length; i++) {
                        errors += Unibiller.Errors[i] + " ---- ";
                }

                if(errors != "") {
                	Debug.Log("Errors "+errors);
                }
        }
	}

	private void onTransactionsRestored(bool success) {
		Debug.Log("onTransactionsRestored");
		Debug.Log(success);
	}

	private void onFailed(Unibill.PurchaseFailedEvent e) {
		HidePreloader();
		Debug.Log("Purchase failed: " + e.PurchasedItem.Id);
		Debug.Log(e.Reason);
	}

	private void onPurchased(Unibill.PurchaseEvent e) {
		HidePreloader();
		// Pushes the elapsed time past the server-check interval and turns off the interstitial
		// that BanquePopup would show on its next close.
		GetTimeStamp.GetInstance ().elapseTime = GetTimeStamp.GetInstance ().secondesBetweenCheckServer + 1;
		BanquePopup.GetInstance ().nextDisplayAdsOrNot = false;

		Debug.Log("onPurchased");
		Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
		Debug.Log("Receipt: " + e.Receipt);
		Debug.Log(string.Format("{0} has now been purchased {1} times.", e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));

		// Receipt validation form sent to the server
		WWWForm theForm = new WWWForm();
		theForm.AddField("receipt", e.Receipt);
		theForm.AddField("user_id", Joueur.GetInstance ().GetUserID ());
		theForm.AddField("curr", e.PurchasedItem.isoCurrencySymbol.ToString());
		// The decimal price is narrowed to float before it is formatted as text.
		theForm.AddField("amount", ((float) e.PurchasedItem.priceInLocalCurrency).ToString());
        theForm.AddField("apps", GetWWWCrypt.GetInstance().apps);
       	theForm.AddField("connect_idfa", Joueur.GetIDFA());
		theForm.AddField("connect_idfv", SystemInfo.deviceUniqueIdentifier);
		theForm.AddField("connect_idfa_first", Joueur.GetInstance().GetFirstIDFA());
		theForm.AddField("connect_idfv_first", Joueur.GetInstance().GetFirstDeviceId());

		// Optional identifiers are sent only when available: the FB id when it is non-null, and
		// the Play Games id only when that user is authenticated.
		if(FBCaller.GetFBUserId() != null)
			theForm.AddField("fbid", FBCaller.GetFBUserId());

		if(PlayGamesPlatform.Instance.localUser.authenticated) {
			theForm.AddField("gpid", PlayGamesPlatform.Instance.localUser.id);
		} 

		string php = "";
		// Amazon builds post to their own callback script. The path is appended directly to
		// Config.host, so host must end with a slash.
		if(Amazon.isItAmazon())
		{
			php = "Banque/callback_amazon.php";
		}
		else
		{
			php = "Banque/callback_android.php";
		}

		php = Config.GetInstance().host+php;

		Debug.LogWarning(php);
		Debug.LogWarning(theForm);
		WWW www = new WWW(php, theForm);
		StartCoroutine(valideReceipt(www, e));
	}

	IEnumerator valideReceipt(WWW www, Unibill.PurchaseEvent e) {
		Debug.LogWarning("valideReceipt before yield");
		
		yield return www;

		Debug.Log("On www return "+e.PurchasedItem.Id);
		Debug.Log(www.text);
		// Any body other than exactly "1", including the result of a failed request, counts as a
		// rejected receipt.
		if (www.text == "1") {
			// FB
			FBCaller.GetInstance().TrackPurchase(((float) e.PurchasedItem.priceInLocalCurrency)*0.7f, e.PurchasedItem.isoCurrencySymbol.ToString());
			MyGameAnalytics.TrackPurchase(e.PurchasedItem.Id, e.PurchasedItem.isoCurrencySymbol.ToString(), ((float) e.PurchasedItem.priceInLocalCurrency)*0.7f);
            

			// The item is granted only here, after server validation, through listeners such as
			// BanqueCallback.callback.
			Messenger.Broadcast<string>(PURCHASE_COMPLETE, e.PurchasedItem.Id);
			AppsFlyerTracking.TrackPurchase(e.PurchasedItem.isoCurrencySymbol.ToString(), (((float) e.PurchasedItem.priceInLocalCurrency)*0.7f).ToString());
		}
		else
		{
			// Reports the error, reply text and receipt back to the server; both result callbacks
			// are empty, so the outcome of this report is ignored.
			string error = www.error;
			string text = www.text;

			GetWWWCrypt.GetInstance().POST("gateway.php?action=bank_error", 
			new SortedDictionary<string, string> {
				{"error", "valideReceipt " + error + " " + text + " " + e.Receipt}
			}, 
			delegate(SortedDictionary<string, string> SD2) 
			{ 
			}, 
			delegate() 
			{  
                        
			});
		}
	}
		

	/*
	 * Banque.GetLocalizedPrice("inapp1")
	 */
	public static string GetLocalizedPrice(string purchasableId) {
		// Returns an empty string when the id is not in the inventory.
		PurchasableItem item = Unibiller.GetPurchasableItemById (purchasableId);

		if(item != null)
			return item.localizedPriceString;
		else
			return "";
	}

	/// <summary>
	/// An unknown id gives 0 instead of a price.
	/// </summary>
	public static decimal GetPriceWithoutCurrency(string purchasableId) {
		PurchasableItem item = Unibiller.GetPurchasableItemById (purchasableId);

		if(item != null)
			return item.priceInLocalCurrency;
		else
			return 0;
	}

	/*
	 * Banque.purchase("inapp1");
	 */
	public static void purchase(string purchasableId) {
		// The result arrives later through onPurchased or onFailed, both of which call
		// HidePreloader.
		ShowPreloader();
        Debug.Log("Banque.cs Purchase "+purchasableId);
		Unibiller.initiatePurchase(purchasableId, "");
	}

	public static void restore() {
	}

	public static int getPurchaseCount(string purchasableId) {
		return Unibiller.GetPurchaseCount (purchasableId);
	}

	public static void ShowPreloader() {
	}

	public static void HidePreloader() {
	}
}
