// Stand-in for the Unity engine's services: simulated time, the application, tablet input,
// screen, logging, PlayerPrefs, Resources, WWW, audio, renderers and text meshes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Frame time is fixed at a sixtieth of a second, and realtimeSinceStartup reads the same
		/// simulated clock; Unity measures both from the real clock.
		/// </summary>
		public static float deltaTime { get { return 1f / 60f; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static int frameCount { get; private set; }
		public static float time { get { return frameCount / 60f; } }
		public static float realtimeSinceStartup { get { return time; } }
		internal static void Advance() { frameCount++; }
		internal static void Reset() { frameCount = 0; }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate = 60;
		public static NetworkReachability internetReachability = NetworkReachability.NotReachable;
		static string dataPath = Path.Combine(Path.GetTempPath(), "circus-data");
		/// <summary>The app's own folder, made when first asked for, as the device has it.</summary>
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(dataPath); return dataPath; }
			set { dataPath = value; }
		}
		public static void LoadLevel(string name) { PlayerLoop.RequestLevel(name); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static Touch[] touches { get; internal set; } = new Touch[0];
		public static Vector3 mousePosition { get; private set; }

		/// <summary>host/ puts the finger down, moves it, holds it or lifts it for the next frame.</summary>
		public static void SetTouch(Vector2 position, TouchPhase phase)
		{
			touches = new[] { new Touch { fingerId = 0, position = position, phase = phase } };
			mousePosition = position;
		}

		internal static void EndFrame()
		{
			if (touches.Length > 0 && touches[0].phase == TouchPhase.Ended) touches = new Touch[0];
		}

		/// <summary>
		/// The button number is ignored and only the first touch is read; Unity reports the state
		/// of the mouse button it is given.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return touches.Length > 0 && touches[0].phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return touches.Length > 0 && touches[0].phase == TouchPhase.Ended; }
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	public static class Debug
	{
		public static void Log(object message) { PlayerLoop.Log(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { PlayerLoop.Log("Error: " + message); }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Only ints are kept, and only in memory, so they are lost when the process ends; Unity's
		/// PlayerPrefs also stores floats and strings and writes them to disk.
		/// </summary>
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key) { int v; return ints.TryGetValue(key, out v) ? v : 0; }
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static bool HasKey(string key) { return ints.ContainsKey(key); }
		public static void DeleteAll() { ints.Clear(); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public byte[] bytes { get; internal set; }
	}

	public static class Resources
	{
		/// <summary>The Resources folder of the game's files; host/ copies src/Resources beside itself.</summary>
		static readonly string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path)
		{
			string dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file == null) return null;
			string name = Path.GetFileName(path);
			if (file.EndsWith(".png")) return new Texture2D { name = name, bytes = File.ReadAllBytes(file) };
			return new TextAsset { name = name, text = File.ReadAllText(file) };
		}
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string text { get; private set; }
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public Dictionary<string, string> responseHeaders { get; private set; }
		byte[] bytes;

		public WWW(string url)
		{
			text = "";
			responseHeaders = new Dictionary<string, string>();
			// The request runs to completion inside the constructor and can block the caller up to
			// the ten-second timeout, so isDone is already true when the object is returned;
			// Unity's WWW downloads in the background and isDone turns true later.
			try
			{
				if (Application.internetReachability == NetworkReachability.NotReachable) throw new HttpRequestException("no network");
				HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult();
				foreach (var h in response.Headers.Concat(response.Content.Headers))
					responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				text = System.Text.Encoding.UTF8.GetString(bytes);
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException || e is UriFormatException)
			{
				error = e.Message;
			}
			isDone = true;
		}

		public Texture2D texture { get { return new Texture2D { name = "www", bytes = bytes }; } }
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		/// <summary>A named blank placeholder sound.</summary>
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake;
		float startedAt = -1f;

		public bool isPlaying
		{
			get { return clip != null && startedAt >= 0 && (loop || Time.time < startedAt + clip.length / pitch); }
		}

		public void Play() { PlayDelayed(0f); }

		public void PlayDelayed(float delay)
		{
			if (clip == null) return;
			startedAt = Time.time + delay;
			PlayerLoop.Log("sound: " + clip.name + (delay > 0 ? " (in " + delay + " s)" : ""));
		}

		public void Stop() { startedAt = -1f; }
	}

	public class Material
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	/// <summary>A text on screen: a text that is set is printed, its line breaks shown as " / ".</summary>
	public class TextMesh : Component
	{
		string _text;
		public string text
		{
			get { return _text; }
			set
			{
				if (value != _text) PlayerLoop.Log("text " + name + ": " + (value ?? "").Replace("\n", " / "));
				_text = value;
			}
		}
	}
}
