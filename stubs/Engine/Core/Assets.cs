// Stand-in for the Unity engine's assets and renderers: text, blank images, sounds, sprites, camera, IMGUI.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
		public override string ToString() { return text; }
	}

	public enum TextureFormat { RGB24 }

	public class Texture : Object
	{
		public int width, height;
	}

	/// A blank image: only its size is real.
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		/// <summary>
		/// ReadPixels leaves the texture untouched here, while Unity copies the given screen area
		/// into it.
		/// </summary>
		public void ReadPixels(Rect source, int x, int y) { }
		public void ReadPixels(Rect source, int x, int y, bool mipmaps) { }
		public void Apply() { }
		public bool Resize(int w, int h) { width = w; height = h; return true; }

		/// Reads the size of a PNG; anything else gives a 1x1 image.
		public static Texture2D FromPng(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return new Texture2D(1, 1);
			return new Texture2D(BigEndian(data, 16), BigEndian(data, 20));
		}
		static int BigEndian(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }

		/// A valid PNG of this size, all black.
		public byte[] EncodeToPNG()
		{
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			Put(header, 0, width); Put(header, 4, height);
			header[8] = 8; header[9] = 2;
			Chunk(png, "IHDR", header);
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				byte[] row = new byte[1 + width * 3];
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			}
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void Put(byte[] d, int i, int v) { d[i] = (byte)(v >> 24); d[i + 1] = (byte)(v >> 16); d[i + 2] = (byte)(v >> 8); d[i + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4]; Put(len, 0, data.Length);
			s.Write(len, 0, 4);
			byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			s.Write(body, 0, body.Length);
			uint crc = 0xffffffff;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] c = new byte[4]; Put(c, 0, (int)~crc);
			s.Write(c, 0, 4);
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public float pixelsPerUnit = 100;
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
		/// <summary>
		/// The pivot argument is ignored, so the bounds above stay centered on the origin; in Unity
		/// the pivot shifts where the sprite sits relative to its transform.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, name = texture.name }; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public Material material = new Material();
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public override Bounds bounds
		{
			get
			{
				Vector3 size = sprite == null ? Vector3.zero : sprite.bounds.size;
				// Only the local scale counts and rotation is ignored, whereas Unity's renderer
				// bounds are a world-space box that includes parent scale and rotation.
				return new Bounds(transform.position, new Vector3(size.x * transform.localScale.x, size.y * transform.localScale.y, 0));
			}
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public Rect rect = new Rect(0, 0, 1, 1);
		/// <summary>
		/// With no camera tagged MainCamera this falls back to any camera, where Unity returns
		/// null.
		/// </summary>
		public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera") ?? Object.FindObjectOfType<Camera>(); } }
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool mute;
		public bool isPlaying { get; private set; }
		public void Play()
		{
			// Nothing is heard, only a line is printed, and isPlaying stays true until Stop; Unity
			// plays the clip and clears isPlaying when it ends.
			isPlaying = true;
			if (!AudioListener.pause && !mute) Device.Print("sound", "play " + (clip == null ? "(none)" : clip.name) + " on " + name);
		}
		public void Stop()
		{
			if (isPlaying && !AudioListener.pause && !mute) Device.Print("sound", "stop " + (clip == null ? "(none)" : clip.name) + " on " + name);
			isPlaying = false;
		}
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1); }
		public void PlayOneShot(AudioClip c, float volumeScale)
		{
			if (!AudioListener.pause && !mute) Device.Print("sound", "play once " + (c == null ? "(none)" : c.name) + " on " + name);
		}
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;
	}

	public enum TextAnchor { UpperLeft }

	public class GUIStyleState { public Color textColor; }
	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	/// The immediate-mode GUI: the labels and buttons of the last OnGUI pass are kept for `show`; `gui LABEL`
	/// makes that button return true once.
	public static class GUI
	{
		public static Color color = Color.white;
		public static int depth;
		internal static List<string> labels = new List<string>(), buttons = new List<string>();
		static List<string> passLabels = new List<string>(), passButtons = new List<string>();
		internal static string pressed;

		internal static void Reset() { labels.Clear(); buttons.Clear(); pressed = null; color = Color.white; }
		internal static void BeginPass() { passLabels = new List<string>(); passButtons = new List<string>(); }
		internal static void EndPass() { labels = passLabels; buttons = passButtons; pressed = null; }

		public static void Label(Rect r, string text) { passLabels.Add(text); }
		public static void Label(Rect r, string text, GUIStyle style) { passLabels.Add(text); }
		public static bool Button(Rect r, string text)
		{
			passButtons.Add(text);
			// "gui LABEL" presses the first button with that label, "gui LABEL#N" the Nth of this pass
			if (pressed != text && pressed != text + "#" + passButtons.Count(b => b == text)) return false;
			pressed = null;
			return true;
		}
		public static void DrawTexture(Rect r, Texture t) { }
	}
}
