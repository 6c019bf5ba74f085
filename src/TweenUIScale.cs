/*
 * Tweens the object's x and y local scale between Origine and Destination with iTween while
 * keeping z at one. It shares the other tweens' played flag, toggle, back-button registration and
 * ping-pong alternation.
 */
using UnityEngine;
using System.Collections;

public class TweenUIScale : MonoBehaviour
{
    public float Duration=1f;
    public Vector2 Origine;
    public Vector2 Destination;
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
        // from and to are Vector2, so ValueTo passes a Vector2 on each step, which must match
        // TweenedScale's parameter type.
        Hashtable param=new Hashtable();
        param.Add("from",Origine);
        param.Add("to",Destination);
		param.Add("time",Duration);
		param.Add("easetype",mode);
		param.Add("onupdate","TweenedScale");
        if (pingPong)
            param.Add("oncomplete","PlayReverse");
        iTween.ValueTo(this.gameObject, param);
        if (backButtonRegister)
        {
            BackButton.GetInstance().Register(PlayReverse);
        }
    }

    public void PlayReverse()
    {
        played = false;
        Hashtable param=new Hashtable();
        param.Add("from", Destination);
        param.Add("to", Origine);
		param.Add("time",Duration);
		param.Add("easetype",mode);
		param.Add("onupdate","TweenedScale");
        if (pingPong)
            param.Add("oncomplete", "PlayForward");
        iTween.ValueTo(this.gameObject, param);
        if (backButtonRegister)
        {
            BackButton.GetInstance().Unregister(PlayReverse);
        }
    }

    /// <summary>
    /// played changes as soon as a tween starts, not when it ends, so toggling mid-run restarts
    /// from the opposite end value.
    /// </summary>
    public void PlayToggle()
    {
        if (played)
            this.PlayReverse();
        else
            this.PlayForward();
    }

    /// <summary>
    /// z is pinned to 1 on each step; V = (0.5, 2) gives localScale (0.5, 2, 1).
    /// </summary>
    public void TweenedScale(Vector2 V)
    {
        this.gameObject.transform.localScale = new Vector3(V.x, V.y, 1);
    }
}
