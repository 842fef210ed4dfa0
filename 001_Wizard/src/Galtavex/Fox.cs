/*
 * Static facade that forwards every call unchanged to FoxTrackPluginDefaults and keeps no state,
 * so all behavior and any needed call order live there.
 */
namespace Galtavex {

public class Fox {
    /// <summary>
    /// The config is passed on as is, with no null check here.
    /// </summary>
    public static void activate(FoxConfig config) {
        FoxTrackPluginDefaults.activate(config);
    }

    public static void trackInstall() {
        FoxTrackPluginDefaults.trackInstall();
    }
    /// <summary>
    /// Overload that passes the option through; the parameterless form calls the option-less
    /// variant instead.
    /// </summary>
    public static void trackInstall(FoxTrackOption option) {
        FoxTrackPluginDefaults.trackInstall(option);
    }
    public static void trackSession() {
        FoxTrackPluginDefaults.trackSession();
    }
    public static void trackEvent(FoxEvent foxEvent) {
        FoxTrackPluginDefaults.trackEvent (foxEvent);
    }
    public static void trackEventByBrowser(string url) {
        FoxTrackPluginDefaults.trackEventByBrowser (url);
    }
    /// <summary>
    /// Returns the forwarded result directly, without caching.
    /// </summary>
    public static bool isConversionCompleted() {
        return FoxTrackPluginDefaults.isConversionCompleted ();
    }
    public static void setUserInfo(string userInfo) {
        FoxTrackPluginDefaults.setUserInfo (userInfo);
    }
    public static string getUserInfo() {
        return FoxTrackPluginDefaults.getUserInfo ();
    }
    public static string getXuniqId() {
        return FoxTrackPluginDefaults.getXuniqId ();
    }
}

}
