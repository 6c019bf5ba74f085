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

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (Dead(a) && Dead(b)); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object o) { Destroy(o, 0); }
		public static void Destroy(Object o, float t) { if (!Dead(o)) Engine.ScheduleDestroy(o, t); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o is Component ? ((Component)o).gameObject : o as GameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }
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

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool keep, prefab;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			// Every object gets a RectTransform, whereas Unity gives a plain Transform to objects
			// created this way.
			transform = new RectTransform();
			transform.Attach(this);
			components.Add(transform);
			Engine.objects.Add(this);
			foreach (Type t in types) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		public bool activeInHierarchy { get { return !destroyed && active && !prefab && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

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
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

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

		public Vector3 position
		{
			// Adds up the parents' positions and ignores their rotation and scale, while Unity's
			// world position applies all three.
			get { return parentT == null ? localPosition : parentT.position + localPosition; }
			set { localPosition = parentT == null ? value : value - parentT.position; }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			// Subtracts the parent's Euler angles, unlike Unity, which undoes the parent's
			// rotation as a whole.
			set { localRotation = parentT == null ? value : Quaternion.Euler(value.eulerAngles - parentT.rotation.eulerAngles); }
		}
		/// <summary>
		/// Moves by the raw vector in the parent's axes, while Unity's Translate moves along the
		/// object's own rotated axes by default.
		/// </summary>
		public void Translate(Vector3 v) { localPosition = localPosition + v; }
		/// <summary>
		/// Adds the angles to the Euler values, whereas Unity composes the new turn with the
		/// current rotation.
		/// </summary>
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
		public Vector2 anchorMin, anchorMax, pivot = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// Takes sizeDelta as the whole size and ignores the anchors; in Unity that holds only when
		/// anchorMin equals anchorMax.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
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
			return StartCoroutine(e);
		}
		public void StopAllCoroutines() { foreach (Coroutine c in routines.ToArray()) c.Stop(); }

		/// <summary>
		/// Runs as a coroutine, so StopAllCoroutines cancels it too; in Unity, CancelInvoke stops
		/// an Invoke and StopAllCoroutines does not.
		/// </summary>
		public void Invoke(string method, float time) { StartCoroutine(Invoker(method, time)); }
		IEnumerator Invoker(string method, float time)
		{
			yield return new WaitForSeconds(time);
			Engine.Message(this, method);
		}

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
}

/// The AOT callback marker of IL2CPP/Mono: no effect here.
[AttributeUsage(AttributeTargets.Method)]
public class MonoPInvokeCallbackAttribute : Attribute { public MonoPInvokeCallbackAttribute(Type t) { } }
