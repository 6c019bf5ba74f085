/*
 * As soon as it starts, spins this object about z with a linear, looping iTween RotateBy that uses
 * speed as the z amount.
 */
using UnityEngine;

public class TweenUIRotate : MonoBehaviour
{
    public float speed=1f;

    void Start()
    {
		this.PlayForward();
    }


    public void PlayForward()
    {
        iTween.RotateBy(gameObject, iTween.Hash("z", speed, "looptype", iTween.LoopType.loop, "easetype", iTween.EaseType.linear));
    }
}
