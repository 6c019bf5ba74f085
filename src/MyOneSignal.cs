/*
 * On start, on any OS whose name does not begin with Android, registers with OneSignal using the
 * configured app id. It then deletes and resends the lang and chapter tags (saved chapter, default
 * 1) and sends one more fixed tag. Any exception from these calls is swallowed, and on Android
 * only the OS name is logged.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MyOneSignal : MonoBehaviour
{
	void Start ()
	{
        if (SystemInfo.operatingSystem.StartsWith("Android")==false)
        {
                try
                {
                OneSignal.Init(Config.GetInstance().OneSignalAppId, "YOUR_GOOGLE_PROJECT_NUMBER");
                
                OneSignal.DeleteTags(new List<string> { "lang", "chapter" });
                OneSignal.SendTags(
                    new Dictionary<string, string>() {
                        { "lang" , i18n.GetInstance().GetLangue() },
                        { "chapter" , MyPlayerPrefs.GetInt("chapitre", 1).ToString() }
                    });

                OneSignal.SendTags(
                    new Dictionary<string, string>() {
                        { "test", "tyb2" }
                    });
                }
                catch(System.Exception)
                {

                }
        }
        else
        {
            Debug.Log("OS : "+SystemInfo.operatingSystem);
        }

    }

}
