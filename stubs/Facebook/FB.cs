// Stand-in for the Facebook SDK (Facebook.Unity): a sign-in service. It initialises, but nobody is
// signed in and a sign-in is refused: the callback gets a result carrying an error.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result);

	public interface ILoginResult
	{
		string Error { get; }
		bool Cancelled { get; }
	}

	public static class FB
	{
		class Refused : ILoginResult
		{
			public string Error { get { return "Sign-in is not available"; } }
			public bool Cancelled { get { return false; } }
		}

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return false; } }

		public static void Init(InitDelegate onInitComplete) {
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		/// <summary>Counts the app's activation for the SDK's statistics; nothing is sent.</summary>
		public static void ActivateApp() { }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
			if (callback != null) callback(new Refused());
		}

		public static void LogOut() { }
	}
}
