/*
 * Fades the attached Image's alpha between Origine and Destination with iTween while setting its
 * RGB to a fixed colour on each step. It uses the same played flag, toggle, back-button
 * registration and ping-pong alternation as the position tween, but plays no sounds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TweenUIRedAlpha : MonoBehaviour
{
    public float Duration = 1f;
    public float Origine;
    public float Destination;
    public iTween.EaseType mode;
    private bool played = false;
    public bool backButtonRegister = false;
    public bool pingPong = false;

    // Use this for initialization
    void Start()
    {
        if (pingPong)
            PlayForward();
    }

    public void PlayForward()
    {
        played = true;
        Hashtable param = new Hashtable();
        param.Add("from", Origine);
        param.Add("to", Destination);
        param.Add("time", Duration);
        param.Add("easetype", mode);
        param.Add("onupdate", "TweenedAlpha");
        // In ping-pong mode each completion calls the opposite method by name, so the fade keeps
        // alternating between the two values.
        if (pingPong)
            param.Add("oncomplete", "PlayReverse");
        iTween.ValueTo(this.gameObject, param);
        if (backButtonRegister)
        {
            // Registering PlayReverse lets the back button undo the fade, and PlayReverse
            // unregisters itself so a second press does not fire it again.
            BackButton.GetInstance().Register(PlayReverse);
        }
    }

    public void PlayReverse()
    {
        played = false;
        Hashtable param = new Hashtable();
        param.Add("from", Destination);
        param.Add("to", Origine);
        param.Add("time", Duration);
        param.Add("easetype", mode);
        param.Add("onupdate", "TweenedAlpha");
        if (pingPong)
            param.Add("oncomplete", "PlayForward");
        iTween.ValueTo(this.gameObject, param);
        if (backButtonRegister)
        {
            BackButton.GetInstance().Unregister(PlayReverse);
        }
    }

    public void PlayToggle()
    {
        if (played)
            this.PlayReverse();
        else
            this.PlayForward();
    }

    /// <summary>
    /// The whole colour is replaced on each step, so any colour set on the Image elsewhere is
    /// overwritten; f = 0.5 gives (0.77, 0.1, 0.13, 0.5).
    /// </summary>
    public void TweenedAlpha(float f)
    {
        Image i = this.gameObject.GetComponent<Image>();
        i.color = new Color(0.77f, 0.1f, 0.13f, f);
    }
}
