// Stand-in for Steamworks.NET's AppId_t: a Steam application's id, written as its number.
namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;

        public override string ToString()
        {
            return m_AppId.ToString();
        }
    }
}
