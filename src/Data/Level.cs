namespace Data
{
	public class Level : Recorded<Level.Record> {
		public int width;
		public int height;
		public Path[] paths;
		public Dot[] dots;
		public float LvDetour;
		public float LvFree;
		public float deviation;
		public float bending;
		public float difficulty;
		public int num;
		public bool isRotate;
		public bool isTimer;
		public Path deActiveCells;
		public Path blockCells;
		public Cross[] crossCells;
		public Path transferCells;
		public Path riverCells;
		public Path cloudCells;

		public class Record : RecordBase {
			public bool locked = true;
			public bool didClear;
			public int bestStarCount;
			public int bestMoveCount;
			public float bestClearTime;
			public bool gotHint;
		}

		/// <summary>The first level of a package is open from the start; the others are unlocked by clearing the one before.</summary>
		protected override Record NewRecord() { return new Record { key = key, locked = num != 0 }; }

		/// <summary>A level with hidden cells, which give the board a shape of its own.</summary>
		public bool IsShapeLevel() {
			return deActiveCells != null && deActiveCells.points != null && deActiveCells.points.Length > 0;
		}
	}
}
