/*
 * Plays levels through HostRun with "drag" commands that name cells as column,row. A board "show"
 * prints each row as two-character cells. After a reset, uppercase letter-digit pairs stand at the
 * line ends and ".." marks empty cells; drawn cells turn lowercase. For example, "drag 1,0 1,1" on
 * T0 T1 / .. .. gives a middle row ".. t1". The pref key level_beginner1_N holds level N+1.
 */
using System.IO;
using Xunit;

/// <summary>Playing a level from the host, as a player's finger would.</summary>
public class PlayTests {
	/// <summary>
	/// Returns "" when no board line exists, so a Contains check fails cleanly instead of Substring
	/// throwing.
	/// </summary>
	static string Board(string shown) {
		int i = shown.IndexOf("  board:");
		return i < 0 ? "" : shown.Substring(i);
	}

	[Fact]
	public void FirstPlayIsTheGuidedTutorial() {
		using (HostRun host = new HostRun()) {
			// The "show" after the first drag must still read MOVE:0/3. The three row drags then
			// clear the tutorial, and after "wait 6" the next button leads to level 2, which has
			// no tutorial text.
			string output = host.Run("tap OnClosePopup", "tap OnClickPlay", "wait 2", "drag 0,1 1,1", "show",
				"drag 0,0 1,0", "drag 0,1 1,1", "drag 0,2 1,2", "wait 6", "tap OnClickNext", "wait 2", "show");
			Assert.Contains("tutorialText: Connect the transports in same color.", HostRun.After(output, "show"));
			Assert.Contains("MOVE:0/3", HostRun.After(output, "show"));
			Assert.Contains("clear!!!!", output);
			string next = HostRun.Last(output, "show");
			Assert.Contains("LEVEL-2", next);
			Assert.DoesNotContain("tutorialText", next);
			// The first level of Beginner is stored under index 0 with three stars.
			Assert.Contains("\"didClear\":true,\"bestStarCount\":3", host.Pref("level_beginner1_0"));
		}
	}

	/// <summary>Goes from level 1 to the given level with the next button.</summary>
	static string[] To(int level, params string[] then) {
		// Level 1 plus one "next" per extra level. For example, To(3, x) gives play, wait 2, next,
		// wait 2, next, wait 2, x. The host must have at least that many levels unlocked, or
		// "next" is refused.
		var commands = new System.Collections.Generic.List<string> { "tap OnClickPlay", "wait 2" };
		for (int i = 1; i < level; i++) commands.AddRange(new[] { "tap OnClickNext", "wait 2" });
		commands.AddRange(then);
		return commands.ToArray();
	}

	[Fact]
	public void DrawingFollowsTheTransportsAndCutsOtherLines() {
		using (HostRun host = new HostRun(unlocked: 10)) {
			// Level 6: a river that only the cruise (C) passes; the train (T) may not.
			string output = host.Run(To(6, "drag 1,0 0,1", "show", "drag 0,0 0,1", "drag 1,0 1,1", "show", "drag 1,1 0,1", "show"));
			Assert.Contains("MOVE:1/2", HostRun.After(output, "show"));
			Assert.Contains("C0 T1\n    ~~ ..\n    C0 T1", Board(HostRun.After(output, "show")));
			string both = HostRun.ShowAfter(output, "drag 1,0 1,1");
			Assert.Contains("C0 T1\n    c0 t1\n    C0 T1", both);
			Assert.Contains("Fill: 66%", both);
			// Touching the train's line cuts it there, and the train may not go on the river.
			Assert.Contains("C0 T1\n    c0 ..\n    C0 T1", HostRun.Last(output, "show"));
		}
	}

	[Fact]
	public void EveryKindOfCellIsSolved() {
		using (HostRun host = new HostRun(unlocked: 10)) {
			// Plays levels 3 to 8 in turn; the loop below checks their keys 2 to 7, each the level
			// number minus one.
			string output = host.Run(To(3,
				"drag 0,0 0,1 0,2", "drag 1,0 1,1", "wait 6", "tap OnClickNext", "wait 2",
				"drag 0,0 0,1 0,2", "drag 1,0 1,1", "wait 6", "tap OnClickNext", "wait 2",
				"drag 0,0 1,0 1,1 1,2 0,2", "drag 0,1 1,1 2,1 2,2 3,2", "show", "drag 2,0 3,0 3,1", "wait 6", "tap OnClickNext", "wait 2",
				"drag 0,0 0,1 0,2", "drag 1,0 1,1 1,2", "wait 6", "tap OnClickNext", "wait 2",
				"drag 0,0 0,1 0,2", "drag 1,0 1,1 1,2", "wait 6", "tap OnClickNext", "wait 2",
				"drag 0,0 0,1 0,2", "drag 1,0 1,1 1,2 0,2", "show"));
			// After both lines cross on level 5 the cross shows "+2"; the last "show" on level 8
			// must contain "@@ x1".
			Assert.Contains("+2", Board(HostRun.After(output, "show")));
			Assert.Contains("@@ x1", HostRun.Last(output, "show"));
			for (int level = 2; level <= 7; level++)
				Assert.Contains("\"didClear\":true", host.Pref("level_beginner1_" + level));
		}
	}

