using System.Collections;
using System.Collections.Generic;

namespace PathFind {
	/// <summary>
	/// A route found so far: its last step, the route before it and the cost of all. Adding a step
	/// makes a new route and leaves this one as it is. It lists its nodes from the last back to
	/// the start.
	/// </summary>
	public class Path<Node> : IEnumerable<Node> {
		public Node LastStep { get; private set; }
		public Path<Node> PreviousSteps { get; private set; }
		public float TotalCost { get; private set; }

		Path(Node lastStep, Path<Node> previousSteps, float totalCost) {
			LastStep = lastStep;
			PreviousSteps = previousSteps;
			TotalCost = totalCost;
		}

		public Path(Node start) : this(start, null, 0) { }

		public Path<Node> AddStep(Node step, float stepCost) {
			return new Path<Node>(step, this, TotalCost + stepCost);
		}

		public IEnumerator<Node> GetEnumerator() {
			for (Path<Node> p = this; p != null; p = p.PreviousSteps)
				yield return p.LastStep;
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
