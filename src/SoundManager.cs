/*
 * Plays sounds on caller-supplied GameObjects with AudioSources, fading volume in and out at 0.3
 * per second. Static lists track which objects should be playing and which are fading out.
 * LaunchSoundIfNeeded chooses between starting a new clip, setting volume or stopping, and a
 * fade-out checks the playing list each frame so a relaunch cuts it short. Awake must run before
 * any static call, since it creates the lists and sets the instance the coroutines run on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {
	
    private static SoundManager Instance;
    private static List<GameObject> playgingAudiosources;
    private static List<GameObject> dyingAudiosources;
	
	void Awake()
	{
        playgingAudiosources = new List<GameObject>();
        dyingAudiosources = new List<GameObject>();
        Instance = this;
	}

    public static void PlaySound(GameObject GOSound, string file, float volume)
    {
        // Coroutines run on Instance, so they stop if that object is disabled or destroyed.
        Instance.StartCoroutine(SoundFadeIn(GOSound,file,volume));
    }

    public static void StopSound(GameObject GOSound)
    {
        playgingAudiosources.Remove(GOSound);
        if(dyingAudiosources.Contains(GOSound) == false) dyingAudiosources.Add(GOSound);
        Instance.StartCoroutine(SoundFadeOut(GOSound));
    }

    public static void LaunchSoundIfNeeded(string newSound, string oldSound, GameObject SoundGO, float volume)
    {
        if (newSound!="")
        {
            if (playgingAudiosources.Contains(SoundGO) == false) playgingAudiosources.Add(SoundGO);
            dyingAudiosources.Remove(SoundGO);
            // A name equal to oldSound keeps the current clip and sets the volume at once, with no
            // fade.
            if(newSound!=oldSound)
            {
                PlaySound(SoundGO,newSound, volume);
            } else
            {
                AjusterVolume(SoundGO, volume);
            }
        } else {
            playgingAudiosources.Remove(SoundGO);
            // The dying-list check keeps a repeated empty newSound from starting a second fade-out
            // while one is pending.
            if(dyingAudiosources.Contains(SoundGO)==false)
            {                    
                dyingAudiosources.Add(SoundGO);
               StopSound(SoundGO);
            }
        }
    }

    static IEnumerator SoundFadeIn( GameObject GOSound, string file, float volume)
    {		
        AudioSource audioSource = GOSound.GetComponent<AudioSource>();
        // Resources.Load returns null for a missing file, which leaves the clip null.
        audioSource.clip = Resources.Load("Sounds/" + file, typeof(AudioClip)) as AudioClip;
        audioSource.volume = 0;
        audioSource.Play();

        float _volume = 0;

        // Example: target 0.6 at 60 fps rises 0.005 per frame and reaches it after about 120
        // frames; the last step may overshoot, so the exact target is set after the loop.
        while (_volume < volume)
        {
            _volume = _volume + 0.3f * Time.deltaTime;
            audioSource.volume = _volume;
            yield return null;
        }
        audioSource.volume = volume;
        yield return 1;
    }

    public static void AjusterVolume( GameObject GOSound, float volume)
    {
        AudioSource audioSource = GOSound.GetComponent<AudioSource>();
        audioSource.volume = volume;
    }

    static IEnumerator SoundFadeOut(GameObject GOSound)
    {
        AudioSource audioSource = GOSound.GetComponent<AudioSource>();
        float volume = audioSource.volume;

        while (volume > 0)
        {
            // A relaunch puts the object back in the playing list; the fade then stops and the
            // source keeps playing.
            if (playgingAudiosources.Contains(GOSound)) break;
            volume = volume - (0.3f * Time.deltaTime);
            audioSource.volume = volume;
            yield return null;
        }
        if(!playgingAudiosources.Contains(GOSound)) audioSource.Stop();
        if (dyingAudiosources.Contains(GOSound))
        {
            dyingAudiosources.Remove(GOSound);
            audioSource.Stop();
        }
        // Volume returns to 1 when the fade ends, whether it finished or was cut short.
        audioSource.volume = 1;
        yield return 1;
    }
}
