/*
 * Deactivates its game object at Start whenever Amazon.isItAmazon() returns true.
 */
using UnityEngine;

public class HideIfAmazon : MonoBehaviour {
	void Start () {
		if(Amazon.isItAmazon())
		{
			gameObject.SetActive(false);
		}
	}
}
