// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): time, input, log,
// application, screen, camera, scenes, and components that hold plain state (no drawing, sound
// or physics).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {

	public static class Time {
		internal static double now;
		/// <summary>
		/// Each frame advances time by this fixed 0.02 s; Unity's deltaTime follows the real length
		/// of each frame.
		/// </summary>
		internal static float step = 0.02f;

		public static float time { get { return (float)now; } }
		public static float deltaTime { get { return step; } }
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode { A, F, R, Escape, UpArrow, DownArrow, LeftArrow, RightArrow }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position, deltaPosition;
	}

	/// <summary>What the host set for the current frame.</summary>
	public static class Input {
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static bool mouseDown;
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Touch[] touchList = new Touch[0];

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		/// <summary>
		/// Only the left button can report a press here, unlike Unity, which reports the right and
		/// middle buttons too.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static Touch GetTouch(int index) { return touchList[index]; }
	}

	/// <summary>Writes to standard error, as Unity's player log.</summary>
	public static class Debug {
		public static bool isDebugBuild { get { return Host.DebugBuild; } }

		public static void Log(object message) {
			Console.Error.WriteLine(message);
		}

		public static void LogError(object message) {
			Console.Error.WriteLine("Error: " + message);
		}
	}

	public static class Application {
		public static string persistentDataPath { get { return Host.PersistentDataPath; } }
		public static string dataPath { get { return Host.DataPath; } }

		public static void OpenURL(string url) {
			Host.OpenedUrl = url;
			Console.WriteLine("[opened " + url + "]");
		}

		public static void Quit() {
			Host.QuitRequested = true;
			Console.WriteLine("[quit]");
		}
	}

	public struct Resolution {
		public int width, height;
	}

	public static class Screen {
		public static bool fullScreen;
		public static float dpi = 96f;

		/// <summary>
		/// The resolution is always 1920 by 1080 here, and SetResolution below keeps only the
		/// full-screen flag; in Unity both follow the real display and the requested size.
		/// </summary>
		public static Resolution currentResolution {
			get { return new Resolution { width = 1920, height = 1080 }; }
		}

		public static void SetResolution(int width, int height, bool fullscreen) {
			fullScreen = fullscreen;
		}
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60f, aspect = 16f / 9f, nearClipPlane = 0.3f, farClipPlane = 1000f;

		/// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main {
			get { return Host.Live().Where(go => go.activeInHierarchy && go.tag == "MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}
	}

	public static class Gizmos {
		public static Color color;

		/// <summary>
		/// Draws nothing, unlike Unity, which draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) {
		}
	}

	public class AudioClip : Object {
		public float length;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	/// <summary>Plays nothing; keeps the clip, volume and the playing state, and the playback time
	/// from the moment the (delayed) play begins.</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop, playOnAwake = true;
		public float volume = 1f;
		[NonSerialized] private double startTime;
		[NonSerialized] private float pausedTime;
		[NonSerialized] public bool isPlaying;

		public float time {
			get { return isPlaying ? (float)Math.Max(0.0, Time.now - startTime) : pausedTime; }
		}

		public void Play() {
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delay) {
			startTime = Time.now + delay - (isPlaying ? 0f : pausedTime);
			isPlaying = true;
		}

		public void Pause() {
			pausedTime = time;
			isPlaying = false;
		}

		public void Stop() {
			pausedTime = 0f;
			isPlaying = false;
		}
	}

	public class Shader : Object {
		/// <summary>
		/// Any name, known or not, gives a new shader here, whereas Unity returns null for a shader
		/// it cannot find.
		/// </summary>
		public static Shader Find(string name) {
			return new Shader { name = name };
		}
	}

	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object {
		public int width, height;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object {
		/// <summary>
		/// The rect and pivot are ignored and the sprite only takes the texture's name; Unity cuts
		/// the sprite from that rect around that pivot.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			return new Sprite { name = texture.name };
		}
	}

	public class Material : Object {
		private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Shader shader;
		public Color color = Color.white;

		public Material(Shader shader) {
			this.shader = shader;
		}

		public Texture mainTexture {
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public void SetTexture(string name, Texture value) {
			textures[name] = value;
		}

		public Texture GetTexture(string name) {
			return textures.TryGetValue(name, out Texture t) ? t : null;
		}
	}

	public class Mesh : Object {
		public int[] triangles = new int[0];
		public Vector3[] normals = new Vector3[0];

		/// <summary>
		/// There is always one submesh, and GetTriangles ignores its index, where Unity reports the
		/// mesh's real submesh count and each submesh's own triangles.
		/// </summary>
		public int subMeshCount {
			get { return 1; }
		}

		public int[] GetTriangles(int submesh) {
			return triangles.ToArray();
		}

		public void SetTriangles(int[] triangles, int submesh) {
			this.triangles = triangles.ToArray();
		}
	}

	public class MeshFilter : Component {
		private Mesh sharedMesh;

		public Mesh mesh {
			get { return sharedMesh ?? (sharedMesh = new Mesh()); }
			set { sharedMesh = value; }
		}
	}

	/// <summary>Its bounds are a unit cube under the transform.</summary>
	public class Renderer : Component {
		private Material sharedMaterial;

		public Material material {
			get { return sharedMaterial ?? (sharedMaterial = new Material(Shader.Find("Standard"))); }
			set { sharedMaterial = value; }
		}

		public Bounds bounds {
			get { return Bounds.Around(transform, Vector3.zero, Vector3.one); }
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class BoxCollider : Component {
		public Vector3 center, size = Vector3.one;

		public Bounds bounds {
			get { return Bounds.Around(transform, center, size); }
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public float maxAngularVelocity = 7f;
	}

	public class FixedJoint : Component {
		public Rigidbody connectedBody;
	}

	/// <summary>Reads a file:// URL; done one frame after it starts. Its texture takes a PNG's size
	/// (8 x 8 for other data, as Unity's error texture).</summary>
	public class WWW {
		private readonly byte[] bytes;
		private readonly int startFrame = Time.frameCount;

		public WWW(string url) {
			bytes = File.ReadAllBytes(new Uri(url).LocalPath);
		}

		public bool isDone {
			get { return Time.frameCount > startFrame; }
		}

		public Texture2D texture {
			get {
				bool png = bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
				Func<int, int> word = i => bytes[i] << 24 | bytes[i + 1] << 16 | bytes[i + 2] << 8 | bytes[i + 3];
				return png ? new Texture2D(word(16), word(20)) : new Texture2D(8, 8);
			}
		}
	}
}

namespace UnityEngine.SceneManagement {

	public struct Scene {
		public string name;
		public int buildIndex;
	}

	public static class SceneManager {
		public static int sceneCountInBuildSettings {
			get { return Host.scenes.Count; }
		}

		public static Scene GetActiveScene() {
			return new Scene { name = Host.scenes[Host.activeScene].Key, buildIndex = Host.activeScene };
		}

		/// <summary>Only the active scene is loaded at a time.</summary>
		public static Scene GetSceneAt(int index) {
			if (index != 0) {
				throw new ArgumentException("Invalid scene index " + index);
			}
			return GetActiveScene();
		}

		public static bool SetActiveScene(Scene scene) {
			return scene.buildIndex == Host.activeScene;
		}

		/// <summary>Swaps at the end of the frame, before the next one starts.</summary>
		public static void LoadScene(int sceneBuildIndex) {
			Host.loads.Add(new AsyncOperation { sceneIndex = sceneBuildIndex, progress = 0.9f });
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) {
			AsyncOperation operation = new AsyncOperation { sceneIndex = sceneBuildIndex };
			Host.loads.Add(operation);
			return operation;
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) {
			int index = Host.scenes.FindIndex(s => s.Key == sceneName);
			if (index < 0) {
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return null;
			}
			return LoadSceneAsync(index);
		}
	}
}
