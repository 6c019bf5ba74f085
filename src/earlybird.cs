/*
 * Runs a timed discount offer: the saved end time and bought flag load at start,
 * CallbackGetServerPromo sets the countdown from the server's end and current timestamps, and
 * Update counts it down each frame, showing or hiding the offer button and writing the remaining
 * time as text. A local reminder is scheduled one day before the end, at most once per end time.
 * Open shows the panel only if the offer was not bought, and Toggle alternates Open and Close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class Earlybird : MonoBehaviour
{
	public string urlPromo = "http://localhost:9080/gateway.php?action=promo";

	private int fin;

	public float secondesAvantFin = 0; // Nombre de secondes avant la fin la reduction. 
	public GameObject Display1;
	public GameObject EarlyBirdBtn;

	public bool alreadyBought;

	bool open;

	private static Earlybird Instance;

	public static Earlybird GetInstance ()
	{
		return Instance;
	}

	void Awake ()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		fin = MyPlayerPrefs.GetInt ("earlybird_fin", 0);
		alreadyBought = MyPlayerPrefs.GetInt ("earlybird_already", 0) == 1;
	}

	public void CallbackGetServerPromo (SortedDictionary<string, string> SD)
	{
		if (bool.Parse (SD ["promo"])) {
			fin = int.Parse (SD ["fin"]);
			// Seconds left are measured against the server's timestamp, not the device clock; for
			// example fin 200000 and timestamp 100000 give 100000 s.
			secondesAvantFin = fin - int.Parse (SD ["timestamp"]);
			MyPlayerPrefs.SetInt ("earlybird_fin", fin);
			MyPlayerPrefs.SetInt ("earlybird_already", 0);
			alreadyBought = false;

			//Notification 24H avant la fin si elle n'a pas déjà été faite
			if (secondesAvantFin > 24 * 3600 && MyPlayerPrefs.GetInt ("local_notif_promo", 0) != fin) {
				LocalNotification.CancelNotification (MyPlayerPrefs.GetInt ("earlybird_notif", 0));
				int notif_id = LocalNotification.LocalShedule ((int)(secondesAvantFin - 24 * 3600), i18n.GetInstance ().getTranslation ("PROMO_24H"), true, 1);
				MyPlayerPrefs.SetInt ("earlybird_notif", notif_id);
				MyPlayerPrefs.SetInt ("local_notif_promo", fin);
			}

			if (secondesAvantFin > 0) {
				base.transform.Find ("container/EnProfiter").gameObject.SetActive (true);
				EarlyBirdBtn.SetActive (true);
			}
		}
	}

	public void Open ()
	{
		if (!alreadyBought) {
			open = true;
			BackButton.GetInstance ().Register (Close);
			gameObject.GetComponent<TweenUIPosition> ().PlayForward ();

			EventSystem.current.SetSelectedGameObject (base.transform.Find ("container/BoutonPrix").gameObject);
		}
	}

	public void Close ()
	{
		open = false;
		BackButton.GetInstance ().Unregister (Close);
		gameObject.GetComponent<TweenUIPosition> ().PlayReverse ();

		EventSystem.current.SetSelectedGameObject (base.transform.parent.Find ("EarlyBirdBtn").gameObject);
	}

	public void Toggle ()
	{
		if (open)
			Close ();
		else
			Open ();
	}

	// Update is called once per frame
	void Update ()
	{
		// During cut scenes the button stays hidden and the countdown is paused.
		if (HistoireGoogleFU.GetInstance ().inCutScene) {
			EarlyBirdBtn.SetActive (false);
			return;
		}

		if (alreadyBought) {
			EarlyBirdBtn.SetActive (false);
			return;
		}

		secondesAvantFin -= Time.deltaTime;
		if (secondesAvantFin <= 0) {
			base.transform.Find ("container/EnProfiter").gameObject.SetActive (false);
			EarlyBirdBtn.SetActive (false);
		} else {
			base.transform.Find ("container/EnProfiter").gameObject.SetActive (true);
			EarlyBirdBtn.SetActive (true);
		}

		string text = ReadableTime.SecondesToReadableTime (secondesAvantFin);
		if (Display1 != null) {
			Display1.GetComponent<Text> ().text = text;
		}
	}
}
