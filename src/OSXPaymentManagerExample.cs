/*
 * Wraps OSXInAppPurchaseManager for the store examples. init registers two product IDs and
 * attaches handlers once, guarded by a static flag, then starts a store load on every call.
 * Purchases go through buyItem, while transaction, restore, verification and store-init results
 * arrive asynchronously at the private static handlers, which log them or show them in OSXMessage
 * popups.
 */
using UnityEngine;


public class OSXPaymentManagerExample {

	public const string SMALL_PACK 	= "my.product1";
	public const string NC_PACK 	= "my.product2";
	
	
	
	
	private static bool IsInited = false;
	
	public static void init() {
		if(!IsInited) {
			OSXInAppPurchaseManager.instance.addProductId(SMALL_PACK);
			OSXInAppPurchaseManager.instance.addProductId(NC_PACK);
			
			OSXInAppPurchaseManager.instance.OnTransactionComplete += OnTransactionComplete;
			OSXInAppPurchaseManager.instance.OnRestoreComplete += onRestoreTransaction;
			OSXInAppPurchaseManager.instance.OnVerificationComplete += onVerificationResponce;
			OSXInAppPurchaseManager.instance.OnStoreKitInitComplete += onStoreKitInited;

			
			IsInited = true;
		}



		// Outside the guard, so each init call, for example each Awake of the market scene, loads
		// the store again while the handlers stay attached only once.
		OSXInAppPurchaseManager.instance.loadStore();
		
		
	}
	
	public static void buyItem(string productId) {
		OSXInAppPurchaseManager.instance.buyProduct(productId);
	}
	
	
	private static void UnlockProducts(string productIdentifier) {
		if(productIdentifier == SMALL_PACK) {
		} else if(productIdentifier == NC_PACK) {
		}
	}
	
	private static void OnTransactionComplete(OSXStoreKitResponse responce) {
		Debug.Log("OnTransactionComplete: " + responce.productIdentifier);
		Debug.Log("OnTransactionComplete: state: " + responce.state);
		

		// Only Purchased and Restored reach UnlockProducts; any other state is just logged and
		// shown.
		switch(responce.state) {
			case OSXInAppPurchaseState.Purchased:
			case OSXInAppPurchaseState.Restored:
				UnlockProducts(responce.productIdentifier);
				break;
		}



		OSXMessage.Create("Store Kit Response", "product " + responce.productIdentifier + " state: " + responce.state);
		
	}
	
	
	
	private static  void onRestoreTransaction(OSX_Result result) {
		if(result.IsFailed) {
			OSXMessage.Create("Fail", "Restore Failed");
		} 
		
		if(result.IsSucceeded) {
			OSXMessage.Create("Success", "Restore Success");
		}
	}
	
	private static void onVerificationResponce(OSXStoreKitVerificationResponse responce) {
		OSXMessage.Create("Verification", "Transaction verification status: " + responce.status);
		Debug.Log("ORIGINAL JSON ON: " + responce.originalJSON);
	}
	
	
	private static void onStoreKitInited(OSX_Result result) {
		if(result.IsSucceeded) {
			// Detaches only on success, so after a failure the handler stays attached and reports
			// the outcome of the next loadStore.
			OSXInAppPurchaseManager.instance.OnStoreKitInitComplete -= onStoreKitInited;
			OSXMessage.Create("StoreKit Inited", "Avaliable products cound: " +  OSXInAppPurchaseManager.instance.products.Count);
		}
		
		if(result.IsFailed) {
			OSXMessage.Create("StoreKit Inited", "StoreKit Inited Fail");
		}
	}
	
	
}
