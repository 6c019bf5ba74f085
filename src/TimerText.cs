/*
 * Counts secondesAvantFin down by frame time and shows it through ReadableTime. At zero or below
 * it deactivates the parent object, which also stops this child's Update.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TimerText : MonoBehaviour
{
    public float secondesAvantFin=0;

    // Update is called once per frame
    void Update()
    {
        secondesAvantFin -= Time.deltaTime;
        if (secondesAvantFin <= 0)
        {
            this.gameObject.transform.parent.gameObject.SetActive(false);
        }
        
        string strTime = ReadableTime.SecondesToReadableTime(secondesAvantFin);

        this.GetComponent<Text>().text = strTime;
    }
}
