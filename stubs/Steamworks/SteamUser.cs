// Stand-in for Steamworks.NET's SteamUser: no user is signed in to Steam on this machine, so asking
// for the user's id throws, as Steamworks.NET does when the API is not initialised.
namespace Steamworks
{
    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            SteamAPI.ThrowNotInitialized();
            return default(CSteamID);
        }
    }
}
