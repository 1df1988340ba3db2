using System;
using System.Collections.Generic;
using System.Linq;

namespace PathFind {
	public static class PathFind {
		/// <summary>
		/// Best-first search. The neighbours callback also receives the node before this one on its
		/// path (the start for the start), which lets it take the direction of travel into account.
		/// Returns null when the destination cannot be reached.
		/// </summary>
		public static Path<Node> FindPath<Node>(Node start, Node destination, Func<Node, Node, float> distance, Func<Node, float> estimate, Func<Node, Node, IEnumerable<Node>> neighbours)
		{
			var closed = new HashSet<Node>();
			var queue = new PriorityQueue<float, Path<Node>>();

			Node prevNode;

			queue.Enqueue(0, new Path<Node>(start));

			while (!queue.IsEmpty) {
				var path = queue.Dequeue();

				// A node can be queued more than once by different paths; only the cheapest, which
				// comes out first, is expanded.
				if (closed.Contains(path.LastStep))
					continue;
				if (path.LastStep.Equals(destination))
					return path;

				closed.Add(path.LastStep);
				prevNode = path.PreviousSteps != null ? path.PreviousSteps.LastStep : start;

				foreach(var n in neighbours (path.LastStep, prevNode))
				{
					float d = distance(path.LastStep, n);

					var newPath = path.AddStep(n, d);
					queue.Enqueue(newPath.TotalCost + estimate(n), newPath);
				}
			}

			return null;
		}
	}

	class PriorityQueue<P, V> {
		/// <summary>
		/// Equal priorities share one FIFO queue, so ties come out in the order they were inserted.
		/// </summary>
		private readonly SortedDictionary<P, Queue<V>> list = new SortedDictionary<P, Queue<V>>();
		
		public PriorityQueue() { }
		
		public void Enqueue(P priority, V value)
		{
			Queue<V> q;
			if (!list.TryGetValue(priority, out q))
			{
				q = new Queue<V>();
				list.Add(priority, q);
			}
			q.Enqueue(value);
		}
		
		public V Dequeue()
		{
			// will throw if there isn"t any first element!
			var pair = list.First();
			var v = pair.Value.Dequeue();
			if (pair.Value.Count == 0) // nothing left of the top priority.
				list.Remove(pair.Key);
			return v;
		}
		
		public bool IsEmpty { get { return !list.Any(); } }
	}
}
