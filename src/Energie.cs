/*
 * Tracks the player's energy through a scene singleton: DisplayNRJ writes daily and bonus counts
 * from the server into the energy button, Decrease asks the server to spend energy for the current
 * story line, and a refused spend opens an alert that leads to the bank or early bird popup. Awake
 * stores the instance that GetInstance returns, and Start fetches the translator that DisplayNRJ
 * and DisplayAlert read.
 */
using System;
using SimpleJSON;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Energie : MonoBehaviour {

    public string urlSpendEnergie = "gateway.php?action=histoire_spendenergie";
    Energie() {
    }
    /// <summary>
    /// Set in Awake, so GetInstance returns the scene's component once it has woken.
    /// </summary>
    private static Energie Instance;
    public GameObject EnergieBtn;
    public GameObject AlertTextPopup;
    public GameObject BanquePopup;
    public GameObject EarlyBirdPopup;
    public GameObject Loader;
    /// <summary>
    /// Daily plus bonus energy from the latest DisplayNRJ call, e.g. 40 daily and 10 bonus give 50.
    /// </summary>
    public int sumEnergieRestante;
    public int energie_quotidienne;


    i18n Translator;
    void Awake() {
        Instance = this;
    }

    void Start() {
        Translator = i18n.GetInstance();
        this.LoadNRJ();
    }

    public static Energie GetInstance() {
        if (Instance == null) {
            Instance = new Energie();
            Instance.Translator = i18n.GetInstance();
        }
        return Instance;
    }

    void LoadNRJ() {
    }

    public delegate void CallbackEventHandler(SortedDictionary<string, string> post);
    /// <summary>
    /// Shows the loader while the request is open. The callback runs only when the reply's "ok" is
    /// "1"; any other value opens the not-enough-energy alert and clears nextInProgress so
    /// advancing is unblocked.
    /// </summary>
    public void Decrease(CallbackEventHandler C) {
        GetWWWCrypt W=GetWWWCrypt.GetInstance();
        SortedDictionary<string, string> SD2 = new SortedDictionary<string, string>();
        SD2.Add("histoire", HistoireGoogleFU.GetInstance().histoire.ToString());
        SD2.Add("chapitre", HistoireGoogleFU.GetInstance().chapitre.ToString());
        SD2.Add("scene", HistoireGoogleFU.GetInstance().scene.ToString());
        SD2.Add("phrase", HistoireGoogleFU.GetInstance().ecran._PHRASE.ToString());
        SD2.Add("next", HistoireGoogleFU.GetInstance().ecran._NEXT);
        SD2.Add("langue", i18n.GetInstance().GetLangue());
        // Read from a per-story, per-chapter key, e.g. story 3 chapter 2 reads
        // "influence_3_chapitre_2", defaulting to 0 when the key is unset.
        SD2.Add("influence", MyPlayerPrefs.GetInt("influence_" + HistoireGoogleFU.GetInstance().histoire + "_chapitre_" + HistoireGoogleFU.GetInstance().chapitre, 0).ToString());
        Loader.SetActive(true);
        W.POST(urlSpendEnergie, SD2, delegate (SortedDictionary<string, string> SD) {
            Loader.SetActive(false);
            if (SD["ok"] == "1") {
                C(SD);
            }
            else {
                this.PopupPasAssezEnergie(); // si l'utilisateur n'a pas assez d'énergie on lui ouvre le popup banque
                HistoireGoogleFU.GetInstance().nextInProgress = false; // on débloque next
            }
        }, delegate () {
            Loader.SetActive(false);
            Alert.GetInstance().Display(delegate () {
                // on recharge la scene
                Application.LoadLevelAsync("Main"); // on passe par ici (et non sur "Histoire" car c'est une scène relative à l'utilisateur)
            }, i18n.GetInstance().getTranslation("ERROR_CONNEXION_SERVER"));
        });
    }

    /// <summary>
    /// Only the daily amount is shown against the limit: 40 daily and 10 bonus display 40 over
    /// Config's MaxNrj, with " +10" and the bonus label on the second text.
    /// </summary>
    public void DisplayNRJ(int energie, int energie_bonus) {
        this.sumEnergieRestante = energie + energie_bonus;
        this.energie_quotidienne = energie;
        // on met à jour l'info sur la quantité d'energie restante dans le bouton prendre son energie
        EnergieBtn.transform.Find("Text").GetComponent<Text>().text = Translator.getTranslation("ENERGIE").ToUpper() + " " + energie + "/" + Config.GetInstance().MaxNrj;
        EnergieBtn.transform.Find("TextEnergieBonus").GetComponent<Text>().text = " +" + energie_bonus + " " + i18n.GetInstance().getTranslation("ENERGIE_BONUS");

        // si l'energie quotidienne est épuisée, on autorise l'affichage de l'offre early bird
        if(energie <= 0 && MyPlayerPrefs.GetInt("earlybird_can_see", 0) == 0) {
            MyPlayerPrefs.SetInt("earlybird_can_see", 1);
        }

        if (energie <= 100) {
            Debug.Log("videoDuJour Energie DisplayNRJ <= 100");
            Joueur.GetInstance().videoDuJour();
        }
    }

    public void BanqueIncrease(int n) {
    }

    public void PopupBanque() {
        this.OpenBanque();
    }

    public void PopupPasAssezEnergie() {
        this.DisplayAlert();
    }
    public void DisplayAlert() {
        // Dismissing the alert runs OpenBanque, so the popup choice happens only after the message
        // is closed.
        AlertTextPopup.GetComponent<Alert>().Display(OpenBanque, Translator.getTranslation("PAS_ASSEZ_ENERGIE"));
    }

    /// <summary>
    /// Popup references are looked up again by scene path when missing or lacking the expected
    /// component. With freeBuy set the bank opens; otherwise the early bird popup opens while its
    /// countdown is above zero, and the bank once it has run out.
    /// </summary>
    private void OpenBanque() {
        if (EarlyBirdPopup == null || EarlyBirdPopup.GetComponent<Earlybird>() == null) {
            // récupérer une référence sur le popup GameObject
            EarlyBirdPopup = GameObject.Find("UI/PanelEarlyBirdPopup");
        }

        if (BanquePopup == null || BanquePopup.GetComponent<BanquePopup>() == null) {
            // récupérer une référence sur le popup GameObject
            BanquePopup = GameObject.Find("UI/PanelBankPopup");
        }
        
        if (Config.GetInstance().freeBuy) {
            BanquePopup.SetActive(true);
            BanquePopup.GetComponent<BanquePopup>().Open();
        } else {
            if( EarlyBirdPopup.GetComponent<Earlybird>().secondesAvantFin > 0f ) {
                EarlyBirdPopup.GetComponent<Earlybird>().Open();
            } else {
                BanquePopup.SetActive(true);
                BanquePopup.GetComponent<BanquePopup>().Open();
            }
        }
    }
}
