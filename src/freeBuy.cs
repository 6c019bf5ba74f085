/*
 * Claims the free purchase offer from the server when its button is clicked and reports the
 * outcome in an alert.
 */
using System.Collections.Generic;
using UnityEngine;

public class freeBuy : MonoBehaviour {

	public string urlFreeBuy = "gateway.php?action=free_buy";

	public void OnClick() {
        GetWWWCrypt.GetInstance().POST(urlFreeBuy, 
            new SortedDictionary<string, string> {
            }, 
            delegate (SortedDictionary<string, string> SD2) 
            { 
				// Config.freeBuy is cleared only when the success alert is dismissed, and the next
				// popup close skips its interstitial.
				if(SD2["ok"] == "1") {
					Alert.GetInstance().Display(delegate { Config.GetInstance().freeBuy = false; }, i18n.GetInstance().getTranslation("ACHAT_EFFECTUE"));
					BanquePopup.GetInstance().nextDisplayAdsOrNot = false;
				} else {
					Alert.GetInstance().Display(delegate { }, i18n.GetInstance().getTranslation("ACHAT_FREE_DEJA"));
				}
            }, 
            delegate() 
            {  
                // On a connection failure, dismissing the alert reloads the Main scene.
                Alert.GetInstance().Display(delegate { Application.LoadLevelAsync("Main"); }, i18n.GetInstance().getTranslation("ERROR_CONNEXION_SERVER"));
            }
        );
	}
}
