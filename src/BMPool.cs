using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pooled objects by item name: an item given back with Abandon is hidden and handed out again
/// by the next GetItem of its name; a new one is built only when none is free.
/// </summary>
public static class BMPool {
	static readonly Dictionary<string, List<GameObject>> free = new Dictionary<string, List<GameObject>>();
	static readonly Dictionary<string, List<GameObject>> inUse = new Dictionary<string, List<GameObject>>();
	static readonly Dictionary<GameObject, string> names = new Dictionary<GameObject, string>();
	static GameObject root;

	static List<GameObject> List(Dictionary<string, List<GameObject>> lists, string name) {
		List<GameObject> list;
		if (!lists.TryGetValue(name, out list)) lists[name] = list = new List<GameObject>();
		list.RemoveAll(go => go == null);
		return list;
	}

	public static GameObject GetItem(string name, Transform parent = null) {
		List<GameObject> pool = List(free, name);
		GameObject item;
		if (pool.Count > 0) {
			item = pool[pool.Count - 1];
			pool.RemoveAt(pool.Count - 1);
			item.transform.SetParent(parent, false);
			item.SetActive(true);
		} else {
			item = SceneTable.Build(name, parent);
			names[item] = name;
		}
		List(inUse, name).Add(item);
		return item;
	}

	public static T GetItem<T>(string name, Transform parent) {
		return GetItem(name, parent).GetComponent<T>();
	}

	/// <summary>The items of that name handed out and not given back yet (a copy).</summary>
	public static List<GameObject> GetUsingItems(string name) {
		return new List<GameObject>(List(inUse, name));
	}

	public static void Abandon(GameObject item) {
		string name;
		if (item == null || !names.TryGetValue(item, out name) || !List(inUse, name).Remove(item)) return;
		if (root == null) {
			root = new GameObject("BMPool");
			root.SetActive(false);
		}
		item.SetActive(false);
		item.transform.SetParent(root.transform, false);
		List(free, name).Add(item);
	}
}

/// <summary>A pooled component; Reset clears what the last use left.</summary>
public class BMRecycler : MonoBehaviour {
	public virtual void Reset() {
	}
}
