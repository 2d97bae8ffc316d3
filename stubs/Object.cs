// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): lifetime (a destroyed object equals null), components, the transform tree,
// Find by name and tag, FindObjectsOfType, and Instantiate as a deep clone that runs Awake at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		internal bool dontDestroy;
		string ownName;

		public virtual string name { get { return ownName; } set { ownName = value; } }

		internal virtual bool alive => !destroyed;

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && o.alive;
		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || !a.alive, bn = ReferenceEquals(b, null) || !b.alive;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && !alive;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;

		public static void Destroy(Object o) { if (o) Engine.destroyQueue.Add(o); }
		public static void Destroy(Object o, float t) { if (o) Engine.delayedDestroy.Add((Time.time + t, o)); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o is Component c ? c.gameObject : o as GameObject;
			// The root of the object's hierarchy is kept instead, whereas Unity's
			// DontDestroyOnLoad works only on root objects and leaves child objects to be
			// destroyed.
			if (go) go.transform.root.gameObject.dontDestroy = true;
		}

		public static Object Instantiate(Object original) => Engine.Clone(original, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, (position, rotation));
		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);

		public static Object[] FindObjectsOfType(Type type)
		{
			// Inactive objects and their components are included, whereas Unity's
			// FindObjectsOfType leaves out inactive objects by default.
			IEnumerable<Object> found = typeof(Component).IsAssignableFrom(type)
				? Engine.Live().SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c))
				: Engine.Live().Where(g => type.IsInstanceOfType(g)).Cast<Object>();
			Object[] list = found.ToArray();
			Array result = Array.CreateInstance(type, list.Length);
			Array.Copy(list, result, list.Length);
			return (Object[])result;
		}
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

		// Assets (materials, textures, clips) are copied member by member when they are instantiated.
		internal virtual Object CopyAsset() => (Object)MemberwiseClone();
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool prefab;
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf = true;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public GameObject gameObject => this;
		public Transform transform => (Transform)components[0];
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.owner = this;
			components.Add(c);
			if (Engine.building != null) Engine.building.Add(c);
			else if (!InPrefab()) Engine.Awaken(c);
			return c;
		}

		internal bool InPrefab() => prefab || transform.parent != null && transform.parent.gameObject.InPrefab();

		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && c.alive);
		public T GetComponent<T>() where T : class => GetComponent(typeof(T)) as T;
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type && c.alive);
		/// <summary>
		/// Inactive children are searched too, whereas Unity's GetComponentInChildren skips
		/// inactive objects unless asked to include them.
		/// </summary>
		public Component GetComponentInChildren(Type type)
		{
			Component c = GetComponent(type);
			if (c) return c;
			foreach (Transform t in transform.children)
				if ((c = t.gameObject.GetComponentInChildren(type))) return c;
			return null;
		}
		public T GetComponentInChildren<T>() where T : class => GetComponentInChildren(typeof(T)) as T;

		/// <summary>
		/// Only an exact name matches, so a path with slashes finds nothing; Unity's Find also
		/// follows such paths.
		/// </summary>
		public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		public static new Object[] FindObjectsOfType(Type type) => Object.FindObjectsOfType(type);

		internal override bool alive => !destroyed;
	}

	public class Component : Object
	{
		internal GameObject owner;
		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		internal override bool alive => !destroyed && owner != null && !owner.destroyed;
		public Component GetComponent(Type type) => owner.GetComponent(type);
		public T GetComponent<T>() where T : class => owner.GetComponent<T>();
		public Component GetComponent(string type) => owner.GetComponent(type);
		public Component GetComponentInChildren(Type type) => owner.GetComponentInChildren(type);
		public T GetComponentInChildren<T>() where T : class => owner.GetComponentInChildren<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}
		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentT; }
			set { SetParent(value, true); }
		}
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
			if (!worldPositionStays) return;
			position = pos;
			rotation = rot;
			Vector3 ps = p == null ? Vector3.one : p.lossyScale;
			localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
		}
		static float Div(float a, float b) => b == 0 ? a : a / b;

		public Transform root => parentT == null ? this : parentT.root;
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
		public Transform Find(string n)
		{
			// Only direct children are matched, by exact name, whereas Unity's Transform.Find also
			// takes a slash-separated path below this transform.
			foreach (Transform t in children) if (t.name == n) return t;
			return null;
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentT == null ? local : parentT.TransformPoint(local);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = parentT == null ? p : parentT.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (local - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}
		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;
		public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
		public void Rotate(Vector3 e) => Rotate(e.x, e.y, e.z);
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }
}
