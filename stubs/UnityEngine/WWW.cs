// Stand-in for UnityEngine.WWW: a real HTTP GET through HttpClient. Every request goes to the
// address in the game-server setting (Application.GameServerSetting), keeping its path and query;
// without the setting the request fails at once and nothing leaves the machine.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<byte[]> request;

		public string url { get; private set; }

		public WWW(string url) {
			this.url = url;
			string server = Environment.GetEnvironmentVariable(Application.GameServerSetting);
			if (string.IsNullOrEmpty(server)) {
				request = Task.FromException<byte[]>(new HttpRequestException("Cannot resolve destination host"));
				return;
			}
			Uri uri = new Uri(url), to = new Uri(server.Contains("://") ? server : "http://" + server);
			Interlocked.Increment(ref pending);
			request = client.GetByteArrayAsync(new UriBuilder(uri) { Scheme = to.Scheme, Host = to.Host, Port = to.Port }.Uri);
			request.ContinueWith(t => Interlocked.Decrement(ref pending));
		}

		static int pending;

		/// <summary>Requests still on their way.</summary>
		internal static int Pending { get { return pending; } }

		public bool isDone { get { return request.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }

		public string error {
			get { return !isDone ? null : request.IsFaulted ? request.Exception.InnerException.Message : null; }
		}

		public byte[] bytes { get { return isDone && !request.IsFaulted ? request.Result : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { return new Texture2D(0, 0); } }
	}
}
