/*
 * Slides a UI element's anchored position between Origine and Destination with iTween, which hands
 * each step to TweenedPosition. PlayForward and PlayReverse set the played flag that PlayToggle
 * uses to choose a direction, and each plays its clip on GOSound when one is assigned. With
 * backButtonRegister, the forward run registers PlayReverse with BackButton and the reverse run
 * unregisters it. With pingPong, Start begins the motion and each run's completion starts the
 * opposite one, so the two keep alternating.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TweenUIPosition : MonoBehaviour
{
    public float Duration=1f;
    public Vector2 Origine;
    public Vector2 Destination;
    public iTween.EaseType mode;
    private bool played = false;
    public bool backButtonRegister=false;
    public bool pingPong=false;
    public GameObject GOSound;
    public AudioClip SoundOpen;
    public AudioClip SoundClose;

    // Use this for initialization
    void Start()
    {
		if (pingPong)
			PlayForward ();
    }

    public void PlayForward()
    {
        played = true;
        // ValueTo interpolates the from/to values and sends each step to the method named by
        // onupdate on this object, so that string must stay in step with TweenedPosition's name.
        Hashtable param=new Hashtable();
        param.Add("from",Origine);
        param.Add("to",Destination);
		param.Add("time",Duration);
		param.Add("easetype",mode);
		param.Add("onupdate","TweenedPosition");
        if (pingPong)
            param.Add("oncomplete", "PlayReverse");
        iTween.ValueTo(this.gameObject,param);
        if (SoundOpen != null)
        {
            Debug.Log("soundOpen " + SoundOpen);
            AudioSource aus = GOSound.GetComponent<AudioSource>();
            aus.clip = SoundOpen;
            aus.Play();
        }
        if (backButtonRegister)
        {
            BackButton.GetInstance().Register(PlayReverse);
        }
    }

    public void PlayReverse()
    {
        played = false;
        Hashtable param = new Hashtable();
        // The reverse run always starts at Destination, so reversing partway through a forward run
        // jumps to the far end before moving back.
        param.Add("from", Destination);
        param.Add("to", Origine);
        param.Add("time", Duration);
        param.Add("easetype", mode);
        param.Add("onupdate", "TweenedPosition");
        if (pingPong)
            param.Add("oncomplete", "PlayForward");
        iTween.ValueTo(this.gameObject, param);
        if (SoundClose != null)
        {
            Debug.Log("SoundClose " + SoundClose);
            AudioSource aus = GOSound.GetComponent<AudioSource>();
            aus.clip = SoundClose;
            aus.Play();
        }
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

    public void TweenedPosition(Vector2 V)
    {
        RectTransform r = this.gameObject.GetComponent<RectTransform>();
        r.anchoredPosition = V;
    }
}
