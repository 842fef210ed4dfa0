// Stand-in for SteamManager, the component that Steamworks.NET ships to start the Steam API once:
// reading Initialized tries to start it, which fails on this machine with no Steam client.
public class SteamManager
{
    public static bool Initialized
    {
        get { return Steamworks.SteamAPI.Init(); }
    }
}
