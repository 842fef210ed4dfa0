// Stand-in for the mixpanel analytics SDK. The program imports its namespace `mixpanel` and calls
// none of its members, so the stand-in only holds the namespace.
namespace mixpanel
{
    internal static class Mixpanel
    {
    }
}
