/*
 * Captures the screen for sharing, hiding configured objects and optionally showing the ViralPic
 * overlay during the capture. Execute and ExecuteNoViralPic start the Android path only when no
 * capture is running, and screenInProgress clears after secondsBetweenScreen. The Android path
 * writes a PNG to persistent data and hands it to the native share intent; the other coroutines
 * share through ShareMedia, or save a file and open a mailto link. HideGO and ShowAfterHideGO
 * bracket each capture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Prime31;

public class Screenshot : MonoBehaviour
{

    private bool screenInProgress = false;
    private float secondsBetweenScreen = 2f;
    bool viralpic = true;
    int count = 0;

    private Screenshot()
    {

    }

    static Screenshot Instance;
    /// <summary>
    /// Falls back to a scene search when Start has not yet set the instance, then caches the
    /// result.
    /// </summary>
    public static Screenshot GetInstance()
    {
        if (Instance == null)
        {
            Instance = FindObjectOfType<Screenshot>();
        }

        return Instance;
    }
    

    public void ExecuteNoViralPic(string texte = "texte par defaut")
    {
        // Execute sets viralpic back to true, so only this share skips the ViralPic overlay.
        viralpic = false;
        Debug.Log("execute screen");
        if (screenInProgress == false)
        {
            MyGameAnalytics.GetInstance().TrackProgress("Screenshot");
            StartCoroutine("screenAndShareAndroid", texte);
            screenInProgress = true;
        }
    }



    public void Execute(string texte = "texte par defaut")
    {
        Debug.Log("execute screen");
        if (screenInProgress == false)
        {
            // Set before starting because HideGO reads it when the capture begins.
            viralpic = true;
            MyGameAnalytics.GetInstance().TrackProgress("Screenshot");
            StartCoroutine("screenAndShareAndroid", texte);
            screenInProgress = true;
        }
    }



    public GameObject[] ToHide;
    public string[] ToShow;
    i18n Translator;
    void Start()
    {
        Instance = this;
        Translator = i18n.GetInstance();
     
    }

    public void HideGO()
    {
        // Hiding starts at index 2, so the first two entries stay visible, while ShowAfterHideGO
        // reactivates every entry from index 0.
        for (int i = 2; i < ToHide.Length; i++)
        {
            ToHide[i].SetActive(false);
        }

        if (viralpic == true)
        {
            Config.GetInstance().ViralPic.SetActive(true);
        }
    }

    public void ShowAfterHideGO()
    {
        for (int i = 0; i < ToHide.Length; i++)
        {
            ToHide[i].SetActive(true);
        }

        if (viralpic == true)
        {
            Config.GetInstance().ViralPic.SetActive(false);
        }
    }

    IEnumerator savePNG(string texte)
    {
        HideGO();
        Debug.Log("savepng");
        if (texte == "")
            texte = Translator.getTranslation("TEXTE_PARTAGE");

        // Waiting for end of frame lets the frame render with the objects hidden before capture.
        yield return new WaitForEndOfFrame();



        string path = Application.dataPath;

        // e.g. language FR, chapter 2, scene 3, phrase 4 gives screen-FR_2_3_4.png under dataPath.
        path = path + "/screen-" + i18n.GetInstance().GetLangue() + "_" + HistoireGoogleFU.GetInstance().chapitre + "_" + HistoireGoogleFU.GetInstance().scene + "_" + HistoireGoogleFU.GetInstance().phrase + ".png";

        ScreenCapture.CaptureScreenshot(path);
        ShowAfterHideGO();

        yield return new WaitForSeconds(secondsBetweenScreen);


        // The file browser and mail link open only after the secondsBetweenScreen delay.
        OpenInFileBrowser.Open(path);

        // EscapeURL turns spaces into +, so they are rewritten as %20 for the mail body.
        Application.OpenURL("mailto:" + "?" + "subject=" + "&" + "body=" + WWW.EscapeURL(texte).Replace("+", "%20"));
        screenInProgress = false;
    }

    IEnumerator savePNG_old()
    {
        yield return new WaitForEndOfFrame();
    }

    IEnumerator screenAndShareiOS(string texte = "")
    {
        HideGO();

        if (texte == "")
            texte = Translator.getTranslation("TEXTE_PARTAGE");
        Debug.Log("screen and share ios : " + texte);
        yield return new WaitForEndOfFrame();
        IOSNativeUtility.ShowPreloader();
        int width = Screen.width;
        int height = Screen.height;

        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
        // After WaitForEndOfFrame, ReadPixels copies the rendered screen into the texture.
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);

        texture.Apply();

        IOSNativeUtility.HidePreloader();
        ISN_Singleton<IOSSocialManager>.instance.ShareMedia(texte, texture);
        Destroy(texture);

        ShowAfterHideGO();
        yield return new WaitForSeconds(secondsBetweenScreen);
        screenInProgress = false;
    }

    IEnumerator screenAndShareAndroid(string texte = "")
    {

        if (texte == "")
            texte = Translator.getTranslation("TEXTE_PARTAGE");
        Debug.Log("screen and share android todo : " + texte);

        yield return new WaitForEndOfFrame();

        // The share handler runs inside saveScreenshotToSDCard once the PNG is written, before
        // that coroutine restores the hidden objects.
        StartCoroutine(saveScreenshotToSDCard((String path) =>
        {
            Prime31.EtceteraAndroid.shareWithNativeShareIntent("Check this out!", texte, texte, path);
            MyGPGS.GetInstance().ProgressScreenshot();

        }));

        // The in-progress flag clears only after this delay, so Execute calls during it are
        // ignored.
        yield return new WaitForSeconds(secondsBetweenScreen);
        ShowAfterHideGO();
        screenInProgress = false;
    }

    IEnumerator saveScreenshotToSDCard(Action<String> completionHandler)
    {
        HideGO();
        yield return new WaitForEndOfFrame();
        // create a texture to pass to encode
        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        // put buffer into texture
        texture.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0, false);

        byte[] bytes = texture.EncodeToPNG();
        GameObject.Destroy(texture);

        // The same file name is reused, so each capture overwrites the previous image.
        var dir = System.IO.Path.Combine(Application.persistentDataPath, "myImage.png");

        System.IO.File.WriteAllBytes(dir, bytes);
        completionHandler(dir);

        ShowAfterHideGO();

    }
}
