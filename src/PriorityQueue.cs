using System.Collections.Generic;

/// <summary>Nodes taken out lowest Weight first; equal weights in the order they came in.</summary>
public class PriorityQueue<T> where T : IPriorityQueue {
	readonly List<T> items = new List<T>();

	public int Count { get { return items.Count; } }
	public T this[int index] { get { return items[index]; } }

	public void Add(T item) { items.Add(item); }
	public bool Contains(T item) { return items.Contains(item); }

	public T Pop() {
		int best = 0;
		for (int i = 1; i < items.Count; i++)
			if (items[i].Weight < items[best].Weight) best = i;
		T item = items[best];
		items.RemoveAt(best);
		return item;
	}
}

/// <summary>A cell position on the board, equal by value.</summary>
public struct Point {
	public int x;
	public int y;

	public Point(int x, int y) {
		this.x = x;
		this.y = y;
	}
}
