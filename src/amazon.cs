/*
 * Static flag queried by other scripts; it always returns false.
 */
using UnityEngine;

public class Amazon : MonoBehaviour {

	public static bool isItAmazon(){
		return false;
	}
}
