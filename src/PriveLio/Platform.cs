using System;

namespace PriveLio
{
	public enum StoreType {
		GooglePlay,
		AppleAppStore,
	}

	/// <summary>The platform: puts the service objects into Context before anything reads them.</summary>
	public static class Platform {
		public class PlatformInfo {
			public StoreType storeType;
		}

		/// <summary>A desktop player build sells through the Google store's flow, not Apple's.</summary>
		public static readonly PlatformInfo Info = new PlatformInfo { storeType = StoreType.GooglePlay };

		public static void Init() {
			Context.BMPlatform = new PlatformContext();
			Context.UncleBill = new UncleBillContext();
			Context.SocialPlatformBase = new SocialPlatformContext();
			Context.Flurry = new FlurryHelper();
			Context.DWATT = new DWATTHelper();
			Context.AdManager = new AdManager();
			Context.AppsFlyerHelper = new AppsFlyerManager();
		}

		/// <summary>Runs a callback from a service on the game's thread; here there is only one.</summary>
		public static void SafeCallback(Action callback) {
			if (callback != null) callback();
		}
	}
}
