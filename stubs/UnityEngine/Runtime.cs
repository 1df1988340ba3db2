// Stand-ins for UnityEngine's Time, Input, Screen, Application, AsyncOperation and Handheld.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>The fixed step of one frame, in seconds.</summary>
		public static float step = 1f / 30;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get { return time; } }
		internal static void Advance() { deltaTime = step; time += step; }
	}

	public enum KeyCode { None = 0, Escape = 27, C = 99 }

	public static class Input
	{
		static readonly bool[] buttons = new bool[3], down = new bool[3], up = new bool[3];
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }
		public static bool multiTouchEnabled { get; set; }

		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return down[button]; }
		public static bool GetMouseButtonUp(int button) { return up[button]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		/// <summary>Presses or releases a mouse button for the next frame (host and tests).</summary>
		public static void SetMouseButton(int button, bool pressed) {
			if (pressed && !buttons[button]) down[button] = true;
			if (!pressed && buttons[button]) up[button] = true;
			buttons[button] = pressed;
		}

		/// <summary>Presses a key for the next frame (host and tests).</summary>
		public static void PressKey(KeyCode key) { keysDown.Add(key); }

		internal static void EndFrame() {
			Array.Clear(down, 0, 3);
			Array.Clear(up, 0, 3);
			keysDown.Clear();
		}
	}

	/// <summary>A phone held upright: a fixed portrait size.</summary>
	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
		public static float dpi { get { return 326; } }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English = 10, Korean = 23 }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1 : 0; } }
	}

	public static class Application
	{
		/// <summary>The environment variable that points the game's server host names at a stand-in server.</summary>
		public const string GameServerSetting = "GAME_SERVER";

		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		/// <summary>Reachable only while the game-server setting is set: no request leaves the machine otherwise.</summary>
		public static NetworkReachability internetReachability {
			get { return string.IsNullOrEmpty(Environment.GetEnvironmentVariable(GameServerSetting)) ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		/// <summary>Leaves every object and loads the named scene from the scene table at the end of the frame.</summary>
		public static void LoadLevel(string name) { LoadLevelAsync(name); }

		public static AsyncOperation LoadLevelAsync(string name) {
			AsyncOperation op = new AsyncOperation();
			Engine.endOfFrame.Add(() => {
				foreach (GameObject g in Engine.objects.ToArray()) if (!g.destroyed && g.transform.parent == null) Engine.DestroyNow(g);
				SceneTable.Build(name);
				op.isDone = true;
			});
			return op;
		}

		public static void Quit() { Engine.Quit(); }
	}

	/// <summary>A device call: the spinning indicator is only remembered.</summary>
	public static class Handheld
	{
		public static bool activityIndicator { get; private set; }
		public static void StartActivityIndicator() { activityIndicator = true; }
		public static void StopActivityIndicator() { activityIndicator = false; }
	}
}
