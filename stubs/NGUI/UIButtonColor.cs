// Stand-in for NGUI's UIButtonColor: tints its target widget with the colour of its state
// (normal, hover, pressed, disabled), at once or through a TweenColor over `duration`. The state
// follows the OnHover and OnPress messages the object gets.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    public float duration = 0.2f;

    [System.NonSerialized] protected Color mDefaultColor;
    [System.NonSerialized] protected State mState = State.Normal;
    [System.NonSerialized] protected UIWidget mWidget;
    [System.NonSerialized] protected bool mInitDone = false;
    [System.NonSerialized] protected bool mIsHovered = false;

    public State state
    {
        get { return mState; }
        set { SetState(value, false); }
    }

    /// <summary>
    /// The colour of the target in the normal state.
    /// </summary>
    public Color defaultColor
    {
        get
        {
            if (!mInitDone) OnInit();
            return mDefaultColor;
        }
        set
        {
            if (!mInitDone) OnInit();
            mDefaultColor = value;
            if (mState == State.Normal) UpdateColor(true);
        }
    }

    public virtual bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    protected virtual void Awake()
    {
        if (!mInitDone) OnInit();
    }

    /// <summary>
    /// Finds the target widget (on tweenTarget, by default this object) and keeps its colour as the
    /// normal one.
    /// </summary>
    protected virtual void OnInit()
    {
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        mWidget = tweenTarget.GetComponent<UIWidget>();
        mDefaultColor = mWidget != null ? mWidget.color : Color.white;
    }

    protected virtual void OnEnable()
    {
        if (!mInitDone) OnInit();
        SetState(isEnabled ? State.Normal : State.Disabled, true);
    }

    protected virtual void OnDisable()
    {
        if (mInitDone && tweenTarget != null)
        {
            SetState(State.Normal, true);
        }
    }

    protected virtual void OnHover(bool isOver)
    {
        if (!isEnabled) return;
        mIsHovered = isOver;
        SetState(isOver ? State.Hover : State.Normal, false);
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (!isEnabled) return;
        SetState(isPressed ? State.Pressed : (mIsHovered ? State.Hover : State.Normal), false);
    }

    public virtual void SetState(State state, bool instant)
    {
        if (!mInitDone) OnInit();
        if (mState == state) return;
        mState = state;
        UpdateColor(instant);
    }

    /// <summary>
    /// Gives the target the colour of the current state, at once or over `duration`.
    /// </summary>
    public void UpdateColor(bool instant)
    {
        if (!mInitDone) OnInit();
        if (tweenTarget == null) return;
        Color target;
        switch (mState)
        {
            case State.Hover: target = hover; break;
            case State.Pressed: target = pressed; break;
            case State.Disabled: target = disabledColor; break;
            default: target = mDefaultColor; break;
        }
        TweenColor tc = TweenColor.Begin(tweenTarget, duration, target);
        if (tc != null && instant)
        {
            tc.value = tc.to;
            tc.enabled = false;
        }
    }
}
