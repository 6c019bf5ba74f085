/*
 * Runs a reward wheel panel. Open asks the server whether a spin is available and, if so, stores
 * the gain, round id and delay and starts a countdown. Launch turns the stored gain into a target
 * angle, rotates the wheel there and plays an iTween punch. When the punch completes, EndWheel
 * reports the round to the server and shows the result. Dismissing that alert calls ReInit, which
 * runs Open again with bReInit set, so the one-time panel setup is skipped. Close undoes that
 * setup and clears bReInit, so the next Open does it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Wheel : MonoBehaviour
{
    public GameObject Roue;
    public GameObject LaunchBtn;
    public GameObject LaunchedBtn;
    public GameObject CloseBtn;
    public GameObject Chrono;
    public float Arrival = 180;
    public float zForce = 1000;

    /// <summary>
    /// Blocks a second spin until the next Open response resets it to false.
    /// </summary>
    private bool alreadyLaunch = false;
    private int gain = 0;
    public string urlPlayable = "gateway.php?action=wheel_get";
    public string urlPlay = "gateway.php?action=wheel_play";
    private int partieId;
    private int delai;
    private bool bReInit = false;

    void Start()
    {

    }

    void SetArrivalFromValue(int v)
    { // Target value obtained from server
        Arrival = ValueToAngle(v);
    }

    float ValueToAngle(int v)
    { // Get an angle from the value gained
        // The coin is drawn before the value is checked, so values listed with two angles get one
        // of them at random, e.g. 60 with bit 1 gives 116. Values 150 and 40 have a single angle,
        // and any value not listed gives 0.
        int bit = UnityEngine.Random.Range(0, 2);
        if (v == 150) return 93.5f;
        else if (v == 60) return ((bit == 1) ? 116.0f : 318.5f);
        else if (v == 80) return ((bit == 1) ? 138.5f : 273.5f);
        else if (v == 100) return ((bit == 1) ? 161.0f : 341.0f);
        else if (v == 50) return ((bit == 1) ? 183.5f : 431.0f);
        else if (v == 90) return ((bit == 1) ? 206.0f : 363.5f);
        else if (v == 70) return ((bit == 1) ? 228.5f : 386.0f);
        else if (v == 110) return ((bit == 1) ? 251.0f : 408.5f);
        else if (v == 40) return 296.0f;
        return 0;
    }

    public void Open()
    {
        // Define if energy could be earned
        GetWWWCrypt com = GetWWWCrypt.GetInstance();
        SortedDictionary<string, string> SD = new SortedDictionary<string, string>();
        com.POST(urlPlayable, SD, SD2 =>
        {
            alreadyLaunch = false;
            LaunchBtn.SetActive(true);
            LaunchedBtn.SetActive(false);
            Chrono.SetActive(true);
            Chrono.GetComponent<Chrono>().end = false;
            // On a re-open after a spin, the back-button registration, slide-in tween and muting
            // are already in place, so they are not repeated.
            if (!bReInit)
            {
                BackButton.GetInstance().Register(Close);
                gameObject.GetComponent<TweenUIPosition>().PlayForward();
                GameObject.Find("Sounds/Sound1").GetComponent<AudioSource>().mute = true;
                GameObject.Find("Sounds/Sound1b").GetComponent<AudioSource>().mute = true;
                GameObject.Find("Sounds/Sound2").GetComponent<AudioSource>().mute = true;
                GameObject.Find("Sounds/Sound3").GetComponent<AudioSource>().mute = true;
                GameObject.Find("Sounds/Sound4").GetComponent<AudioSource>().mute = true;
            }
            // Without a gain key, gain, partieId and delai keep their earlier values and the
            // countdown is not restarted. int.Parse throws if any of the three keys is missing or
            // not an integer.
            if (SD2.ContainsKey("gain"))
            { // We can play !
                gain = int.Parse(SD2["gain"]);
                partieId = int.Parse(SD2["partieid"]);
                delai = int.Parse(SD2["delai"]);
                Chrono.GetComponent<Chrono>().SetSec(delai);
                Chrono.GetComponent<Chrono>().SetCallback(true, null);
                Chrono.GetComponent<Chrono>().Go();
            }
        }, () =>
        {
            Alert.GetInstance().Display(() => { }, i18n.GetInstance().getTranslation("ERROR_CONNEXION_SERVER"));
        });
    }

    public void Close()
    {
        bReInit = false;
        BackButton.GetInstance().Unregister(Close);
        gameObject.GetComponent<TweenUIPosition>().PlayReverse();
        GameObject.Find("Sounds/Sound1").GetComponent<AudioSource>().mute = false;
        GameObject.Find("Sounds/Sound1b").GetComponent<AudioSource>().mute = false;
        GameObject.Find("Sounds/Sound2").GetComponent<AudioSource>().mute = false;
        GameObject.Find("Sounds/Sound3").GetComponent<AudioSource>().mute = false;
        GameObject.Find("Sounds/Sound4").GetComponent<AudioSource>().mute = false;
    }

    public void Launch()
    {
        // A launch is refused only when a positive delai was received and the countdown reports
        // end. With a delai of zero, the countdown's state is ignored.
        if ((delai > 0) && Chrono.GetComponent<Chrono>().end)
        {
            return;
        }
        SetArrivalFromValue(gain);
        LaunchWheel();
    }

    void LaunchWheel()
    {
        if (alreadyLaunch)
        {
            return;
        }
        LaunchBtn.SetActive(false);
        LaunchedBtn.SetActive(true);
        alreadyLaunch = true;

        // Cancel previous rotation
        Quaternion rotationCancel = Roue.transform.rotation;
        rotationCancel.z = 0;
        // Zeroes the z component of the current rotation before applying Arrival, so the target
        // angle is not added onto the previous spin.
        Roue.transform.rotation = rotationCancel;

        // Position
        Roue.transform.Rotate(0, 0, Arrival);

        // Punching
        Hashtable h = new Hashtable();
        h.Add("z", zForce);
        h.Add("time", 6.0f);
        // iTween calls EndWheel by name on the target once the 6-second punch ends, so renaming
        // that method breaks the round.
        h.Add("oncomplete", "EndWheel");
        h.Add("oncompletetarget", gameObject);
        iTween.PunchRotation(Roue, h);

        // Musique - START
        var SoundSource = GameObject.Find("Sounds/Sound_ui").GetComponent<AudioSource>();
        SoundSource.clip = Resources.Load("Sounds/musique_roue", typeof(AudioClip)) as AudioClip;
        SoundSource.Play();
    }

    void EndWheel()
    {

        GetWWWCrypt com = GetWWWCrypt.GetInstance();
        SortedDictionary<string, string> SD = new SortedDictionary<string, string>();
        // The round id comes from the last Open response and identifies this spin to the server.
        SD.Add("partieid", partieId.ToString());
        com.POST(urlPlay, SD, SD2 =>
        {
            // Only an ok value of "1" counts as a win. Any other reply shows the error text with
            // "...", and a transport failure shows it without. Every path calls ReInit when the
            // alert is dismissed.
            if (SD2.ContainsKey("ok") && (SD2["ok"] == "1"))
            {
                Debug.LogWarning(i18n.GetInstance().getTranslation("VOUS_AVEZ_GAGNE_X_ENERGIE").Replace("{X}", gain.ToString()));
                Alert.GetInstance().Display(() => { ReInit(); }, i18n.GetInstance().getTranslation("VOUS_AVEZ_GAGNE_X_ENERGIE").Replace("{X}", gain.ToString()));
                return;
            }
            Alert.GetInstance().Display(() => { ReInit(); }, i18n.GetInstance().getTranslation("ERROR_CONNEXION_SERVER") + "...");
        }, () =>
        {
            Alert.GetInstance().Display(() => { ReInit(); }, i18n.GetInstance().getTranslation("ERROR_CONNEXION_SERVER"));
        });
    }

    void ReInit()
    {
        bReInit = true;
        Open();
    }
}
