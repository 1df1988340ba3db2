// Stand-in for the ad service: nothing is shown on a screen. It keeps whether it runs, counts the
// ads it "shows", and plays a reward video as watched to the end while the network is there.
using System;
using UnityEngine;

public class AdManager
{
	public enum AdType { Banner, Interstitial, Video }

	public event Action<AdType> OnShown;
	public int ImpressionCount { get; private set; }
	public bool IsRunning { get; private set; }
	public float SkippedUntil { get; private set; }

	/// <summary>Runs the kinds of ads the mode's bits name: 1 banner, 16 interstitials, 256 reward videos.</summary>
	public void Run(int mode) {
		IsRunning = true;
		Debug.Log("Ads: running" + ((mode & 1) != 0 ? " banner" : "") + ((mode & 16) != 0 ? " interstitials" : "") + ((mode & 256) != 0 ? " videos" : ""));
	}
	public void Stop() { IsRunning = false; Debug.Log("Ads: stopped"); }

	/// <summary>Holds interstitials back for the given seconds.</summary>
	public void SkipInterstitial(float seconds) { SkippedUntil = Time.time + seconds; }

	public bool IsPossibleToShowVideo() { return Application.internetReachability != NetworkReachability.NotReachable; }

	/// <summary>Shows a reward video; the callback says whether it was watched to the end.</summary>
	public void ShowVideo(string zone, Action<bool> callback, int count) {
		bool watched = IsPossibleToShowVideo();
		if (watched) {
			ImpressionCount++;
			Debug.Log("Ads: video " + zone + " watched");
			if (OnShown != null) OnShown(AdType.Video);
		}
		if (callback != null) callback(watched);
	}

	/// <summary>The banner's height on the screen, while it shows.</summary>
	public static float GetBannerHeightInPixel() { return BannerAnchor.BannerActive ? 100 : 0; }
}

public class Banner
{
}

/// <summary>Where the banner sits; BannerActive says whether it shows.</summary>
public class BannerAnchor : MonoBehaviour
{
	public static bool BannerActive { get; set; }
}
