/*
 * Holds static references to the platform, billing, social, analytics and ad services, so callers
 * reach each one through a single place.
 */
namespace PriveLio
{
	public static class Context {
		public static PlatformContext			BMPlatform;
		public static UncleBillContext			UncleBill;
		public static SocialPlatformContext		SocialPlatformBase;
		public static FlurryHelper				Flurry;
		public static DWATTHelper				DWATT;
		public static AdManager					AdManager;
		public static AppsFlyerManager			AppsFlyerHelper;
	}
}
