// Stand-in for the game engine's UI system (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events): the components keep their state, buttons and toggles call their
// listeners; there is no layout or drawing, and UI ray casts find only the object the host taps.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent {
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}

	public class UnityEvent<T0> {
		List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
	}
}

namespace UnityEngine.EventSystems {
	public class UIBehaviour : MonoBehaviour { }

	public class BaseEventData {
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData {
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position, delta, pressPosition;
		public bool dragging;
		public GameObject pointerPress;
	}

	public struct RaycastResult {
		public GameObject gameObject;
	}

	public class EventSystem : UIBehaviour {
		public static EventSystem current { get { return (EventSystem)Object.FindObjectOfType(typeof(EventSystem)); } }
		public GameObject currentSelectedGameObject { get; private set; }
		/// There is no layout: the only object under the finger is the one the host taps.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {
			raycastResults.Clear();
			if (Engine.Tapped) raycastResults.Add(new RaycastResult { gameObject = Engine.Tapped });
		}

		/// A tap that ends on an object is a click of the nearest EventTrigger on it or above it.
		void Update() {
			if (!Engine.Tapped || Input.touchCount == 0 || Input.GetTouch(0).phase != TouchPhase.Ended) return;
			for (Transform t = Engine.Tapped.transform; t != null; t = t.parent)
				foreach (EventTrigger trigger in t.gameObject.GetComponents<EventTrigger>()) {
					var e = new PointerEventData(this);
					e.position = e.pressPosition = Input.GetTouch(0).position;
					e.pointerPress = t.gameObject;
					trigger.onPointerClick.Invoke(e);
					return;
				}
		}
	}

	/// The scene's wiring of a click on an object with no Button to a script's method.
	public class EventTrigger : MonoBehaviour {
		public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
		public TriggerEvent onPointerClick = new TriggerEvent();
	}
}

namespace UnityEngine {
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class CanvasGroup : Component {
		public float alpha = 1f;
		public bool interactable = true;
	}
}

namespace UnityEngine.UI {
	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Truncate, Overflow }

	public class Graphic : UIBehaviour {
		public Color color = Color.white;
		public Material material;
	}

	public class Text : Graphic {
		public string text = "";
		public int fontSize = 14;
		public Font font;
		public TextAnchor alignment;
		public FontStyle fontStyle;
		public HorizontalWrapMode horizontalOverflow;
		public VerticalWrapMode verticalOverflow;
	}

	public class Image : Graphic {
		public Sprite sprite;
		/// The size of the sprite's texture (no layout otherwise).
		public void SetNativeSize() { if (sprite != null && sprite.texture != null) transform.sizeDelta = new Vector2(sprite.texture.width, sprite.texture.height); }
	}

	public class RawImage : Graphic {
		public Texture texture;
	}

	public class Selectable : UIBehaviour {
		public bool interactable = true;
		/// Active, interactable, and no CanvasGroup on it or above it that locks it.
		public bool IsInteractable() {
			if (!interactable || !isActiveAndEnabled) return false;
			for (Transform t = transform; t != null; t = t.parent)
				foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>()) if (!g.interactable) return false;
			return true;
		}
	}

	public class Button : Selectable {
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// What a press does: the listeners, when the button is interactable.
		public void Press() { if (IsInteractable()) onClick.Invoke(); }
	}

	public class Toggle : Selectable {
		public class ToggleEvent : Events.UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool on = true;
		public bool isOn {
			get { return on; }
			set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
		}
	}

	public class ScrollRect : UIBehaviour {
		public RectTransform content;
	}
}
