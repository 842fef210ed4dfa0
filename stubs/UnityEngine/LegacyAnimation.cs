// Stand-in for the game engine: the legacy Animation component. No clips ship, so nothing plays.
namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
        public bool isPlaying => false;

        public bool Play() => false;
    }
}
