// Stand-in for Steamworks.NET's CSteamID: a Steam user's 64-bit id, written as its number.
namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;

        public override string ToString()
        {
            return m_SteamID.ToString();
        }
    }
}
