using System;
using System.Diagnostics;
using System.IO;

/// <summary>Runs the host, the game's start, as a player would: commands in, what it shows out.</summary>
public sealed class HostRun : IDisposable {
	public readonly string Prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");

	/// <summary>The game-server setting for the run; none is offline.</summary>
	public string Server;

	public HostRun() { }

	/// <summary>
	/// A player who saw today's reward, with the first package open: its first levels unlocked
	/// (those before `cleared` cleared with three stars) and some hints.
	/// </summary>
	public HostRun(int unlocked, int cleared = 0, int hints = 0, string gameData = null) {
		var prefs = new System.Collections.Generic.Dictionary<string, string> {
			{ "REWARD_TIME", "s:" + DateTime.Today.ToString("yyyy/MM/dd") },
			{ "Wallet.Hint", "i:" + hints },
			{ "package_beginner1", "s:{\"locked\":false}" },
			{ "PriveLio.Profile.ADID", "s:me" },
		};
		if (gameData != null) prefs["gamedata"] = "s:" + gameData;
		for (int i = 0; i < unlocked; i++)
			prefs["level_beginner1_" + i] = "s:" + (i < cleared ? "{\"locked\":false,\"didClear\":true,\"bestStarCount\":3}" : "{\"locked\":false}");
		File.WriteAllText(Prefs, System.Text.Json.JsonSerializer.Serialize(prefs));
	}

	public string Run(params string[] commands) { return Start("", commands); }

	/// <summary>The level editor's example: the board's size, then its commands.</summary>
	public string Editor(params string[] commands) { return Start("editor ", commands); }

	string Start(string mode, string[] commands) {
		string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + host + "\" " + mode + "--prefs \"" + Prefs + "\"") {
			RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
		};
		start.Environment.Remove("GAME_SERVER");
		if (Server != null) start.Environment["GAME_SERVER"] = Server;
		using (Process p = Process.Start(start)) {
			p.StandardInput.Write(string.Join("\n", commands) + "\n");
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
		}
	}

	/// <summary>The text between the echo of one command and the next.</summary>
	public static string After(string output, string command) {
		int i = output.IndexOf("> " + command + "\n");
		if (i < 0) return "";
		int end = output.IndexOf("\n> ", i + 1);
		return end < 0 ? output.Substring(i) : output.Substring(i, end - i);
	}

	/// <summary>What the first show after the first such command printed.</summary>
	public static string ShowAfter(string output, string command) {
		int i = output.IndexOf("> " + command + "\n");
		return i < 0 ? "" : After(output.Substring(i), "show");
	}

	/// <summary>A value the game kept in PlayerPrefs, as stored ("i:3", "s:text"), or null.</summary>
	public string Pref(string key) {
		var prefs = System.Text.Json.JsonSerializer.Deserialize<System.Collections.Generic.Dictionary<string, string>>(File.ReadAllText(Prefs));
		string value;
		return prefs.TryGetValue(key, out value) ? value : null;
	}

	/// <summary>The text from the echo of the last such command on.</summary>
	public static string Last(string output, string command) {
		int i = output.LastIndexOf("> " + command + "\n");
		return i < 0 ? "" : output.Substring(i);
	}

	public void Dispose() { File.Delete(Prefs); }
}
