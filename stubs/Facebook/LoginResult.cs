// Stand-in for the Facebook SDK's login result: the stand-in FB only ever answers with an error.
namespace Facebook.Unity
{
    internal class LoginResult : ILoginResult
    {
        public LoginResult(string error)
        {
            Error = error;
        }

        public string Error { get; private set; }

        public bool Cancelled { get { return false; } }

        public string RawResult { get { return null; } }
    }
}
