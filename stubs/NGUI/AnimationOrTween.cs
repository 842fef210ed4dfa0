// Stand-in for NGUI's AnimationOrTween namespace: which way a tween or animation plays.
namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }
}
