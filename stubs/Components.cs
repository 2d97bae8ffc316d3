// Stand-in for the Unity engine's components and services that these scripts call: rendering, text,
// audio and animation (they only store their values, or do nothing), the orthographic camera, colliders
// with Physics.Raycast, Time, Input fed by the host, Screen, Application, Debug, Resources and GUI; and
// Unity Analytics (UnityEngine.Analytics: CustomEvent only writes to the console).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Material() { }
		public Material(Material m) { color = m.color; mainTexture = m.mainTexture; name = m.name; }
		internal override Object CopyAsset() => new Material(this);
	}
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { }
		public void Release() { }
	}
	public class Sprite : Object { }
	public class AudioClip : Object { public float length = 1; }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		// A non-zero size: the game divides by it.
		public Bounds bounds => new Bounds(transform.position, Vector3.Scale(transform.lossyScale, Vector3.one));
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
	public class Animator : Behaviour
	{
		public float speed = 1;
		public AnimatorCullingMode cullingMode;
		/// <summary>
		/// Play and SetFloat do nothing here, so no animation state ever runs or changes anything;
		/// Unity's Animator plays the named state.
		/// </summary>
		public void Play(string state) { }
		public void Play(string state, int layer, float time) { }
		public void SetFloat(string n, float v) { }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, time;
		public bool loop, isPlaying;
		/// <summary>
		/// isPlaying stays true until Stop is called, even after the clip would have ended; in
		/// Unity it turns false when a non-looping clip finishes.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volume) { }
	}
	public class AudioListener : Behaviour { }

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public float nearClipPlane = 0.3f, farClipPlane = 1000f;
		public RenderTexture targetTexture;
		/// <summary>
		/// With no enabled camera tagged MainCamera this falls back to any enabled camera, whereas
		/// Unity's Camera.main gives null then.
		/// </summary>
		public static Camera main => (Camera)Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().OrderBy(c => c.tag == "MainCamera" ? 0 : 1).FirstOrDefault(c => c.enabled);
		float aspect => (float)Screen.width / Screen.height;

		/// <summary>
		/// Every camera projects orthographically here, with the aspect of the whole screen; a
		/// Unity Camera is perspective unless it is set to orthographic.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 v) =>
			transform.position + transform.right * ((v.x - 0.5f) * 2 * orthographicSize * aspect) + transform.up * ((v.y - 0.5f) * 2 * orthographicSize) + transform.forward * v.z;
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
		public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward);
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 d = p - transform.position;
			return new Vector3(Vector3.Dot(d, transform.right) / (2 * orthographicSize * aspect) + 0.5f,
				Vector3.Dot(d, transform.up) / (2 * orthographicSize) + 0.5f, Vector3.Dot(d, transform.forward));
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform => collider ? collider.transform : null;
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public Bounds bounds { get { Corners(out Vector3 min, out Vector3 max); return new Bounds((min + max) / 2, max - min); } }
		internal virtual void Corners(out Vector3 min, out Vector3 max) { min = max = transform.position; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override void Corners(out Vector3 min, out Vector3 max)
		{
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = transform.TransformPoint(center + Vector3.Scale(size, new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f)));
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);

		// The nearest enabled collider on the mask's layers that the ray enters within maxDistance.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit();
			float best = float.MaxValue;
			Vector3 d = direction.normalized;
			foreach (GameObject g in Engine.Live())
			{
				if ((layerMask & 1 << g.layer) == 0 || !g.activeInHierarchy) continue;
				foreach (Collider c in g.components.OfType<Collider>())
				{
					if (!c.enabled) continue;
					// The test uses the axis-aligned box around the collider, so a rotated box is
					// hit anywhere inside its corners' envelope; Unity tests the collider's own
					// shape.
					c.Corners(out Vector3 min, out Vector3 max);
					float t0 = 0, t1 = maxDistance;
					if (!Slab(origin.x, d.x, min.x, max.x, ref t0, ref t1) || !Slab(origin.y, d.y, min.y, max.y, ref t0, ref t1) || !Slab(origin.z, d.z, min.z, max.z, ref t0, ref t1)) continue;
					// A ray that starts inside a box hits it at distance zero, whereas Unity's
					// Raycast does not report colliders that contain the ray's origin.
					if (t0 < best) { best = t0; hit = new RaycastHit { collider = c, distance = t0, point = origin + d * t0 }; }
				}
			}
			return hit.collider != null;
		}

		static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
		{
			if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
			float a = (min - o) / d, b = (max - o) / d;
			if (a > b) { float s = a; a = b; b = s; }
			t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
			return t0 <= t1;
		}
	}

	public static class Time
	{
		public static float time, deltaTime;
		public static float timeScale = 1;
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public enum KeyCode { None, Escape, Space, Return }

	// Input as the host feeds it: a touch is pressed for one frame and released the next (and, as on a
	// phone, it also moves the mouse and holds button 0 for that frame); a key is down for one frame.
	public static class Input
	{
		static List<Vector2> pendingTouches = new List<Vector2>();
		static List<string> pendingKeys = new List<string>(), keys = new List<string>();
		static Touch? touch;
		public static bool[] mouseButtons = new bool[3];
		static bool[] pendingButtons = new bool[3], lastButtons = new bool[3];
		public static Vector3 mousePosition;

		public static void Touch(Vector2 screenPos) { pendingTouches.Add(screenPos); }
		public static void PressKey(string key) { pendingKeys.Add(key); }
		public static void PressKey(KeyCode key) { pendingKeys.Add(key.ToString()); }
		public static void Click(int button, Vector2 screenPos) { pendingButtons[button] = true; mousePosition = screenPos; }

		internal static void Clear() { pendingTouches.Clear(); pendingKeys.Clear(); keys.Clear(); touch = null; mouseButtons = new bool[3]; pendingButtons = new bool[3]; lastButtons = new bool[3]; }

		internal static void NextFrame()
		{
			lastButtons = (bool[])mouseButtons.Clone();
			mouseButtons = pendingButtons;
			pendingButtons = new bool[3];
			keys = pendingKeys; pendingKeys = new List<string>();
			touch = null;
			if (pendingTouches.Count > 0)
			{
				touch = new Touch { position = pendingTouches[0] };
				pendingTouches.RemoveAt(0);
				mousePosition = touch.Value.position;
				mouseButtons[0] = true;
			}
		}

		public static int touchCount => touch.HasValue ? 1 : 0;
		public static Touch GetTouch(int i) => touch.Value;
		public static bool GetMouseButton(int b) => mouseButtons[b];
		public static bool GetMouseButtonDown(int b) => mouseButtons[b] && !lastButtons[b];
		public static bool GetKeyDown(string k) => keys.Contains(k);
		/// <summary>
		/// GetKey gives the same as GetKeyDown because a fed key lasts only one frame; in Unity
		/// GetKey stays true for as long as the key is held.
		/// </summary>
		public static bool GetKey(string k) => keys.Contains(k);
		public static bool GetKeyDown(KeyCode k) => keys.Contains(k.ToString());
	}

	public static class Screen
	{
		public static int width = 1024, height = 768;
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		// The folder comes from a setting, GAME_DATA_PATH, with a default under the user's local data.
		public static string persistentDataPath => System.IO.Directory.CreateDirectory(Environment.GetEnvironmentVariable("GAME_DATA_PATH")
			?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tactics")).FullName;
		/// <summary>
		/// Quit ends the whole process through this replaceable action, whereas Unity ignores
		/// Application.Quit in the editor.
		/// </summary>
		public static Action quit = () => Environment.Exit(0);
		public static void Quit() => quit();
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	// Missing art is a blank placeholder: Load gives one object a path, of the type its folder holds.
	public static class Resources
	{
		public static Dictionary<string, Type> kinds = new Dictionary<string, Type> { { "TileArt", typeof(GameObject) }, { "TileArtNight", typeof(GameObject) }, { "Music", typeof(AudioClip) } };
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object o;
			if (loaded.TryGetValue(path, out o) && o) return o;
			Type kind;
			if (!kinds.TryGetValue(path.Split('/')[0], out kind)) kind = typeof(Texture2D);
			if (kind == typeof(GameObject))
			{
				GameObject g = Engine.MakePrefab(new GameObject(path.Split('/').Last()));
				g.dontDestroy = true;
				o = g;
			}
			else o = (Object)Activator.CreateInstance(kind);
			o.name = path.Split('/').Last();
			return loaded[path] = o;
		}
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static int depth;
		public static void DrawTexture(Rect r, Texture t) { }
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }
	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string name, System.Collections.Generic.IDictionary<string, object> data)
		{
			Debug.Log("analytics: " + name);
			return AnalyticsResult.Ok;
		}
	}
}
