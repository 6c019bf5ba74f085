using UnityEngine;
using UnityEngine.SceneManagement;

public sealed class MessengerHelper : MonoBehaviour
{
    void Awake()
    {
        // Survives scene loads, so this handler stays subscribed and cleanup runs on every later
        // scene change.
        DontDestroyOnLoad(gameObject);
        SceneManager.activeSceneChanged += OnSceneChange; 
    }

    void OnSceneChange(Scene prevScene, Scene curScene)
    {
        if (prevScene.name != null)
        {    // if we're loading in the scene (in Editor for example), the previous will be null, don't clean yet!
            Messenger.Cleanup();
        }
    }
}
