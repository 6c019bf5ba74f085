/*
 * Keeps its GameObject alive across scene loads, starting from Awake.
 */
using UnityEngine;

public class dontdestroyonload : MonoBehaviour {
	void Awake() {
		DontDestroyOnLoad(transform.gameObject);
	}
}
