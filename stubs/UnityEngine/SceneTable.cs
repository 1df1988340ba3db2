// Scene content without scene files: the host registers, for each scene, popup, overlay or pool
// item name, the components to put on its root and what code cannot infer (array lengths,
// inspector strings, extra components, named children). Building fills every serialized
// reference field left null, as a scene file would, with a new child named after the field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class SceneTable
	{
		class Entry
		{
			public Type[] components;
			public Action<GameObject> setup;
		}

		static readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();
		static readonly Dictionary<Type, string[]> leaveNull = new Dictionary<Type, string[]>();

		static readonly Dictionary<Type, Type[]> requires = new Dictionary<Type, Type[]>();

		/// <summary>Components that go wherever the component goes (Unity's RequireComponent).</summary>
		public static void Require(Type component, params Type[] with) { requires[component] = with; }

		static Component Add(GameObject go, Type type) {
			Component c = go.AddComponent(type);
			Type[] with;
			if (requires.TryGetValue(type, out with))
				foreach (Type w in with) if (go.GetComponent(w) == null) go.AddComponent(w);
			return c;
		}

		/// <summary>Names fields of a component that the game sets at run time, which building leaves as they are.</summary>
		public static void LeaveNull(Type component, params string[] fields) { leaveNull[component] = fields; }

		/// <summary>Registers a name: the components of its root, and a setup run before the fields are filled.</summary>
		public static void Add(string name, Action<GameObject> setup, params Type[] components) {
			entries[name] = new Entry { components = components, setup = setup };
		}

		/// <summary>A name not registered, "X", is the class "XHandler" alone.</summary>
		static Type Rule(string name) {
			return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name + "Handler")).FirstOrDefault(t => t != null);
		}

		/// <summary>Builds the named object under the parent (or as a root) and wakes it.</summary>
		public static GameObject Build(string name, Transform parent = null) {
			Entry entry;
			if (!entries.TryGetValue(name, out entry)) {
				Type type = Rule(name);
				if (type == null) throw new ArgumentException("No scene, popup or item named " + name);
				entry = new Entry { components = new[] { type } };
			}
			GameObject go = new GameObject(name, false);
			foreach (Type t in entry.components) Add(go, t);
			if (entry.setup != null) entry.setup(go);
			foreach (Transform t in go.transform.SelfAndDescendants().ToList()) Fill(t.gameObject, 0);
			if (parent != null) go.transform.SetParent(parent, false);
			go.SetActive(true);
			return go;
		}

		/// <summary>Adds a named child carrying the given components (for a setup).</summary>
		public static GameObject AddChild(GameObject parent, string name, params Type[] components) {
			GameObject child = new GameObject(name);
			child.transform.SetParent(parent.transform, false);
			foreach (Type t in components) Add(child, t);
			return child;
		}

		/// <summary>Fills the named fields of a component with children carrying the given component (for a setup).</summary>
		public static void AddChildren(Component owner, Type component, params string[] fields) {
			foreach (string name in fields) {
				FieldInfo f = owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				GameObject child = AddChild(owner.gameObject, name, component);
				f.SetValue(owner, f.FieldType == typeof(GameObject) ? (object)child : child.GetComponent(f.FieldType));
			}
		}

		static bool IsSerialized(FieldInfo f) {
			return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
		}

		static IEnumerable<FieldInfo> Fields(Type type) {
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) yield return f;
		}

		static void Fill(GameObject go, int depth) {
			foreach (Component c in go.components.OfType<MonoBehaviour>().ToList()) {
				string[] keep;
				leaveNull.TryGetValue(c.GetType(), out keep);
				foreach (FieldInfo f in Fields(c.GetType())) {
					if (keep != null && Array.IndexOf(keep, f.Name) >= 0) continue;
					Type type = f.FieldType;
					object value = f.GetValue(c);
					if (type == typeof(string)) {
						if (value == null) f.SetValue(c, "");
					} else if (type.IsArray) {
						Array array = (Array)value ?? Array.CreateInstance(type.GetElementType(), 0);
						for (int i = 0; i < array.Length; i++)
							if (array.GetValue(i) == null) array.SetValue(Make(go, f.Name + i, type.GetElementType(), depth), i);
						f.SetValue(c, array);
					} else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
						if (value == null) f.SetValue(c, Activator.CreateInstance(type));
					} else if (value == null || value is Object o && o == null) {
						object made = Make(go, f.Name, type, depth);
						if (made != null) f.SetValue(c, made);
					}
				}
			}
		}

		static object Make(GameObject parent, string name, Type type, int depth) {
			if (type == typeof(Camera)) return Camera.main ?? AddChild(parent, name, typeof(Camera)).GetComponent<Camera>();
			bool isObject = type == typeof(GameObject), isComponent = typeof(Component).IsAssignableFrom(type) && !type.IsAbstract;
			if ((!isObject && !isComponent) || depth > 6) return null;
			GameObject child = AddChild(parent, name);
			if (type == typeof(GameObject)) return child;
			Component made = type == typeof(Transform) ? child.transform : Add(child, type);
			Fill(child, depth + 1);
			return made;
		}
	}
}
