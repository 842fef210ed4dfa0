// Stand-in for Steamworks.NET's SteamUtils: with the API not initialised (see SteamAPI) asking for
// the app id throws, as Steamworks.NET does.
namespace Steamworks
{
    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            SteamAPI.ThrowNotInitialized();
            return default(AppId_t);
        }
    }
}
