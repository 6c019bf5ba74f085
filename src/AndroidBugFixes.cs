/*
 * Unity component whose Awake hook runs on load and does no work.
 */
using UnityEngine;

public class AndroidBugFixes : MonoBehaviour {
	void Awake () {
	}
}
