/*
 * On click, forwards its chapter number, which is -1 until set, to the callback when one is
 * assigned.
 */
using UnityEngine;

public class ChangeChapitreBtn: MonoBehaviour
{
	public delegate void CallbackEventHandler(int t);
	
	public ChangeChapitreBtn.CallbackEventHandler callback;

	public int chapter = -1;

	public void OnClick() {
		if (callback != null)
		{
			callback(chapter);
		}
	}
}
