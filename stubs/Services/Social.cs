// Stand-ins for the sign-in services (Google Play / Game Center): nobody is signed in and a
// sign-in is refused, so nothing is reported or shown.
using System;
using UnityEngine;

public class SocialPlatformContext
{
	public bool Authenticated { get { return false; } }

	public void Authenticate(Action<bool> callback) {
		Debug.Log("Sign-in: refused");
		if (callback != null) callback(false);
	}

	public void ShowLeaderboardUI() { Debug.Log("Sign-in: not signed in, no leaderboard"); }
	public void ShowAchievementsUI() { Debug.Log("Sign-in: not signed in, no achievements"); }

	/// <summary>The service's id for a game key: the key itself.</summary>
	public string GetSocialKey(string key) { return key; }
}

namespace PriveLio
{
	public static class SocialInfoReporter
	{
		public static void ReportProgress(float progress, string key, Action<bool> callback) {
			Debug.Log("Achievement " + key + " " + progress + "% not reported: not signed in");
			if (callback != null) callback(false);
		}

		public static void ReportScore(long score, string key, Action<bool> callback) {
			Debug.Log("Score " + score + " for " + key + " not reported: not signed in");
			if (callback != null) callback(false);
		}

		public static void SyncAchievements() { }
		public static void SyncLeaderBoard() { }
	}
}
