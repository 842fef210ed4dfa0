// Stand-in for Steamworks.NET's SteamAPI: this machine has no Steam client, so the API is never
// initialised and no callback is ever pending when RunCallbacks pumps them.
namespace Steamworks
{
    public static class SteamAPI
    {
        /// <summary>
        /// Without a Steam client there is nothing to start: always false.
        /// </summary>
        public static bool Init()
        {
            return false;
        }

        /// <summary>
        /// Delivers the pending platform callbacks; with no Steam client there are none.
        /// </summary>
        public static void RunCallbacks()
        {
        }

        internal static void ThrowNotInitialized()
        {
            throw new System.InvalidOperationException("Steamworks is not initialized.");
        }
    }
}
