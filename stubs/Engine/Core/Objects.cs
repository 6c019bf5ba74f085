// Stand-in for the Unity engine: objects, the object tree, components and their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";
		public virtual string name { get { return objectName; } set { objectName = value; } }
		public HideFlags hideFlags;

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (Dead(a) && Dead(b)); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public int GetInstanceID() { return base.GetHashCode(); }

		public static void Destroy(Object o) { Destroy(o, 0); }
		public static void Destroy(Object o, float t) { if (!Dead(o)) Engine.ScheduleDestroy(o, t); }
		public static void DestroyImmediate(Object o) { if (!Dead(o)) Engine.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o is Component ? ((Component)o).gameObject : o as GameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }
		public static Object Instantiate(Object original) { return Engine.Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Engine.Clone(original, null);
			Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}
		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.objects.Where(g => g && g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
		}
	}

	[Flags] public enum HideFlags { None = 0, HideAndDontSave = 61 }

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool keep, prefab;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			transform = new RectTransform();
			transform.Attach(this);
			components.Add(transform);
			Engine.objects.Add(this);
			foreach (Type t in types) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return !destroyed && active && !prefab && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool isStatic;

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy) Engine.Activate(this);
			else if (was && !activeInHierarchy) Engine.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			components.Add(c);
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type t) { return components.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return transform.Walk().Where(t => includeInactive || t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
		}

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || c.destroyed) continue;
				MethodInfo m = Engine.FindMethod(c.GetType(), method, value == null ? 0 : 1);
				if (m == null) continue;
				received = true;
				object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
				object result = Engine.Call(c, m, args);
				if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver on " + name);
		}
		public void BroadcastMessage(string method, object value = null)
		{
			foreach (Transform t in transform.Walk().ToArray()) t.gameObject.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
		}

		public static GameObject Find(string path)
		{
			if (path.StartsWith("/")) path = path.Substring(1);
			string[] parts = path.Split('/');
			foreach (GameObject g in Engine.objects.ToArray())
			{
				if (!g || !g.activeInHierarchy || g.name != parts[parts.Length - 1]) continue;
				Transform t = g.transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.parent;
					ok = t != null && t.name == parts[i];
				}
				if (ok) return g;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return Engine.objects.FirstOrDefault(g => g && g.activeInHierarchy && g.tag == tag); }
		public bool CompareTag(string t) { return tag == t; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { Self, World }

	public class Component : Object
	{
		GameObject owner;
		internal void Attach(GameObject go) { owner = go; }
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type t) { return owner.GetComponent(t); }
		public Component GetComponent(string t) { return owner.GetComponent(t); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string method, object value = null) { owner.SendMessage(method, value); }
		public void SendMessage(string method, object value, SendMessageOptions options) { owner.SendMessage(method, value, options); }
		public bool CompareTag(string t) { return owner.tag == t; }
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get { return parentT; } set { SetParent(value); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 world = position;
			bool was = gameObject.activeInHierarchy;
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) position = world;
			if (!was && gameObject.activeInHierarchy) Engine.Activate(gameObject);
			else if (was && !gameObject.activeInHierarchy) Engine.Deactivate(gameObject);
		}
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		public int GetSiblingIndex() { return parentT == null ? 0 : parentT.children.IndexOf(this); }
		public void SetAsFirstSibling() { if (parentT != null) { parentT.children.Remove(this); parentT.children.Insert(0, this); } }
		public void SetAsLastSibling() { if (parentT != null) { parentT.children.Remove(this); parentT.children.Add(this); } }
		public void SetSiblingIndex(int i) { if (parentT != null) { parentT.children.Remove(this); parentT.children.Insert(Math.Min(i, parentT.children.Count), this); } }

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.position + localPosition; }
			set { localPosition = parentT == null ? value : value - parentT.position; }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Euler(value.eulerAngles - parentT.rotation.eulerAngles); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return localScale; } }
		public void Translate(Vector3 v) { localPosition = localPosition + v; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Translate(Vector3 v, Space s) { Translate(v); }
		public void Rotate(Vector3 e) { localRotation = Quaternion.Euler(localRotation.eulerAngles + e); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		/// Finds a descendant by a relative path, inactive ones included.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c && c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentT) if (t == p) return true; return false; }

		internal IEnumerable<Transform> Walk()
		{
			yield return this;
			foreach (Transform c in children.ToArray()) foreach (Transform d in c.Walk()) yield return d;
		}
		public string Path() { return parentT == null ? name : parentT.Path() + "/" + name; }
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 anchorMin, anchorMax, pivot = new Vector2(0.5f, 0.5f), offsetMin, offsetMax;
		public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
		public void SetSizeWithCurrentAnchors(RectTransform.Axis axis, float size) { if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size; }
		public enum Axis { Horizontal, Vertical }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour && gameObject.activeInHierarchy && ((MonoBehaviour)(object)this).awoken)
					Engine.Message(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal List<Coroutine> routines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			routines.Add(c);
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}
		public Coroutine StartCoroutine(string method) { return StartCoroutine(method, null); }
		public Coroutine StartCoroutine(string method, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), method, value == null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + method + "' couldn't be started!"); return null; }
			IEnumerator e = (IEnumerator)Engine.Call(this, m, m.GetParameters().Length == 0 ? null : new object[] { value });
			if (e == null) return null;
			Coroutine c = StartCoroutine(e);
			if (c != null) c.methodName = method;
			return c;
		}
		public void StopCoroutine(Coroutine c) { if (c != null) c.Stop(); }
		public void StopCoroutine(IEnumerator e) { foreach (Coroutine c in routines.ToArray()) if (c.Runs(e)) c.Stop(); }
		public void StopCoroutine(string method) { foreach (Coroutine c in routines.ToArray()) if (c.methodName == method) c.Stop(); }
		public void StopAllCoroutines() { foreach (Coroutine c in routines.ToArray()) c.Stop(); }

		public void Invoke(string method, float time) { StartCoroutine(Invoker(method, time, -1)); }
		public void InvokeRepeating(string method, float time, float repeat) { StartCoroutine(Invoker(method, time, repeat)); }
		public void CancelInvoke() { foreach (Coroutine c in routines.ToArray()) if (c.invoke != null) c.Stop(); }
		public void CancelInvoke(string method) { foreach (Coroutine c in routines.ToArray()) if (c.invoke == method) c.Stop(); }
		public bool IsInvoking(string method) { return routines.Any(c => c.invoke == method); }
		IEnumerator Invoker(string method, float time, float repeat)
		{
			routines[routines.Count - 1].invoke = method;
			yield return new WaitForSeconds(time);
			do
			{
				Engine.Message(this, method);
				if (repeat >= 0) yield return new WaitForSeconds(repeat);
			} while (repeat >= 0);
		}

		public static void print(object message) { Debug.Log(message); }
		public bool useGUILayout = true;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type t) { m_Type0 = t; }
	}
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string t) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float a, float b) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int a, int b) { } }
	[AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float h) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string m) { } }
	[AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}

/// The AOT callback marker of IL2CPP/Mono: no effect here.
[AttributeUsage(AttributeTargets.Method)]
public class MonoPInvokeCallbackAttribute : Attribute { public MonoPInvokeCallbackAttribute(Type t) { } }
