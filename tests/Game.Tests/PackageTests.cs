/*
 * Checks the package and level selection screens through HostRun. The host's unlocked and cleared
 * arguments set up saved progress before the script runs. Output is read with helpers that take
 * the text after a command, the next "show" after it, or the last match. Each cleared level counts
 * three stars, so one cleared level shows 3 and two show 6 against the same total.
 */
using Xunit;

/// <summary>Choosing a package and a level.</summary>
public class PackageTests {
	[Fact]
	public void PackagePagesTurnWithTheirTitles() {
		using (HostRun host = new HostRun(unlocked: 1, cleared: 1)) {
			// One right turn leads from the classic group to the terminal group. The two left
			// turns pass back over classic to the daily puzzles, so that group sits to the left of
			// classic.
			string output = host.Run("tap OnClickPlay", "show", "tap OnClickRight", "show", "tap OnClickLeft", "tap OnClickLeft", "show");
			string classic = HostRun.After(output, "show");
			Assert.Contains("packageGroupName: [package_name_classic]", classic);
			Assert.Contains("Package/name: Beginner", classic);
			// With one level cleared the star count is 3; the level-slot test below, with two
			// cleared, shows 6 against the same total.
			Assert.Contains("Package/starProgressText: 3/93", classic);
			Assert.Contains("currentTotalStarCount: 3", classic);
			Assert.DoesNotContain("terminal1", classic);
			string terminal = HostRun.ShowAfter(output, "tap OnClickRight");
			Assert.Contains("packageGroupName: [package_name_terminal]", terminal);
			Assert.Contains("Package/name: terminal1", terminal);
			Assert.DoesNotContain("Beginner", terminal);
			Assert.Contains("packageGroupName: [package_name_dailypuzzles]", HostRun.Last(output, "show"));
		}
	}

	[Fact]
	public void TilesOpenTheirPackageOrSayWhatIsMissing() {
		using (HostRun host = new HostRun(unlocked: 1, cleared: 1)) {
			// One long script tries several tiles in turn. A challenger2 tap stays on the package
			// screen, while beginner2 opens its levels. terminal1 opens the unlock popup, and the
			// failed purchase leaves it locked. rushhour2 raises the rating popup, whose rate
			// button opens the store page and saves "rated":true. reward1 shows its gift in the
			// unlock popup.
			string output = host.Run("tap OnClickPlay", "show", "tap Package=challenger2 OnClickPackage", "wait 2", "show",
				"tap Package=beginner2 OnClickPackage", "wait 2", "show", "tap OnClickBack",
				"tap OnClickRight", "tap Package=terminal1 OnClickPackage", "wait 2", "show", "tap OnClickUnlock", "wait 2", "show",
				"tap OnClickRight", "tap Package=rushhour2 OnClickPackage", "show", "tap OnClickRate", "tap OnClickStore", "show",
				"tap OnClickClose", "tap OnClickRight", "tap Package=reward1 OnClickPackage", "wait 2", "show");
			// The first "show" is on the package screen, so the description shown is that of the
			// selected package, beginner2.
			Assert.Contains("Package/descText: beginner2", HostRun.After(output, "show"));
			Assert.Contains("scene: PackageScene", HostRun.ShowAfter(output, "tap Package=challenger2 OnClickPackage"));
			Assert.Contains("scene: LevelScene", HostRun.ShowAfter(output, "tap Package=beginner2 OnClickPackage"));
			string unlock = HostRun.ShowAfter(output, "tap Package=terminal1 OnClickPackage");
			Assert.Contains("popups: UnlockPackagePopup", unlock);
			Assert.Contains("UnlockPackagePopup/starText: 997", unlock);
			Assert.Contains("Store: purchase of terminal1 failed", HostRun.After(output, "tap OnClickUnlock"));
			Assert.Contains("Package/descText: Locked", HostRun.ShowAfter(output, "tap OnClickUnlock"));
			Assert.Contains("popups: RatePopup", HostRun.ShowAfter(output, "tap Package=rushhour2 OnClickPackage"));
			Assert.Contains("Store: page opened", HostRun.After(output, "tap OnClickRate"));
			Assert.Contains("\"rated\":true", host.Pref("gamedata"));
			Assert.Contains("popups: StorePopup", HostRun.ShowAfter(output, "tap OnClickStore"));
			Assert.Contains("UnlockPackagePopup/rewardText: gift1", HostRun.Last(output, "show"));
		}
	}

