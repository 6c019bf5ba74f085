/*
 * Controls a panel that lets the player enter a secret story step, either by meeting an influence
 * condition or by buying a product. Init supplies the step, the comparison operator and the
 * threshold. Open shows the panel and starts polling the server for a purchase, and Close stops
 * the polling. A store purchase, a positive server check or a met condition each lead to
 * LetsGoEtapeSecrete, which fades the screen and asks HistoireGoogleFU to jump to the step. The
 * static polling fields are shared by every instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

public class LongStory : MonoBehaviour
{
	public string url = "gateway.php?action=ab_get&ab_key=secret";
	public string urlCheckIfWebPurchase = "gateway.php?action=web_purchase_secret_check";

	private int etapeSecrete;
	private string influenceCondition;
	private int influenceValeur;
	public string productId;
	public GameObject ExpliGO;
	
	public static bool checkIfPurshased = false;
	public static float secondesBetweenCheckServer = 10.0f;
	public static float elapseTime = 0.0f;
	public static string phrase = "";

	void Start(){
		Messenger.AddListener<string>(Banque.PURCHASE_COMPLETE,callback);
	}

	void Update () {
		if(checkIfPurshased == true){
			// Polling stops when the current phrase differs from the one stored by ClickOnBanque.
			if(phrase != HistoireGoogleFU.GetInstance().phrase.ToString()){
				checkIfPurshased = false;
				return;
			}

			elapseTime += Time.deltaTime;
			// With the default 10 s interval, a check is posted about every ten seconds of frame
			// time. The timer restarts at zero after each post.
			if(elapseTime>secondesBetweenCheckServer){
				elapseTime = 0.0f;
				StartCoroutine(CheckIfWebPurchase());
			}
		}
	}

	void OnApplicationPause(bool pause) {
		if(!pause) {
			StartCoroutine(CheckIfWebPurchase());
		}
	}
	
	public IEnumerator CheckIfWebPurchase(){
		GetWWWCrypt myWWW = GetWWWCrypt.GetInstance();
		
		SortedDictionary<string, string> SD = new SortedDictionary<string, string>();
		SD.Add("histoire",HistoireGoogleFU.GetInstance().histoire.ToString());
		SD.Add("chapitre",HistoireGoogleFU.GetInstance().chapitre.ToString());
		SD.Add("scene",HistoireGoogleFU.GetInstance().scene.ToString());
		SD.Add("phrase",HistoireGoogleFU.GetInstance().phrase.ToString());
		
		myWWW.POST(urlCheckIfWebPurchase, SD, CallbackCheckIfWebPurchase, delegate(){ });
		
		yield return 1;
	}

	public void CallbackCheckIfWebPurchase(SortedDictionary<string, string> SD){
		// Any value other than 1 leaves polling running. A missing ok key or a non-numeric value
		// throws here.
		if(int.Parse(SD["ok"]) == 1){
			checkIfPurshased = false;
			LetsGoEtapeSecrete();
		}
	}

	public void callback(string sku){
		// Accepts the SKU with or without the Config inAppRoot prefix, since ClickOnBanque buys
		// the prefixed form.
		if(sku == productId || sku == Config.GetInstance().inAppRoot+productId){
			LetsGoEtapeSecrete();
			// Records the unlock, so ConditionOK treats this step and threshold as met from then
			// on.
			MyPlayerPrefs.SetInt("histoire_longue_"+etapeSecrete+"_"+influenceValeur, 1);
			ExpliGO.GetComponent<LongStoryExpli>().Close();
			Close();
		}
	}

	private void LetsGoEtapeSecrete(){
		FadeOut.GetInstance().RestoreFader();

		// The chained steps are a 2 s fade in, a 0.5 s pause, the jump to the step, a 2 s fade
		// out, and then destroying the fader.
		Fader.Instance.
			FadeIn(2.0f).
			Pause(0.5f).
			StartCoroutine(this, LetsGoEtapeSecrete2()).
			FadeOut(2.0f).
			StartCoroutine(this, FadeOut.GetInstance().DestroyFader());

		ExpliGO.GetComponent<LongStoryExpli>().Close();
		Close();
	}

	private IEnumerator LetsGoEtapeSecrete2(){
		HistoireGoogleFU.GetInstance().ClickOnLongStory(etapeSecrete);
		yield break;
	}

	public void LetsGoEtapeNormale(){
		Confirm.GetInstance().Display(
            delegate(){
				Close();
				ExpliGO.GetComponent<LongStoryExpli>().Close();
				StartCoroutine(WaitAndGoEtapeNormale());
			},
			i18n.GetInstance().getTranslation("HISTOIRE_LONGUE_CONFIRM_NORMALE_EXPLI")
		);
	}

	private IEnumerator WaitAndGoEtapeNormale(){
		yield return new WaitForSeconds(0.5f);
		HistoireGoogleFU.GetInstance().ClickOnPnjTexte();
	}
	
	public void ClickOnEtapeSecrete(){
		if(ConditionOK()){
			LetsGoEtapeSecrete();
        }else{
			ClickOnBanque();
        }
	}

	/// <summary>
	/// influenceCondition must be one of &lt;, &lt;=, &gt; or &gt;=. Any other string makes the
	/// influence test false.
	/// </summary>
	public void Init(int _etapeSecrete, string _influenceCondition, int _influenceValeur){
		etapeSecrete = _etapeSecrete;
		influenceCondition = _influenceCondition;
		influenceValeur = _influenceValeur;
	}

	private bool ConditionOK(){
		bool result = false;
		int influenceDebloquage = HistoireGoogleFU.GetInstance().GetInfluence();
		if(influenceCondition == "<"){
			result = influenceDebloquage < influenceValeur;
		}else if(influenceCondition == "<="){
			result = influenceDebloquage <= influenceValeur;
		}else if(influenceCondition == ">"){
			result = influenceDebloquage > influenceValeur;
		}else if(influenceCondition == ">="){
			result = influenceDebloquage >= influenceValeur;
		}

		// A stored purchase for this step and threshold overrides the comparison. For example,
		// with >= and 50, an influence of 40 fails unless the key histoire_longue_<step>_50 holds
		// 1.
		if(MyPlayerPrefs.GetInt("histoire_longue_"+etapeSecrete+"_"+influenceValeur, 0) == 1){
			result = true;
		}

		return result;
	}

	public void Open(){
		if(ConditionOK()){
			transform.Find("Expli").GetComponent<Text>().text = i18n.GetInstance().getTranslation("HISTOIRE_LONGUE_ASSEZ_INFLUENCE");
        }else{
			transform.Find("Expli").GetComponent<Text>().text = i18n.GetInstance().getTranslation("HISTOIRE_LONGUE_PAS_ASSEZ_INFLUENCE");
        }
		gameObject.GetComponent<TweenUIPosition>().PlayForward();
		BackButton.GetInstance().Register(Close);

		checkIfPurshased = true;
	}

	public void Close(){
		EventSystem.current.SetSelectedGameObject(transform.parent.Find("MenuBtn").gameObject);
		gameObject.GetComponent<TweenUIPosition>().PlayReverse();
		BackButton.GetInstance().Unregister(Close);

		checkIfPurshased = false;
	}

	public void ClickOnBanque(){
		GetWWWCrypt myWWW = GetWWWCrypt.GetInstance();
		
		SortedDictionary<string, string> SD = new SortedDictionary<string, string>();

		myWWW.POST(url, SD, delegate(SortedDictionary<string, string> SD2){
			if(SD2.ContainsKey("cohorte")){
				// Replaces the last character of productId with the server's cohort. For example,
				// a product ending in 1 with cohorte 2 becomes one ending in 2.
				productId = productId.Substring(0,productId.Length-1);
				productId += SD2["cohorte"];
			}
			
			// Starts polling and records the phrase that Update compares against.
			checkIfPurshased = true;
			phrase = HistoireGoogleFU.GetInstance().phrase.ToString();
			Banque.purchase(Config.GetInstance().inAppRoot+productId);
		}, delegate(){
			
		});

	}
}
