// Stand-in for the iOS native plugin: the preloader spinner and the native share sheet.
using UnityEngine;

public static class IOSNativeUtility
{
	public static void ShowPreloader() { Device.Print("preloader", "shown"); }
	public static void HidePreloader() { Device.Print("preloader", "hidden"); }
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
	/// Opens the share sheet with the text and image, when there is anything to share.
	public void ShareMedia(string text, Texture2D texture)
	{
		if (!string.IsNullOrEmpty(text) || texture != null) Device.Print("share", text + (texture == null ? "" : " with image " + texture.width + "x" + texture.height));
	}
}
