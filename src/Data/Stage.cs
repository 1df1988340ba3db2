namespace Data
{
	/// <summary>One day's daily puzzle: its levels, played one after another.</summary>
	public class Stage {
		public int num;
		public Level[] levels;
		public string key;

		public class Record : RecordBase {
		}
	}
}
