// Stand-in for NGUI's TweenColor: tweens the colour of the widget on its object (see UITweener).
using UnityEngine;

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    [System.NonSerialized] UIWidget mWidget;
    [System.NonSerialized] bool mCached = false;

    private void Cache()
    {
        mCached = true;
        mWidget = GetComponent<UIWidget>();
    }

    public Color value
    {
        get
        {
            if (!mCached) Cache();
            return mWidget != null ? mWidget.color : Color.white;
        }
        set
        {
            if (!mCached) Cache();
            if (mWidget != null) mWidget.color = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Color.Lerp(from, to, factor);
    }

    /// <summary>
    /// Tweens the object's colour from what it is now to `color` over the duration; at once for a
    /// duration of 0.
    /// </summary>
    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        comp.from = comp.value;
        comp.to = color;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
