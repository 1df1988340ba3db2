// Stand-in for the Playtomic leaderboard SDK: a score is saved to the game-server stand-in (the
// address in the game-server setting); without it the save fails.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PDictionary : Dictionary<string, object>
{
	public float GetFloat(string key) { return ContainsKey(key) ? Convert.ToSingle(this[key]) : 0; }
	public void SetProperty(string key, object value) { this[key] = value; }
}

public class PlayerScore : PDictionary
{
	public string playername { get { return Get("playername") as string; } set { this["playername"] = value; } }
	public string playerid { get { return Get("playerid") as string; } set { this["playerid"] = value; } }
	public object points { get { return Get("points"); } set { this["points"] = value; } }
	public string table { get { return Get("table") as string; } set { this["table"] = value; } }
	public bool lowest { get { return Get("lowest") is bool b && b; } set { this["lowest"] = value; } }
	public bool allowduplicates { get { return Get("allowduplicates") is bool b && b; } set { this["allowduplicates"] = value; } }

	public PDictionary fields {
		get {
			IDictionary<string, object> d = Get("fields") as IDictionary<string, object>;
			if (d == null || d is PDictionary) return (PDictionary)d;
			PDictionary p = new PDictionary();
			foreach (var kv in d) p[kv.Key] = kv.Value;
			return p;
		}
		set { this["fields"] = value; }
	}

	object Get(string key) { return ContainsKey(key) ? this[key] : null; }
}

public static class Playtomic
{
	public class Response
	{
		public bool success;
	}

	class Requests : MonoBehaviour { }

	static Requests runner;

	/// <summary>
	/// The keys and URL are ignored in this stub, whereas Playtomic's Initialize keeps them for
	/// later requests; saves here go to a fixed host.
	/// </summary>
	public static void Initialize(string publicKey, string privateKey, string url) { }

	public static class Leaderboards
	{
		/// <summary>Saves the score to its table; the callback says whether the server took it.</summary>
		public static void Save(PlayerScore score, Action<Response> callback) {
			if (runner == null) runner = new GameObject("Playtomic").AddComponent<Requests>();
			string fields = score.fields == null ? "" : string.Join(",", score.fields.Select(kv => kv.Key + ":" + kv.Value));
			string query = string.Join("&", new[] {
				"table=" + score.table, "playerid=" + score.playerid, "playername=" + score.playername,
				"points=" + score.points, "lowest=" + score.lowest, "allowduplicates=" + score.allowduplicates, "fields=" + fields,
			}.Select(p => p.Substring(0, p.IndexOf('=') + 1) + Uri.EscapeDataString(p.Substring(p.IndexOf('=') + 1))));
			runner.StartCoroutine(Send(new WWW("http://playtomic/leaderboards/save?" + query), callback));
		}

		static IEnumerator Send(WWW www, Action<Response> callback) {
			yield return www;
			if (callback != null) callback(new Response { success = www.error == null && www.text.Trim() == "ok" });
		}
	}
}
