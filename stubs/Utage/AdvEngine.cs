// Stand-in for the Utage visual-novel engine. The program imports its namespace `Utage` and calls
// none of its members, so the stand-in only holds the namespace.
namespace Utage
{
    internal static class AdvEngine
    {
    }
}
