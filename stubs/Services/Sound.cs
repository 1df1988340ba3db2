// Stand-in for the maker's sound plug-in: no audio, but it keeps what plays on each BGM channel,
// so IsPlaying answers truly, and the two switches, kept in PlayerPrefs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BMSound
{
	public static readonly BMSound Instance = new BMSound();
	public bool warnOnSkip = true;
}

public static class BMSoundHelper
{
	static readonly Dictionary<int, string> bgm = new Dictionary<int, string>();
	static readonly Dictionary<string, int> maxChannels = new Dictionary<string, int>();

	/// <summary>The last sound effect played.</summary>
	public static string LastPlayed { get; private set; }

	public static bool EnableBGM {
		get { return PlayerPrefs.GetInt("BMSound.EnableBGM", 1) == 1; }
		set { PlayerPrefs.SetInt("BMSound.EnableBGM", value ? 1 : 0); if (!value) bgm.Clear(); Debug.Log("Sound: BGM " + (value ? "on" : "off")); }
	}

	public static bool EnableSFX {
		get { return PlayerPrefs.GetInt("BMSound.EnableSFX", 1) == 1; }
		set { PlayerPrefs.SetInt("BMSound.EnableSFX", value ? 1 : 0); Debug.Log("Sound: SFX " + (value ? "on" : "off")); }
	}

	public static void Play(string name, bool loop = false, float volume = 1) {
		if (EnableSFX) LastPlayed = name;
	}

	public static void PlayBGM(string name, int channel = 0, bool loop = false, bool fade = false) {
		if (EnableBGM) bgm[channel] = name;
	}

	public static void StopBGM(int channel, bool fade, float time = 0) { bgm.Remove(channel); }

	public static bool IsPlaying(string name) { return bgm.ContainsValue(name); }

	public static void SetMaxChannelForClip(string name, int count) { maxChannels[name] = count; }
}

/// <summary>Draws a line through its vertices (nothing is drawn here); keeps the vertex count.</summary>
public class CustomLineRenderer : MonoBehaviour
{
	public int VertexCount { get; private set; }
	public void SetVertexCount(int count) { VertexCount = count; }
}
