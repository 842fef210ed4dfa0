/*
 * Reorders a TweenAlpha's from and to so that alpha rises when isIncreaseAlpha is true and falls
 * otherwise, then restarts the tween forward. When the tween's direction isn't Forward, the pair
 * is stored swapped.
 */
using UnityEngine;

public static class TweenAlphaExtension
{
    public static void PlayPingPong(this TweenAlpha tweenAlpha, bool isIncreaseAlpha)
    {
        var from = tweenAlpha.from;
        var to = tweenAlpha.to;

        // 加算する方向に反転
        if ((isIncreaseAlpha && from > to)
            || (!isIncreaseAlpha && from < to))
        {
            var tmp = from;
            from = to;
            to = tmp;
        }

        var isForward = tweenAlpha.direction == AnimationOrTween.Direction.Forward;
        tweenAlpha.from = isForward ? from : to;
        tweenAlpha.to = isForward ? to : from;

        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();
    }
}
