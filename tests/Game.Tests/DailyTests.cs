/*
 * Plays the daily puzzle through the host process. Each HostRun starts from a prefs file it
 * writes, and each test checks the screens the host prints and the prefs it leaves behind. With no
 * Server set, the host runs with GAME_SERVER removed, so under the stubs every request fails at
 * once. With a GameServer on a free loopback port, Save seeds leaderboard rows over HTTP before
 * the run. HostRun.After, ShowAfter and Last cut the output at the echoed "> command" lines, so
 * whether the first or the last matching command is used decides which text is checked.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Xunit;

/// <summary>The daily puzzle, offline and with the game-server stand-in.</summary>
public class DailyTests {
	/// <summary>
	/// Game data for a player whose daily puzzle is already open. Unlike the data of
	/// OfflineRunEndsWithTheTimeAndTheBestRecord, it sets isFirstDailyPuzzlePlay to false, and the
	/// runs that use it go into their moves without closing an InfoPopup first.
	/// </summary>
	const string Unlocked = "{\"lockedDailyPuzzle\":false,\"showUnlockDailyPuzzleAnimation\":true,\"isFirstDailyPuzzlePlay\":false}";

	/// <summary>
	/// Gets a free loopback port by listening on port 0 and reading the port the OS gave, then
	/// stops listening so GameServer can take that port.
	/// </summary>
	static GameServer StartServer() {
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		return new GameServer(port);
	}

	/// <summary>
	/// Stores one score in the day's table, whose name ends in the day as yyMMdd, so AddDays(-1)
	/// reaches yesterday's table. It waits for the reply, so the row is there before the host
	/// starts.
	/// </summary>
	static void Save(GameServer server, DateTime day, string id, string name, int points) {
		using (HttpClient client = new HttpClient())
			client.GetStringAsync("http://" + server.Address + "/leaderboards/save?table=lineconnecthex_daily_" + day.ToString("yyMMdd")
				+ "&playerid=" + id + "&playername=" + name + "&points=" + points + "&lowest=True&allowduplicates=False&fields=facebookId:,countryCode:US").Wait();
	}

	/// <summary>
	/// Five rounds of two drags and a wait, with three-cell and two-cell paths in turn; the offline
	/// test sees LEVEL-1/5 on entry, matching these five rounds.
	/// </summary>
	static readonly string[] PlayTheStage = { "drag 0,0 0,1 0,2", "drag 1,0 1,1 1,2", "wait 2", "drag 0,0 0,1", "drag 1,0 1,1", "wait 2",
		"drag 0,0 0,1 0,2", "drag 1,0 1,1 1,2", "wait 2", "drag 0,0 0,1", "drag 1,0 1,1", "wait 2", "drag 0,0 0,1 0,2", "drag 1,0 1,1 1,2", "wait 3" };

	/// <summary>Goes from the main screen to today's daily puzzle, plays its stage, then the given commands.</summary>
	static string[] PlayToday(params string[] then) {
		var commands = new System.Collections.Generic.List<string> { "tap OnClickPlay", "wait 2", "tap OnClickLeft", "tap OnClickDailyPuzzle", "wait 2" };
		commands.AddRange(PlayTheStage);
		commands.AddRange(then);
		return commands.ToArray();
	}

	[Fact]
	public void ThirtyClearsUnlockTheDailyPage() {
		// With 29 clears the first show lists no popup and the left page has no daily timer
		// labels. With 30 clears, tapping Play brings the alert popup, unlocks the daily puzzle in
		// gamedata, and shows the page with its offline message, since no Server is set.
		using (HostRun host = new HostRun(unlocked: 31, cleared: 29)) {
			string output = host.Run("tap OnClickPlay", "show", "tap OnClickLeft", "show");
			Assert.Contains("popups: -", HostRun.After(output, "show"));
			Assert.DoesNotContain("dailyPuzzlePage/timeLeftLabels0", HostRun.Last(output, "show"));
		}
		using (HostRun host = new HostRun(unlocked: 31, cleared: 30)) {
			string output = host.Run("tap OnClickPlay", "show", "tap OnClickOk", "wait 4", "show");
			Assert.Contains("popups: DailyPuzzleAlertPopup", HostRun.After(output, "show"));
			Assert.Contains("\"lockedDailyPuzzle\":false", host.Pref("gamedata"));
			string page = HostRun.Last(output, "show");
			Assert.Contains("packageGroupName: [package_name_dailypuzzles]", page);
			Assert.Contains("dailyPuzzlePage/loadingMessage: Please check your network connection", page);
			Assert.Contains("dailyPuzzlePage/timeLeftLabels0: ", page);
		}
	}

	[Fact]
	public void OfflineRunEndsWithTheTimeAndTheBestRecord() {
		using (HostRun host = new HostRun(unlocked: 1, cleared: 1, gameData: "{\"lockedDailyPuzzle\":false,\"showUnlockDailyPuzzleAnimation\":true}")) {
			var commands = new System.Collections.Generic.List<string> { "tap OnClickPlay", "wait 2", "tap OnClickLeft", "tap OnClickDailyPuzzle", "wait 2", "show", "tap OnClickClose" };
			commands.AddRange(PlayTheStage);
			commands.AddRange(new[] { "show", "tap OnClickGet", "wait 3", "show", "tap OnClickOk", "wait 2", "show" });
			string output = host.Run(commands.ToArray());
			Assert.Contains("InfoPopup/title: Daily Puzzle", HostRun.After(output, "show"));
			Assert.Contains("levelText: LEVEL-1/5", HostRun.After(output, "show"));
			// The first "wait 3" is the stage's last command, so this is the show right after the
			// stage: the hint popup that takes the wallet from 0 hints to the i:1 checked below.
			// The clear popup appears only after OnClickGet.
			Assert.Contains("GetHintPopup/content: You gained 1 hint!", HostRun.ShowAfter(output, "wait 3"));
			string clear = HostRun.ShowAfter(output, "tap OnClickGet");
			Assert.Contains("popups: DailyPuzzleClearPopup", clear);
			Assert.Contains("DailyPuzzleClearPopup/bestRecordText: ", clear);
			Assert.Contains("scene: PackageScene", HostRun.Last(output, "show"));
			Assert.Equal("i:1", host.Pref("Wallet.Hint"));
			Assert.StartsWith("s:", host.Pref("DAILY_PUZZLE_RECORD"));
		}
	}

	[Fact]
	public void DailyButtonsAndLeaving() {
		using (HostRun host = new HostRun(unlocked: 1, cleared: 1, gameData: Unlocked)) {
			string output = host.Run("tap OnClickPlay", "wait 2", "tap OnClickLeft", "tap OnClickDailyPuzzle", "wait 2",
				"drag 0,0 0,1 0,2", "drag 1,0 0,1", "tap OnClickUndo", "show", "tap OnClickReset", "show",
				"pause", "resume", "show", "tap OnClickClose", "back", "show", "tap OnClickOk", "wait 2", "show");
			// The day of the year picks the stage, so the train's colour is the day's.
			Assert.Matches(@"T(\d) M0\n    t\1 \.\.\n    T\1 M0", HostRun.ShowAfter(output, "tap OnClickUndo"));
			// Undo takes back only the second drag, which ran from 1,0 into the first path's
			// middle cell 0,1. The middle printed row shows that cell as t again and 1,1 as empty.
			// After reset, 0,1 is empty too.
			Assert.Matches(@"T(\d) M0\n    \.\. \.\.\n    T\1 M0", HostRun.ShowAfter(output, "tap OnClickReset"));
			Assert.Contains("popups: PausedPopup", HostRun.ShowAfter(output, "resume"));
			Assert.Contains("popups: QuitThisPuzzlePopup", HostRun.ShowAfter(output, "back"));
			Assert.Contains("scene: PackageScene", HostRun.Last(output, "show"));
		}
	}

	[Fact]
	public void OnlineRunIsSavedAndRanked() {
		using (GameServer server = StartServer())
		using (HostRun host = new HostRun(unlocked: 1, cleared: 1, gameData: Unlocked)) {
			host.Server = server.Address;
			// Ann's 99999, in today's table saved with lowest=True, is the row that the player's
			// run is ranked against for the No.1 below.
			Save(server, server.Now().Date, "other", "Ann", 99999);
			string output = host.Run(PlayToday("tap OnClickGet", "wait 3", "show"));
			Assert.Contains("r.success : True", output);
			string clear = HostRun.Last(output, "show");
			Assert.Contains("DailyPuzzleClearPopup/rankText: No.1", clear);
			Assert.Contains("DailyPuzzleClearPopup/rankPrefixText: Total", clear);
		}
		// With the server down the clear popup still shows, and the score kept for later loads
		// the ranking board once.
		using (HostRun host = new HostRun(unlocked: 1, cleared: 1, gameData: Unlocked)) {
			// Nothing in these tests listens on this port, so the game's requests find no server.
			host.Server = "127.0.0.1:9";
			string output = host.Run(PlayToday("tap OnClickGet", "wait 3", "show", "tap OnClickOk", "wait 3", "show"));
			Assert.Contains("popups: DailyPuzzleClearPopup", HostRun.ShowAfter(output, "tap OnClickGet"));
			Assert.Contains("scene: PackageScene", HostRun.Last(output, "show"));
			// Only the text from the last OnClickOk on is searched, and the ranking update must
			// begin there exactly once.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(HostRun.Last(output, "tap OnClickOk"), "CoUpdateDailyRankingData Begin"));
		}
	}

	[Fact]
	public void RankingBoardAndYesterdaysAward() {
		using (GameServer server = StartServer())
		using (HostRun host = new HostRun(unlocked: 1, cleared: 1, gameData: Unlocked)) {
			host.Server = server.Address;
			DateTime today = server.Now().Date;
			// Yesterday's table has the player (id "me", from HostRun's prefs) at 700 against
			// Ann's 500. Opening the game shows the award popup with Me in names1 and raises hints
			// from 0 to 5, and today's board shows Cat's 400 as 00:04:00.
			Save(server, today, "cat", "Cat", 400);
			Save(server, today.AddDays(-1), "ann", "Ann", 500);
			Save(server, today.AddDays(-1), "me", "Me", 700);
			string output = host.Run("tap OnClickPlay", "wait 2", "show", "tap OnClickOk", "tap OnClickLeft", "show");
			Assert.Contains("popups: DailyPuzzleAwardPopup", HostRun.After(output, "show"));
			Assert.Contains("DailyPuzzleAwardPopup/names1: Me", HostRun.After(output, "show"));
			Assert.Equal("i:5", host.Pref("Wallet.Hint"));
			string board = HostRun.Last(output, "show");
			Assert.Contains("UserRankingCard/nameText: Cat", board);
			Assert.Contains("UserRankingCard/time: 00:04:00", board);
			Assert.Contains("dailyPuzzlePage/timeLeftLabels0: ", board);
		}
		using (GameServer server = StartServer())
		using (HostRun host = new HostRun(unlocked: 1, cleared: 1, gameData: Unlocked)) {
			host.Server = server.Address;
			// With four rows yesterday instead of two, the same player at 700 gets the reset popup
			// in place of the award.
			for (int i = 0; i < 3; i++) Save(server, server.Now().Date.AddDays(-1), "p" + i, "P" + i, 100 + i);
			Save(server, server.Now().Date.AddDays(-1), "me", "Me", 700);
			string output = host.Run("tap OnClickPlay", "wait 2", "show");
			Assert.Contains("popups: DailyPuzzleResetPopup", HostRun.Last(output, "show"));
		}
	}
}
