namespace Data
{
	public class GameData : Recorded<GameData.Record> {
		/// <summary>
		/// Every flag and count starts false or 0, except lockedDailyPuzzle, notice, isFirstPlay
		/// and isFirstDailyPuzzlePlay, which start true.
		/// </summary>
		public class Record : RecordBase {
			public int hintCount;
			public int lineCount;
			public int savedStarCount;
			public int dailyAdInterstitialCount;
			public int dailyLeadingPerfectClearCount;
			public bool lockedDailyPuzzle = true;
			public bool showUnlockDailyPuzzleAnimation;
			public bool notice = true;
			public bool rated;
			public bool isPurchaseAdsfree;
			public bool isPurchaseHint;
			public bool isWatchVideo;
			public bool isProgressSync;
			public bool isFirstPlay = true;
			public bool isFirstDailyPuzzlePlay = true;
		}
	}
}
