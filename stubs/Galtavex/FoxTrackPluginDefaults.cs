// Stand-in for the Fox tracking plug-in's native calls, which Galtavex.Fox forwards to. This
// machine has no tracking service: nothing is sent, no conversion is ever completed and no id is
// handed out; the user info is kept as the plug-in keeps it on the device.
namespace Galtavex
{
	public static class FoxTrackPluginDefaults
	{
		private static string userInfo = string.Empty;

		public static void activate(FoxConfig config)
		{
		}

		public static void trackInstall()
		{
		}

		public static void trackInstall(FoxTrackOption option)
		{
		}

		public static void trackSession()
		{
		}

		public static void trackEvent(FoxEvent foxEvent)
		{
		}

		public static void trackEventByBrowser(string url)
		{
		}

		public static bool isConversionCompleted()
		{
			return false;
		}

		public static void setUserInfo(string info)
		{
			userInfo = info ?? string.Empty;
		}

		public static string getUserInfo()
		{
			return userInfo;
		}

		public static string getXuniqId()
		{
			return string.Empty;
		}
	}
}
