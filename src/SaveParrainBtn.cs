/*
 * Sponsor-code button beside an InputField sibling. If a code is already saved, it fills the
 * field, locks it and hides itself; on click it passes the typed code to SaveParrain on the
 * Scripts object and locks the same way.
 */
using UnityEngine;

public class SaveParrainBtn : MonoBehaviour {
	
	void Start () {
		string parrainId = MyPlayerPrefs.GetString("parrainId","");
		if(parrainId != "")
		{
			this.gameObject.transform.parent.Find("InputField").GetComponent<UnityEngine.UI.InputField>().text  = parrainId;
			this.gameObject.SetActive(false);
			this.gameObject.transform.parent.Find("InputField").GetComponent<UnityEngine.UI.InputField>().enabled = false;
		}
	}
	
	public void OnClick()
	{
		string parrainId = this.gameObject.transform.parent.Find("InputField").GetComponent<UnityEngine.UI.InputField>().text;
		
		GameObject.Find("Scripts").GetComponent<SaveParrain>().Save(parrainId);
		// The field is locked before the server replies.
		this.gameObject.SetActive(false);
		this.gameObject.transform.parent.Find("InputField").GetComponent<UnityEngine.UI.InputField>().enabled = false;
	}
}