	[Fact]
	public void LevelSlotsPlayWhenUnlockedAndThePageIsKept() {
		// With 31 levels unlocked and 2 cleared, the first page starts at level 1 with 6 stars.
		// The next page starts at level 31, so a page holds 30 levels. Going back and reopening
		// Beginner must still show that second page.
		using (HostRun host = new HostRun(unlocked: 31, cleared: 2)) {
			string output = host.Run("tap OnClickPlay", "tap Package=Beginner OnClickPackage", "show",
				"tap scrollPage GoToNextPage", "show", "tap OnClickBack", "tap Package=Beginner OnClickPackage", "show",
				"tap OnClickStore", "show", "tap OnClickClose", "tap slot1 OnClickLevel", "wait 2", "show");
			string first = HostRun.After(output, "show");
			Assert.Contains("slot1/numberText: 1\n  slot1/starText: ***", first);
			Assert.Contains("page/sizeText: 2x3", first);
			Assert.Contains("totalStarText: 6/93", first);
			Assert.Contains("slot1/numberText: 31", HostRun.ShowAfter(output, "tap scrollPage GoToNextPage"));
			Assert.Contains("slot1/numberText: 31", HostRun.Last(output, "tap Package=Beginner OnClickPackage"));
			Assert.Contains("popups: StorePopup", HostRun.ShowAfter(output, "tap OnClickStore"));
			Assert.Contains("LEVEL-31", HostRun.Last(output, "show"));
		}
		// With only one level unlocked, slot3 shows no number, and tapping it keeps the level
		// screen. Each "back" then steps out one screen: package screen, then main scene.
		using (HostRun host = new HostRun(unlocked: 1, cleared: 1)) {
			string output = host.Run("tap OnClickPlay", "tap Package=Beginner OnClickPackage", "show", "tap slot3 OnClickLevel", "show",
				"back", "show", "back", "show");
			Assert.DoesNotContain("slot3/numberText", HostRun.After(output, "show"));
			Assert.Contains("scene: LevelScene", HostRun.ShowAfter(output, "tap slot3 OnClickLevel"));
			Assert.Contains("scene: PackageScene", HostRun.ShowAfter(output, "back"));
			Assert.Contains("scene: MainScene", HostRun.Last(output, "show"));
		}
	}

	[Fact]
	public void SeventhAttendanceGiftOpensTheRewardPackage() {
		using (HostRun host = new HostRun()) {
			// The prefs file is written straight as JSON before the run, each value carrying the
			// host's "s:" string prefix. REWARD_TIME is yesterday, so this start counts as a new
			// day, and beginner1 is unlocked with its first level cleared.
			System.IO.File.WriteAllText(host.Prefs, "{\"REWARD\": \"s:0,1,1,1,1,1,1,0\", \"REWARD_TIME\": \"s:" + System.DateTime.Today.AddDays(-1).ToString("yyyy/MM/dd")
				+ "\", \"package_beginner1\": \"s:{\\\"locked\\\":false}\", \"level_beginner1_0\": \"s:{\\\"didClear\\\":true}\"}");
			// Three right turns reach the reward group. The two drags fill the two columns of its
			// first level, which saves the gift and clears level_reward1_0.
			string output = host.Run("tap OnClosePopup", "tap OnClickPlay", "tap OnClickRight", "tap OnClickRight", "tap OnClickRight", "wait 2", "show",
				"tap Package=reward1 OnClickPackage", "tap slot1 OnClickLevel", "wait 2", "drag 0,0 0,1 0,2", "drag 1,0 1,1 1,2");
			Assert.Equal("i:1", host.Pref("Wallet.gift1"));
			Assert.Contains("Package/name: reward1\n  Package/descText: reward1", HostRun.After(output, "show"));
			Assert.Contains("\"didClear\":true", host.Pref("level_reward1_0"));
		}
	}
}
