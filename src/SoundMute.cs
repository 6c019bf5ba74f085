/*
 * Mute button that saves its state as sound_mute (1 muted, 0 not) through MyPlayerPrefs, pauses or
 * resumes AudioListener to match, and swaps its Image sprite. When the app pauses, audio is paused
 * whatever the setting; on resume the current bmute state is applied again.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundMute : MonoBehaviour
{
    public Sprite sound_off;
    public Sprite sound_on;
    public bool bmute;

    void Start()
    {
        int mutesoundpref = MyPlayerPrefs.GetInt("sound_mute", 0);
        // Any stored value other than 1 counts as unmuted.
        bmute = mutesoundpref == 1;
        SoundCheck();
    }

    void Update()
    {

    }

    public void ToggleSound()
    {
        int mutesoundpref = 0;
        bmute = !bmute;

        if (bmute == true)
        {
            mutesoundpref = 1;
        }


        MyPlayerPrefs.SetInt("sound_mute", mutesoundpref);
        SoundCheck();

    }

    void SoundCheck()
    {
        if (bmute == true)
        {
            AudioListener.pause = true;
            this.gameObject.GetComponent<Image>().sprite = this.sound_off;
        }
        else
        {
            AudioListener.pause = false;
            this.gameObject.GetComponent<Image>().sprite = this.sound_on;
        }
    }

    void OnApplicationPause(bool Pause)
    {
        if (!Pause)
        {
            //Resume Your Game
            this.SoundCheck();
        }
        else
        {
            //Pause your game
            AudioListener.pause = true;
        }
    }
}
