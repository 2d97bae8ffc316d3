// Stand-in for the Unity engine's player loop, the host's part that Unity itself does: the frame loop
// (Awake, Start, Update, LateUpdate, OnGUI), coroutines, deferred Destroy, Instantiate's deep clone,
// and scene loading through builders that the start (play/) registers, since there are no scene files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		public static float frameStep = 1f / 30f;
		public static int frame;
		public static List<Exception> errors = new List<Exception>();
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> building;
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<(float, Object)> delayedDestroy = new List<(float, Object)>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string pendingScene, activeScene = "";

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// Destroys every object and starts time again; the registered scenes stay.
		public static void Reset()
		{
			foreach (GameObject g in objects.ToList()) DestroyNow(g);
			objects.Clear(); coroutines.Clear(); destroyQueue.Clear(); delayedDestroy.Clear(); errors.Clear();
			pendingScene = null; activeScene = ""; frame = 0;
			Time.time = 0; Time.timeScale = 1; Time.deltaTime = 0;
			Input.Clear();
		}

		// Runs a builder as a scene load does: the objects it makes get Awake only once all are made,
		// so that the fields it sets are there first, as the inspector's values are.
		public static void Build(Action build)
		{
			List<Component> outer = building;
			building = new List<Component>();
			try { build(); }
			finally
			{
				List<Component> made = building;
				building = outer;
				// Each component made is awoken even on an inactive object, whereas Unity calls
				// Awake only once the object is active.
				foreach (Component c in made) if (!c.gameObject.InPrefab()) Awaken(c);
			}
		}

		// A prefab is a template: it is not in the scene (no Awake, Update, Find or raycast), only its clones are.
		public static GameObject MakePrefab(GameObject go) { go.prefab = true; return go; }

		public static IEnumerable<GameObject> Objects => Live();
		internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed && !g.InPrefab()).ToList();

		internal static void LoadScene(string name)
		{
			foreach (GameObject g in objects.ToList())
				if (!g.destroyed && g.transform.parent == null && !g.dontDestroy) DestroyNow(g);
			activeScene = name;
			Action build;
			if (!scenes.TryGetValue(name, out build)) throw new ArgumentException("no scene named " + name);
			Build(build);
		}

		public static void Frame()
		{
			if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
			frame++;
			// Every frame advances by the same fixed step times timeScale, whereas Unity's
			// deltaTime follows the real duration of each frame.
			Time.deltaTime = frameStep * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.NextFrame();
			List<MonoBehaviour> all = Behaviours();
			foreach (MonoBehaviour b in all)
			{
				if (!b.awoken) Awaken(b);
				if (b.enabled && !b.started && b.alive)
				{
					b.started = true;
					object r = Call(b, "Start");
					if (r is IEnumerator e) b.StartCoroutine(e);
				}
			}
			foreach (MonoBehaviour b in all) if (b.started && b.enabled && b.alive) Call(b, "Update");
			Resume(false);
			foreach (MonoBehaviour b in all) if (b.started && b.enabled && b.alive) Call(b, "LateUpdate");
			foreach (MonoBehaviour b in all) if (b.started && b.enabled && b.alive) Call(b, "OnGUI");
			Resume(true);
			foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
			destroyQueue.Clear();
			foreach (var d in delayedDestroy.Where(d => d.Item1 <= Time.time).ToList()) { delayedDestroy.Remove(d); DestroyNow(d.Item2); }
		}

		// Runs frames for that much game (scaled) time.
		public static void Run(float seconds)
		{
			float end = Time.time + seconds;
			do Frame(); while (Time.time < end - 1e-4f);
		}

		static List<MonoBehaviour> Behaviours() => Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static object Call(Component c, string name)
		{
			MethodInfo m;
			Type t = c.GetType();
			if (!methods.TryGetValue((t, name), out m))
			{
				for (Type s = t; s != null && m == null; s = s.BaseType)
					m = s.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
				methods[(t, name)] = m;
			}
			if (m == null) return null;
			try { return m.Invoke(c, null); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}

		internal static void Report(Exception e)
		{
			errors.Add(e);
			Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static void Awaken(Component c)
		{
			if (c is MonoBehaviour b && !b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (Transform t in g.transform.children.ToList()) DestroyNow(t.gameObject);
				foreach (Component c in g.components) c.destroyed = true;
				g.destroyed = true;
				if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
				objects.Remove(g);
			}
			else if (o is Transform t) DestroyNow(t.gameObject);
			else
			{
				o.destroyed = true;
				if (o is Component c) c.owner.components.Remove(c);
			}
		}

		// Coroutines: run to the first yield at once, then resume after Update (or at the end of the
		// frame for WaitForEndOfFrame), WaitForSeconds on scaled time, a yielded coroutine waited for.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			if (!c.owner.alive) { Finish(c); return; }
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (!more) { Finish(c); return; }
			object y = c.routine.Current;
			c.waitFrame = frame;
			// A WaitForFixedUpdate yield resumes like a null one, after the next Update; Unity
			// resumes it after the next FixedUpdate, and there is no fixed step here.
			c.until = y is WaitForSeconds w ? Time.time + w.seconds : 0;
			c.endOfFrame = y is WaitForEndOfFrame;
			c.child = y as Coroutine;
			if (y is IEnumerator e2) c.child = StartCoroutine(c.owner, e2);
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
			foreach (Coroutine p in coroutines.Where(p => p.child == c).ToList()) { p.child = null; Step(p); }
		}

		static void Resume(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.done) continue;
				// A coroutine ends only when its owner is destroyed, so it keeps running while its
				// object is inactive; Unity stops coroutines when their object is deactivated.
				if (!c.owner.alive) { Finish(c); continue; }
				if (c.child != null || c.endOfFrame != endOfFrame || c.waitFrame >= frame || Time.time < c.until - 1e-5f) continue;
				Step(c);
			}
		}

		internal static Object Clone(Object original, (Vector3, Quaternion)? at)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) return original.CopyAsset();
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(src, null, map);
			root.name = src.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Key is Component from) CopyFields(from, pair.Value, map);
			root.transform.localPosition = at?.Item1 ?? src.transform.position;
			root.transform.localRotation = at?.Item2 ?? src.transform.rotation;
			foreach (var pair in map.ToList())
				if (pair.Value is Component c)
				{
					if (building != null) building.Add(c);
					else Awaken(c);
				}
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name) { tag = src.tag, layer = src.layer, activeSelf = src.activeSelf };
			map[src] = g;
			map[src.transform] = g.transform;
			foreach (Component c in src.components.Skip(1).Where(c => c.alive))
			{
				Component n = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
				n.owner = g;
				g.components.Add(n);
				map[c] = n;
			}
			if (parent != null) { g.transform.parentT = parent; parent.children.Add(g.transform); }
			foreach (Transform t in src.transform.children) CloneTree(t.gameObject, g.transform, map);
			return g;
		}

		static readonly HashSet<string> engineFields = new HashSet<string> { "destroyed", "dontDestroy", "ownName", "owner", "awoken", "started", "parentT", "children" };

		static IEnumerable<FieldInfo> Fields(Type t)
		{
			for (; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!(t.Assembly == typeof(Engine).Assembly && engineFields.Contains(f.Name))) yield return f;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			// Every instance field is copied, private and non-serialized ones included, whereas
			// Unity's Instantiate carries over only serialized fields.
			foreach (FieldInfo f in Fields(from.GetType()))
				f.SetValue(to, MapValue(f.GetValue(from), map, from is Renderer));
		}

		static object MapValue(object v, Dictionary<object, object> map, bool ownAssets)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v is Delegate) return v;
			object done;
			if (map.TryGetValue(v, out done)) return done;
			if (v is Object u) return ownAssets && u is Material ? (map[v] = u.CopyAsset()) : v;
			Type t = v.GetType();
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = n;
				for (int i = 0; i < a.Length; i++) n.SetValue(MapValue(a.GetValue(i), map, ownAssets), i);
				return n;
			}
			if (t.IsValueType) return v;
			if (v is IList list && t.IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(t);
				map[v] = n;
				foreach (object e in list) n.Add(MapValue(e, map, ownAssets));
				return n;
			}
			if (!t.IsSerializable) return v;
			object copy = RuntimeHelpers.GetUninitializedObject(t);
			map[v] = copy;
			CopyFields(v, copy, map);
			return copy;
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
				internal bool done, endOfFrame;
		internal int waitFrame;
		internal float until;
		internal Coroutine child;
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class WaitForEndOfFrame : YieldInstruction { }
	public class WaitForFixedUpdate : YieldInstruction { }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		public static void LoadScene(string name) { Engine.pendingScene = name; }
		public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
	}
}
