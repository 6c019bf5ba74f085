/*
 * Loads nextScene once accumulated time reaches Delay seconds, 2 by default.
 */
using UnityEngine;

public class AutoSwitchScene : MonoBehaviour
{
	public string nextScene = "accueil";
	
	public float playSince = 0;
	public float Delay = 2;

	void FixedUpdate(){
		playSince += Time.deltaTime;
		if (playSince >= Delay) {
			Application.LoadLevel(nextScene);
		}
	}
}
