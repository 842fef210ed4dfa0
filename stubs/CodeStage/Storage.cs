// Stand-in for CodeStage Anti-Cheat Toolkit's namespace CodeStage.AntiCheat.Storage. The program
// imports it and uses none of its names (its ObscuredPrefs is the one of ObscuredTypes), so the
// stand-in only holds the namespace.
namespace CodeStage.AntiCheat.Storage
{
    internal static class Storage
    {
    }
}
