/*
 * Fades GameObjects in or out by configuring an alpha tween component on them. The GameObject
 * helpers first end any tween already on the object, add the component if it is missing, then set
 * a 0.3 second linear fade with no delay, from alpha 1 to 0 for fade out or 0 to 1 for fade in. A
 * finish callback runs when the tween ends, and one variant deactivates the object after fading
 * out. RemoveFadeObject destroys the tween component when there is one.
 */
using System;
using UnityEngine;
using Cute;

public class FadeUtility
{
    private const float FADE_FROM_ALPHA = 1f;
    private const float FADE_TO_ALPHA = 0f;
    private const float FADE_DURATION = 0.3f;
    private const float FADE_DELAY = 0f;
    //動くカーブを作る場合はAnimationCurveを使う必要がある。
    private static readonly AnimationCurve FADE_ALPHA_ANIM_CURVE = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    public static void FadeInGameObject(GameObject obj, Action onFinish = null)
    {
        // Ends a running fade before the new one is configured, so two fades do not act on the
        // object at once.
        FadeFinish(obj);
        FadeInObject(NGUITools.AddMissingComponent<UITweenAlpha>(obj),
            () => onFinish.Call());
    }

    public static void FadeOutGameObject(GameObject obj, Action onFinish = null)
    {
        FadeFinish(obj);
        FadeOutObject(NGUITools.AddMissingComponent<UITweenAlpha>(obj),
            () => onFinish.Call());
    }

    public static void FadeOutObjectAndNonActive(GameObject obj)
    {
        FadeFinish(obj);
        // Deactivation waits for the finish callback, so the object stays visible until the fade
        // out is done.
        FadeOutObject(NGUITools.AddMissingComponent<UITweenAlpha>(obj),
            () => { obj.SetActive(false); });
    }

    public static void RemoveFadeObject(GameObject obj)
    {
        UITweenAlpha tweenAlpha = obj.GetComponent<UITweenAlpha>();
        if (tweenAlpha != null) UnityEngine.Object.Destroy(tweenAlpha);
    }

    public static void FadeFinish(GameObject obj)
    {
        UITweenAlpha tweenAlpha = obj.GetComponent<UITweenAlpha>();
        if (tweenAlpha == null) return;
        tweenAlpha.End();
    }

    public static void FadeOutObject(UITweenAlpha tweenAlpha, Action onFinish = null)
    {
        if (tweenAlpha == null)
        {
            return;
        }

        // A curve already on the component is kept; only a component with none gets the shared
        // linear curve.
        if (tweenAlpha._curve == null)
        {
            tweenAlpha._curve = FADE_ALPHA_ANIM_CURVE;
            tweenAlpha._curve.postWrapMode = WrapMode.Once;
            tweenAlpha._curve.preWrapMode = WrapMode.Once;
        }

        tweenAlpha._from = FADE_FROM_ALPHA;
        tweenAlpha._to = FADE_TO_ALPHA;
        tweenAlpha._endTime = FADE_DURATION;
        tweenAlpha._delayTime = FADE_DELAY;
        // Replaces any earlier finish callback on this component, so only the latest fade's
        // onFinish is called.
        tweenAlpha._finishCallBack = (ta) =>  onFinish.Call();

        tweenAlpha.PlayForward(true);
    }

    public static void FadeInObject(UITweenAlpha tweenAlpha, Action onFinish = null)
    {
        if (tweenAlpha == null)
        {
            return;
        }

        if (tweenAlpha._curve == null)
        {
            tweenAlpha._curve = FADE_ALPHA_ANIM_CURVE;
            tweenAlpha._curve.postWrapMode = WrapMode.Once;
            tweenAlpha._curve.preWrapMode = WrapMode.Once;
        }

        // Same constants as fade out with from and to swapped, giving alpha 0 up to 1 over 0.3
        // seconds.
        tweenAlpha._from = FADE_TO_ALPHA;
        tweenAlpha._to = FADE_FROM_ALPHA;
        tweenAlpha._endTime = FADE_DURATION;
        tweenAlpha._delayTime = FADE_DELAY;
        tweenAlpha._finishCallBack = (ta) => onFinish.Call();

        tweenAlpha.PlayForward(true);
    }
}
