/*
 * Shows an on-screen status panel for the Android main expansion (OBB) file. Start resolves the
 * expansion folder and main OBB path through GooglePlayDownloader, and OnGUI shows that path or,
 * while it is null, a Fetch OBBs button. The button starts the fetch and a coroutine that polls
 * every half second until the path appears, then loads the file through the WWW cache.
 */
using UnityEngine;
using System.Collections;
using System;

public class MyOBB : MonoBehaviour
{
    private String expPath = "";
    private string mainPath = "";
    private bool downloadStarted = false;

    void Start()
    {

        expPath = GooglePlayDownloader.GetExpansionFilePath();
        mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
    }


    protected IEnumerator WaitAndDisplayPlayBtn()
    {
        // The do-while waits half a second before the first check, so the path is rechecked only
        // after the fetch has had time to start.
        do
        {
            yield return new WaitForSeconds(0.5f);
            mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);


        } while (mainPath == null);
        // Each button press starts its own polling coroutine, so this flag lets only the first one
        // to finish load the file.
        if (!downloadStarted)
        {
            downloadStarted = true;

            string url = "file://" + mainPath;
            WWW www = WWW.LoadFromCacheOrDownload(url, 0);
            yield return www;

            if (www.error != null)
            {
                Debug.LogError("wwww error " + www.error);
            }
        }
    }

    void OnGUI()
    {

        if (!GooglePlayDownloader.RunningOnAndroid())
        {
            GUI.Label(new Rect(10, 10, Screen.width - 10, 20), "Use GooglePlayDownloader only on Android device!");
            return;
        }

        String expPath = GooglePlayDownloader.GetExpansionFilePath();
        if (expPath == null)
        {
            GUI.Label(new Rect(10, 10, Screen.width - 10, 20), "External storage is not available!");
        }
        else
        {
            // Substring drops the expansion folder prefix, so only the part of the path below that
            // folder is shown.
            GUI.Label(new Rect(10, 10, Screen.width - 10, 20), ""
                + "Main = ..." + (mainPath == null ? " NOT AVAILABLE" : mainPath.Substring(expPath.Length))
               );

            if (mainPath == null)
            {
                if (GUI.Button(new Rect(10, 100, 100, 100), "Fetch OBBs"))
                {
                    GooglePlayDownloader.FetchOBB();
                    StartCoroutine(WaitAndDisplayPlayBtn());
                }
            }
        }
    }

}
