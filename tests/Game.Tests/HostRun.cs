using System;
using System.Diagnostics;
using System.IO;

/// <summary>Runs the host, the game's start, as a player would: commands in, what it shows out.</summary>
public sealed class HostRun : IDisposable {
	public readonly string Prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");

	public string Run(params string[] commands) {
		string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + host + "\" --prefs \"" + Prefs + "\"") {
			RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
		};
		start.Environment.Remove("GAME_SERVER");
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

	public void Dispose() { File.Delete(Prefs); }
}
