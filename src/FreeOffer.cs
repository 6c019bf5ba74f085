/*
 * Sets itself as the static instance in Start, so GetInstance returns null until then.
 */
using UnityEngine;


public class FreeOffer : MonoBehaviour {
	
	public static FreeOffer instance;
	
	public static FreeOffer GetInstance() {
		return instance;
	}

	void Start () {
		instance = this;
	}

	public void OnClick () {

	}

	public void ShowOfferWall () {
		
	}
}
