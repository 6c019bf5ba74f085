// Stand-in for the Unity engine's services: time, application, log, prefs, resources, device and input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// The phone's settings and its visible effects, each printed as one tagged line on standard output.
	public static class Device
	{
		public static string DeviceId = "device-1";
		public static int AndroidSdk = 26;
		public static SystemLanguage Language = SystemLanguage.English;
		public static RuntimePlatform Platform = RuntimePlatform.Android;
		public static string FacebookUserId = "fb-user-1";
		public static string PlayGamesPlayerId = "gp-player-1";
		public static string DataPath = Path.Combine(Path.GetTempPath(), "game-data");
		public static void Print(string tag, string text) { Console.Out.WriteLine("[" + tag + "] " + text); Console.Out.Flush(); }
	}

	/// The open native alert dialog: `dialog LABEL` presses one of its buttons, `dialog cancel` cancels it.
	public static class NativeAlert
	{
		static string title, message;
		static string[] buttons;
		static Action<string> onButton;
		static Action onCancel;
		public static bool IsOpen { get { return buttons != null; } }
		public static void Open(string t, string m, string[] b, Action<string> button, Action cancel)
		{
			title = t; message = m; buttons = b; onButton = button; onCancel = cancel;
			Device.Print("alert", Describe());
		}
		public static string Describe() { return title + ": " + message + " [" + string.Join("|", buttons) + "]"; }
		public static bool Press(string label)
		{
			if (!IsOpen || !buttons.Contains(label)) return false;
			Action<string> a = onButton;
			Close();
			if (a != null) a(label);
			return true;
		}
		public static bool Cancel()
		{
			if (!IsOpen) return false;
			Action a = onCancel;
			Close();
			if (a != null) a();
			return true;
		}
		internal static void Close() { buttons = null; onButton = null; onCancel = null; }
	}

	public static class Time
	{
		public static float time { get { return Engine.time; } }
		/// <summary>
		/// Both deltaTime and fixedDeltaTime return the same value here, unlike Unity, where they
		/// are separate settings.
		/// </summary>
		public static float deltaTime { get { return Engine.FrameStep; } }
		public static float fixedDeltaTime { get { return Engine.FrameStep; } }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, WebGLPlayer }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }

	public static class Application
	{
		public static int targetFrameRate;
		public static RuntimePlatform platform { get { return Device.Platform; } }
		public static SystemLanguage systemLanguage { get { return Device.Language; } }
		public static string loadedLevelName { get { return Engine.currentScene; } }
		public static string persistentDataPath { get { Directory.CreateDirectory(Device.DataPath); return Device.DataPath; } }
		/// <summary>
		/// Returns the persistent data folder, unlike Unity, where dataPath is the game's own data
		/// folder.
		/// </summary>
		public static string dataPath { get { return persistentDataPath; } }
		/// <summary>
		/// Prints the link instead of opening it.
		/// </summary>
		public static void OpenURL(string url) { Device.Print("url", url); }
		/// <summary>
		/// Prints a line and keeps running, whereas Unity's Quit ends the player.
		/// </summary>
		public static void Quit() { Device.Print("quit", "application quits"); }
		public static void LoadLevel(string name) { Engine.RequestScene(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestScene(name); }
	}

	public class UnityException : Exception { public UnityException(string m) : base(m) { } }

	public static class Debug
	{
		public static bool isDebugBuild = false;
		public static void Log(object m) { Console.Error.WriteLine(m); }
		public static void LogWarning(object m) { Console.Error.WriteLine("warning: " + m); }
		public static void LogError(object m) { Console.Error.WriteLine("error: " + m); }
		public static void LogException(Exception e) { Console.Error.WriteLine("exception: " + e); }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory for this process, unlike Unity, which stores them on the
		/// device.
		/// </summary>
		static Dictionary<string, object> values = new Dictionary<string, object>();
		public static void SetInt(string k, int v) { values[k] = v; }
		public static void SetString(string k, string v) { values[k] = v; }
		public static int GetInt(string k, int d = 0) { object v; return values.TryGetValue(k, out v) && v is int ? (int)v : d; }
		public static string GetString(string k, string d = "") { object v; return values.TryGetValue(k, out v) && v is string ? (string)v : d; }
		public static void DeleteKey(string k) { values.Remove(k); }
		public static void DeleteAll() { values.Clear(); }
	}

	public static class Resources
	{
		static readonly string[] textTypes = { ".txt", ".json", ".csv", ".tsv", ".bytes", ".xml" };
		static readonly string[] imageTypes = { ".png", ".jpg", ".jpeg" };
		static readonly string[] soundTypes = { ".wav", ".ogg", ".mp3" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			string full = Path.Combine(Engine.ResourcesPath, path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full) || Path.GetFileName(f) == Path.GetFileName(full))
				.Select(f => f).FirstOrDefault(f => Asset(f, type) != null);
			return file == null ? null : Asset(file, type);
		}
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = Path.Combine(Engine.ResourcesPath, path);
			if (!Directory.Exists(dir)) return new T[0];
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Select(f => Asset(f, typeof(T)) as T).Where(a => a != null).ToArray();
		}

		static Object Asset(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			string name = Path.GetFileNameWithoutExtension(file);
			if (textTypes.Contains(ext) && type.IsAssignableFrom(typeof(TextAsset)))
				return new TextAsset(File.ReadAllText(file)) { name = name };
			if (imageTypes.Contains(ext))
			{
				Texture2D tex = Texture2D.FromPng(File.ReadAllBytes(file));
				tex.name = name;
				if (type == typeof(Sprite)) return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
				if (type.IsAssignableFrom(typeof(Texture2D))) return tex;
			}
			if (soundTypes.Contains(ext) && type.IsAssignableFrom(typeof(AudioClip))) return new AudioClip { name = name };
			if (ext == ".prefab" && type.IsAssignableFrom(typeof(GameObject)))
			{
				// Any .prefab file yields a new empty object with a SpriteRenderer, whatever the
				// file holds; Unity loads the saved prefab.
				GameObject go = Engine.Prefab(new GameObject(name));
				go.AddComponent<SpriteRenderer>();
				return go;
			}
			return null;
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Device.DeviceId; } }
		public static string deviceModel = "Stand-in Phone";
		public static string operatingSystem { get { return Device.Platform == RuntimePlatform.Android ? "Android OS API-" + Device.AndroidSdk : Device.Platform.ToString(); } }
	}

	public static class Screen
	{
		public static int width = 720, height = 1280;
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode k) { return k == KeyCode.Escape && Engine.keyEscape; }
		public static Vector3 acceleration { get { return Engine.acceleration; } }
	}

	public static class Handheld
	{
		public static void Vibrate() { Device.Print("vibrate", "the phone vibrates"); }
	}

	public static class AndroidJNI
	{
		/// <summary>
		/// Only the Build$VERSION class and its SDK_INT field resolve; every other lookup gives
		/// zero, while real JNI can find any class on the device.
		/// </summary>
		public static IntPtr FindClass(string name) { return name == "android/os/Build$VERSION" ? new IntPtr(1) : IntPtr.Zero; }
		public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig) { return clazz != IntPtr.Zero && name == "SDK_INT" ? new IntPtr(2) : IntPtr.Zero; }
		public static int GetStaticIntField(IntPtr clazz, IntPtr field) { return field == new IntPtr(2) ? Device.AndroidSdk : 0; }
	}

	public static class ScreenCapture
	{
		public static void CaptureScreenshot(string path)
		{
			// Writes a freshly made texture of screen size rather than the rendered frame that
			// Unity captures.
			File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
			Device.Print("screenshot", path);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		public static Action<Scene, Scene> activeSceneChanged;
		public static Scene GetActiveScene() { return new Scene { name = Engine.currentScene }; }
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }
	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string name, System.Collections.Generic.IDictionary<string, object> data = null)
		{
			Device.Print("analytics", "event " + name + (data == null ? "" : " " + string.Join(", ", data.Select(p => p.Key + "=" + p.Value))));
			return AnalyticsResult.Ok;
		}
		public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receipt, string signature)
		{
			Device.Print("analytics", "transaction " + productId + " " + amount + " " + currency);
			return AnalyticsResult.Ok;
		}
	}
}
