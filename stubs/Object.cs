// Stand-in for the Unity engine (UnityEngine): objects, components, behaviours and coroutines.
// Host.cs runs their messages; only the members that the game's scripts call are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Object {
		[NonSerialized] internal bool destroyed;
		[NonSerialized] private readonly int instanceId = ++lastInstanceId;
		private static int lastInstanceId;
		private string objectName = string.Empty;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID() {
			return instanceId;
		}

		static bool IsNull(Object o) {
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static implicit operator bool(Object o) {
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b) {
			return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			return other is Object o ? this == o : other == null && IsNull(this);
		}

		public override int GetHashCode() {
			return instanceId;
		}

		/// <summary>
		/// Unity appends the type in brackets, as in name (Type); this stub gives the name alone.
		/// </summary>
		public override string ToString() {
			return name;
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T)Host.Clone(original);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			T clone = Instantiate(original);
			Transform t = clone is GameObject go ? go.transform : ((Component)(Object)clone).transform;
			t.position = position;
			t.rotation = rotation;
			return clone;
		}

		public static void Destroy(Object obj, float t = 0f) {
			Host.Destroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) {
			Host.DestroyNow(obj);
		}

		/// <summary>Only components on active objects of the loaded scene, not prefabs.</summary>
		public static T FindObjectOfType<T>() where T : Object {
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			// Only components are searched, so asking for GameObject gives an empty array here,
			// while Unity returns the active game objects.
			return Host.Live().Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().ToArray();
		}
	}

	public sealed class GameObject : Object {
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool isAsset;
		[NonSerialized] private bool active = true;
		public string tag = "Untagged";

		public GameObject(string name, params Type[] components) {
			this.name = name;
			Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
			Host.Register(this);
			foreach (Type type in components.Where(c => !typeof(Transform).IsAssignableFrom(c))) {
				AddComponent(type);
			}
		}

		public Transform transform {
			get { return (Transform)components[0]; }
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			if (active != value) {
				active = value;
				Host.Refresh(this);
			}
		}

		internal Component Attach(Component component) {
			component.owner = this;
			components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Adds the components that RequireComponent names first; a live, active object
		/// wakes the new behaviour at once.</summary>
		public Component AddComponent(Type type) {
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(require.type) == null) {
					AddComponent(require.type);
				}
			}
			Component component = Attach((Component)Activator.CreateInstance(type, true));
			Host.Fill(component);
			Host.Refresh(this);
			return component;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public Component GetComponent(Type type) {
			return components.FirstOrDefault(type.IsInstanceOfType);
		}

		/// <summary>This object's components, then those of children active in the hierarchy
		/// (all children with includeInactive), depth first.</summary>
		internal IEnumerable<Component> ComponentsInChildren(bool includeInactive) {
			// This object's own components are included even when it is inactive. Unity finds
			// components only on active game objects unless includeInactive is set.
			IEnumerable<Component> own = components;
			foreach (Transform child in transform) {
				if (includeInactive || child.gameObject.activeInHierarchy) {
					own = own.Concat(child.gameObject.ComponentsInChildren(includeInactive));
				}
			}
			return own;
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) {
			return ComponentsInChildren(includeInactive).OfType<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			return ComponentsInChildren(includeInactive).OfType<T>().ToArray();
		}

		/// <summary>Calls the named method on every behaviour of this object that has it.</summary>
		public void SendMessage(string methodName, object value = null) {
			foreach (Behaviour behaviour in components.OfType<Behaviour>().ToList()) {
				Host.Call(behaviour, methodName, value);
			}
		}
	}

	public class Component : Object {
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject {
			get { return owner; }
		}

		public Transform transform {
			get { return owner.transform; }
		}

		public override string name {
			get { return owner.name; }
			set { owner.name = value; }
		}

		public T GetComponent<T>() {
			return owner.GetComponent<T>();
		}

		public Component GetComponent(Type type) {
			return owner.GetComponent(type);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) {
			return owner.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) {
			return owner.ComponentsInChildren(includeInactive).Where(type.IsInstanceOfType).ToArray();
		}
	}

	public class Behaviour : Component {
		private bool isEnabled = true;
		[NonSerialized] internal bool awoken, started, enableCalled;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled != value) {
					isEnabled = value;
					Host.Refresh(this);
				}
			}
		}

		public bool isActiveAndEnabled {
			get { return isEnabled && owner.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>Runs the routine at once up to its first yield; an inactive object starts none.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine { routine = routine, owner = this };
			coroutines.Add(coroutine);
			Host.Step(coroutine);
			return coroutine;
		}

		public Coroutine StartCoroutine(string methodName) {
			return StartCoroutine((IEnumerator)Host.Method(GetType(), methodName).Invoke(this, null));
		}

		public void StopAllCoroutines() {
			coroutines.ForEach(c => c.done = true);
			coroutines.Clear();
		}
	}

	public class YieldInstruction {
	}

	public sealed class Coroutine : YieldInstruction {
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal object waitFor;
		internal double resumeTime;
		internal int frame;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}

	public class AsyncOperation : YieldInstruction {
		internal int sceneIndex;
		public bool allowSceneActivation = true;
		/// <summary>
		/// These are writable fields here; in Unity, progress and isDone are read-only properties.
		/// </summary>
		public float progress;
		public bool isDone;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public readonly Type type;

		/// <summary>
		/// Only one type fits here; Unity's attribute also takes two or three types.
		/// </summary>
		public RequireComponent(Type type) {
			this.type = type;
		}
	}
}
