using UnityEngine;

namespace PriveLio.Diagnostics
{
	public static class Debugger {
		/// <summary>Logs an error when the condition fails; the game goes on, as in a player build.</summary>
		public static void Assert(bool condition, string message = null) {
			if (!condition) Debug.LogError("Assertion failed: " + message);
		}
	}
}
