namespace Data
{
	public class Package : Recorded<Package.Record> {
		public string name;
		public string display;
		public string description;
		public string icon;
		public int colorIndex;
		public bool isCommingSoon;
		public bool isNew;
		public string packageGroupName;
		public int needForUnlockStarCount;
		public string lockedDescription;
		public bool isShowBoardSize;
		public bool isDisplay;
		public string achieveKey;
		public string iap;
		public string reward;
		public Level[] levels;

		public class Record : RecordBase {
			public bool locked = true;
			public bool didClear;
			public bool showUnlockAnimation;
			public bool showLockIconAnimation;
			public bool showClearAnimation;
			public bool showPerfectClearAnimation;
			public bool showNewBadge;
			public int currentPage;
		}

		public int GetLevelCount() { return levels == null ? 0 : levels.Length; }

		public int GetPackageStarCount() {
			int count = 0;
			// Reading a level's record loads it from PlayerPrefs on first access, so the first
			// call can read storage once per level.
			for (int i = 0; i < GetLevelCount(); i++) count += levels[i].record.bestStarCount;
			return count;
		}

		/// <summary>Every level cleared with three stars.</summary>
		public bool IsPerfectClear() {
			// The count check stops a package with no levels from passing, since 0 stars would
			// equal 0 times 3.
			return GetLevelCount() > 0 && GetPackageStarCount() == GetLevelCount() * 3;
		}
	}
}
