/*
 * Every frame, writes the TimeConsumingNbFilleul count and its objective into the {X} and {Y}
 * placeholders of the TIME_CONSUMING_FILLEUL translation. Once the count reaches the objective,
 * the parent Button is made interactable, so 3 of 5 leaves the button as it was and 5 of 5 enables
 * it. This code only ever turns interactable on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TimeConsumingFilleul : MonoBehaviour
{
    private float timeElapse = 0;
    // Update is called once per frame
    void Update()
    {
        timeElapse += Time.deltaTime;
        if (timeElapse > 6)
        {
            timeElapse = 0;
        }

        int nbFilleul= HistoireGoogleFU.GetInstance().TimeConsumingNbFilleul;
        int nbFilleulObjectif= HistoireGoogleFU.GetInstance().TimeConsumingNbFilleulObjective;
        if (nbFilleul >= nbFilleulObjectif)
        {
            this.gameObject.transform.parent.gameObject.GetComponent<Button>().interactable = true;
        }
        string txt = i18n.GetInstance().getTranslation("TIME_CONSUMING_FILLEUL");
        txt = txt.Replace("{X}", nbFilleul.ToString());
        txt = txt.Replace("{Y}", nbFilleulObjectif.ToString());
        this.gameObject.GetComponent<Text>().text = txt;
    }
}
