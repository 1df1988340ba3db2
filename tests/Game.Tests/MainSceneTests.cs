/*
 * Drives the whole game through HostRun, which runs a script of commands ("show", "tap <handler>",
 * "back", "pause", "resume") and returns the transcript. Tests read the output that follows a
 * command in that transcript and the saved prefs through host.Pref. The main scene opens the
 * attendance popup on the first start of a day, so the later scripts here begin by closing it with
 * "tap OnClosePopup".
 */
using System.IO;
using Xunit;

public class MainSceneTests {
	[Fact]
	public void FirstStartOfTheDayGrantsTheAttendRewardOnce() {
		using (HostRun host = new HostRun()) {
			string first = host.Run("show", "tap OnClosePopup", "show");
			Assert.Contains("popups: AttendPopup", HostRun.After(first, "show"));
			Assert.NotNull(host.Pref("Wallet.Hint"));
			Assert.Contains("popups: -", first.Substring(first.IndexOf("> tap OnClosePopup")));
			string second = host.Run("show");
			Assert.Contains("scene: MainScene", second);
			Assert.Contains("popups: -", second);
		}
	}

	[Fact]
	public void SettingsSwitchAndAreKept() {
		using (HostRun host = new HostRun()) {
			// The notice switch is tapped twice: the first tap unregisters every alarm and the
			// second registers the daily one again. LastIndexOf picks the output of the second
			// tap.
			string output = host.Run("tap OnClosePopup", "tap OnClickSetting", "show", "tap OnClickSettingBgm", "tap OnClickSettingSfx",
				"tap OnClickSettingNotice", "tap OnClickSettingNotice", "tap OnClickFeedBack", "show");
			Assert.Contains("popups: MenuPopup", HostRun.After(output, "show"));
			Assert.Contains("Sound: BGM off", output);
			Assert.Contains("Sound: SFX off", output);
			Assert.Contains("Alarms: all unregistered", HostRun.After(output, "tap OnClickSettingNotice"));
			Assert.Contains("Alarm daily", output.Substring(output.LastIndexOf("> tap OnClickSettingNotice")));
			Assert.Contains("Feedback mail opened", HostRun.After(output, "tap OnClickFeedBack"));
			Assert.Contains("popups: -", output.Substring(output.LastIndexOf("> show")));
			// The sound switches are saved as the integer 0 in the host's "i:" form, so they are
			// still off on the next start.
			Assert.Equal("i:0", host.Pref("BMSound.EnableBGM"));
			Assert.Equal("i:0", host.Pref("BMSound.EnableSFX"));
		}
	}

	[Fact]
	public void EscapeAsksAndLeavesOnlyWhenTold() {
		using (HostRun host = new HostRun()) {
			// The first "back" raises the escape alert and OnClickOk just closes it. After the
			// second "back", OnClickNo must be followed by a "show" that prints no scene line.
			string output = host.Run("tap OnClosePopup", "back", "show", "tap OnClickOk", "show", "back", "tap OnClickNo", "show");
			Assert.Contains("popups: EscapeAlertPopup", HostRun.After(output, "show"));
			Assert.Contains("popups: -", output.Substring(output.IndexOf("> tap OnClickOk")));
			Assert.DoesNotContain("> show\nscene", output.Substring(output.IndexOf("> tap OnClickNo")));
		}
	}

	[Fact]
	public void GoingToTheBackgroundRegistersTheComebackAlarms() {
		using (HostRun host = new HostRun()) {
			// Pausing registers the comeback alarms, and resuming returns to the main scene.
			string output = host.Run("tap OnClosePopup", "pause", "resume", "show");
			Assert.Contains("Alarm comeback0", HostRun.After(output, "pause"));
			Assert.Contains("scene: MainScene", HostRun.After(output, "show"));
		}
	}
}
