/*
 * Drives the host's level editor. The first command gives the board's width and height, tool
 * commands pick what the following clicks place, and show and export print the board and its
 * pieces. As the first test's show bears out, rows print from the highest y down, with x running
 * left to right.
 */
using Xunit;

/// <summary>The level editor, through the host's example.</summary>
public class EditorTests {
	[Fact]
	public void PlacedAndDrawnPiecesAreExported() {
		using (HostRun host = new HostRun()) {
			string output = host.Editor("4 3", "tool dot 0 0", "click 0,0", "click 0,2", "tool dot 1 0", "click 1,0", "click 1,1",
				"tool block", "click 3,2", "tool cross 0", "click 2,1", "tool river", "click 3,0", "tool cloud", "click 3,1",
				"tool normal", "rightclick 2,2", "drag 0,0 0,1 0,2", "drag 1,0 1,1", "show", "export");
			// The top row is y=2: the end 0,2, the empty 1,2, the hidden 2,2 as blanks, and the
			// block 3,2. The row below holds the drawn middle 0,1, the cross and the cloud, and
			// the bottom row has the river at 3,0.
			Assert.Contains("T0 ..    ##\n    t0 M0 +0 ^^\n    T0 M0 .. ~~", HostRun.After(output, "show"));
			string exported = HostRun.After(output, "export");
			Assert.Contains("path 0,0: 0,0 0,1 0,2", exported);
			Assert.Contains("path 1,0: 1,0 1,1", exported);
			Assert.Contains("hidden: 2,2", exported);
			Assert.Contains("blocks: 3,2", exported);
			Assert.Contains("rivers: 3,0", exported);
			Assert.Contains("clouds: 3,1", exported);
			Assert.Contains("crosses: 2,1 t0", exported);
		}
	}

	[Fact]
	public void SolveRoutesTheOpenPairs() {
		using (HostRun host = new HostRun()) {
			string output = host.Editor("4 3", "tool dot 0 0", "click 0,0", "click 0,2", "tool dot 0 1", "click 1,0", "click 1,2",
				"tool dot 0 2", "click 2,0", "click 3,2", "tool dot 1 0", "click 3,0", "solve", "export");
			Assert.Contains("solve: routed", output);
			string exported = HostRun.After(output, "export");
			// A solved path is listed from the second-clicked end to the first.
			Assert.Contains("path 0,0: 0,2 0,1 0,0", exported);
			Assert.Contains("path 0,1: 1,2 1,1 1,0", exported);
			Assert.Contains("path 0,2: 3,2 2,2 2,1 2,0", exported);
		}
		// Through a cross a route keeps to the cross's turns, judged from the cell it came from.
		using (HostRun host = new HostRun()) {
			string output = host.Editor("4 4", "tool cross 1", "click 2,2", "tool dot 0 0", "click 0,2", "click 1,0", "tool dot 0 1", "click 0,1", "click 2,3",
				"solve", "export");
			string exported = HostRun.After(output, "export");
			// Both routes pass through the cross at 2,2.
			Assert.Contains("path 0,0: 1,0 2,1 3,1 2,2 1,2 0,2", exported);
			Assert.Contains("path 0,1: 2,3 2,2 1,1 0,1", exported);
		}
		// A pair that cannot be routed leaves the finished path as it was.
		using (HostRun host = new HostRun()) {
			string output = host.Editor("2 3", "tool dot 0 0", "click 0,0", "click 0,2", "tool dot 0 1", "click 1,0", "click 1,2",
				"tool block", "click 1,1", "drag 0,0 0,1 0,2", "solve", "export");
			// With the block at 1,1, the second pair gets no route, so the path drawn by hand is
			// kept.
			Assert.Contains("solve: no routes", output);
			Assert.Contains("path 0,0: 0,0 0,1 0,2", HostRun.After(output, "export"));
		}
	}
}
