/*
 * Forwards a click on one question row to the Support instance with that row's index.
 */
using UnityEngine;
using UnityEngine.UI;

public class SupportViewReponse : MonoBehaviour {
    public int repId;

    public void OnClick()
    {
        Support.GetInstance().OpenReponse(repId);
    }
}
