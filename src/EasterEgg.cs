/*
 * Opens the zoom once the object is clicked in groups whose sizes follow sequence. OnMouseDown
 * counts clicks, and Update judges each group by the time since its first click.
 */
using UnityEngine;

using UnityEngine.EventSystems;

public class EasterEgg : MonoBehaviour {

	public float ElapseTime;
	public int nbClick;
	
	public float pauseBetweenSequence = 1.0F;
	public float pauseBeforeEnd = 3.0F;
	
	public int step;
	public int[] sequence;
	private bool already = false;

	void Start () {
	}
	
	void Update () {
	
		if ( nbClick > 0 ) {
			ElapseTime += Time.deltaTime;
			
			if ( ElapseTime > pauseBeforeEnd ) {
				ElapseTime = 0;
				nbClick = 0;
				step = 0;
			} else if ( ElapseTime > pauseBetweenSequence ) {
				// After pauseBetweenSequence, exactly sequence[step] clicks move to the next step.
				// With {2,3}, two clicks, a pause, then three clicks finish the sequence and zoom
				// once. Too many clicks, or waiting past pauseBeforeEnd, restart it.
				if ( step < sequence.Length && nbClick == sequence[step] ) {
					ElapseTime = 0;
					nbClick = 0;
					step++;
				}
			} else {
				if ( step < sequence.Length && nbClick > sequence[step] ) {
					ElapseTime = 0;
					nbClick = 0;
					step = 0;
				}
			}
		}
		
		if ( step >= sequence.Length && ! already ) {
			already = true;
			transform.gameObject.GetComponent<ClickToZoom>().Zoom();
		}
	}
	
	void OnMouseDown() {
		nbClick ++;
	}
}
