// The host's part of a scene load, with no scene files: each scene of data/game.json is a list of
// objects whose components get their inspector values from the data, in one reflective pass over
// the public fields. What the data does not set gets what the inspector would hold:
// - an empty string or array, a new instance of a serializable class;
// - a blank placeholder object for an engine reference (Transform, Renderer, TextMesh, Camera, ...)
//   and, on a scene object or prefab itself, for a view component of the game (MyButton, TextPrint,
//   SoundMachine, Effect, ...); state references (Tile, Unit, Building, ...) stay null;
// - a LayerMask field gets the layer named like the field.
// In the data, a reference field holds a placeholder's name ("Title"), an object (name, transform,
// "parent": another object's name, field values, other components by type name), a count for an
// array of placeholders (5), "@NAME" for a scene object, "#key" for a prefab (data "prefabs") or
// {"copies": key} for live copies of prefabs; "defaults" holds values every component of a type
// gets. "collider": MASK gives an object a box collider on that mask's layer; the scene's "buttons"
// name the objects the code compares a tap's hit with, laid out side by side (in the scene's
// "layout") so that a ray aimed at one hits it and no other.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class Play
{
	public static JsonElement data;
	public static bool editor;

	static readonly Assembly gameAssembly = typeof(Database).Assembly, engineAssembly = typeof(GameObject).Assembly;
	// Game components that hold game state: a scene object points at one only when the data says so.
	static readonly HashSet<Type> stateTypes = new HashSet<Type> { typeof(Database), typeof(MenuBrain), typeof(MotherBrain), typeof(Tile), typeof(Unit), typeof(Building), typeof(MapNode), typeof(CustomGameLegendSlot), typeof(UnitPurchaseSlot), typeof(TileAnimationInfo) };
	static readonly string[] special = { "name", "tag", "localPosition", "localEulerAngles", "localScale", "parent", "collider", "colliderSize", "rendered", "keep" };
	static readonly Dictionary<string, int> layers = new Dictionary<string, int>();

	static List<GameObject> built;
	static List<(GameObject, string)> parents;
	static Dictionary<string, object> prefabs;
	static int nextSpot;
	static JsonElement layout;

	public static void LoadData(string path = null)
	{
		path = path ?? Path.Combine(AppContext.BaseDirectory, "data", "game.json");
		var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
		data = JsonDocument.Parse(File.ReadAllText(path), options).RootElement;
	}

	// Registers a builder for each scene of the data.
	public static void RegisterScenes()
	{
		foreach (JsonProperty scene in data.GetProperty("scenes").EnumerateObject())
		{
			JsonElement s = scene.Value;
			Engine.RegisterScene(scene.Name, () => BuildScene(s));
		}
	}

	static void BuildScene(JsonElement scene)
	{
		built = new List<GameObject>();
		parents = new List<(GameObject, string)>();
		prefabs = new Dictionary<string, object>();
		nextSpot = 0;
		scene.TryGetProperty("layout", out layout);
		foreach (JsonElement o in scene.GetProperty("objects").EnumerateArray())
		{
			// A kept (DontDestroyOnLoad) object from an earlier load is not made twice.
			if (o.TryGetProperty("keep", out JsonElement keep) && keep.GetBoolean() && GameObject.Find(o.GetProperty("name").GetString())) continue;
			Make(o, null, null, null, 0);
		}
		if (scene.TryGetProperty("buttons", out JsonElement buttons))
			foreach (JsonProperty mask in buttons.EnumerateObject())
				foreach (JsonElement b in mask.Value.EnumerateArray())
				{
					GameObject go = built.FirstOrDefault(g => g.name == b.GetString() && !g.GetComponent<Collider>()) ?? new GameObject(b.GetString());
					AddCollider(go, mask.Name, null);
					Vector3 p = Vec3(layout.GetProperty("origin"));
					int columns = layout.GetProperty("columns").GetInt32();
					Vector3 step = Vec3(layout.GetProperty("step"));
					go.transform.position = p + new Vector3(step.x * (nextSpot % columns), step.y, step.z * (nextSpot / columns));
					nextSpot++;
				}
		foreach ((GameObject child, string name) in parents)
			child.transform.SetParent(built.First(g => g.name == name).transform, false);
		if (editor)
			foreach (MotherBrain brain in built.Select(g => g.GetComponent<MotherBrain>()).Where(b => b)) brain.editorMode = true;
	}

	// Makes one object (or a placeholder for a field of type `main`) from its data entry.
	static Object Make(JsonElement? o, string name, Transform parent, Type main, int depth)
	{
		if (main != null && !typeof(Component).IsAssignableFrom(main) && main != typeof(GameObject))
			return Asset(main, o?.ValueKind == JsonValueKind.Object && o.Value.TryGetProperty("name", out JsonElement an) ? an.GetString() : name);
		JsonElement e = o ?? default;
		bool has(string key, out JsonElement v) { v = default; return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out v); }
		if (has("name", out JsonElement n)) name = n.GetString();
		GameObject go = new GameObject(name);
		built.Add(go);
		if (parent != null) go.transform.SetParent(parent, false);
		if (has("tag", out JsonElement tag)) go.tag = tag.GetString();
		if (has("localPosition", out JsonElement lp)) go.transform.localPosition = Vec3(lp);
		if (has("localEulerAngles", out JsonElement le)) go.transform.localEulerAngles = Vec3(le);
		if (has("localScale", out JsonElement ls)) go.transform.localScale = Vec3(ls);
		Component first = null;
		if (main != null && main != typeof(GameObject))
		{
			first = Add(go, main);
			Fill(first, e, depth + 1, go);
		}
		// The other components of the object, named by their type.
		if (e.ValueKind == JsonValueKind.Object)
			foreach (JsonProperty p in e.EnumerateObject())
			{
				if (special.Contains(p.Name) || first != null && (main.GetField(p.Name) != null || main.GetProperty(p.Name) != null)) continue;
				Type t = ComponentType(p.Name);
				if (t == null) throw new ArgumentException("data: no component type " + p.Name);
				Component c = Add(go, t);
				JsonElement values = p.Value;
				// The scene's Database gets the game's content.
				if (t == typeof(Database)) values = data.GetProperty("Database");
				Fill(c, values, first != null ? depth + 1 : depth, go);
			}
		if (has("parent", out JsonElement parentName)) parents.Add((go, parentName.GetString()));
		if (has("rendered", out JsonElement rendered)) go.GetComponent<Renderer>().enabled = rendered.GetBoolean();
		if (has("collider", out JsonElement mask))
			AddCollider(go, mask.GetString(), has("colliderSize", out JsonElement size) ? Vec3(size) : (Vector3?)null);
		if (main == typeof(GameObject) || main == null) return go;
		return first;
	}

	static Component Add(GameObject go, Type t)
	{
		if (t == typeof(Transform)) return go.transform;
		if (t.IsAbstract) t = t == typeof(Collider) ? typeof(BoxCollider) : typeof(MeshRenderer);
		Component c = go.GetComponent(t) ?? go.AddComponent(t);
		// A text mesh is drawn by the renderer beside it.
		if (c is TextMesh && !go.GetComponent<Renderer>()) go.AddComponent<MeshRenderer>();
		return c;
	}

	static void AddCollider(GameObject go, string mask, Vector3? size)
	{
		BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
		box.size = size ?? (layout.ValueKind == JsonValueKind.Object && layout.TryGetProperty("size", out JsonElement s) ? Vec3(s) : new Vector3(0.9f, 0.2f, 0.9f));
		go.layer = Layer(mask);
	}

	static int Layer(string mask)
	{
		if (!layers.TryGetValue(mask, out int layer)) layers[mask] = layer = 8 + layers.Count;
		return layer;
	}

	static LayerMask Mask(JsonElement v)
	{
		int bits = 0;
		foreach (JsonElement m in v.ValueKind == JsonValueKind.Array ? v.EnumerateArray().ToArray() : new[] { v }) bits |= 1 << Layer(m.GetString());
		return MaskOf(bits);
	}

	static LayerMask MaskOf(int bits)
	{
		LayerMask m = new LayerMask();
		m.value = bits;
		return m;
	}

	static Type ComponentType(string name)
	{
		Type t = gameAssembly.GetType(name) ?? engineAssembly.GetType("UnityEngine." + name);
		return t != null && typeof(Component).IsAssignableFrom(t) ? t : null;
	}

	static bool IsSerializable(Type t) => t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false);

	// The one pass: every public field of a game component (or serializable class) gets the data's
	// value or the inspector's default; on engine components only the data's keys are set.
	static void Fill(object target, JsonElement d, int depth, GameObject owner)
	{
		Type type = target.GetType();
		var done = new HashSet<string>();
		JsonElement defaults = default;
		bool hasDefaults = data.TryGetProperty("defaults", out JsonElement all) && all.TryGetProperty(type.Name, out defaults);
		if (type.Assembly == gameAssembly)
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.IsInitOnly || f.DeclaringType.Assembly != gameAssembly) continue;
				done.Add(f.Name);
				JsonElement v;
				if (d.ValueKind == JsonValueKind.Object && d.TryGetProperty(f.Name, out v) || hasDefaults && defaults.TryGetProperty(f.Name, out v))
				{
					f.SetValue(target, Convert(v, f.FieldType, f.Name, depth, owner));
					continue;
				}
				Type t = f.FieldType;
				object now = f.GetValue(target);
				if (t == typeof(string)) { if (now == null) f.SetValue(target, string.Empty); }
				else if (t.IsArray) { if (now == null) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0)); }
				else if (t == typeof(LayerMask)) f.SetValue(target, MaskOf(1 << Layer(f.Name)));
				else if (t == typeof(Transform) && f.Name == "myTransform") { if (!(Object)now) f.SetValue(target, owner.transform); }
				else if (typeof(Object).IsAssignableFrom(t))
				{
					if (!(Object)now && View(t, depth) && (typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject)))
						f.SetValue(target, Make(null, f.Name, owner.transform, t, depth));
				}
				else if (IsSerializable(t))
				{
					if (now == null) f.SetValue(target, now = New(t));
					Fill(now, default, depth + 1, owner);
				}
			}
		// Keys that are not game fields: engine members (fields or properties).
		Set(target, d, depth, owner, done);
	}

	static void Set(object target, JsonElement d, int depth, GameObject owner, HashSet<string> done)
	{
		Type type = target.GetType();
		if (d.ValueKind != JsonValueKind.Object) return;
		foreach (JsonProperty p in d.EnumerateObject())
		{
			if (done.Contains(p.Name) || special.Contains(p.Name)) continue;
			FieldInfo f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public);
			PropertyInfo prop = f == null ? type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public) : null;
			if (f != null) f.SetValue(target, Convert(p.Value, f.FieldType, p.Name, depth, owner));
			else if (prop != null && prop.CanWrite) prop.SetValue(target, Convert(p.Value, prop.PropertyType, p.Name, depth, owner));
			else if (target is Component && ComponentType(p.Name) != null) continue;
			else throw new ArgumentException("data: " + type.Name + " has no field " + p.Name);
		}
	}

	// An engine object, or on a scene object or prefab itself a view component of the game, gets a
	// placeholder; game state (Tile, Unit, ...) stays null.
	static bool View(Type t, int depth) => t.Assembly == engineAssembly || depth == 0 && !stateTypes.Contains(t);

	static object New(Type t)
	{
		ConstructorInfo c = t.GetConstructor(Type.EmptyTypes);
		return c != null ? c.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
	}

	static Object Asset(Type t, string name)
	{
		Object a;
		try { a = (Object)Activator.CreateInstance(t, true); }
		catch (MissingMethodException) { a = (Object)RuntimeHelpers.GetUninitializedObject(t); }
		a.name = name;
		return a;
	}

	static object Convert(JsonElement v, Type t, string name, int depth, GameObject owner)
	{
		if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
		if (t == typeof(string)) return v.GetString();
		if (t == typeof(bool)) return v.GetBoolean();
		if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt32());
		if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
		if (t == typeof(LayerMask)) return Mask(v);
		if (t.IsValueType)
		{
			// A vector, colour or quaternion as a list of numbers, in field order (x y z w, r g b a).
			object s = Activator.CreateInstance(t);
			FieldInfo[] fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.FieldType == typeof(float)).ToArray();
			int i = 0;
			foreach (JsonElement n in v.EnumerateArray()) fs[i++].SetValue(s, n.GetSingle());
			return s;
		}
		if (t.IsArray)
		{
			Type et = t.GetElementType();
			if (v.ValueKind == JsonValueKind.String)
			{
				object[] list = (object[])Prefab(v.GetString());
				Array p = Array.CreateInstance(et, list.Length);
				for (int i = 0; i < list.Length; i++) p.SetValue(Cast(list[i], et), i);
				return p;
			}
			if (v.ValueKind == JsonValueKind.Object) return Copies(v, et, owner);
			JsonElement[] items = v.ValueKind == JsonValueKind.Number ? new JsonElement[v.GetInt32()] : v.EnumerateArray().ToArray();
			Array a = Array.CreateInstance(et, items.Length);
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i].ValueKind != JsonValueKind.Undefined) a.SetValue(Convert(items[i], et, name + i, depth, owner), i);
				else if (typeof(Object).IsAssignableFrom(et)) { if (View(et, depth)) a.SetValue(Make(null, name + i, owner.transform, et, depth), i); }
				else if (IsSerializable(et)) { object x = New(et); Fill(x, default, depth + 1, owner); a.SetValue(x, i); }
			}
			return a;
		}
		if (typeof(Object).IsAssignableFrom(t))
		{
			if (v.ValueKind == JsonValueKind.String)
			{
				string s = v.GetString();
				if (s.StartsWith("#")) return Cast(Prefab(s), t);
				if (s.StartsWith("@")) return Cast(Engine.Objects.Concat(built).FirstOrDefault(g => g.name == s.Substring(1)), t);
				return Make(null, s, owner.transform, t, depth);
			}
			return Make(v, name, owner.transform, t, depth);
		}
		object obj = New(t);
		Fill(obj, v, depth + 1, owner);
		return obj;
	}

	static object Cast(object o, Type t)
	{
		GameObject go = o as GameObject;
		if (go == null || t == typeof(GameObject) || t == typeof(Object)) return o;
		return t == typeof(Transform) ? go.transform : go.GetComponent(t);
	}

	// "#key": the prefab (or list of prefabs) of data "prefabs", made once per scene. A prefab is
	// out of the scene; only its clones live.
	static object Prefab(string key)
	{
		key = key.Substring(1);
		if (prefabs.TryGetValue(key, out object made)) return made;
		JsonElement p = data.GetProperty("prefabs").GetProperty(key);
		if (p.ValueKind == JsonValueKind.Array)
			made = p.EnumerateArray().Select(x => (object)Engine.MakePrefab((GameObject)Make(x, key, null, null, 0))).ToArray();
		else
			made = Engine.MakePrefab((GameObject)Make(p, key, null, null, 0));
		return prefabs[key] = made;
	}

	// {"copies": key, ...}: live copies of the prefabs of data "prefabs" key (scene objects such as
	// the shop's unit previews), with the entry's tag and component values laid over them.
	static Array Copies(JsonElement v, Type et, GameObject owner)
	{
		JsonElement[] entries = data.GetProperty("prefabs").GetProperty(v.GetProperty("copies").GetString()).EnumerateArray().ToArray();
		Array a = Array.CreateInstance(et, entries.Length);
		for (int i = 0; i < entries.Length; i++)
		{
			GameObject go = (GameObject)Make(entries[i], "copy", owner.transform, null, 0);
			if (v.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
			foreach (JsonProperty p in v.EnumerateObject())
				if (ComponentType(p.Name) is Type t) Set(go.GetComponent(t), p.Value, 0, go, new HashSet<string>());
			a.SetValue(Cast(go, et), i);
		}
		return a;
	}

	static Vector3 Vec3(JsonElement v)
	{
		float[] n = v.EnumerateArray().Select(x => x.GetSingle()).ToArray();
		return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
	}
}
