// Stand-in for uniSWF, the SWF renderer: display list, events, MovieClip timelines read from the
// blank placeholder art in Resources/flas (one .swf.txt file a SWF), the overlay camera's stage
// and the Tweener. It plays timelines; it draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace pumpkin.events
{
	public class CEvent
	{
		public string type;
		public object target;
		public object currentTarget;
		public CEvent(string type) { this.type = type; }
	}

	public class MouseEvent : CEvent
	{
		public const string MOUSE_DOWN = "mouseDown";
		public const string MOUSE_UP = "mouseUp";
		public MouseEvent(string type) : base(type) { }
	}

	public class EventDispatcher
	{
		public delegate void EventCallback(CEvent e);
		readonly List<KeyValuePair<string, EventCallback>> listeners = new List<KeyValuePair<string, EventCallback>>();

		public void addEventListener(string type, EventCallback callback) { listeners.Add(new KeyValuePair<string, EventCallback>(type, callback)); }
		public void removeAllEventListeners(string type) { listeners.RemoveAll(l => l.Key == type); }

		/// <summary>Runs this object's listeners of the event's type, then its parents'.</summary>
		public void dispatchEvent(CEvent e)
		{
			e.target = this;
			for (EventDispatcher node = this; node != null; node = node.Parent)
			{
				e.currentTarget = node;
				foreach (var l in node.listeners.Where(l => l.Key == e.type).ToArray())
					PlayerLoop.Guard(() => l.Value(e));
			}
		}

		internal virtual EventDispatcher Parent { get { return null; } }
	}
}

namespace pumpkin.display
{
	using pumpkin.events;

	public class DisplayObject : EventDispatcher
	{
		public string name = "";
		public float x, y, rotation;
		public float scaleX = 1f, scaleY = 1f, alpha = 1f;
		public bool visible = true;
		public bool mouseEnabled = true;
		public DisplayObjectContainer parent { get; internal set; }
		internal override EventDispatcher Parent { get { return parent; } }
		internal bool OnStage { get { return this is Stage || (parent != null && parent.OnStage); } }
		internal virtual void Advance() { }
	}

	public class DisplayObjectContainer : DisplayObject
	{
		// A child with the frames of its parent's timeline it stands on (1 to int.MaxValue when added by code).
		internal class Slot { public DisplayObject child; public int from, to; }
		internal readonly List<Slot> slots = new List<Slot>();

		internal virtual int frame { get { return 1; } }
		/// <summary>The children on the current frame, bottom first.</summary>
		public IEnumerable<DisplayObject> children { get { return slots.Where(s => s.from <= frame && frame <= s.to).Select(s => s.child).ToArray(); } }

		public DisplayObject addChild(DisplayObject child)
		{
			if (child.parent != null) child.parent.removeChild(child);
			slots.Add(new Slot { child = child, from = 1, to = int.MaxValue });
			child.parent = this;
			return child;
		}

		public DisplayObject removeChild(DisplayObject child)
		{
			if (child != null && slots.RemoveAll(s => s.child == child) > 0) child.parent = null;
			return child;
		}

		public void removeAllChildren()
		{
			foreach (Slot s in slots) s.child.parent = null;
			slots.Clear();
		}

		public DisplayObject getChildByName(string name) { return children.FirstOrDefault(c => c.name == name); }

		internal override void Advance()
		{
			foreach (DisplayObject c in children) c.Advance();
		}
	}

	public class Stage : DisplayObjectContainer
	{
		/// <summary>The visible clip of this name on the stage; "parent/child" names the parent too.</summary>
		public MovieClip Find(string path)
		{
			string[] parts = path.Split('/');
			return Find(this, parts, parts.Length - 1);
		}

		static MovieClip Find(DisplayObjectContainer root, string[] parts, int last)
		{
			foreach (DisplayObject c in root.children.Where(c => c.visible))
			{
				if (c.name == parts[last] && c is MovieClip mc && (last == 0 || (c.parent != null && c.parent.name == parts[last - 1])))
					return mc;
				if (c is DisplayObjectContainer dc)
				{
					MovieClip found = Find(dc, parts, last);
					if (found != null) return found;
				}
			}
			return null;
		}
	}

