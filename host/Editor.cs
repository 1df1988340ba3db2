// The level editor's short example: the host's part for EditCtrl, which nothing in the game
// hosts. The first line gives the board's size ("W H"); then a few commands (see README).
using System;
using System.Linq;
using UnityEngine;

static class Editor {
	public static int Run() {
		GameObject root = new GameObject("Editor");
		root.SetActive(false);
		EditCtrl ctrl = root.AddComponent<EditCtrl>();
		ctrl.boardRoot = SceneTable.AddChild(root, "boardRoot");
		root.SetActive(true);
		GameObject palette = new GameObject("palette");
		palette.SetActive(false);
		Hexagon tool = palette.AddComponent<Hexagon>();
		ctrl.Init();
		string[] size = (Console.ReadLine() ?? "4 4").Split(' ');
		ctrl.MakeEmptyBoard(int.Parse(size[0]), int.Parse(size[1]));
		Engine.Step();
		string line;
		while ((line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0) continue;
			Console.WriteLine("> " + line);
			string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			switch (w[0]) {
			case "tool":
				ctrl.currentHexagon = tool;
				tool.hasDot = w[1] == "dot";
				tool.type = w[1] == "block" ? Hexagon.TYPE.BLOCK : w[1] == "cross" ? Hexagon.TYPE.CROSS : w[1] == "river" ? Hexagon.TYPE.RIVER
					: w[1] == "cloud" ? Hexagon.TYPE.CLOUD : Hexagon.TYPE.NORMAL;
				if (tool.hasDot) { ctrl.transportIndex = int.Parse(w[2]); ctrl.transportColor = int.Parse(w[3]); }
				if (tool.type == Hexagon.TYPE.CROSS) ctrl.crossType = int.Parse(w[2]);
				break;
			case "click": Press(root, 0, w[1]); break;
			case "rightclick": Press(root, 1, w[1]); break;
			case "drag": Program.Drag(Cells(root), w.Skip(1).ToArray()); Engine.Run(0.5f); break;
			case "solve": Console.WriteLine("solve: " + (ctrl.Solve() ? "routed" : "no routes")); Engine.Run(1); break;
			case "export": Export(ctrl); break;
			case "show": Program.ShowBoard(Cells(root)); break;
			case "quit": return 0;
			default: Console.WriteLine("unknown command: " + w[0]); break;
			}
		}
		return 0;
	}

	static Hexagon[] Cells(GameObject root) { return root.GetComponentsInChildren<Hexagon>().Where(h => h.gameObject.activeInHierarchy).ToArray(); }

	/// <summary>A press and release of a mouse button on one cell.</summary>
	static void Press(GameObject root, int button, string at) {
		int[] xy = at.Split(',').Select(int.Parse).ToArray();
		Hexagon cell = Cells(root).FirstOrDefault(h => h.X == xy[0] && h.Y == xy[1]);
		if (cell == null) { Console.WriteLine("no cell " + at); return; }
		Input.mousePosition = Scene.SceneCamera.WorldToScreenPoint(cell.transform.position);
		Input.SetMouseButton(button, true);
		Engine.Step();
		Input.SetMouseButton(button, false);
		Engine.Step();
	}

	static string Points(Data.Path path) {
		return path == null ? "-" : string.Join(" ", path.points.Select(p => p[0] + "," + p[1]));
	}

	/// <summary>The level's pieces as the editor's exporters return them.</summary>
	static void Export(EditCtrl ctrl) {
		Data.Path[] paths = ctrl.GetPathFromFlowPath();
		Data.Dot[] dots = ctrl.GetDots(paths);
		for (int i = 0; i < paths.Length; i++)
			Console.WriteLine("path " + (dots[i].t) + "," + dots[i].c + ": " + Points(paths[i]));
		Console.WriteLine("hidden: " + Points(ctrl.GetDeActiveCellsFromList()));
		Console.WriteLine("blocks: " + Points(ctrl.GetBlockCellsFromList()));
		Console.WriteLine("rivers: " + Points(ctrl.GetRiverCellsFromList()));
		Console.WriteLine("clouds: " + Points(ctrl.GetCloudCellsFromList()));
		Data.Cross[] crosses = ctrl.GetCrossCellsFromList();
		Console.WriteLine("crosses: " + (crosses == null ? "-" : string.Join(" ", crosses.Select(c => c.x + "," + c.y + " t" + c.t))));
	}
}
