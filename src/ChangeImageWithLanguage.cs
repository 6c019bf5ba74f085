/*
 * Swaps an Image's sprite to the one for the current language: Do scans lg for an exact match and
 * uses sprite_lg at the same index, so the two arrays must stay parallel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeImageWithLanguage : MonoBehaviour {
	public Image img;
	public string[] lg;
	public Sprite[] sprite_lg;
	// Use this for initialization
	void Start () {
		Do (i18n.GetInstance().GetLangue());
	}
	public void Do(string _lg){
		bool found = false;
		int i=0;

		do{
			if(lg[i] == _lg) {
				Debug.LogWarning("LANG " + _lg);
				img.sprite = sprite_lg[i];
				found = true;
			}
			i++;
		}while(!found && i<lg.Length);

	}
}
