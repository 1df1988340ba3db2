// Stand-in for the game's server: a small HTTP server on 127.0.0.1 answering what the daily
// puzzle asks of it: the time, the ranking of today's and yesterday's tables, and the score save
// that the Playtomic stand-in sends. Scores are kept while it runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public sealed class GameServer : IDisposable
{
	class Score
	{
		public string playerid, playername;
		public int points;
		public Dictionary<string, string> fields;
		public long date;
	}

	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<string, List<Score>> tables = new Dictionary<string, List<Score>>();

	/// <summary>The address to give the game in its game-server setting.</summary>
	public string Address { get; private set; }

	/// <summary>Today as the server sees it (GMT); tests may set another.</summary>
	public Func<DateTime> Now = () => DateTime.UtcNow;

	public GameServer(int port) {
		Address = "127.0.0.1:" + port;
		listener.Prefixes.Add("http://" + Address + "/");
		listener.Start();
		Task.Run(Serve);
	}

	async Task Serve() {
		while (listener.IsListening) {
			HttpListenerContext context;
			try { context = await listener.GetContextAsync(); } catch { return; }
			string body;
			lock (tables) body = Answer(context.Request);
			byte[] bytes = Encoding.UTF8.GetBytes(body ?? "not found");
			context.Response.StatusCode = body == null ? 404 : 200;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	string Answer(HttpListenerRequest request) {
		switch (request.Url.AbsolutePath) {
		case "/api/time.php": return Now().ToString("yyyyMMddHHmmss");
		case "/support/leaderboard/top_rank.php": return Ranking(request.QueryString["playerid"]);
		case "/leaderboards/save": return Save(request.QueryString);
		}
		return null;
	}

	static string Table(DateTime day) { return "lineconnecthex_daily_" + day.ToString("yyMMdd"); }

	/// <summary>
	/// Each table's top 100, lowest time first, ranked by place; then the asking player's own
	/// entry again, ranked by place within the top 100 and by percentile below it.
	/// </summary>
	string Ranking(string playerid) {
		var answer = new Dictionary<string, List<object>>();
		DateTime today = Now().Date;
		foreach (var day in new[] { new { name = "today", date = today }, new { name = "yesterday", date = today.AddDays(-1) } }) {
			List<Score> scores;
			if (!tables.TryGetValue(Table(day.date), out scores)) scores = new List<Score>();
			List<Score> sorted = scores.OrderBy(s => s.points).ToList();
			var entries = sorted.Take(100).Select((s, i) => Entry(s, i + 1)).ToList();
			int place = sorted.FindIndex(s => s.playerid == playerid) + 1;
			if (place > 0)
				entries.Add(Entry(sorted[place - 1], place <= 100 ? place : (int)Math.Ceiling(100.0 * place / sorted.Count)));
			answer["lineconnecthex_daily_" + day.name] = entries;
		}
		return JsonSerializer.Serialize(answer);
	}

	static object Entry(Score s, int rank) {
		return new Dictionary<string, object> {
			{ "playerid", s.playerid }, { "playername", s.playername }, { "points", s.points }, { "rank", rank },
			{ "fields", s.fields }, { "date", s.date },
		};
	}

	/// <summary>Keeps the score; without duplicates a player keeps one, the lowest when lowest is asked.</summary>
	string Save(System.Collections.Specialized.NameValueCollection q) {
		string table = q["table"];
		if (string.IsNullOrEmpty(table) || string.IsNullOrEmpty(q["playerid"])) return "error";
		List<Score> scores;
		if (!tables.TryGetValue(table, out scores)) tables[table] = scores = new List<Score>();
		Score score = new Score {
			playerid = q["playerid"], playername = q["playername"], points = int.Parse(q["points"], CultureInfo.InvariantCulture),
			fields = (q["fields"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Split(new[] { ':' }, 2))
				.ToDictionary(f => f[0], f => f.Length > 1 ? f[1] : ""),
			date = (long)(Now() - new DateTime(1970, 1, 1)).TotalSeconds,
		};
		Score old = scores.FirstOrDefault(s => s.playerid == score.playerid);
		if (old != null && q["allowduplicates"] != "True") {
			bool lowest = q["lowest"] == "True";
			if (lowest ? score.points >= old.points : score.points <= old.points) return "ok";
			scores.Remove(old);
		}
		scores.Add(score);
		return "ok";
	}

	public void Dispose() { listener.Close(); }

	public static void Main(string[] args) {
		using (GameServer server = new GameServer(args.Length > 0 ? int.Parse(args[0]) : 8080)) {
			Console.WriteLine("game server on " + server.Address + " (end with an empty line or end of input)");
			string line;
			while ((line = Console.ReadLine()) != null && line.Length > 0) { }
		}
	}
}