	[Fact]
	public void CrossingTutorialGuidesBothLinesThroughTheCross() {
		using (HostRun host = new HostRun(unlocked: 1, cleared: 1)) {
			// The cross counts the lines passing through it: "+0" before the drags and "+2" once
			// both routes go across, the same count TouchingACrossCountsAMoveForTheLineItCuts sees
			// drop to "+1".
			string output = host.Run("tap OnClickPlay", "tap Package=beginner2 OnClickPackage", "tap slot1 OnClickLevel", "wait 2", "show",
				"tap tutorial OnClickNext", "drag 0,0 1,0 1,1 1,2 0,2", "drag 0,1 1,1 2,1 2,2 3,2", "show");
			Assert.Contains("tutorialText: Crossing tiles let two routes can pass.", HostRun.After(output, "show"));
			Assert.Contains("+0", Board(HostRun.After(output, "show")));
			Assert.Contains("tutorialText: Amazing! You used Crossing tiles perfectly.", HostRun.Last(output, "show"));
			Assert.Contains("+2", Board(HostRun.Last(output, "show")));
		}
	}

	[Fact]
	public void ClearSavesTheRecordAndItsPopupGoesOn() {
		using (HostRun host = new HostRun(unlocked: 2)) {
			// Clearing level 2 first shows BandPopup and, five seconds later, ClearPopup. Retry
			// resets the count to 0/2. A second clear in two moves stores three stars and two
			// moves, and level 3 is unlocked.
			string output = host.Run(To(2, "drag 0,0 0,1 0,2", "drag 1,0 1,1 1,2", "show", "wait 5", "show",
				"tap OnClickRetry", "wait 2", "show", "drag 0,0 0,1 0,2", "drag 1,0 1,1 1,2", "wait 6", "tap OnClickClose", "wait 2", "show"));
			Assert.Contains("popups: BandPopup", HostRun.After(output, "show"));
			Assert.Contains("popups: ClearPopup", HostRun.ShowAfter(output, "wait 5"));
			Assert.Contains("MOVE:0/2", HostRun.ShowAfter(output, "tap OnClickRetry"));
			Assert.Contains("scene: LevelScene", HostRun.Last(output, "show"));
			Assert.Contains("\"bestStarCount\":3,\"bestMoveCount\":2", host.Pref("level_beginner1_1"));
			Assert.Contains("\"locked\":false", host.Pref("level_beginner1_2"));
		}
	}

	[Fact]
	public void TheLastLevelClearsThePackageAndUnlocksByStars() {
		using (HostRun host = new HostRun(unlocked: 31, cleared: 30)) {
			// With 30 of 31 levels cleared, the next page's first slot is level 31, the last.
			// Clearing it shows the completed message. "Next" then returns to the package screen,
			// marks beginner1 cleared and unlocks rushhour1.
			string output = host.Run("tap OnClickPlay", "tap OnClickClose", "wait 2", "tap OnClickRight", "tap Package=Beginner OnClickPackage",
				"tap scrollPage GoToNextPage", "tap slot1 OnClickLevel", "wait 3",
				"drag 0,0 0,1", "drag 1,0 1,1", "wait 8", "show", "tap OnClickNext", "wait 3", "show");
			Assert.Contains("Beginner completed!", HostRun.After(output, "show"));
			Assert.Contains("scene: PackageScene", HostRun.Last(output, "show"));
			Assert.Contains("\"didClear\":true", host.Pref("package_beginner1"));
			Assert.Contains("\"locked\":false", host.Pref("package_rushhour1"));
		}
	}

	[Fact]
	public void AllJoinedWithAnEmptyCellShowsNotFilled() {
		using (HostRun host = new HostRun(unlocked: 10)) {
			// Both lines end at 0,2, leaving 1,2 empty. Right after, that cell shows "!!" and the
			// not-filled words; two seconds later it is ".." again, and the level is never
			// cleared.
			string output = host.Run(To(8, "drag 0,0 0,1 0,2", "drag 1,0 1,1 0,2", "show", "wait 2", "show"));
			Assert.Contains("wordsText: Fill up all the blanks", HostRun.After(output, "show"));
			Assert.Contains("@@ !!", Board(HostRun.After(output, "show")));
			Assert.Contains("@@ ..", HostRun.Last(output, "show"));
			Assert.DoesNotContain("clear!!!!", output);
		}
	}

	[Fact]
	public void ButtonsUndoResetAndMove() {
		using (HostRun host = new HostRun(unlocked: 2)) {
			// The second drag cuts the first line at 0,1 and takes that cell for t1. Undo puts t0
			// back, and reset empties both lines. "Next" is refused on level 2 because only two
			// levels are unlocked.
			string output = host.Run(To(2, "drag 0,0 0,1 0,2", "drag 1,0 0,1", "show", "tap OnClickUndo", "show",
				"tap OnClickReset", "show", "tap OnClickNext", "show", "tap OnClickPrev", "wait 2", "show", "tap OnClickBack", "wait 2", "show"));
			Assert.Contains("t1 ..", Board(HostRun.After(output, "show")));
			Assert.Contains("t0 ..", Board(HostRun.ShowAfter(output, "tap OnClickUndo")));
			Assert.Contains("T0 T1\n    .. ..\n    T0 T1", HostRun.ShowAfter(output, "tap OnClickReset"));
			Assert.Contains("the button for OnClickNext is off: tap refused", HostRun.Last(output, "tap OnClickNext"));
			Assert.Contains("LEVEL-1", HostRun.ShowAfter(output, "tap OnClickPrev"));
			Assert.Contains("scene: LevelScene", HostRun.Last(output, "show"));
		}
	}

