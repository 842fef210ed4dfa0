// Stand-in for NGUI's UIProgressBar: a value from 0 to 1 shown by its foreground widget (the
// filled part of a filled sprite, else the drawn part of the widget); a change of the value runs
// its onChange list. Dragging it (OnDragEnd) calls onDragFinished.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
    public delegate void OnDragFinished();

    /// <summary>
    /// The bar whose onChange list is running.
    /// </summary>
    public static UIProgressBar current;

    public OnDragFinished onDragFinished;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected UIWidget mBG;
    [SerializeField] protected UIWidget mFG;
    [SerializeField] protected float mValue = 1f;

    public UIWidget foregroundWidget
    {
        get { return mFG; }
        set
        {
            mFG = value;
            ForceUpdate();
        }
    }

    public UIWidget backgroundWidget
    {
        get { return mBG; }
        set { mBG = value; }
    }

    /// <summary>
    /// From 0 to 1.
    /// </summary>
    public float value
    {
        get { return mValue; }
        set
        {
            float before = mValue;
            mValue = Mathf.Clamp01(value);
            if (before == mValue) return;
            ForceUpdate();
            if (current != null) return;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = null;
            }
        }
    }

    protected virtual void Start()
    {
        ForceUpdate();
    }

    protected virtual void OnDragEnd()
    {
        if (onDragFinished != null) onDragFinished();
    }

    /// <summary>
    /// Shows the value on the foreground widget.
    /// </summary>
    protected virtual void ForceUpdate()
    {
        if (mFG == null) return;
        UIBasicSprite sprite = mFG as UIBasicSprite;
        if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
        {
            sprite.fillAmount = value;
        }
        else
        {
            mFG.drawRegion = new Vector4(0f, 0f, value, 1f);
        }
    }
}
