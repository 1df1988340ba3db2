namespace Data
{
	/// <summary>Board cells, each point a byte[2] of {column, row}.</summary>
	public class Path {
		public byte[][] points;
	}

	/// <summary>The transport (0-based) and colour of a path's two end dots.</summary>
	public class Dot {
		public int t;
		public int c;
	}

	/// <summary>A cross cell at (x, y) of cross type t.</summary>
	public class Cross {
		public int x;
		public int y;
		public int t;
	}
}
