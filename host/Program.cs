// The start: does Unity's part. It loads the menu, then turns typed commands into taps, holds,
// drags and waits, printing what a player would see and hear.
using System;
using System.Globalization;
using pumpkin.display;
using pumpkin.events;
using pumpkin.swf;
using UnityEngine;

public static class Host
{
	/// <summary>Environment variable: a URL on this machine to read the cross promotion's config from.</summary>
	public const string ConfigUrlSetting = "CIRCUS_CONFIG_URL";

	public static void Main()
	{
		Boot(Environment.GetEnvironmentVariable(ConfigUrlSetting));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length > 0) Execute(line);
		}
	}

	/// <summary>Starts the game as a fresh launch does, and loads the menu.</summary>
	public static void Boot(string configUrl = null)
	{
		PlayerLoop.Reset();
		Scenes.Register();
		Helpers.gameOver = false;
		Helpers.analyticsInitialised = false;
		musicPlayerScript.musicCord = false;
		musicPlayerScript.musicAorb = true;
		musicPlayerScript.musicFadeDown = 1;
		musicPlayerScript.musicFadeUp = 1;
		CrossPromotionSettings.isActive = false;
		CrossPromotionSettings.isOnline = false;
		CrossPromotionSettings.isUpdatingContent = false;
		Application.internetReachability = NetworkReachability.NotReachable;
		if (!string.IsNullOrEmpty(configUrl))
		{
			CrossPromotionSettings.SINGLE_CONFIGFILE_URL = configUrl;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
		PlayerLoop.LoadScene("mainmenu");
		PlayerLoop.Step();
	}

	public static void Execute(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		float seconds;
		switch (w[0])
		{
			case "tap" when w.Length == 2:
				Press(w[1], 0f);
				return;
			case "hold" when w.Length == 3 && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds):
				Press(w[1], seconds);
				return;
			case "drag" when w.Length == 3:
				Drag(w[1], w[2]);
				return;
			case "wait" when w.Length == 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds):
				PlayerLoop.Run(seconds);
				return;
		}
		PlayerLoop.Log("unknown command: " + line.Trim() + " (tap NAME, hold NAME SECONDS, drag NAME NAME, wait SECONDS)");
	}

	static MovieClip StageClip(string name)
	{
		MovieClipOverlayCameraBehaviour overlay = MovieClipOverlayCameraBehaviour.instance;
		return overlay == null ? null : overlay.stage.Find(name);
	}

	/// <summary>The screen point of a scene object, through the first camera that has it on screen.</summary>
	static Vector2? ScreenPoint(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null) return null;
		Vector3 at = go.collider != null ? go.transform.position + ((BoxCollider)go.collider).center : go.transform.position;
		foreach (Camera cam in GameObject.FindObjectsOfType<Camera>())
		{
			Vector3 p = cam.WorldToScreenPoint(at);
			if (p.z > 0 && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height) return new Vector2(p.x, p.y);
		}
		return null;
	}

	static void Press(string name, float seconds)
	{
		MovieClip clip = StageClip(name);
		if (clip != null)
		{
			clip.dispatchEvent(new MouseEvent(MouseEvent.MOUSE_DOWN));
			PlayerLoop.Run(Math.Max(seconds, 1f / 60f));
			clip.dispatchEvent(new MouseEvent(MouseEvent.MOUSE_UP));
			PlayerLoop.Step();
			return;
		}
		Vector2? point = ScreenPoint(name);
		if (point == null) { PlayerLoop.Log("nothing named " + name + " here"); return; }
		Input.SetTouch(point.Value, TouchPhase.Began);
		PlayerLoop.Step();
		for (int i = 0; i <= Mathf.RoundToInt(seconds * 60f); i++)
		{
			Input.SetTouch(point.Value, TouchPhase.Stationary);
			PlayerLoop.Step();
		}
		Input.SetTouch(point.Value, TouchPhase.Ended);
		PlayerLoop.Step();
	}

	static void Drag(string from, string to)
	{
		Vector2? a = ScreenPoint(from), b = ScreenPoint(to);
		if (a == null || b == null) { PlayerLoop.Log("nothing named " + (a == null ? from : to) + " here"); return; }
		const int frames = 20;
		Input.SetTouch(a.Value, TouchPhase.Began);
		PlayerLoop.Step();
		for (int i = 1; i <= frames; i++)
		{
			Input.SetTouch(a.Value + (b.Value - a.Value) * ((float)i / frames), TouchPhase.Moved);
			PlayerLoop.Step();
		}
		Input.SetTouch(b.Value, TouchPhase.Ended);
		PlayerLoop.Step();
	}
}
