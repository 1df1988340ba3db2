/*
 * Exercises the store, ads, rating, feedback, sign-in and info popups through HostRun. Each
 * purchase, restore and sign-in these tests try fails and logs a message, and the tests check that
 * the failure leaves the saved wallet and sign-in state unchanged. Video rewards appear only once
 * the host has a server set, so here the video path ends in the network error popup.
 */
using Xunit;

/// <summary>The store, ads, rating, feedback, sign-in and info popups, from the host.</summary>
public class StoreTests {
	[Fact]
	public void StorePurchasesAndRestoresAreRefusedUnpaid() {
		using (HostRun host = new HostRun(unlocked: 1, cleared: 1, hints: 2)) {
			// Two hints start in the wallet. Each buy and the restore fail, the store still shows
			// x2, and "back" closes it. The hint count stays at 2, and no adfree key is ever
			// written.
			string output = host.Run("tap OnClickPlay", "tap OnClickStore", "show", "tap tier1 OnClickBuyHint", "tap OnClickBuyAdFree",
				"tap OnClickRestore", "show", "back", "show");
			Assert.Contains("StorePopup/hintText: x2", HostRun.After(output, "show"));
			Assert.Contains("Store: purchase of tier1 failed", HostRun.After(output, "tap tier1 OnClickBuyHint"));
			Assert.Contains("Store: purchase of adfree failed", HostRun.After(output, "tap OnClickBuyAdFree"));
			// No button refuses the tap as locked, so each failure comes from the store itself.
			Assert.DoesNotContain("locked: tap refused", output);
			Assert.Contains("Store: restore failed", HostRun.After(output, "tap OnClickRestore"));
			Assert.Contains("StorePopup/hintText: x2", HostRun.ShowAfter(output, "tap OnClickRestore"));
			Assert.Contains("popups: -", HostRun.Last(output, "show"));
			Assert.Equal("i:2", host.Pref("Wallet.Hint"));
			Assert.Null(host.Pref("Wallet.adfree"));
		}
	}

	[Fact]
	public void RemoveAdsOverlayCountsDownAndClosesWhileAdsRun() {
		using (HostRun host = new HostRun(unlocked: 2)) {
			// The ads start-up message is printed before the first command. The overlay appears on
			// level 2, and its buy fails. Seven seconds later its timer reads (1); four more
			// seconds close it while ads keep running.
			string output = host.Run("tap OnClickPlay", "wait 2", "tap OnClickNext", "show", "tap OnClickBuyAdFree", "wait 7", "show", "wait 4", "show");
			Assert.Contains("Ads: running banner interstitials videos", output.Substring(0, output.IndexOf("> tap OnClickPlay")));
			Assert.Contains("overlays: RemoveAdsOverlay", HostRun.After(output, "show"));
			Assert.Contains("Store: purchase of adfree failed", HostRun.After(output, "tap OnClickBuyAdFree"));
			Assert.Contains("RemoveAdsOverlay/timerText: (1)", HostRun.ShowAfter(output, "wait 7"));
			Assert.Contains("Ads: running", HostRun.After(output, "wait 4"));
			Assert.DoesNotContain("overlays:", HostRun.Last(output, "show"));
		}
	}

	[Fact]
	public void RemoveAdsOverlayStaysOneAcrossLevelsAndClosesWithThePlayScene() {
		using (HostRun host = new HostRun(unlocked: 3, cleared: 1)) {
			// Reset, next and previous each reload the level, yet the trailing "\n" proves only
			// one overlay is listed; going back to the level list closes it.
			string output = host.Run("tap OnClickPlay", "tap Package=Beginner OnClickPackage", "tap slot2 OnClickLevel", "wait 2",
				"tap OnClickReset", "tap OnClickNext", "tap OnClickPrev", "show", "tap OnClickBack", "show");
			Assert.Contains("overlays: RemoveAdsOverlay\n", HostRun.After(output, "show"));
			Assert.DoesNotContain("overlays:", HostRun.Last(output, "show"));
		}
	}

