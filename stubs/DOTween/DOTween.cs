// Stand-in for the DOTween tweening library. The program imports its namespace `DG.Tweening` and
// calls none of its members, so the stand-in only holds the namespace.
namespace DG.Tweening
{
    internal static class DOTween
    {
    }
}
