// Stand-in for TextMesh Pro. The program imports its namespace `TMPro` and calls none of its
// members, so the stand-in only holds the namespace.
namespace TMPro
{
    internal static class TMP_Text
    {
    }
}
