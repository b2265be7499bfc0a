// Stand-in for the Unity engine: the host's part, which the Unity player and the scene files play.
// It registers and loads scenes, runs frames on simulated time, sends the messages, runs the
// coroutines, sets the input for a frame, sets serialized fields and makes prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;

namespace UnityEngine {

	public static class Host {
		internal static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static int activeScene = -1;
		internal static List<AsyncOperation> loads = new List<AsyncOperation>();
		private static List<GameObject> objects = new List<GameObject>();
		private static List<KeyValuePair<Object, double>> destroying = new List<KeyValuePair<Object, double>>();
		private static int building;
		private static bool atEndOfFrame;
		private static readonly object skip = new object();
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static bool DebugBuild = true, HmdPresent, QuitRequested;
		public static string PersistentDataPath = ".", DataPath = ".", OpenedUrl;

		/// <summary>Ends the loaded scene and starts anew with no scenes, at time 0.</summary>
		public static void Reset(string persistentDataPath, string dataPath) {
			objects.Where(go => go.transform.parent == null).ToList().ForEach(DestroyNow);
			scenes.Clear();
			loads.Clear();
			destroying.Clear();
			activeScene = -1;
			Time.now = 0.0;
			Time.frameCount = 0;
			ClearInput();
			DebugBuild = true;
			HmdPresent = QuitRequested = false;
			OpenedUrl = null;
			PersistentDataPath = persistentDataPath;
			DataPath = dataPath;
		}

		/// <summary>Adds a scene in build order; build makes its objects and sets their fields.</summary>
		public static void AddScene(string name, Action build) {
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		public static void LoadScene(string name) {
			SwapTo(scenes.FindIndex(s => s.Key == name));
		}

		/// <summary>Builds the hierarchy outside any scene: it gets no messages until instantiated.</summary>
		public static GameObject Prefab(Func<GameObject> make) {
			building++;
			GameObject prefab;
			try {
				prefab = make();
			} finally {
				building--;
			}
			Fill(prefab.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject));
			foreach (Transform t in prefab.GetComponentsInChildren<Transform>(true)) {
				t.gameObject.isAsset = true;
				objects.Remove(t.gameObject);
			}
			return prefab;
		}

		/// <summary>Sets a field as a scene file would, private ones too.</summary>
		public static T Set<T>(T target, string field, object value) {
			for (Type t = target.GetType(); t != null; t = t.BaseType) {
				FieldInfo f = t.GetField(field, Declared);
				if (f != null) {
					f.SetValue(target, value);
					return target;
				}
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}

		/// <summary>An object of the loaded scene by name, inactive ones too.</summary>
		public static GameObject Find(string name) {
			return objects.FirstOrDefault(go => go.name == name);
		}

		public static void PressKey(KeyCode key) {
			Input.keysDown.Add(key);
		}

		public static void ClickMouse() {
			Input.mouseDown = true;
		}

		public static void SetAxis(string axisName, float value) {
			Input.axes[axisName] = value;
		}

		public static void SetTouches(params Touch[] touches) {
			Input.touchList = touches;
		}

		/// <summary>A SteamVR controller's trigger and motion for the next frame.</summary>
		public static void SetController(int index, bool pressDown = false, bool touchDown = false, bool touchUp = false, Vector3 velocity = default, Vector3 angularVelocity = default) {
			SteamVR_Controller.Device device = SteamVR_Controller.Input(index);
			device.pressDown = pressDown;
			device.touchDown = touchDown;
			device.touchUp = touchUp;
			device.velocity = velocity;
			device.angularVelocity = angularVelocity;
		}

		public static void Run(float seconds) {
			for (int i = (int)Math.Round(seconds / Time.step); i > 0; i--) {
				Frame();
			}
		}

		/// <summary>The scene load asked for in the last frame, Start, FixedUpdate, Update,
		/// coroutines, end of frame, then destroys; the input set for this frame is cleared.</summary>
		public static void Frame() {
			Time.frameCount++;
			Time.now += Time.step;
			AsyncOperation load = loads.FirstOrDefault();
			// Only the first queued load advances, 0.3 a frame up to 0.9, so a load starting at 0
			// reaches 0.9 on its third frame and swaps on the fourth if activation is allowed; in
			// Unity, progress follows the real loading work.
			if (load != null && load.progress < 0.9f) {
				load.progress = Math.Min(0.9f, load.progress + 0.3f);
			} else if (load != null && load.allowSceneActivation) {
				loads.Remove(load);
				load.progress = 1f;
				load.isDone = true;
				SwapTo(load.sceneIndex);
			}
			foreach (MonoBehaviour b in Behaviours().Where(b => b.isActiveAndEnabled && b.awoken && !b.started)) {
				if (b.isActiveAndEnabled && !b.destroyed) {
					b.started = true;
					Call(b, "Start");
				}
			}
			// FixedUpdate runs exactly once per frame, just before Update, on the same step; Unity
			// runs it once per fixed timestep, which can be zero or several times in a single
			// frame.
			foreach (string message in new[] { "FixedUpdate", "Update" }) {
				foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) {
					if (b.isActiveAndEnabled && !b.destroyed) {
						Call(b, message);
					}
				}
			}
			ResumeCoroutines();
			atEndOfFrame = true;
			ResumeCoroutines();
			atEndOfFrame = false;
			foreach (var due in destroying.Where(d => d.Value <= Time.now + 1e-6).ToList()) {
				destroying.Remove(due);
				DestroyNow(due.Key);
			}
			ClearInput();
		}

