// Stand-in for UnityEngine.GameObject: a node of the scene hierarchy holding components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool active = true;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool active) {
			this.name = name;
			this.active = active;
			components.Add(new Transform { gameObject = this });
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) {
			if (value == active) return;
			bool parentActive = transform.parent == null || transform.parent.gameObject.activeInHierarchy;
			if (!value && parentActive) Engine.Deactivate(this);
			active = value;
			if (value && parentActive) Engine.Activate(this);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		/// <summary>
		/// Looks in every descendant, active or not, unlike Unity, whose GetComponentInChildren
		/// skips components on inactive objects unless asked to include them.
		/// </summary>
		public T GetComponentInChildren<T>() { return transform.SelfAndDescendants().Select(t => t.gameObject.GetComponent<T>()).FirstOrDefault(c => c != null); }

		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		/// <summary>
		/// Gathers components from inactive descendants too, unlike Unity, whose
		/// GetComponentsInChildren leaves them out by default.
		/// </summary>
		public T[] GetComponentsInChildren<T>() { return transform.SelfAndDescendants().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray(); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy) Engine.Awake(c);
			return c;
		}

		/// <summary>Calls the method on every behaviour of the object, as Unity's SendMessage does.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			if (activeInHierarchy) {
				foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
					received |= Engine.Call(b, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