	public class MovieClip : DisplayObjectContainer
	{
		int totalFrames = 1;
		int current = 1;
		readonly List<KeyValuePair<int, string>> labels = new List<KeyValuePair<int, string>>();
		readonly Dictionary<int, EventCallback> frameScripts = new Dictionary<int, EventCallback>();
		public bool looping = true;
		public bool isPlaying { get; private set; }

		public MovieClip() { }

		/// <summary>Loads "flas/File.swf:symbol" from the placeholder art.</summary>
		public MovieClip(string linkage)
		{
			string[] parts = linkage.Split(':');
			Build(SymbolLibrary.Get(parts[0], parts[1]), parts[0]);
			name = parts[1];
		}

		void Build(SymbolLibrary.Symbol symbol, string file)
		{
			totalFrames = symbol.frames;
			labels.AddRange(symbol.labels);
			foreach (SymbolLibrary.ChildDef c in symbol.children)
			{
				MovieClip child = new MovieClip();
				child.Build(SymbolLibrary.Get(file, c.symbol), file);
				child.name = c.name;
				child.x = c.x;
				child.y = c.y;
				child.parent = this;
				slots.Add(new Slot { child = child, from = c.from, to = c.to });
			}
		}

		internal override int frame { get { return current; } }
		public int currentFrame { get { return current; } set { setFrame(value); } }
		public int getCurrentFrame() { return current; }
		public string currentLabel { get { return labels.Where(l => l.Key <= current).Select(l => l.Value).LastOrDefault(); } }

		/// <summary>Starts the timeline; a clip on the stage that starts is printed, as the player sees it move.</summary>
		public void play()
		{
			if (!isPlaying && OnStage) PlayerLoop.Log("anim " + name + ": " + (currentLabel ?? "frame " + current));
			isPlaying = true;
		}
		public void stop() { isPlaying = false; }
		public void stopAll()
		{
			stop();
			foreach (Slot s in slots) if (s.child is MovieClip mc) mc.stopAll();
		}

		public void setFrame(int frame) { current = Math.Max(1, Math.Min(totalFrames, frame)); }
		public void setFrameLabel(string label) { setFrame(FrameOf(label)); }
		public void gotoAndStop(int frame) { setFrame(frame); stop(); }
		public void gotoAndStop(string label) { setFrameLabel(label); stop(); }
		public void gotoAndPlay(int frame) { setFrame(frame); play(); }
		public void gotoAndPlay(string label) { setFrameLabel(label); play(); }
		public void addFrameScript(int frame, EventCallback callback) { frameScripts[frame] = callback; }

		int FrameOf(string label)
		{
			foreach (var l in labels) if (l.Value == label) return l.Key;
			throw new ArgumentException("Frame label " + label + " not found in " + name);
		}

		internal override void Advance()
		{
			if (isPlaying)
			{
				if (current < totalFrames) current++;
				else if (looping) current = 1;
				else isPlaying = false;
				EventCallback script;
				if (isPlaying && frameScripts.TryGetValue(current, out script)) PlayerLoop.Guard(() => script(new CEvent("enterFrame")));
			}
			base.Advance();
		}
	}

	/// <summary>Reads the placeholder art: per symbol its frames, labels and named children.</summary>
	static class SymbolLibrary
	{
		internal class ChildDef { public string name, symbol; public int from, to; public float x, y; }
		internal class Symbol
		{
			public int frames = 1;
			public readonly List<KeyValuePair<int, string>> labels = new List<KeyValuePair<int, string>>();
			public readonly List<ChildDef> children = new List<ChildDef>();
		}

		static readonly Dictionary<string, Dictionary<string, Symbol>> files = new Dictionary<string, Dictionary<string, Symbol>>();

		internal static Symbol Get(string file, string symbol)
		{
			Dictionary<string, Symbol> symbols;
			if (!files.TryGetValue(file, out symbols)) files[file] = symbols = Parse(file);
			Symbol s;
			return symbols.TryGetValue(symbol, out s) ? s : new Symbol();
		}

