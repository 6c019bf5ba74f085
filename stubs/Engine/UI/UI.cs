// Stand-in for Unity UI (UnityEngine.UI, .EventSystems, .Events): components as plain values; a button's
// onClick runs its listeners when tapped.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		internal abstract UnityEventBase CopyWith(Dictionary<object, object> map);
		public abstract int GetPersistentEventCount();
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction a) { listeners.Add(a); }
		public void RemoveListener(UnityAction a) { listeners.Remove(a); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
		public override int GetPersistentEventCount() { return listeners.Count; }
		internal override UnityEventBase CopyWith(Dictionary<object, object> map)
		{
			UnityEvent e = (UnityEvent)Activator.CreateInstance(GetType());
			foreach (UnityAction a in listeners) e.listeners.Add((UnityAction)Engine.Map(a, map));
			return e;
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> a) { listeners.Add(a); }
		public void RemoveListener(UnityAction<T0> a) { listeners.Remove(a); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke(T0 v) { foreach (UnityAction<T0> a in listeners.ToArray()) a(v); }
		public override int GetPersistentEventCount() { return listeners.Count; }
		internal override UnityEventBase CopyWith(Dictionary<object, object> map)
		{
			UnityEvent<T0> e = (UnityEvent<T0>)Activator.CreateInstance(GetType());
			foreach (UnityAction<T0> a in listeners) e.listeners.Add((UnityAction<T0>)Engine.Map(a, map));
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
		public GameObject firstSelectedGameObject;
		public void SetSelectedGameObject(GameObject go) { currentSelectedGameObject = go; }
		public void SetSelectedGameObject(GameObject go, BaseEventData data) { currentSelectedGameObject = go; }
		void Awake() { if (current == null) current = this; }
		void OnEnable() { if (current == null) current = this; }
		void OnDestroy() { if (current == this) current = null; }
	}

	public class BaseEventData { }
	public class PointerEventData : BaseEventData { }
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData e); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData e); }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public Material material;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
		public TextAnchor alignment;
		public FontStyle fontStyle;
		public bool supportRichText = true;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite, overrideSprite;
		public Type type;
		public float fillAmount = 1;
		public bool preserveAspect;
		public void SetNativeSize() { }
	}

	public class RawImage : MaskableGraphic { public Texture texture; }

	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, disabledColor, selectedColor;
		public float colorMultiplier, fadeDuration;
		public static ColorBlock defaultColorBlock { get { return new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, disabledColor = Color.grey, colorMultiplier = 1, fadeDuration = 0.1f }; } }
	}

	public struct Navigation
	{
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		public Mode mode;
		public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight;
		public static Navigation defaultNavigation { get { return new Navigation { mode = Mode.Automatic }; } }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public ColorBlock colors = ColorBlock.defaultColorBlock;
		public Navigation navigation = Navigation.defaultNavigation;
		public Graphic targetGraphic;
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
		public bool IsInteractable() { return interactable; }
		public void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool on;
		public bool isOn { get { return on; } set { if (on != value) { on = value; onValueChanged.Invoke(value); } } }
	}

	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		public SubmitEvent onEndEdit = new SubmitEvent();
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public Text textComponent;
		public int characterLimit;
		public bool readOnly;
		string value = "";
		public string text
		{
			get { return value; }
			set
			{
				this.value = value ?? "";
				if (textComponent != null) textComponent.text = this.value;
				onValueChanged.Invoke(this.value);
			}
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content, viewport;
		public bool horizontal = true, vertical = true;
		public Vector2 normalizedPosition;
		public float horizontalNormalizedPosition { get { return normalizedPosition.x; } set { normalizedPosition.x = value; } }
		public float verticalNormalizedPosition { get { return normalizedPosition.y; } set { normalizedPosition.y = value; } }
	}

	public class LayoutGroup : UIBehaviour { public RectOffset padding = new RectOffset(); public TextAnchor childAlignment; }
	public class HorizontalOrVerticalLayoutGroup : LayoutGroup { public float spacing; public bool childForceExpandWidth, childForceExpandHeight; }
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize, spacing; }
	public class Canvas : Behaviour { public int sortingOrder; }
	public class CanvasGroup : Behaviour { public float alpha = 1; public bool interactable = true, blocksRaycasts = true; }
}

namespace UnityEngine
{
	public class RectOffset { public int left, right, top, bottom; }
}
