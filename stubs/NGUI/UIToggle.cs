// Stand-in for NGUI's UIToggle: a check box, or a radio button when it has a group. A click flips
// it; a change of its value shows or hides its active sprite and runs its onChange list, and
// switching one of a group on switches the others of that group off.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
    private static readonly List<UIToggle> list = new List<UIToggle>();

    /// <summary>
    /// The toggle whose onChange list is running.
    /// </summary>
    public static UIToggle current;

    public int group = 0;
    public UIWidget activeSprite;
    public bool startsActive = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [System.NonSerialized] bool mIsActive = true;
    [System.NonSerialized] bool mStarted = false;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value) Set(value);
        }
    }

    void OnEnable()
    {
        if (!list.Contains(this)) list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    void Start()
    {
        if (mStarted) return;
        mStarted = true;
        mIsActive = !startsActive;
        Set(startsActive, false);
    }

    void OnClick()
    {
        if (enabled && isColliderEnabled) value = !value;
    }

    private bool isColliderEnabled
    {
        get
        {
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
    }

    public void Set(bool state, bool notify = true)
    {
        if (!mStarted)
        {
            mStarted = true;
            mIsActive = !state;
        }
        if (mIsActive == state) return;

        if (state && group != 0)
        {
            foreach (UIToggle other in list.ToArray())
            {
                if (other != this && other != null && other.group == group && other.mIsActive) other.Set(false, notify);
            }
        }

        mIsActive = state;
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;

        if (notify && current == null)
        {
            UIToggle previous = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = previous;
            }
        }
    }
}
