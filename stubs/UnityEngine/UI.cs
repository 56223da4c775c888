// Stand-in for Unity's UI (UnityEngine.UI), event system (UnityEngine.EventSystems) and events
// (UnityEngine.Events): plain state, nothing drawn. Button.onClick and Dropdown.onValueChanged call their
// listeners as Unity's would.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		/// <summary>Listeners added while a scene or prefab is built: what the inspector would hold (persistent calls).</summary>
		internal readonly List<Delegate> persistent = new List<Delegate>();
		internal void Added(Delegate call) { if (Engine.deferring || Engine.buildingAsset) persistent.Add(call); }
		/// <summary>Instantiate: the persistent listeners with an Object target go to the copy, aimed at remap(target);
		/// listeners added at run time are not copied, as in Unity.</summary>
		internal void CopyListeners(UnityEventBase from, Func<Object, Object> remap)
		{
			foreach (Delegate d in from.persistent)
				if (d.Target is Object o) Add(Delegate.CreateDelegate(d.GetType(), remap(o), d.Method));
		}
		internal abstract void Add(Delegate call);
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); Added(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
		internal override void Add(Delegate call) { listeners.Add((UnityAction)call); persistent.Add(call); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); Added(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke(T0 arg) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg); }
		internal override void Add(Delegate call) { listeners.Add((UnityAction<T0>)call); persistent.Add(call); }
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }
	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public GameObject pointerPress;
	}
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

	public class UIBehaviour : MonoBehaviour { }
	public class EventSystem : UIBehaviour
	{
		public int pixelDragThreshold = 10;
		internal static GameObject selected;
		public static EventSystem current { get { return Object.FindObjectOfType<EventSystem>(); } }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public Material material;
	}
	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Type type;
		public float fillAmount = 1f;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;
		public void Select() { EventSystems.EventSystem.selected = gameObject; }
		public Image image { get { return targetGraphic as Image ?? GetComponent<Image>(); } }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>A tap: the listeners run when the button is active and interactable, as in Unity.</summary>
		public void Press() { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
	}

	public class Dropdown : Selectable
	{
		public class DropdownEvent : UnityEvent<int> { }
		public class OptionData { public string text; public OptionData() { } public OptionData(string text) { this.text = text; } }
		public List<OptionData> options = new List<OptionData>();
		public DropdownEvent onValueChanged = new DropdownEvent();
		int current;
		/// <summary>Setting a new value fires onValueChanged; the same value doesn't.</summary>
		public int value
		{
			get { return current; }
			set { if (current == value) return; current = value; onValueChanged.Invoke(value); }
		}
	}

	public class Shadow : UIBehaviour
	{
		public Color effectColor = new Color(0, 0, 0, 0.5f);
	}
	public class Outline : Shadow { }

	public class GraphicRaycaster : UIBehaviour { }
}
