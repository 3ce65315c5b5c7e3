// Stand-in for CapeAnalytics, the analytics service: it prints what it is given.
using UnityEngine;

public static class CapeAnalytics
{
	public static void StartSession(string key) { PlayerLoop.Log("analytics: session started"); }
	public static void LogEvent(string eventName) { PlayerLoop.Log("analytics: " + eventName); }
	public static void OnAppPause() { PlayerLoop.Log("analytics: app paused"); }
}
