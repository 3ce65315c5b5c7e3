// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): a plain replacement with the members the game and host/ call.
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
		string _name = "";
		public virtual string name { get { return _name; } set { _name = value; } }

		public static implicit operator bool(Object o) { return !IsNull(o); }
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : false; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		/// <summary>
		/// Destruction is immediate here, so the object reads as null at once; Unity waits until
		/// the end of the frame.
		/// </summary>
		public static void Destroy(Object o)
		{
			if (IsNull(o)) return;
			if (o is Component c) c.gameObject.RemoveComponent(c);
			else if (o is GameObject go) go.DestroyTree();
		}

		/// <summary>
		/// Only position is copied here, not rotation; Unity's copy takes the original's rotation
		/// as well.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			GameObject src = original is Component c ? c.gameObject : (GameObject)original;
			GameObject copy = src.Clone(null);
			copy.name = src.name + "(Clone)";
			copy.transform.position = src.transform.position;
			copy.WakeTree();
			if (original is Component oc) return copy.GetComponent(oc.GetType());
			return copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			GameObject go = o is Component c ? c.gameObject : (GameObject)o;
			go.transform.position = position;
			go.transform.localRotation = rotation;
			return o;
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o is Component c ? c.gameObject : (GameObject)o;
			go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad, isPrefab;
		bool activeSelf = true;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, PlayerLoop.makingPrefab) { }
		internal GameObject(string name, bool prefab)
		{
			this.name = name;
			isPrefab = prefab;
			transform = new Transform();
			transform.Attach(this);
			components.Add(transform);
			if (!prefab) all.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && !isPrefab && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!value && was) ForTree(g => g.Disable());
			if (value && !was && activeInHierarchy) WakeTree();
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { return AddComponent(PlayerLoop.FindType(className)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			components.Add(c);
			if (activeInHierarchy) PlayerLoop.Wake(c);
			return c;
		}

		public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(string className) { return components.FirstOrDefault(c => c.GetType().Name == className); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

		/// <summary>
		/// A name with '/' is matched whole here; Unity reads it as a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is Behaviour && PlayerLoop.Message(c, methodName, value)) received = true;
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal void RemoveComponent(Component c)
		{
			c.destroyed = true;
			if (c is Behaviour b) b.Disable();
			components.Remove(c);
		}

		internal void Disable()
		{
			foreach (Component c in components.ToArray())
				if (c is Behaviour b) b.Disable();
		}

		internal void ForTree(Action<GameObject> a)
		{
			a(this);
			foreach (Transform t in transform.children.ToArray()) t.gameObject.ForTree(a);
		}

		internal void WakeTree()
		{
			ForTree(g => { if (g.activeInHierarchy) foreach (Component c in g.components.ToArray()) PlayerLoop.Wake(c); });
		}

		internal void DestroyTree()
		{
			ForTree(g =>
			{
				foreach (Component c in g.components) c.destroyed = true;
				g.destroyed = true;
				all.Remove(g);
			});
			ForTree(g => g.Disable());
			transform.parent = null;
		}

		internal GameObject Clone(Transform parent)
		{
			GameObject copy = new GameObject(name, false);
			copy.activeSelf = activeSelf;
			copy.tag = tag;
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			foreach (Component c in components)
			{
				if (c is Transform) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.Attach(copy);
				PlayerLoop.CopySerialized(c, cc);
				copy.components.Add(cc);
			}
			foreach (Transform t in transform.children) t.gameObject.Clone(copy.transform);
			return copy;
		}
	}

	public class Component : Object
	{
		GameObject _gameObject;
		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		internal void Attach(GameObject go) { _gameObject = go; }

		public Collider collider { get { return _gameObject.collider; } }
		public Renderer renderer { get { return _gameObject.renderer; } }
		public Camera camera { get { return _gameObject.camera; } }
		public T GetComponent<T>() where T : class { return _gameObject.GetComponent<T>(); }
		public Component GetComponent(string className) { return _gameObject.GetComponent(className); }
		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		internal bool awoken, started, onEnableSent;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (!value) Disable();
				else if (gameObject.activeInHierarchy) PlayerLoop.Wake(this);
			}
		}
		internal virtual void Disable()
		{
			if (!onEnableSent) return;
			onEnableSent = false;
			PlayerLoop.Message(this, "OnDisable", null);
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = PlayerLoop.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return StartCoroutine((IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null), methodName);
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine(this, routine, methodName);
			coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in coroutines.Where(c => c.methodName == methodName).ToArray()) c.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray()) c.Stop();
		}

		internal override void Disable()
		{
			base.Disable();
			if (!gameObject.activeInHierarchy || destroyed) StopAllCoroutines();
		}
	}

	public class Transform : Component
	{
		Transform _parent;
		Vector3 _local;
		internal readonly List<Transform> children = new List<Transform>();
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 p = position;
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
				position = p;
			}
		}
		public Transform root { get { return _parent == null ? this : _parent.root; } }

		public Vector3 localPosition { get { return _local; } set { _local = value; } }
		/// <summary>
		/// The parent's rotation and scale are ignored here, unlike Unity; only positions add.
		/// </summary>
		public Vector3 position
		{
			get { return _parent == null ? _local : _parent.position + _local; }
			set { _local = _parent == null ? value : value - _parent.position; }
		}
		/// <summary>
		/// World rotation is just the local one here; Unity combines it with the parents'
		/// rotations.
		/// </summary>
		public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }
}
