/*
 * After half a second, loads the scene named lvlName asynchronously. While it loads, OnGUI draws
 * fadeTexture over the whole screen with alpha equal to the load progress, so the texture fades in
 * as loading advances.
 */
using UnityEngine;
using System.Collections;

public class Preloader : MonoBehaviour
{
    public string lvlName;
    private int fadeDir = 1;
    private int depth = -1000;
    private float progress = 0.0f;
    public Texture2D fadeTexture;

    void Start()
    {
        StartCoroutine(loadLevel(lvlName));
    }

    IEnumerator loadLevel(string name)
    {
        yield return new WaitForSeconds(0.5f);
        AsyncOperation async = Application.LoadLevelAsync(name);
        StartCoroutine(loadLevelAsync(async));
    }

    IEnumerator loadLevelAsync(AsyncOperation async)
    {
        while (async.isDone == false)
        {
            progress = async.progress;
            // Progress is sampled once per frame until isDone is true.
            yield return 0;
        }
    }

    void OnGUI()
    {
        Color now = GUI.color;
        now.a = fadeDir * progress;
        GUI.color = now;
        GUI.depth = depth;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
    }
}