	[Fact]
	public void HintsAndTheRewardVideo() {
		// With one hint, using it on a half-drawn level 2 finishes the level and spends the hint.
		// In the next run, the hint button with none left opens the store. The video shows a
		// network error until a server is set.
		using (HostRun host = new HostRun(unlocked: 2, hints: 1)) {
			string output = host.Run(To(2, "drag 0,0 0,1 0,2", "tap OnClickHint", "wait 2", "show"));
			Assert.Contains("clear!!!!", HostRun.After(output, "tap OnClickHint"));
			Assert.Equal("i:0", host.Pref("Wallet.Hint"));
			output = host.Run("tap OnClickPlay", "wait 2", "tap OnClickHint", "show", "tap OnClickClose", "tap OnClickVideo", "show");
			Assert.Contains("popups: StorePopup", HostRun.After(output, "show"));
			Assert.Contains("InfoPopup/title: Network Error", HostRun.Last(output, "show"));
			// Once the game server points to an address on this machine, the video reports watched
			// and grants one hint.
			host.Server = "127.0.0.1:9";
			output = host.Run("tap OnClickPlay", "wait 2", "tap OnClickVideo", "show");
			Assert.Contains("Ads: video rvzone watched", output);
			Assert.Equal("i:1", host.Pref("Wallet.Hint"));
		}
	}

	[Fact]
	public void TheTimerFailsAndTheBoardTurns() {
		using (HostRun host = new HostRun(unlocked: 10)) {
			host.Server = "127.0.0.1:9";
			// Clears level 9 (its first "show" finds the board turned 270 degrees), then lets
			// level 10's timer run out after its tutorial. The FailPopup is checked after the last
			// "next". Continue watches a video and closes the popup before closing back to the
			// level list.
			string output = host.Run(To(9, "show", "drag 0,0 0,1 0,2", "drag 1,0 1,1 1,2", "wait 6", "tap OnClickNext", "wait 2", "tap tutorial OnClickNext", "wait 10", "show",
				"tap OnClickRetry", "wait 2", "tap tutorial OnClickNext", "wait 10", "tap OnClickContinue", "wait 1", "show", "wait 12", "tap OnClickClose", "wait 2", "show"));
			Assert.Contains("board: turned 270 degrees", HostRun.After(output, "show"));
			Assert.Contains("\"didClear\":true", host.Pref("level_beginner1_8"));
			Assert.Contains("popups: FailPopup", HostRun.ShowAfter(HostRun.Last(output, "tap OnClickNext"), "wait 10"));
			Assert.Contains("popups: -", HostRun.ShowAfter(output, "tap OnClickContinue"));
			Assert.Contains("Ads: video rvzone watched", HostRun.After(output, "tap OnClickContinue"));
			Assert.Contains("scene: LevelScene", HostRun.Last(output, "show"));
		}
	}

	[Fact]
	public void PauseAndBackLeaveTheLevel() {
		using (HostRun host = new HostRun(unlocked: 2)) {
			// Pausing and resuming brings up PausedPopup, and its "no" leaves to the level screen.
			// From level 1, "back" raises the escape alert, whose "no" also ends on the level
			// screen.
			string output = host.Run("tap OnClickPlay", "wait 2", "pause", "resume", "show", "tap OnClickNo", "wait 2", "show",
				"tap ClickLevel 1", "wait 2", "back", "show", "tap OnClickNo", "wait 2", "show");
			Assert.Contains("popups: PausedPopup", HostRun.After(output, "show"));
			Assert.Contains("scene: LevelScene", HostRun.ShowAfter(output, "tap OnClickNo"));
			Assert.Contains("popups: EscapeAlertPopup", HostRun.ShowAfter(output, "back"));
			Assert.Contains("scene: LevelScene", HostRun.Last(output, "show"));
		}
	}

	[Fact]
	public void TouchingACrossCountsAMoveForTheLineItCuts() {
		using (HostRun host = new HostRun(unlocked: 10)) {
			// Both lines cross at 1,1, then a drag on that single cell cuts one of them. The cross
			// shows "+1", and that touch counts as the third move.
			string output = host.Run(To(5, "drag 0,0 1,0 1,1 1,2 0,2", "drag 0,1 1,1 2,1 2,2 3,2", "drag 1,1", "show"));
			Assert.Contains("T0 .. t1 T1\n    T1 +1 t1 M0", HostRun.Last(output, "show"));
			Assert.Contains("MOVE:3/3", HostRun.Last(output, "show"));
		}
	}
}
