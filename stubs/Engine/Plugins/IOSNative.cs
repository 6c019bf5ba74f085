// Stand-in for the iOS native plugin: the preloader spinner and the native share sheet.
using System;
using UnityEngine;

public static class IOSNativeUtility
{
	public static bool PreloaderShown { get; private set; }
	public static void ShowPreloader() { PreloaderShown = true; Device.Print("preloader", "shown"); }
	public static void HidePreloader() { PreloaderShown = false; Device.Print("preloader", "hidden"); }
}

/// The one instance of T, made on first use and kept across scenes.
public class ISN_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T made;
	public static T instance
	{
		get
		{
			if (made == null)
			{
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				made = go.AddComponent<T>();
			}
			return made;
		}
	}
}

public class IOSSocialManager : ISN_Singleton<IOSSocialManager>
{
	public event Action<bool> OnMediaSharePostResult;

	/// Opens the share sheet with the text and image; the answer says whether anything was shared.
	public void ShareMedia(string text, Texture2D texture)
	{
		bool ok = !string.IsNullOrEmpty(text) || texture != null;
		if (ok) Device.Print("share", text + (texture == null ? "" : " with image " + texture.width + "x" + texture.height));
		if (OnMediaSharePostResult != null) OnMediaSharePostResult(ok);
	}
}
