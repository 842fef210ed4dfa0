// Stand-in for BestHTTP's AuthenticationTypes: how a request authenticates (the program's
// Credentials keep one; it only uses Unknown, which lets the server say).
namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown,
    }
}
