// Stand-in for TwitterKit's TwitterSession, the signed-in Twitter user's session that the
// program's ITwitter interface hands around. Twitter sign-in is a service this machine doesn't
// have, so no session is ever made by the stand-in; the program reads none of its members.
namespace TwitterKit.Unity
{
    public class TwitterSession
    {
    }
}
