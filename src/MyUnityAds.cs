/*
 * Rewarded-video wrapper with the same GetInstance, callback and PlayVideo shape as the IronSource
 * one, but its bodies are empty: Available returns false and PlayVideo shows nothing.
 */
using UnityEngine;

public class MyUnityAds : MonoBehaviour
{
    public bool VideoViewed = false;

    public delegate void CallbackEventHandler();

    static MyUnityAds instance;

    public CallbackEventHandler callback;
    public static MyUnityAds GetInstance()
    {
        return instance;
    }

    void Awake()
    {

    }

    void Start()
    {

    }

    public bool Available()
    {
        return false;
    }

    public void Test()
    {

    }

    public void PlayVideo(CallbackEventHandler C)
    {

    }

    void HandleShowResult()
    {
    }
}
