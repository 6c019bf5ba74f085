/*
 * Badge counter that shows its Text child with the count when it is above zero and hides the
 * object otherwise. A menu badge displays its own count plus the MiniGame Pastille badge's count
 * but stores only its own.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Pastille : MonoBehaviour
{
    public bool MenuPastille = false;
    int badge = 0;
    public string urlResetPastille = "gateway.php?action=pastille_clear";

    public void SetBadge(int i)
    {
        badge = i;
        if(MenuPastille) i+= MiniGame.GetInstance().Pastille.GetComponent<Pastille>().GetBadge();

        if (i > 0)
        {
            
            this.gameObject.SetActive(true);
            this.gameObject.transform.Find("Text").GetComponent<Text>().text = i.ToString();
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    public void Refresh()
    {
        // Reapplies the stored count, so a menu badge picks up changes in the other badge's count.
        SetBadge(badge);
    }

    public void ResetBadgeServer()
    {
        // An empty URL skips the request; otherwise an empty POST is sent, and both its success
        // and failure handlers do nothing.
        if(urlResetPastille == ""){ return; }
        
        GetWWWCrypt www = GetWWWCrypt.GetInstance();
        SortedDictionary<string, string> oDico = new SortedDictionary<string, string>();

        www.POST(this.urlResetPastille, oDico, (SD2) =>
        {
        },
        () =>
        {
        }
        );

    }

    public int GetBadge()
    {
        return badge;
    }
}
