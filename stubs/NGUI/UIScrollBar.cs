// Stand-in for NGUI's UIScrollBar: the bar of a scroll view. Its value (0 to 1) is where the view
// stands in its content and barSize how much of the content the view shows; the foreground
// widget's drawn part shows both.
using UnityEngine;

public class UIScrollBar : UISlider
{
    [SerializeField] protected float mSize = 1f;

    /// <summary>
    /// The part of the content that the view shows, from 0 to 1.
    /// </summary>
    public float barSize
    {
        get { return mSize; }
        set
        {
            float size = Mathf.Clamp01(value);
            if (mSize == size) return;
            mSize = size;
            ForceUpdate();
        }
    }

    protected override void ForceUpdate()
    {
        if (mFG == null) return;
        float start = (1f - mSize) * value;
        mFG.drawRegion = new Vector4(0f, 1f - start - mSize, 1f, 1f - start);
    }
}
