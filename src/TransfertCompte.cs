/*
 * Shows this device's identifier from UniqueId in MyCode on start and can open a mail draft that
 * contains it.
 */
using UnityEngine;
using UnityEngine.UI; 

public class TransfertCompte : MonoBehaviour
{
    public Text MyCode;

    // Use this for initialization
    void Start()
    {
        MyCode.text = UniqueId.GetUniqueId();
    }

    public void AutoEmail()
    {
        string m;
        // The mailto URL is built by hand: spaces in the translated label become %20 and %0a
        // breaks lines, while the app name, bundle and identifier are inserted as they are.
        m = "mailto:?";
        m = m + "subject=" + Config.GetInstance().AppName + "&";
        m = m + "body=";
        m = m + "(" + Config.GetInstance().AppName + "%20" + Config.GetInstance().Bundle + ")%0a";
        m = m + i18n.GetInstance().getTranslation("VOTRE_CODE").Replace(" ", "%20") + "%20:%20" + UniqueId.GetUniqueId() + "%0a";
        Debug.Log(m);
        Application.OpenURL(m);
    }
    public void Fusion()
    {
        Confirm.GetInstance().Display(
            delegate ()
            {
            },
            i18n.GetInstance().getTranslation("CONFIRM_FUSION_COMPTE")
        );
    }
}
