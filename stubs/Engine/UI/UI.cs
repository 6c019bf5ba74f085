// Stand-in for Unity UI (UnityEngine.UI, .EventSystems, .Events): components as plain values; a button's
// onClick runs its listeners when tapped.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public abstract class UnityEventBase
	{
		internal abstract UnityEventBase CopyWith(Dictionary<object, object> map);
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction a) { listeners.Add(a); }
		/// <summary>
		/// Only listeners added through AddListener run, whereas Unity's UnityEvent also calls the
		/// listeners set up in the Inspector.
		/// </summary>
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
		internal override UnityEventBase CopyWith(Dictionary<object, object> map)
		{
			UnityEvent e = (UnityEvent)Activator.CreateInstance(GetType());
			foreach (UnityAction a in listeners) e.listeners.Add((UnityAction)Engine.Map(a, map));
			return e;
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get; private set; }
		public void SetSelectedGameObject(GameObject go) { currentSelectedGameObject = go; }
		void Awake() { if (current == null) current = this; }
		void OnEnable() { if (current == null) current = this; }
		void OnDestroy() { if (current == this) current = null; }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1;
	}

	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, disabledColor;
		public static ColorBlock defaultColorBlock { get { return new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, disabledColor = Color.grey }; } }
	}

	public struct Navigation
	{
		public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public ColorBlock colors = ColorBlock.defaultColorBlock;
		public Navigation navigation;
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class InputField : Selectable
	{
		public Text textComponent;
		string value = "";
		public string text
		{
			get { return value; }
			set
			{
				this.value = value ?? "";
				if (textComponent != null) textComponent.text = this.value;
			}
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
		/// <summary>
		/// This is a plain field here, so setting it moves no content, whereas Unity's ScrollRect
		/// repositions its content from this value.
		/// </summary>
		public Vector2 normalizedPosition;
		public float horizontalNormalizedPosition { get { return normalizedPosition.x; } set { normalizedPosition.x = value; } }
		public float verticalNormalizedPosition { get { return normalizedPosition.y; } set { normalizedPosition.y = value; } }
	}

	/// <summary>
	/// Both groups are empty here and arrange no children, unlike Unity's layout groups.
	/// </summary>
	public class HorizontalLayoutGroup : UIBehaviour { }
	public class VerticalLayoutGroup : UIBehaviour { }
}
