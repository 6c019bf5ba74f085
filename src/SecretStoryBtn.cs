/*
 * Buys a secret story product and, when the store reports that product purchased, plays a fade and
 * slides the parent panel away. OnClick first asks the server for a cohort, which replaces the
 * last character of productId before the purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

public class SecretStoryBtn : MonoBehaviour
{
	public string histoireFile = "";
	public string url = "gateway.php?action=ab_get&ab_key=secret";
	public string productId;

	void Start(){
		Messenger.AddListener<string>(Banque.PURCHASE_COMPLETE,callback);
	}
	
	public void OnClick(){
		GetWWWCrypt myWWW = GetWWWCrypt.GetInstance();
		
		SortedDictionary<string, string> SD = new SortedDictionary<string, string>();
		
		myWWW.POST(url, SD, delegate(SortedDictionary<string, string> SD2){
			if(SD2.ContainsKey("cohorte")){
				productId = productId.Substring(0,productId.Length-1);
				productId += SD2["cohorte"];
			}
			
			// Bought without the Config inAppRoot prefix, and callback matches only this exact
			// SKU.
			Banque.purchase(productId);
		}, delegate(){
			Alert.GetInstance().Display(delegate(){}, i18n.GetInstance().getTranslation("ERROR_CONNEXION_SERVER"));
		});
	}

	public void callback(string sku){
		if(sku == productId){
			FadeOut.GetInstance().RestoreFader();

			Fader.Instance.
				FadeIn(2.0f).
				Pause(0.5f).
				StartCoroutine(this, LoadSecretStory()).
				FadeOut(2.0f);

			transform.parent.GetComponent<TweenUIPosition>().PlayReverse();
		}
	}

	private IEnumerator LoadSecretStory(){
		yield break;
	}
}
