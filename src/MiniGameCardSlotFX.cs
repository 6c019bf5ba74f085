/*
 * Targets of MiniGame's iTween onupdate callbacks, which apply the tweened alpha to the Image and
 * the tweened position to the transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniGameCardSlotFX : MonoBehaviour {

	public void setAlpha (float a) {
		Color c = GetComponent<Image> ().color;
		c.a = a;
		GetComponent<Image> ().color = c;
	}

	public void setPosition (Vector3 v) {
		transform.position = v;
	}				

}
