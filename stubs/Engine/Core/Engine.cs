// Stand-in for the Unity engine's player loop: frames over simulated time, lifecycle calls, scenes,
// instantiation, and the player's typed commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Engine
	{
		public static float FrameStep = 0.02f;
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static int frameCount;
		internal static float time;
		internal static bool keyEscape;
		internal static Vector3 acceleration;
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		static string pendingScene;
		static AsyncOperation pendingOperation;
		static int building;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static string currentScene = "";

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// Marks a tree as a prefab asset: outside the scene, never run; Instantiate copies it into the scene.
		public static GameObject Prefab(GameObject go) { go.prefab = true; return go; }

		/// Forgets the whole run, plugins included: for the tests alone.
		internal static void Reset()
		{
			foreach (GameObject g in objects.ToArray()) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			objects.Clear(); coroutines.Clear(); toDestroy.Clear(); scenes.Clear();
			frameCount = 0; time = 0; building = 0; keyEscape = false; acceleration = Vector3.zero;
			pendingScene = null; currentScene = "";
			PlayerPrefs.DeleteAll();
			Random.Reset();
			NativeAlert.Close();
			GUI.Reset();
			SceneManager.activeSceneChanged = null;
			EventSystems.EventSystem.current = null;
			AudioListener.pause = false;
			Plugins.Reset();
		}

		// ---- lifecycle ----

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= args)
					.OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
			methods[key] = m;
			return m;
		}

		/// Calls a script method; an exception is logged and stops only that call, as in Unity.
		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		/// Calls a lifecycle or named method with no argument; an IEnumerator result runs as a coroutine.
		internal static void Message(Component c, string name)
		{
			MethodInfo m = FindMethod(c.GetType(), name, 0);
			if (m == null || m.GetParameters().Length != 0) return;
			object r = Call(c, m, null);
			if (r is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
		}

		internal static void Added(Component c)
		{
			if (building > 0) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && c.gameObject.activeInHierarchy) Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Message(mb, "Awake");
			}
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Message(mb, "OnEnable");
		}

		internal static void Activate(GameObject go)
		{
			if (building > 0) return;
			foreach (Transform t in go.transform.Walk().ToArray())
				if (t.gameObject.activeInHierarchy)
					foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToArray()) Wake(mb);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Transform t in go.transform.Walk().ToArray())
				if (t.gameObject.active)
					foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
					{
						mb.StopAllCoroutines();
						if (mb.awoken && mb.enabled) Message(mb, "OnDisable");
					}
		}

		internal static void ScheduleDestroy(Object o, float t) { toDestroy.Add(new KeyValuePair<Object, float>(o, time + t)); }

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				bool was = go.activeInHierarchy;
				foreach (Transform t in go.transform.Walk().Reverse().ToArray())
				{
					foreach (Component c in t.gameObject.components.ToArray()) DestroyComponent(c, was);
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				return;
			}
			Component comp = o as Component;
			if (comp == null) { o.destroyed = true; return; } // an asset (texture, sprite...)
			DestroyComponent(comp, comp.gameObject.activeInHierarchy);
			comp.gameObject.components.Remove(comp);
		}

		static void DestroyComponent(Component c, bool active)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				mb.StopAllCoroutines();
				if (mb.awoken && active && mb.enabled) Message(mb, "OnDisable");
				if (mb.awoken) Message(mb, "OnDestroy");
			}
			c.destroyed = true;
		}

		// ---- the frame ----

		static IEnumerable<MonoBehaviour> Running()
		{
			return objects.ToArray().Where(g => g && g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray())
				.Where(mb => !mb.destroyed && mb.enabled && mb.awoken).ToArray();
		}

		static void Each(string method, bool startedOnly)
		{
			foreach (MonoBehaviour mb in Running())
				if (mb && mb.enabled && mb.gameObject.activeInHierarchy && (mb.started || !startedOnly)) Message(mb, method);
		}

		public static void Frame()
		{
			frameCount++;
			// Time moves by a fixed FrameStep each frame, not by the real elapsed time as Unity's
			// Time.time does.
			time += FrameStep;
			foreach (MonoBehaviour mb in Running())
				if (!mb.started && mb && mb.gameObject.activeInHierarchy) { mb.started = true; Message(mb, "Start"); }
			// FixedUpdate runs exactly once per frame here; Unity runs it on its own fixed
			// timestep, zero or several times per frame.
			Each("FixedUpdate", true);
			Each("Update", true);
			RunCoroutines(false);
			Each("LateUpdate", true);
			GUI.BeginPass();
			// OnGUI is called once per frame here, while Unity calls it for each GUI event, at
			// least layout and repaint.
			Each("OnGUI", true);
			GUI.EndPass();
			RunCoroutines(true);
			foreach (var d in toDestroy.ToArray())
				if (d.Value <= time + 1e-4f) { toDestroy.Remove(d); DestroyNow(d.Key); }
			keyEscape = false;
			if (pendingScene != null)
			{
				string name = pendingScene;
				AsyncOperation op = pendingOperation;
				pendingScene = null;
				LoadScene(name);
				// The asynchronous load finishes within one frame here; in Unity it can span
				// several frames.
				if (op != null) op.isDone = true;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			coroutines.RemoveAll(c => c.done);
			foreach (Coroutine c in coroutines.ToArray())
				if (c.Ready(endOfFrame)) c.Step();
		}

		public static void RunFor(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
			for (int i = 0; i < frames; i++) Frame();
		}

		// ---- scenes ----

		internal static AsyncOperation RequestScene(string name)
		{
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return new AsyncOperation { isDone = true };
			}
			pendingScene = name;
			pendingOperation = new AsyncOperation();
			return pendingOperation;
		}

		/// Loads a scene at once: the objects not kept are destroyed, the builder runs, then Awake and OnEnable.
		public static void LoadScene(string name)
		{
			Scene old = SceneManager.GetActiveScene();
			foreach (GameObject g in objects.ToArray())
				if (g && g.transform.parent == null && !g.keep) DestroyNow(g);
			currentScene = name;
			Build(scenes[name]);
			if (SceneManager.activeSceneChanged != null) SceneManager.activeSceneChanged(old, SceneManager.GetActiveScene());
		}

		static void Build(Action build)
		{
			int first = objects.Count;
			building++;
			try { build(); }
			finally { building--; }
			WakeNew(first);
		}

		static void WakeNew(int first)
		{
			foreach (GameObject g in objects.Skip(first).ToArray())
				if (g && g.activeInHierarchy)
					foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray()) if (!mb.awoken) Wake(mb);
		}

		// ---- Instantiate: a deep copy whose inner references point at the copies ----

		internal static Object Clone(Object original, Transform parent)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			int first = objects.Count;
			building++;
			GameObject copy;
			try
			{
				copy = CopyTree(source, map);
				copy.prefab = false;
				foreach (var pair in map.ToArray())
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
				if (parent != null) copy.transform.SetParent(parent, false);
			}
			finally { building--; }
			WakeNew(first);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject dst = new GameObject(src.name);
			dst.active = src.active; dst.tag = src.tag; dst.layer = src.layer; dst.prefab = src.prefab;
			Transform s = src.transform, d = dst.transform;
			d.localPosition = s.localPosition; d.localScale = s.localScale; d.localRotation = s.localRotation;
			RectTransform rs = (RectTransform)s, rd = (RectTransform)d;
			rd.sizeDelta = rs.sizeDelta; rd.anchorMin = rs.anchorMin; rd.anchorMax = rs.anchorMax; rd.pivot = rs.pivot;
			map[src] = dst; map[s] = d;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.Attach(dst);
				dst.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in s.children) CopyTree(child.gameObject, map).transform.SetParent(d, false);
			return dst;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			Assembly engine = typeof(Engine).Assembly;
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly) continue;
					bool userType = t.Assembly != engine;
					bool serialized = !userType || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
					// Delegate fields are copied to the clone with their targets remapped, whereas
					// Unity's Instantiate does not serialize delegates and leaves them at their
					// initial value.
					bool isDelegate = typeof(Delegate).IsAssignableFrom(f.FieldType);
					if (!serialized && !isDelegate) continue;
					object v = f.GetValue(src);
					if (v != null && userType && !isDelegate && !IsCopyable(v.GetType())) continue;
					f.SetValue(dst, Map(v, map));
				}
			if (src is Behaviour) ((Behaviour)dst).enabled = ((Behaviour)src).enabled;
		}

		static bool IsCopyable(Type t)
		{
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
				|| typeof(UnityEventBase).IsAssignableFrom(t) || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || (t.Attributes & TypeAttributes.Serializable) != 0;
		}

		internal static object Map(object v, Dictionary<object, object> map)
		{
			object mapped;
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (map.TryGetValue(v, out mapped)) return mapped;
			if (v is Delegate)
			{
				Delegate result = null;
				foreach (Delegate d in ((Delegate)v).GetInvocationList())
				{
					object target = d.Target == null ? null : Map(d.Target, map);
					result = Delegate.Combine(result, target == d.Target ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method));
				}
				return result;
			}
			if (v is UnityEventBase) return ((UnityEventBase)v).CopyWith(map);
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Map(a.GetValue(i), map), i);
				return a;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object o in (IList)v) l.Add(Map(o, map));
				return l;
			}
			// Any other reference, such as an instance of a [Serializable] class, is shared
			// between original and copy here; Unity gives the copy its own instance.
			return v;
		}

		// ---- the player's typed commands ----

		public static void Run(TextReader input)
		{
			string line;
			while ((line = input.ReadLine()) != null)
				if (!Command(line)) break;
		}

		public static bool Command(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) return true;
			int sp = line.IndexOf(' ');
			string verb = sp < 0 ? line : line.Substring(0, sp);
			string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			switch (verb)
			{
				case "quit":
					return false;
				case "wait":
					RunFor(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
					return true;
				case "tap":
					Tap(rest);
					break;
				case "type":
					int p = rest.IndexOf(' ');
					string path = p < 0 ? rest : rest.Substring(0, p);
					InputField field = FindPath(path) == null ? null : FindPath(path).GetComponent<InputField>();
					if (field == null) Console.WriteLine("no input field at " + path);
					else field.text = p < 0 ? "" : rest.Substring(p + 1);
					break;
				case "key":
					if (rest == "escape") keyEscape = true;
					break;
				case "dialog":
					if (!(rest == "cancel" ? NativeAlert.Cancel() : NativeAlert.Press(rest))) Console.WriteLine("no such dialog button: " + rest);
					break;
				case "gui":
					GUI.pressed = rest;
					break;
				case "pause":
				case "resume":
					foreach (MonoBehaviour mb in Running())
					{
						MethodInfo m = FindMethod(mb.GetType(), "OnApplicationPause", 1);
						if (m != null && m.GetParameters().Length == 1) Call(mb, m, new object[] { verb == "pause" });
					}
					break;
				case "tilt":
					string[] xy = rest.Split(' ');
					acceleration = new Vector3(float.Parse(xy[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xy[1], System.Globalization.CultureInfo.InvariantCulture), 0);
					break;
				case "show":
					Console.Write(Show());
					break;
				default:
					Console.WriteLine("unknown command: " + verb);
					return true;
			}
			Frame();
			return true;
		}

		/// PATH, or PATH#N for the Nth active object at that path (the copies of a prefab share one path).
		static GameObject FindPath(string path)
		{
			int n = path.LastIndexOf('#');
			if (n < 0) return GameObject.Find(path);
			return objects.Where(g => g && g.activeInHierarchy && g.transform.Path() == path.Substring(0, n)).Skip(int.Parse(path.Substring(n + 1)) - 1).FirstOrDefault();
		}

		static void Tap(string path)
		{
			GameObject go = FindPath(path);
			if (go == null) { Console.WriteLine("no active object at " + path); return; }
			Button b = go.GetComponent<Button>();
			if (b != null && b.enabled)
			{
				if (!b.interactable) { Console.WriteLine(path + " is not interactable"); return; }
				if (EventSystems.EventSystem.current != null) EventSystems.EventSystem.current.SetSelectedGameObject(go);
				b.onClick.Invoke();
				return;
			}
			go.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
		}

		public static string Show()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("scene " + currentScene);
			List<Transform> outside = new List<Transform>();
			foreach (GameObject g in objects.ToArray())
			{
				if (!g || !g.activeInHierarchy || outside.Any(p => g.transform.IsChildOf(p) && g.transform != p)) continue;
				string path = g.transform.Path();
				Text t = g.GetComponent<Text>();
				if (t != null && t.enabled && !string.IsNullOrEmpty(t.text)) sb.AppendLine("text " + path + ": " + t.text.Replace("\n", "\\n"));
				Button b = g.GetComponent<Button>();
				if (b != null && b.enabled) sb.AppendLine("button " + path + (b.interactable ? "" : " (disabled)"));
				foreach (Component c in g.components)
				{
					if (c.GetType().Name != "TweenUIPosition") continue;
					FieldInfo f = c.GetType().GetField("played", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
					if (f == null) continue;
					sb.AppendLine("panel " + path + ((bool)f.GetValue(c) ? " in" : " out"));
					if (!(bool)f.GetValue(c)) outside.Add(g.transform);
				}
			}
			if (NativeAlert.IsOpen) sb.AppendLine("alert " + NativeAlert.Describe());
			foreach (string l in GUI.labels) sb.AppendLine("gui label: " + l);
			foreach (string l in GUI.buttons) sb.AppendLine("gui button: " + l);
			return sb.ToString();
		}
	}
}
