/*
 * Opens url_fr when the current language is FR and url_fr is set; otherwise opens url.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenUrlBtn : MonoBehaviour
{
    public string url = "http://facebook.com";
    public string url_fr = "";

    public void Open()
    {
        if (i18n.GetInstance().GetLangue()=="FR" && url_fr!="")
        {
            Application.OpenURL(url_fr);
            return;
        }
        Application.OpenURL(url);        
    }
}
