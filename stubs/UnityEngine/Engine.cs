// The stand-in engine's frame loop: lifecycle messages in Unity's order, coroutines, Invoke,
// destruction at the end of the frame. Engine.Step is called by the host and the tests only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly HashSet<Component> awoken = new HashSet<Component>();
		static readonly HashSet<Component> started = new HashSet<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Tuple<float, MonoBehaviour, string>> invokes = new List<Tuple<float, MonoBehaviour, string>>();
		static readonly List<Object> toDestroy = new List<Object>();
		internal static readonly List<Action> endOfFrame = new List<Action>();

		/// <summary>True once the application has quit (Application.Quit or Engine.Quit).</summary>
		public static bool HasQuit { get; private set; }

		/// <summary>Runs one frame: Start, Update, coroutines, Invoke, LateUpdate, then what waits for the frame's end.</summary>
		public static void Step() {
			Time.Advance();
			foreach (MonoBehaviour b in Live()) {
				if (!started.Contains(b) && b.isActiveAndEnabled) { started.Add(b); Call(b, "Start", null); }
			}
			foreach (MonoBehaviour b in Live()) {
				if (started.Contains(b) && b.isActiveAndEnabled) Call(b, "Update", null);
			}
			foreach (Coroutine c in coroutines.ToList()) {
				if (!c.done && Ready(c)) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
			foreach (var i in invokes.Where(i => i.Item1 <= Time.time).ToList()) {
				invokes.Remove(i);
				if (i.Item2 != null) Call(i.Item2, i.Item3, null);
			}
			foreach (MonoBehaviour b in Live()) {
				if (started.Contains(b) && b.isActiveAndEnabled) Call(b, "LateUpdate", null);
			}
			DestroyPending();
			foreach (Action a in endOfFrame.ToList()) { endOfFrame.Remove(a); a(); }
			Input.EndFrame();
		}

		/// <summary>
		/// Runs frames for the given seconds of game time, then until no request is on its way (10 s
		/// at most). While a request is on its way, frames keep to the clock, as on a phone.
		/// </summary>
		public static void Run(float seconds) {
			float end = Time.time + seconds;
			while (Time.time < end - 1e-4f && !HasQuit) {
				if (WWW.Pending > 0) System.Threading.Thread.Sleep((int)(Time.step * 1000));
				Step();
			}
			DateTime limit = DateTime.Now.AddSeconds(10);
			while (WWW.Pending > 0 && DateTime.Now < limit && !HasQuit) {
				System.Threading.Thread.Sleep(5);
				Step();
			}
		}

		/// <summary>Sends OnApplicationPause to every live behaviour, as the phone going to the background does.</summary>
		public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }

		/// <summary>Quits: OnApplicationQuit to every live behaviour, and PlayerPrefs are saved.</summary>
		public static void Quit() {
			if (HasQuit) return;
			HasQuit = true;
			Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		/// <summary>Destroys every object and forgets the quit, so a test can start the game again.</summary>
		public static void Reset() {
			foreach (GameObject g in objects.ToList()) if (!g.destroyed) DestroyNow(g);
			coroutines.Clear(); invokes.Clear(); toDestroy.Clear(); endOfFrame.Clear(); awoken.Clear(); started.Clear();
			HasQuit = false;
		}

		static void Broadcast(string message, object value) {
			foreach (MonoBehaviour b in Live()) if (b.gameObject.activeInHierarchy) Call(b, message, value);
		}

		static List<MonoBehaviour> Live() {
			return objects.Where(g => !g.destroyed).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => awoken.Contains(b)).ToList();
		}

		// ---- lifecycle

		internal static void Awake(Component c) {
			if (!awoken.Add(c)) return;
			Behaviour b = c as Behaviour;
			if (b is MonoBehaviour) Call((MonoBehaviour)b, "Awake", null);
			if (b != null && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) EnabledChanged(b, true);
		}

		internal static void Activate(GameObject go) {
			foreach (Transform t in go.transform.SelfAndDescendants()) {
				if (!t.gameObject.activeInHierarchy) continue;
				foreach (Component c in t.gameObject.components.ToList()) {
					if (!awoken.Contains(c)) Awake(c);
					else if (c is Behaviour b && b.enabled) EnabledChanged(b, true);
				}
			}
		}

		internal static void Deactivate(GameObject go) {
			foreach (Transform t in go.transform.SelfAndDescendants()) {
				if (!t.gameObject.activeInHierarchy) continue;
				foreach (Component c in t.gameObject.components.ToList()) {
					if (c is MonoBehaviour m) StopCoroutines(m, x => true);
					if (c is Behaviour b && b.enabled && awoken.Contains(c)) EnabledChanged(b, false);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b, bool enabled) {
			if (b is MonoBehaviour m) Call(m, enabled ? "OnEnable" : "OnDisable", null);
		}

		internal static void MarkForDestroy(Object obj) { if (!toDestroy.Contains(obj)) toDestroy.Add(obj); }

		static void DestroyPending() {
			while (toDestroy.Count > 0) {
				Object obj = toDestroy[0];
				toDestroy.RemoveAt(0);
				if (!obj.destroyed) DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj) {
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null) {
				if (go.activeInHierarchy) Deactivate(go);
				foreach (Transform t in go.transform.SelfAndDescendants().Reverse()) {
					foreach (Component c in t.gameObject.components.ToList()) DestroyComponent(c, false);
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			} else if (comp != null && !(comp is Transform)) {
				DestroyComponent(comp, true);
				comp.gameObject.components.Remove(comp);
			}
		}

		static void DestroyComponent(Component c, bool alone) {
			if (c is MonoBehaviour m) {
				if (alone && m.enabled && m.gameObject.activeInHierarchy) EnabledChanged(m, false);
				StopCoroutines(m, x => true);
				invokes.RemoveAll(i => i.Item2 == m);
				if (awoken.Contains(m)) Call(m, "OnDestroy", null);
			}
			c.destroyed = true;
			awoken.Remove(c);
			started.Remove(c);
		}

		// ---- messages by reflection

		static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

		static MethodInfo Find(Type type, string name) {
			var key = Tuple.Create(type, name);
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) {
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
				methods[key] = m;
			}
			return m;
		}

		/// <summary>Calls a method by name with no argument or with the one given; returns what it returns.</summary>
		internal static object Invoke(MonoBehaviour b, string name, object value) {
			MethodInfo m = Find(b.GetType(), name);
			if (m == null) return null;
			try {
				return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
				return null;
			}
		}

		/// <summary>Calls a message; one that returns IEnumerator runs as a coroutine. False when there is no such method.</summary>
		internal static bool Call(MonoBehaviour b, string name, object value) {
			if (Find(b.GetType(), name) == null) return false;
			IEnumerator routine = Invoke(b, name, value) as IEnumerator;
			if (routine != null) StartCoroutine(b, routine, name);
			return true;
		}

		// ---- coroutines and Invoke

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name) {
			Coroutine c = new Coroutine { routine = routine, methodName = name, owner = owner };
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c) {
			bool more;
			try {
				more = c.routine.MoveNext();
			} catch (Exception e) {
				Debug.LogError(e);
				more = false;
			}
			if (!more) { c.done = true; return; }
			object w = c.routine.Current;
			if (w is WaitForSeconds ws) c.resumeAt = Time.time + ws.seconds;
			else if (w is IEnumerator e && !(w is CustomYieldInstruction)) w = StartCoroutine(c.owner, e, null);
			c.waitingFor = w;
		}

		static bool Ready(Coroutine c) {
			if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; return false; }
			object w = c.waitingFor;
			if (w is WaitForSeconds) return Time.time >= c.resumeAt - 1e-4f;
			if (w is Coroutine other) return other.done;
			if (w is CustomYieldInstruction y) return !y.keepWaiting;
			if (w is AsyncOperation op) return op.isDone;
			return true;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which) {
			foreach (Coroutine c in coroutines.Where(c => c.owner == owner && which(c))) c.done = true;
		}

		internal static void AddInvoke(MonoBehaviour b, string name, float delay) { invokes.Add(Tuple.Create(Time.time + delay, b, name)); }
	}
}
