/*
 * Slides an invite popup in or out by playing its position tween, registering Close with
 * BackButton while open; LaunchInvitFb sends an app request through FBCaller.
 */
using UnityEngine;

public class invite : MonoBehaviour
{
    public GameObject InvitePopup;

    public void Close()
    {
        InvitePopup.GetComponent<TweenUIPosition>().PlayReverse();
        BackButton.GetInstance().Unregister(Close);
    }

    public void Open()
    {
        BackButton.GetInstance().Register(Close);
        InvitePopup.GetComponent<TweenUIPosition>().PlayForward();
    }
    public void LaunchInvitFb()
    {
		
		FBCaller.GetInstance().AppRequest("yahhhhh");
    }
}
