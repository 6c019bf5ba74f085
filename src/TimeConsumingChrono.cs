using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Counts down to the server-given end timestamp. The parent button is usable while the time is
/// unknown or once it runs out.
/// </summary>
public class TimeConsumingChrono : MonoBehaviour
{
    public float? secondesAvantFin;

    // Update is called once per frame
    void Update()
    {
        if (secondesAvantFin == null)
        {
            //le temps n'est pas encore pris en compte, on le prend en compte
            Debug.Log(HistoireGoogleFU.GetInstance().TimeConsumingTimeStamp + " " + GetTimeStamp.GetInstance().GetLastServerTime());
            // A value of zero or less means a timestamp is not loaded yet, so the check is retried
            // every frame.
            if (HistoireGoogleFU.GetInstance().TimeConsumingTimeStamp > 0 && GetTimeStamp.GetInstance().GetLastServerTime() > 0)
            {
                // Computed once: end 1000 and server time 940 give 60 s. After that only local
                // frame time is subtracted.
                secondesAvantFin = Mathf.Max(0, HistoireGoogleFU.GetInstance().TimeConsumingTimeStamp - GetTimeStamp.GetInstance().GetLastServerTime());
            }
        }
        if (secondesAvantFin == null)
        {
            //temps toujours pas pris en compte : toujours rien
            this.gameObject.GetComponent<Text>().text = "";
            
            // Without a countdown the button stays usable and is drawn at full white.
            this.gameObject.transform.parent.GetComponent<Button>().interactable = true;
            ColorBlock col = this.gameObject.transform.parent.GetComponent<Button>().colors;
            col.normalColor = new Color(1f, 1f, 1f, 1f);
            this.gameObject.transform.parent.GetComponent<Button>().colors = col;
            return;
        }
        secondesAvantFin -= Time.deltaTime;
        string strTime;
        if (secondesAvantFin <= 0)
        {
            this.gameObject.GetComponent<Text>().text = "";
            this.gameObject.transform.parent.GetComponent<Button>().interactable = true;
            ColorBlock col = this.gameObject.transform.parent.GetComponent<Button>().colors;
            col.normalColor = new Color(1f, 1f, 1f, 1f);
            this.gameObject.transform.parent.GetComponent<Button>().colors = col;
            return;
        }
        // During the countdown the button waits, even if it was usable while the time was unknown.
        this.gameObject.transform.parent.GetComponent<Button>().interactable = false;
        strTime = ReadableTime.SecondesToReadableTime((float)secondesAvantFin);
        this.gameObject.GetComponent<Text>().text = strTime;
    }
}
