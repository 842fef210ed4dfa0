// Stand-in for the Facebook SDK's AccessToken: the signed-in user's token. Without the service
// (see FB) there is never a current one.
namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; private set; }
    }
}