	[Fact]
	public void RateLevelAsksForARatingOrFeedback() {
		using (HostRun host = new HostRun(unlocked: 31, cleared: 1)) {
			// Level 30 is reached from Beginner's first page. Clearing it and taking the offer
			// with OnClickGet leads, after "next", to the rating choice popup.
			string[] toLevel30 = { "tap OnClickPlay", "tap Package=Beginner OnClickPackage", "tap slot30 OnClickLevel", "wait 3",
				"drag 0,0 0,1", "drag 1,0 1,1", "wait 6", "tap OnClickGet", "wait 3", "tap OnClickNext", "wait 2", "show" };
			string output = host.Run(toLevel30);
			Assert.Contains("popups: RateSelectionPopup", HostRun.Last(output, "show"));
			// This time "next" is tapped without OnClickGet. "no" opens the feedback popup, whose
			// OK opens the mail, after which the next level is still playable.
			output = host.Run("tap OnClickPlay", "tap Package=Beginner OnClickPackage", "tap slot30 OnClickLevel", "wait 3",
				"drag 0,0 0,1", "drag 1,0 1,1", "wait 6", "tap OnClickNext", "wait 2", "tap OnClickNo", "show", "tap OnClickOk", "drag 0,0 0,1", "show");
			Assert.Contains("popups: SendFeedBackPopup", HostRun.ShowAfter(output, "tap OnClickNo"));
			Assert.Contains("Feedback mail opened", HostRun.After(output, "tap OnClickOk"));
			Assert.Contains("MOVE:1/2", HostRun.Last(output, "show"));
		}
		using (HostRun host = new HostRun(unlocked: 31, cleared: 1)) {
			// A fresh host takes the "ok" branch instead: the rate popup opens, and rating opens
			// the store page and saves "rated":true.
			string output = host.Run("tap OnClickPlay", "tap Package=Beginner OnClickPackage", "tap slot30 OnClickLevel", "wait 3",
				"drag 0,0 0,1", "drag 1,0 1,1", "wait 6", "tap OnClickGet", "wait 3", "tap OnClickNext", "wait 2", "tap OnClickOk", "show", "tap OnClickRate", "show");
			Assert.Contains("popups: RatePopup", HostRun.ShowAfter(output, "tap OnClickOk"));
			Assert.Contains("Store: page opened", HostRun.After(output, "tap OnClickRate"));
			Assert.Contains("\"rated\":true", host.Pref("gamedata"));
			Assert.Contains("popups: -", HostRun.Last(output, "show"));
		}
	}

	[Fact]
	public void GameServiceSignInIsRefusedAndStaysSignedOut() {
		using (HostRun host = new HostRun(unlocked: 1)) {
			// The sign-in button is refused, the leaderboard button stays off, and the label still
			// reads "Sign in" afterwards.
			string output = host.Run("tap OnClickSetting", "tap OnClickAchievement", "show", "tap OnClickSignInOut", "tap OnClickLeaderboard", "show");
			Assert.Contains("signin/Text: Sign in", HostRun.After(output, "show"));
			Assert.Contains("Sign-in: refused", HostRun.After(output, "tap OnClickSignInOut"));
			Assert.Contains("the button for OnClickLeaderboard is off: tap refused", output);
			Assert.Contains("signin/Text: Sign in", HostRun.Last(output, "show"));
		}
	}

	[Fact]
	public void AchievementsAreReportedOnceAndRemembered() {
		using (HostRun host = new HostRun(unlocked: 2, hints: 3)) {
			// The hint is used twice, before and after a retry, yet the not-reported message
			// appears only once, and the achievement's _Achieved key is saved as 1.
			string output = host.Run("tap OnClickPlay", "wait 2", "tap OnClickNext", "wait 2", "tap OnClickHint", "tap OnClickRetry", "wait 2", "tap OnClickHint");
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(output, "achievement.igotit 100% not reported"));
			Assert.Equal("i:1", host.Pref("com.privelio.ap.lineconnecthex.achievement.igotit_Achieved"));
		}
	}

	[Fact]
	public void InfoPopupShowsItsTextAndCloses() {
		using (HostRun host = new HostRun(unlocked: 1)) {
			// With no server set, the video button opens the info popup with the network error
			// title, and its close button leaves no popup open.
			string output = host.Run("tap OnClickPlay", "wait 2", "tap OnClickVideo", "show", "tap OnClickClose", "show");
			Assert.Contains("InfoPopup/title: Network Error", HostRun.After(output, "show"));
			Assert.Contains("popups: -", HostRun.Last(output, "show"));
		}
	}
}
