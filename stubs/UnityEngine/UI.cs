// Stand-in of Unity's UI, events and event system: the components hold their state and raise their events;
// a window's canvas being open makes EventSystem.RaycastAll report a hit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// A call wired in the editor: target, method name and, optionally, a fixed argument.
	public class PersistentCall { public Object target; public string method; public object arg; public bool hasArg; }

	public abstract class UnityEventBase
	{
		internal List<PersistentCall> persistent = new List<PersistentCall>();
		public void AddPersistent(Object target, string method) => persistent.Add(new PersistentCall { target = target, method = method });
		public void AddPersistent(Object target, string method, object arg) => persistent.Add(new PersistentCall { target = target, method = method, arg = arg, hasArg = true });

		internal UnityEventBase CloneWith(Func<Object, Object> remap)
		{
			var c = (UnityEventBase)Activator.CreateInstance(GetType());
			c.persistent = persistent.Select(p => new PersistentCall { target = remap(p.target), method = p.method, arg = p.arg, hasArg = p.hasArg }).ToList();
			return c;
		}

		protected void InvokePersistent(object dynamicArg, bool hasDynamic)
		{
			foreach (var p in persistent.ToArray())
			{
				if (!p.target) continue;
				var ms = p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.Name == p.method).ToArray();
				object[] args = null;
				var m = (p.hasArg || hasDynamic) ? ms.FirstOrDefault(x => x.GetParameters().Length == 1) : null;
				if (m != null) args = new[] { p.hasArg ? p.arg : dynamicArg };
				else m = ms.FirstOrDefault(x => x.GetParameters().Length == 0);
				if (m == null) { Debug.LogError("No method " + p.method + " on " + p.target); continue; }
				try { m.Invoke(p.target, args); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			}
		}
	}

	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction a) => calls.Add(a);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke() { InvokePersistent(null, false); foreach (var a in calls.ToArray()) a(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> a) => calls.Add(a);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke(T0 v) { InvokePersistent(v, true); foreach (var a in calls.ToArray()) a(v); }
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData d); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData d); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData d); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData d); }

	public class BaseEventData { public BaseEventData(EventSystem es) { } }
	public class PointerEventData : BaseEventData { public Vector2 position; public PointerEventData(EventSystem es) : base(es) { } }
	public struct RaycastResult { public GameObject gameObject; }

	public class EventSystem : Behaviour
	{
		static List<EventSystem> enabledOnes = new List<EventSystem>();
		public static EventSystem current { get { enabledOnes.RemoveAll(e => !e || !e.gameObject.activeInHierarchy); return enabledOnes.FirstOrDefault(); } }
		internal override void Awoken() { if (enabled && !enabledOnes.Contains(this)) enabledOnes.Add(this); }
		internal override void OnEnabledChanged() { enabledOnes.Remove(this); if (enabled) enabledOnes.Add(this); }
		/// <summary>
		/// This stub ignores the pointer position in data and never runs raycasters, unlike Unity:
		/// whenever any canvas is open, it reports a single hit, the last active and enabled
		/// canvas.
		/// </summary>
		public void RaycastAll(PointerEventData data, List<RaycastResult> results)
		{
			results.Clear();
			if (Canvas.AnyOpen()) results.Add(new RaycastResult { gameObject = Canvas.all.Last(c => c.isActiveAndEnabled).gameObject });
		}
	}

	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp }
	/// <summary>
	/// Unlike Unity's EventTrigger, which also handles pointer down and up, this stub fires only
	/// enter and exit entries, so PointerDown and PointerUp entries are never invoked.
	/// </summary>
	public class EventTrigger : Behaviour, IPointerEnterHandler, IPointerExitHandler
	{
		public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
		public class Entry { public EventTriggerType eventID; public TriggerEvent callback = new TriggerEvent(); }
		public List<Entry> triggers = new List<Entry>();
		void Fire(EventTriggerType t, BaseEventData d) { foreach (var e in triggers.ToArray()) if (e.eventID == t) e.callback.Invoke(d); }
		public void OnPointerEnter(PointerEventData d) => Fire(EventTriggerType.PointerEnter, d);
		public void OnPointerExit(PointerEventData d) => Fire(EventTriggerType.PointerExit, d);
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform => transform as RectTransform ?? new RectTransform();
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
		public Font font = new Font();
		// Wrapped at the rect's width, about half a font size a character.
		public float preferredHeight
		{
			get
			{
				if (fontSize <= 1 || string.IsNullOrEmpty(text)) return 0f;
				float w = Math.Max(rectTransform.rect.width, 1f);
				int lines = text.Split('\n').Sum(l => Math.Max(1, (int)Math.Ceiling(l.Length * fontSize * 0.5f / w)));
				return lines * fontSize * 1.2f;
			}
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height); }
	}

	public struct SpriteState { public Sprite highlightedSprite, pressedSprite, disabledSprite; }

	public class Selectable : Behaviour
	{
		public bool interactable = true;
		public SpriteState spriteState;
		public Image image => GetComponent<Image>();
		// Clicks reach only an active, enabled and interactable control.
		public bool Clickable => isActiveAndEnabled && interactable;
		/// <summary>
		/// Unity's Select makes this the event system's selected object; this stub does nothing.
		/// </summary>
		public void Select() { }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		public ToggleGroup group;
		bool m_isOn;
		public bool isOn
		{
			get => m_isOn;
			set
			{
				if (!value && group != null && !group.allowSwitchOff && !group.ActiveToggles().Any(t => t != this)) value = true;
				if (m_isOn == value) return;
				m_isOn = value;
				if (value && group != null) foreach (var t in group.ActiveToggles().Where(t => t != this).ToList()) t.isOn = false;
				onValueChanged.Invoke(value);
			}
		}
		// Set without raising the event (as the editor's saved state).
		public void SetIsOnWithoutNotify(bool v) => m_isOn = v;
	}

	public class ToggleGroup : Behaviour
	{
		public bool allowSwitchOff;
		public IEnumerable<Toggle> ActiveToggles() => Walk().Where(t => t.isOn);
		IEnumerable<Toggle> Walk() => gameObject.Walk(true).OfType<Toggle>().Where(t => t.group == this);
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue, maxValue = 1f;
		float m_value;
		public float value { get => m_value; set { value = Mathf.Clamp(value, minValue, maxValue); if (m_value == value) return; m_value = value; onValueChanged.Invoke(value); } }
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public Text textComponent;
		public Graphic placeholder;
		string m_text = "";
		public string text { get => m_text; set { value = value ?? ""; if (m_text == value) return; m_text = value; if (textComponent != null) textComponent.text = value; if (placeholder != null) placeholder.enabled = value.Length == 0; onValueChanged.Invoke(value); } }
		/// <summary>
		/// Unity's ActivateInputField focuses the field for typing; this stub does nothing.
		/// </summary>
		public void ActivateInputField() { }
	}
}
