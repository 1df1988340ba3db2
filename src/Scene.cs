using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene manager. One scene is shown at a time; popups open over it (the last opened on top)
/// and overlays beside them. Each is an object built by name, whose root carries this component,
/// so its name is the scene's name; the handler beside it gets OnEnterScene/OnEnterPopup/
/// OnEnterUIOveray with the param, and the opener's callback gets the popup's result.
/// </summary>
public class Scene : MonoBehaviour {
	public static string TransitionName;
	public static float SceneChangeTime;
	public static bool EnableAndroidEscapeEvent;

	static Scene current;
	static readonly List<Scene> popups = new List<Scene>();
	static readonly List<Scene> overlays = new List<Scene>();
	static readonly List<Action> queue = new List<Action>();
	static string lockName;

	Action<object> callback;

	public static bool IsLocked { get { return lockName != null; } }

	/// <summary>Blocks taps, showing the named indicator (e.g. "Loading") until Unlock.</summary>
	public static void Lock(string name = "") { lockName = name; }
	public static void Unlock() { lockName = null; }

	/// <summary>The camera every scene shares, carrying a tk2dCamera.</summary>
	public static Camera SceneCamera {
		get {
			Camera cam = Camera.main;
			if (cam == null) {
				GameObject go = new GameObject("SceneCamera");
				go.transform.position = new Vector3(0, 0, -10);
				cam = go.AddComponent<Camera>();
				go.AddComponent<tk2dCamera>();
			}
			return cam;
		}
	}

	static Scene Open(string name) {
		Camera shared = SceneCamera;	// made before the new object's camera fields are filled
		GameObject root = SceneTable.Build(name);
		return root.GetComponent<Scene>() ?? root.AddComponent<Scene>();
	}

	static void Close(Scene s) {
		if (s != null) Destroy(s.gameObject);
	}

	public static void ChangeTo(string name, object param = null) {
		while (popups.Count > 0) {
			Scene top = popups[popups.Count - 1];
			popups.Remove(top);
			Send<IPopupWnd>(top, p => p.OnLeavePopup());
			Close(top);
		}
		queue.Clear();
		if (current != null) {
			Send<IGameScene>(current, s => s.OnLeaveScene());
			Close(current);
		}
		current = Open(name);
		Send<IGameScene>(current, s => s.OnEnterScene(param));
		current.SendMessage("OnDidEnterScene", null, SendMessageOptions.DontRequireReceiver);
	}

	public static void ShowPopup(string name, object param = null, Action<object> callback = null) {
		Scene popup = Open(name);
		popup.callback = callback;
		popups.Add(popup);
		Send<IPopupWnd>(popup, p => p.OnEnterPopup(param));
		popup.SendMessage("OnDidEnterPopup", null, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Opens the popup when no popup is open: now, or after the open ones close.</summary>
	public static void QueuePopup(string name, object param = null, Action<object> callback = null) {
		if (IsPopupOpen()) queue.Add(() => ShowPopup(name, param, callback));
		else ShowPopup(name, param, callback);
	}

	public static void ClosePopup(string name, object result = null) {
		Scene popup = popups.FindLast(p => p.name == name);
		if (popup == null) return;
		popups.Remove(popup);
		Send<IPopupWnd>(popup, p => p.OnLeavePopup());
		Close(popup);
		if (popup.callback != null) popup.callback(result);
		if (!IsPopupOpen() && queue.Count > 0) {
			Action next = queue[0];
			queue.RemoveAt(0);
			next();
		}
	}

	public static bool IsPopupOpen() { return popups.Count > 0; }
	public static IList<Scene> OpenPopups { get { return popups.AsReadOnly(); } }
	public static IList<Scene> OpenOverlays { get { return overlays.AsReadOnly(); } }
	public static bool IsPopupOpen(string name) { return popups.Exists(p => p.name == name); }
	public static Scene CurrentScene() { return current; }
	public static Scene CurrentPopup() { return popups.Count > 0 ? popups[popups.Count - 1] : null; }

	/// <summary>Opens the overlay, one by a name: while it is open, it stays as it is.</summary>
	public static void ShowOverlay(string name, object param = null) {
		if (overlays.Exists(o => o.name == name)) return;
		Scene overlay = Open(name);
		overlays.Add(overlay);
		Send<IUIOverlay>(overlay, o => o.OnEnterUIOveray(param));
	}

	public static void CloseOverlay(string name) {
		Scene overlay = overlays.Find(o => o.name == name);
		if (overlay == null) return;
		overlays.Remove(overlay);
		Send<IUIOverlay>(overlay, o => o.OnLeaveUIOveray());
		Close(overlay);
	}

	/// <summary>Calls the method on the live component T of the scene, a popup or an overlay.</summary>
	public static void SendMessage<T>(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) where T : Component {
		List<Scene> all = new List<Scene>(popups);
		all.Add(current);
		all.AddRange(overlays);
		foreach (Scene s in all) {
			T target = s == null ? null : s.GetComponentInChildren<T>();
			if (target != null) {
				target.SendMessage(method, value, options);
				return;
			}
		}
		if (options == SendMessageOptions.RequireReceiver) Debug.LogError("Scene.SendMessage: no " + typeof(T).Name + " for " + method);
	}

	/// <summary>The world box around every renderer under the object.</summary>
	public static Bounds GetRenderBound(GameObject go) {
		Bounds bounds = new Bounds(go.transform.position, Vector3.zero);
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>())
			if (r.enabled) bounds.Encapsulate(r.bounds);
		return bounds;
	}

	/// <summary>The camera that shows the object: every scene shares one.</summary>
	public static Camera FindCameraForObject(GameObject go) { return SceneCamera; }

	static void Send<T>(Scene s, Action<T> call) where T : class {
		T handler = s.GetComponent<T>();
		if (handler != null) call(handler);
	}

	void Update() {
		if (this != current || !EnableAndroidEscapeEvent || !Input.GetKeyDown(KeyCode.Escape) || IsLocked) return;
		Scene top = CurrentPopup() ?? current;
		top.SendMessage("OnEscape", null, SendMessageOptions.DontRequireReceiver);
	}
}
