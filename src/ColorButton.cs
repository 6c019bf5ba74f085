/*
 * At start, sets the highlighted color of each listed Button or InputField to the configured
 * highlight color. Objects with neither component are left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ColorButton : MonoBehaviour {
	
	public GameObject[] Buttons;

	void Start () {
		
		for (int i = 0; i < Buttons.Length; i++) {
			
			if ( Buttons[i].GetComponent<Button>() != null)
			{
				// ColorBlock is a struct, so it is copied, changed and assigned back; assigning to
				// a field of the property directly would not compile.
				ColorBlock cb = Buttons[i].GetComponent<Button>().colors;
				cb.highlightedColor = Config.GetInstance().HighlightedButtonColor;
				Buttons[i].GetComponent<Button>().colors = cb;
			}
			else if ( Buttons[i].GetComponent<InputField>() != null)
			{
				ColorBlock cb = Buttons[i].GetComponent<InputField>().colors;
				cb.highlightedColor = Config.GetInstance().HighlightedButtonColor;
				Buttons[i].GetComponent<InputField>().colors = cb;
			}
		}
	}

}
