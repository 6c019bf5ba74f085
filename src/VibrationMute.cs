/*
 * Holds the vibration mute setting and shows sound_off or sound_on on its Image to match. The
 * setting is stored through MyPlayerPrefs under vibration_mute, with 1 for muted, and any other
 * stored value or an absent key counts as unmuted. Start loads the setting and publishes the
 * instance, ToggleVibration flips and saves it, and VibrationAvailable reports its inverse.
 */
using UnityEngine;
using UnityEngine.UI;

public class VibrationMute : MonoBehaviour
{

    public bool bmute=false;
    private static VibrationMute instance;
    public Sprite sound_off;
    public Sprite sound_on;

    public static VibrationMute GetInstance()
    {
        return instance;
    }

    void Start()
    {
        instance = this;
        int currentmute = MyPlayerPrefs.GetInt("vibration_mute", 0);
        bmute = (currentmute == 1);
        VibrationCheck();
    }

    public bool VibrationAvailable()
    {
        return !bmute;
    }

    public void ToggleVibration()
    {
        int currentmute = 0;
        bmute = !bmute;
        if(bmute)
            currentmute = 1;
        
        MyPlayerPrefs.SetInt("vibration_mute",currentmute);
        VibrationCheck();
    }

    private void VibrationCheck()
    {
        if (bmute)
        {
            this.gameObject.GetComponent<Image>().sprite = sound_off;
        }
        else
        {
            this.gameObject.GetComponent<Image>().sprite = sound_on;
        }
    }

    private void OnApplicationPause(bool Pause)
    {
        // The sprite is refreshed on pause and resume, so the icon matches the setting after
        // returning to the app.
        VibrationCheck();
    }
}
