/*
 * Sets orthographic size each frame so one world unit spans floatable screen pixels.
 */
using UnityEngine;

public class PixelPerfect : MonoBehaviour
{
    public float floatable = 100f;

	void Update () {
        this.GetComponent<Camera>().orthographicSize = Screen.height * this.gameObject.GetComponent<Camera>().rect.height / floatable / 2;
    }
}
