/*
 * Puts Config's AppName into the Text component on the same object at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetEpisodeName : MonoBehaviour {
	void Start () {
		this.GetComponent<Text>().text = Config.GetInstance().AppName;
	}
}
