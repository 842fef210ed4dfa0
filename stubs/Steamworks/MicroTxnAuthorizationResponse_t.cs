// Stand-in for Steamworks.NET's MicroTxnAuthorizationResponse_t: the answer of the Steam overlay
// to an in-game purchase (app id, order id, whether the user authorised it). The stand-in never
// sends one, so no purchase is ever authorised through it.
namespace Steamworks
{
    public struct MicroTxnAuthorizationResponse_t
    {
        public uint m_unAppID;
        public ulong m_ulOrderID;
        public byte m_bAuthorized;
    }
}
