namespace Data
{
	public class Root {
		public GameData gameData;
		public Package[] packageTables;
		public Package[] editorLevels;
		public Level[] tutorialLevels;
		public Stage[] dailyPuzzleStages;

		public Package currentPackage { get; set; }
		public Level currentLevel { get; set; }
		public int currentLevelNumber;
		public string lastRecordFromDailyPuzzle;

		/// <summary>The same object as DataContainer&lt;Root&gt;.Data.</summary>
		public static Root Data { get { return DataContainer<Root>.Data; } }

		public int GetTotalStarCount() {
			int count = 0;
			// packageTables must not be null. editorLevels and tutorialLevels are not counted
			// here.
			foreach (Package package in packageTables) count += package.GetPackageStarCount();
			return count;
		}

		public int GetTotalLevelClearCount() {
			int count = 0;
			// The first access to each level's record loads it from PlayerPrefs.
			foreach (Package package in packageTables)
				for (int i = 0; i < package.GetLevelCount(); i++)
					if (package.levels[i].record.didClear) count++;
			return count;
		}
	}
}
