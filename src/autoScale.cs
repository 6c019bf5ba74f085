/*
 * Sets the attached camera's orthographic size at wake to defaultRatio times parallaxRatio, 10 ×
 * 0.9 = 9 with the defaults, and lets UI calls grow or shrink it by 0.5 per call.
 */
using UnityEngine;

public class AutoScale : MonoBehaviour {
	public int defaultWidth = 1254;
	public int defaultHeight = 836;
	public float defaultRatio = 10;
	public float parallaxRatio = .9f;
	
	void Awake () {
		GetComponent<Camera> ().orthographicSize = defaultRatio;
		GetComponent<Camera> ().orthographicSize *= parallaxRatio;
	}
	
	public void scaleMore(){
		GetComponent<Camera>().orthographicSize += 0.5f;
		
		Debug.Log ("SCREEN orthographicSize " + GetComponent<Camera> ().orthographicSize);
	}
	
	public void scaleLess(){
		GetComponent<Camera>().orthographicSize -= 0.5f;
		Debug.Log ("SCREEN orthographicSize " + GetComponent<Camera> ().orthographicSize);
	}
}