		// Lines: "symbol NAME FRAMES", then under it "label FRAME NAME" and
		// "child NAME SYMBOL [FROM [TO]] [x=X] [y=Y]" (FROM alone: that frame only, none: every frame);
		// a symbol named by a child and not written has one frame.
		static Dictionary<string, Symbol> Parse(string file)
		{
			Dictionary<string, Symbol> symbols = new Dictionary<string, Symbol>();
			TextAsset art = Resources.Load(file) as TextAsset;
			if (art == null) throw new ArgumentException("No SWF named " + file);
			Symbol cur = null;
			foreach (string raw in art.text.Split('\n'))
			{
				string[] w = raw.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (w.Length == 0 || w[0].StartsWith("#")) continue;
				if (w[0] == "symbol") symbols[w[1]] = cur = new Symbol { frames = int.Parse(w[2]) };
				else if (w[0] == "label") cur.labels.Add(new KeyValuePair<int, string>(int.Parse(w[1]), w[2]));
				else if (w[0] == "child")
				{
					ChildDef c = new ChildDef { name = w[1], symbol = w[2], from = 1, to = int.MaxValue };
					int[] frames = w.Skip(3).Where(t => !t.Contains("=")).Select(int.Parse).ToArray();
					if (frames.Length > 0) c.from = c.to = frames[0];
					if (frames.Length > 1) c.to = frames[1];
					foreach (string t in w.Skip(3).Where(t => t.Contains("=")))
					{
						if (t.StartsWith("x=")) c.x = float.Parse(t.Substring(2), System.Globalization.CultureInfo.InvariantCulture);
						else c.y = float.Parse(t.Substring(2), System.Globalization.CultureInfo.InvariantCulture);
					}
					cur.children.Add(c);
				}
			}
			return symbols;
		}
	}
}

namespace pumpkin.swf
{
	using pumpkin.display;

	/// <summary>The overlay camera that shows the stage; every clip on it advances a frame a frame.</summary>
	public class MovieClipOverlayCameraBehaviour : MonoBehaviour
	{
		public static MovieClipOverlayCameraBehaviour instance;
		public Stage stage = new Stage();

		void Awake() { instance = this; }

		void Update()
		{
			stage.Advance();
			pumpkin.tweener.Tweener.Step();
		}
	}
}

namespace pumpkin.tweener
{
	using pumpkin.display;

	public static class Tweener
	{
		class Tween { public DisplayObject target; public float time, elapsed; public Dictionary<string, float[]> props; }
		static readonly List<Tween> tweens = new List<Tween>();

		public static Hashtable Hash(params object[] args)
		{
			Hashtable h = new Hashtable();
			for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
			return h;
		}

		/// <summary>Moves x, y, scaleX and scaleY to their values over "time" seconds.</summary>
		public static void addTween(DisplayObject target, Hashtable h)
		{
			Tween t = new Tween { target = target, time = Convert.ToSingle(h["time"] ?? 0f), props = new Dictionary<string, float[]>() };
			foreach (string p in new[] { "x", "y", "scaleX", "scaleY" })
				if (h.ContainsKey(p)) t.props[p] = new[] { Get(target, p), Convert.ToSingle(h[p]) };
			tweens.Add(t);
		}

		internal static void Step()
		{
			foreach (Tween t in tweens.ToArray())
			{
				t.elapsed += Time.deltaTime;
				float k = t.time <= 0 ? 1 : Mathf.Clamp01(t.elapsed / t.time);
				foreach (var p in t.props) Set(t.target, p.Key, Mathf.Lerp(p.Value[0], p.Value[1], k));
				if (k >= 1) tweens.Remove(t);
			}
		}

		static float Get(DisplayObject d, string p) { return p == "x" ? d.x : p == "y" ? d.y : p == "scaleX" ? d.scaleX : d.scaleY; }
		static void Set(DisplayObject d, string p, float v)
		{
			if (p == "x") d.x = v; else if (p == "y") d.y = v; else if (p == "scaleX") d.scaleX = v; else d.scaleY = v;
		}
	}
}
