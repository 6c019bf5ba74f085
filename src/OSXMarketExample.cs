/*
 * Shows an in-app purchase test panel. Awake asks OSXPaymentManagerExample to set up the store,
 * and OnGUI draws buttons that buy one of two product IDs, restore earlier purchases or verify the
 * last purchase against a receipt endpoint; results reach the handlers that init attached.
 */
using UnityEngine;

public class OSXMarketExample  : MonoBehaviour {


	void Awake() {
		OSXPaymentManagerExample.init();
	}
	
	void OnGUI() {
		int buttom_x = 5;
		int buttom_y = 5;
		int step = 40;
		int w = 200;
		int h = 30;
		int space_h = 205;
		int space = 35;


		GUI.Label(new Rect(buttom_x, buttom_y, Screen.width, 40), "In-App Purchases");
		
		buttom_y += step;
		
		//-------------------------
		if(GUI.Button(new Rect(buttom_x, buttom_y, w,h), "Perfrom Buy")) {
			OSXPaymentManagerExample.buyItem("your.product.id1.here");
		}
	
		
		//-------------------------
		int buttom2_x = buttom_x + space_h;
		if(GUI.Button(new Rect(buttom2_x, buttom_y, w,h), "Perfrom Buy2")) {
			OSXPaymentManagerExample.buyItem("your.product.id2.here");
		}
		
		
		//-------------------------
		int buttom3_x = buttom2_x + space_h;
		if(GUI.Button(new Rect(buttom3_x, buttom_y, w, h), "Restore Purshases")) {
			OSXInAppPurchaseManager.instance.restorePurchases();
		}
		
		buttom_x = 5;
		// Second row: y moves from 45 to 80, back at x 5.
		buttom_y += space;
		//-----------------
		if(GUI.Button(new Rect(buttom_x, buttom_y, w,h), "Verifay Last Purshase")) {
			OSXInAppPurchaseManager.instance.verifyLastPurchase("https://sandbox.itunes.apple.com/verifyReceipt");
		}
	}
}
