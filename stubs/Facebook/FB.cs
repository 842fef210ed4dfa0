// Stand-in for the Facebook SDK's FB class. Facebook sign-in is a service this machine doesn't
// have: the SDK never becomes initialised, nobody is logged in, and a login answers with an error.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>
        /// Initialisation finishes at once without a service: IsInitialized stays false.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null)
        {
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>
        /// Answers at once with an error result; no access token is made.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (callback != null)
            {
                callback(new LoginResult("Facebook is not available on this machine."));
            }
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }
    }
}
