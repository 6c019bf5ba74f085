/*
 * Tweens the attached UI Image's fillAmount linearly from 0.001 to 1 over two seconds through
 * iTween callbacks.
 */
using UnityEngine;

public class ImageFill : MonoBehaviour {
    public void FillItStart()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.001f, "to", 1f, "time", 2f, "easetype", "linear", "onupdate", "setFillAmount"));
    }

    void setFillAmount(float amount)
    {
        GetComponent<UnityEngine.UI.Image>().fillAmount = amount;
    }
}
