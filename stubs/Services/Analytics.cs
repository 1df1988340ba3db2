// Stand-ins for the analytics services: each event is written to the log.
using UnityEngine;

public class DWATTHelper
{
	public static void logEvent(string name, string a, string b) { Debug.Log("Event " + name + ": " + a + ", " + b); }
	public static void logEvent(string name, string a, string b, string c) { Debug.Log("Event " + name + ": " + a + ", " + b + ", " + c); }
	public static void logEvent(string name, object[] values) { Debug.Log("Event " + name + ": " + string.Join(", ", values)); }
	public static void startStageEvent(string stage) { Debug.Log("Event stage start: " + stage); }
	public static void endStageEvent(bool endUser, int stars) { Debug.Log("Event stage end: user " + endUser + ", stars " + stars); }
}

public static class DWATTLight
{
	public static void logEvent(string name, string a, string b) { Debug.Log("Event " + name + ": " + a + ", " + b); }
}

public class FlurryHelper { }

public class AppsFlyerManager { }
