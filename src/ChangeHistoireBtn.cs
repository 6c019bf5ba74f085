/*
 * On click, hands its histoireFile string to the assigned callback.
 */
using UnityEngine;

public class ChangeHistoireBtn: MonoBehaviour
{
	public delegate void CallbackEventHandler(string t);
	public ChangeHistoireBtn.CallbackEventHandler callback;
	public string histoireFile = "";

	public void OnClick()
	{
		callback(histoireFile);
	}
}
