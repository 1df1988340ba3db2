// Stand-ins for what the phone and the maker's native plug-ins do: they keep what they are given
// (alarms, feedback mails, the terms) and answer plainly.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The platform's facts: whether this is the first run (kept in PlayerPrefs), the app id.</summary>
public class PlatformContext
{
	public bool isFirstRun;
	public string appID = "lineconnecthex";

	public PlatformContext() {
		isFirstRun = !PlayerPrefs.HasKey("PlatformContext.Run");
		PlayerPrefs.SetInt("PlatformContext.Run", 1);
	}
}

/// <summary>Push messages: none arrive here.</summary>
public static class ControlCenter
{
	public class Msg
	{
		public string message;
	}

	public static event Action<Msg> OnMessageArrived;
}

public static class BMTerms
{
	static bool agreed;
	public static bool IsTermsAgree() { return agreed; }
	public static void ShowTerms() { agreed = true; Debug.Log("Terms shown and agreed"); }
}

public static class OrientationObserver
{
	public static ScreenOrientation Orientation { get { return ScreenOrientation.Portrait; } }
}

namespace PriveLio
{
	public static class NativeInterface
	{
		public static string GetBundleVersion() { return "1.0.0"; }
		public static string GetCurrentLocaleID() { return "us"; }

		/// <summary>Quits the application through the engine.</summary>
		public static void ApplicationQuit() { Application.Quit(); }

		/// <summary>Shows an alert; the player closes it at once.</summary>
		public static void ShowAlert(string title, string message, string button, Action<bool> callback) {
			Debug.Log("Alert: " + title + " " + message);
			if (callback != null) callback(true);
		}
	}

	/// <summary>Local notifications: the registered alarms are kept, by id.</summary>
	public static class Alarm
	{
		public static readonly SortedDictionary<string, string> Registered = new SortedDictionary<string, string>();

		public static void Register(string id, string title, string message, DateTime fireTime) {
			Registered[id] = fireTime.ToString("yyyy/MM/dd HH:mm") + " " + message;
			Debug.Log("Alarm " + id + " at " + Registered[id]);
		}

		public static void AllUnregister() {
			Registered.Clear();
			Debug.Log("Alarms: all unregistered");
		}
	}
}

namespace SeltaVex
{
	public static class Share
	{
		public static int FeedbackSent { get; private set; }

		/// <summary>Opens a feedback mail to the maker.</summary>
		public static void SendFeedback() { FeedbackSent++; Debug.Log("Feedback mail opened"); }
	}

	/// <summary>Promotions: there is no plan.</summary>
	public static class PromotionPlanner
	{
		public class Plan { }

		public static Plan CurrentPlan { get { return null; } }

		public static void LoadSchedules(Action<bool> callback) {
			if (callback != null) callback(false);
		}
	}
}
