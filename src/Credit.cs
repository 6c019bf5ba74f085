/*
 * At start, fills the three credit texts by putting the inspector strings in place of the {X}
 * placeholder in each translated template, then hides the authors text.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Credit : MonoBehaviour {

	public GameObject TextIdee;
	public GameObject TextBible;
	public GameObject TextAuteurs;

	public string idee ="";
	public string bible ="";
	public string auteurs ="";

	void Start () {

		TextIdee.GetComponent<Text>().text
			= i18n.GetInstance().getTranslation( "CREDIT_IDEE_ORIGINALE" )
					.Replace("{X}", idee);
	
		TextBible.GetComponent<Text>().text
			= i18n.GetInstance().getTranslation( "CREDIT_BIBLE" )
					.Replace("{X}", bible);
		
		TextAuteurs.GetComponent<Text>().text
			= i18n.GetInstance().getTranslation( "CREDIT_AUTEURS" )
					.Replace("{X}", auteurs);
		
		// The authors text is already filled, so activating it later shows the line without
		// further setup.
		TextAuteurs.SetActive( false );
	}
}