		static void ClearInput() {
			Input.keysDown.Clear();
			Input.mouseDown = false;
			Input.axes.Clear();
			Input.touchList = new Touch[0];
			SteamVR_Controller.devices.Clear();
		}

		internal static IEnumerable<GameObject> Live() {
			return objects;
		}

		static List<MonoBehaviour> Behaviours() {
			return objects.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
		}

		static void ResumeCoroutines() {
			foreach (Coroutine c in Behaviours().SelectMany(b => b.coroutines).ToList()) {
				bool ready;
				switch (c.waitFor) {
					case WaitForEndOfFrame _: ready = atEndOfFrame && Time.frameCount >= c.frame; break;
					case WaitForSeconds _: ready = !atEndOfFrame && Time.frameCount > c.frame && Time.now >= c.resumeTime - 1e-6; break;
					case WWW www: ready = !atEndOfFrame && www.isDone; break;
					case AsyncOperation operation: ready = !atEndOfFrame && operation.isDone; break;
					case Coroutine other: ready = !atEndOfFrame && other.done; break;
					default: ready = !atEndOfFrame && Time.frameCount > c.frame; break;
				}
				if (ready && !c.done) {
					Step(c);
				}
			}
		}

		/// <summary>Runs the coroutine up to its next yield and notes what it waits for.</summary>
		internal static void Step(Coroutine c) {
			bool more = c.routine.MoveNext();
			if (c.done) {
				return;
			}
			if (!more) {
				c.done = true;
				c.owner.coroutines.Remove(c);
				return;
			}
			c.waitFor = c.routine.Current;
			c.frame = Time.frameCount + (atEndOfFrame ? 1 : 0);
			if (c.waitFor is WaitForSeconds wait) {
				c.resumeTime = Time.now + wait.seconds;
			}
		}

		internal static MethodInfo Method(Type type, string name) {
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType) {
				MethodInfo method = t.GetMethods(Declared).Where(m => m.Name == name).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
				if (method != null) {
					return method;
				}
			}
			return null;
		}

