/*
 * Posts the player's short id and a sponsor id to the addparrain endpoint through GetWWWCrypt. On
 * success the sponsor id is saved under parrainId; on failure an alert shows the connection error
 * and then reloads Main.
 */
using UnityEngine;
using System.Collections.Generic;

public class SaveParrain : MonoBehaviour {
    public string urlSaveParrain = "gateway.php?action=addparrain";

	public string parrainId;

	public void Save(string _parrainId)
	{
		parrainId = _parrainId;
		Debug.Log("PARRAIN " + _parrainId);
		
		string myId = UniqueId.GetUniqueIdShort();
		
		var wwwC = GetWWWCrypt.GetInstance();
		SortedDictionary<string, string> oDico = new SortedDictionary<string, string>();
		
		oDico.Add("MyId", myId);
		oDico.Add("ParrainId", parrainId);
		wwwC.POST(this.urlSaveParrain, oDico, (SD) => {
			Callback(SD);
            
        }, () => {
            // Nothing was saved, so the reloaded scene offers the code again.
            Alert.GetInstance().Display(() => { Application.LoadLevelAsync("Main"); }, i18n.GetInstance().getTranslation("ERROR_CONNEXION_SERVER"));
        });

	}

	private void Callback(SortedDictionary<string, string> SD)
	{
        // The saved value comes from the latest Save call; nothing is read from the response.
        MyPlayerPrefs.SetString("parrainId", parrainId);
	}


}
