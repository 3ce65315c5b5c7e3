// Stand-in for the Unity engine's player loop: scene loading, the frame loop with its messages
// (Awake, OnEnable, Start, Update, OnMouseDown/Drag/Up), coroutines and the engine's logging of
// exceptions. host/ registers the scenes and drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static string pendingLevel;
		static List<MonoBehaviour> awakeQueue;
		static GameObject mouseTarget;
		internal static bool makingPrefab;

		public static TextWriter Out = Console.Out;
		public static int ExceptionCount;

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>A GameObject kept out of the scene, as a prefab is, for Instantiate.</summary>
		public static GameObject MakePrefab(string name, Action<GameObject> build)
		{
			makingPrefab = true;
			try { GameObject go = new GameObject(name); build(go); return go; }
			finally { makingPrefab = false; }
		}

		/// <summary>Clears every object, even those kept on load, and the simulated clock.</summary>
		public static void Reset()
		{
			foreach (GameObject go in GameObject.all.Where(g => g.transform.parent == null).ToArray()) go.DestroyTree();
			pendingLevel = null;
			mouseTarget = null;
			Time.Reset();
			Input.touches = new Touch[0];
			ExceptionCount = 0;
		}

		internal static void RequestLevel(string name)
		{
			if (!scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
			pendingLevel = name;
		}

		public static void LoadScene(string name)
		{
			foreach (GameObject go in GameObject.all.Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray()) go.DestroyTree();
			mouseTarget = null;
			Log("scene: " + name);
			awakeQueue = new List<MonoBehaviour>();
			try { scenes[name](); }
			finally
			{
				List<MonoBehaviour> queued = awakeQueue;
				awakeQueue = null;
				foreach (MonoBehaviour b in queued) if (b.gameObject.activeInHierarchy) Wake(b);
			}
		}

		/// <summary>One frame: input, Start, Update, coroutines, then a requested level load.</summary>
		public static void Step()
		{
			Time.Advance();
			Guard(MouseEvents);
			List<Behaviour> live = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Behaviour>().ToList();
			foreach (Behaviour b in live)
			{
				if (b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy || b.started) continue;
				b.started = true;
				Message(b, "Start", null);
			}
			foreach (Behaviour b in live)
				if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy && b.started) Message(b, "Update", null);
			foreach (MonoBehaviour m in live.OfType<MonoBehaviour>())
				foreach (Coroutine c in m.coroutines.ToArray())
					if (c.Due()) c.Step();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
			Input.EndFrame();
		}

		public static void Run(float seconds)
		{
			// Each Step is a fixed sixtieth of a second of simulated time, so Run(0.5f) makes 30
			// steps and Run(0.01f) rounds 0.6 up to 1 step; Unity's frames take as long as the
			// device needs.
			for (int i = 0; i < Mathf.RoundToInt(seconds * 60f); i++) Step();
		}

		static void MouseEvents()
		{
			if (Input.touches.Length == 0) return;
			Touch t = Input.touches[0];
			if (t.phase == TouchPhase.Began)
			{
				mouseTarget = null;
				foreach (Camera cam in Camera.all.Where(c => c.gameObject.activeInHierarchy).OrderByDescending(c => c.depth))
				{
					RaycastHit[] hits = Physics.RaycastAll(cam.ScreenPointToRay(t.position));
					if (hits.Length == 0) continue;
					mouseTarget = hits.OrderBy(h => h.distance).First().collider.gameObject;
					break;
				}
				if (mouseTarget) Send(mouseTarget, "OnMouseDown");
			}
			else if (mouseTarget && (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)) Send(mouseTarget, "OnMouseDrag");
			else if (mouseTarget && t.phase == TouchPhase.Ended)
			{
				GameObject target = mouseTarget;
				mouseTarget = null;
				Send(target, "OnMouseUp");
			}
		}

		static void Send(GameObject go, string message)
		{
			foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
				if (b.enabled) Message(b, message, null);
		}

		internal static void Wake(Component c)
		{
			if (!(c is MonoBehaviour b) || c.gameObject.isPrefab) return;
			if (awakeQueue != null && !b.awoken) { if (!awakeQueue.Contains(b)) awakeQueue.Add(b); return; }
			if (!b.awoken) { b.awoken = true; Message(b, "Awake", null); }
			if (b.enabled && !b.onEnableSent && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				b.onEnableSent = true;
				Message(b, "OnEnable", null);
			}
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo m;
			if (methods.TryGetValue((type, name), out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[(type, name)] = m;
		}

		/// <summary>Calls a message by name, as the engine does; false when the class has none.</summary>
		internal static bool Message(Component target, string name, object arg)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
			Guard(() =>
			{
				object result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
				if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
			});
			return true;
		}

		/// <summary>Runs engine-called code; an exception is logged as the engine logs it.</summary>
		internal static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e)
			{
				ExceptionCount++;
				Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
			}
		}

		internal static void CopySerialized(Component from, Component to)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					object v = f.GetValue(from);
					// Arrays and generic lists are copied only one level deep, and a field that
					// points at another object still points at the original; Unity's Instantiate
					// also copies nested serializable classes and points references inside the
					// cloned hierarchy at the clones.
					if (v is Array a) v = a.Clone();
					else if (v is IList l && v.GetType().IsGenericType) v = Activator.CreateInstance(v.GetType(), l);
					f.SetValue(to, v);
				}
		}

		internal static Type FindType(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
		}

		public static void Log(string line) { Out.WriteLine(line); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal readonly string methodName;
		internal bool done;
		object waitingOn;
		float resumeAt;
		int yieldFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
		}

		internal bool Due()
		{
			if (done || Time.frameCount <= yieldFrame) return false;
			if (waitingOn is Coroutine c) return c.done;
			if (waitingOn is WWW w) return w.isDone;
			return Time.time >= resumeAt;
		}

		internal void Step()
		{
			bool more = false;
			PlayerLoop.Guard(() => more = routine.MoveNext());
			if (!more || done) { Stop(); return; }
			waitingOn = routine.Current;
			resumeAt = waitingOn is WaitForSeconds s ? Time.time + s.seconds : Time.time;
			yieldFrame = Time.frameCount;
		}

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}
	}
}