		/// <summary>Calls a message by name, private ones too; the game's exceptions go on up.</summary>
		internal static void Call(Object target, string name, object value = null) {
			MethodInfo method = Method(target.GetType(), name);
			if (method == null) {
				return;
			}
			try {
				method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal static void Register(GameObject go) {
			objects.Add(go);
		}

		/// <summary>Sends Awake, OnEnable and OnDisable where the object's activation changed.</summary>
		internal static void Refresh(GameObject go) {
			if (building > 0 || go.isAsset || go.destroyed) {
				return;
			}
			foreach (Behaviour b in go.components.OfType<Behaviour>().ToList()) {
				Refresh(b);
			}
			foreach (Transform child in go.transform) {
				Refresh(child.gameObject);
			}
		}

		internal static void Refresh(Behaviour b) {
			GameObject go = b.gameObject;
			if (building > 0 || go.isAsset || b.destroyed) {
				return;
			}
			if (go.activeInHierarchy && !b.awoken) {
				b.awoken = true;
				Call(b, "Awake");
			}
			bool on = b.awoken && b.isActiveAndEnabled;
			if (on && !b.enableCalled) {
				b.enableCalled = true;
				Call(b, "OnEnable");
			} else if (!on && b.enableCalled) {
				b.enableCalled = false;
				Call(b, "OnDisable");
			}
			if (!go.activeInHierarchy && b is MonoBehaviour m) {
				m.StopAllCoroutines();
			}
		}

		static void SwapTo(int index) {
			objects.Where(go => go.transform.parent == null).ToList().ForEach(DestroyNow);
			activeScene = index;
			building++;
			try {
				scenes[index].Value();
			} finally {
				building--;
			}
			Fill(objects);
			objects.Where(go => go.transform.parent == null).ToList().ForEach(Refresh);
			foreach (MonoBehaviour b in Behaviours().Where(b => b.isActiveAndEnabled)) {
				Call(b, "OnLevelWasLoaded", index);
			}
		}

		internal static void Destroy(Object obj, float delay) {
			destroying.Add(new KeyValuePair<Object, double>(obj, Time.now + delay));
		}

		internal static void DestroyNow(Object obj) {
			if (obj == null) {
				return;
			}
			if (obj is GameObject go) {
				foreach (Transform child in go.transform) {
					DestroyNow(child.gameObject);
				}
				go.components.ToList().ForEach(End);
				go.transform.parent?.children.Remove(go.transform);
				objects.Remove(go);
			} else if (obj is Component component) {
				End(component);
				component.gameObject.components.Remove(component);
			}
			obj.destroyed = true;
		}

		/// <summary>
		/// A destroyed component gets OnDisable and loses its coroutines, but no OnDestroy is sent
		/// along this path, whereas Unity also sends OnDestroy to a destroyed MonoBehaviour that
		/// had been awoken.
		/// </summary>
		static void End(Component c) {
			if (c is Behaviour b && b.enableCalled) {
				b.enableCalled = false;
				Call(b, "OnDisable");
			}
			if (c is MonoBehaviour m) {
				m.StopAllCoroutines();
			}
			c.destroyed = true;
		}

		/// <summary>Copies the object's hierarchy with its components' serialized fields; references
		/// to objects inside it point at the copies.</summary>
		internal static Object Clone(Object original) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy;
			building++;
			try {
				copy = CloneTree(source, null, map);
				foreach (var pair in map.Where(p => p.Key is Component)) {
					CopyFields(pair.Key, pair.Value, map);
				}
			} finally {
				building--;
			}
			copy.name = source.name + "(Clone)";
			Refresh(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			copy.tag = source.tag;
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components.Skip(1)) {
				map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			}
			copy.transform.SetParent(parent, false);
			foreach (Transform child in source.transform) {
				CloneTree(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		/// <summary>Serialized fields: the engine's own state, and the game's public or
		/// [SerializeField] fields (not readonly, static, delegates or [NonSerialized]).</summary>
		static bool Serialized(FieldInfo f) {
			return !f.IsNotSerialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)
				&& (f.DeclaringType.Assembly == typeof(Host).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField)));
		}

		static bool IsSerializableClass(Type type) {
			return type.IsClass && type.IsSerializable && type.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(type);
		}

		/// <summary>As deserialization does, gives the game's serialized fields that hold null an
		/// empty string or array, or a new instance of their serializable class.</summary>
		internal static void Fill(object target, int depth = 0) {
			for (Type t = target.GetType(); depth < 8 && t != typeof(object) && t.Assembly != typeof(Host).Assembly; t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(Declared).Where(Serialized)) {
					object value = f.GetValue(target);
					Type type = f.FieldType;
					if (value == null && (type == typeof(string) || type.IsArray || IsSerializableClass(type))) {
						value = type == typeof(string) ? string.Empty : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type, true);
						f.SetValue(target, value);
					}
					foreach (object item in value is Array array ? array.Cast<object>() : new[] { value }) {
						if (item != null && IsSerializableClass(item.GetType())) {
							Fill(item, depth + 1);
						}
					}
				}
			}
		}

		static void Fill(IEnumerable<GameObject> built) {
			foreach (Component c in built.SelectMany(go => go.components).ToList()) {
				Fill(c);
			}
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(Declared)) {
					object value = Serialized(f) ? CopyValue(f.GetValue(from), map) : skip;
					if (value != skip) {
						f.SetValue(to, value);
					}
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map) {
			Type type = value?.GetType();
			switch (value) {
				case null:
				case string _:
					return value;
				case Object o:
					return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case UnityEvent e:
					return e.CloneFor(target => map.TryGetValue((Object)target, out Object m) ? m : target);
				case Array array:
					Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
					for (int i = 0; i < array.Length; i++) {
						copy.SetValue(CopyValue(array.GetValue(i), map), i);
					}
					return copy;
				case IList list when type.IsGenericType:
					IList items = (IList)Activator.CreateInstance(type);
					foreach (object item in list) {
						items.Add(CopyValue(item, map));
					}
					return items;
			}
			if (type.IsValueType) {
				return value;
			}
			if (type.IsSerializable && type.Assembly != typeof(object).Assembly) {
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map);
				return copy;
			}
			return skip;
		}
	}
}
