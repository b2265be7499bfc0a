// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// graphics hold their colour and faded alpha; buttons hold their click event.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine {

	/// <summary>The alpha that CrossFadeAlpha moves over game time.</summary>
	public class CanvasRenderer {
		internal float from = 1f, to = 1f, duration;
		internal double start;

		public float GetAlpha() {
			double t = duration <= 0f ? 1.0 : Math.Min(1.0, (Time.now - start) / duration);
			return (float)(from + (to - from) * t);
		}
	}
}

namespace UnityEngine.UI {

	public class Graphic : MonoBehaviour {
		public Color color = Color.white;
		[NonSerialized] private CanvasRenderer renderer = new CanvasRenderer();

		public CanvasRenderer canvasRenderer {
			get { return renderer; }
		}

		/// <summary>
		/// The ignoreTimeScale argument is ignored here and the fade always runs on Time.now; in
		/// Unity, true makes the fade use unscaled time.
		/// </summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) {
			renderer.from = renderer.GetAlpha();
			renderer.to = alpha;
			renderer.duration = duration;
			renderer.start = Time.now;
		}
	}

	public class Text : Graphic {
		public string text = string.Empty;
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	[Serializable]
	public struct ColorBlock {
		public Color normalColor, highlightedColor, pressedColor;
	}

	public class Button : MonoBehaviour {
		[Serializable]
		public class ButtonClickedEvent : UnityEvent {
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public bool interactable = true;
		public ColorBlock colors = new ColorBlock {
			normalColor = Color.white,
			highlightedColor = new Color(0.96f, 0.96f, 0.96f),
			pressedColor = new Color(0.78f, 0.78f, 0.78f),
		};

		public bool IsInteractable() {
			return interactable && isActiveAndEnabled;
		}
	}
}

namespace UnityEngine.Events {

	public delegate void UnityAction();

	/// <summary>Listeners stand for the scene's persistent calls: when an object is instantiated,
	/// a listener whose target is inside it calls the clone's target.</summary>
	[Serializable]
	public class UnityEvent {
		[NonSerialized] private List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) {
			calls.Add(call);
		}

		public void Invoke() {
			calls.ToList().ForEach(call => call());
		}

		internal UnityEvent CloneFor(Func<object, object> map) {
			UnityEvent clone = (UnityEvent)Activator.CreateInstance(GetType());
			clone.calls = calls.Select(c => c.Target is Object target
				? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), map(target), c.Method)
				: c).ToList();
			return clone;
		}
	}
}

namespace UnityEngine.EventSystems {

	public class EventSystem : MonoBehaviour {
		public static EventSystem current;

		void OnEnable() {
			current = this;
		}
	}

	public class BaseEventData {
		/// <summary>
		/// The event system passed in is dropped here; Unity's BaseEventData keeps it.
		/// </summary>
		public BaseEventData(EventSystem eventSystem) {
		}
	}

	public class PointerEventData : BaseEventData {
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) {
		}
	}

	public interface IPointerEnterHandler {
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler {
		void OnPointerExit(PointerEventData eventData);
	}
}
