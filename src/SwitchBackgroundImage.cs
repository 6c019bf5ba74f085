/*
 * Each call to Toggle swaps the attached Image between two sprites and two alpha values, keeping
 * the colour's RGB. Changed starts false, so the first call applies ChangedImage and ChangedAlpha
 * and the second restores the defaults.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchBackgroundImage : MonoBehaviour
{
    public Sprite DefaultImage;
    public Sprite ChangedImage;
    public float DefaultAlpha=0.5f;
    public float ChangedAlpha=1f;

    private bool Changed = false;

    public void Toggle()
    {
        Image img = this.GetComponent<Image>();
        Color col = img.color;
        if (Changed)
        {
            img.sprite = DefaultImage;
            col.a = DefaultAlpha;
        }
        else
        {
            img.sprite = ChangedImage;
            col.a = ChangedAlpha;
        }
        img.color = col;
        Changed = !Changed;
    }
}
