// Stand-in for NGUI's UIScrollView: moves its panel's content under the panel's view (the
// transform one way, the clipping offset the other), by drags, the scroll wheel, momentum and
// springs, keeps the content within the view when asked, and keeps its scroll bars in step.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
        Custom,
    }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    private const float scrollWheelFactor = 0.25f;
    private const float momentumAmount = 35f;

    public bool restrictWithinPanel = true;
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    public UIProgressBar verticalScrollBar;
    public OnDragNotification onDragFinished;

    /// <summary>
    /// How fast the content still moves after a drag, in the panel's space per second.
    /// </summary>
    [System.NonSerialized] public Vector3 currentMomentum = Vector3.zero;

    [System.NonSerialized] UIPanel mPanel;
    [System.NonSerialized] bool mPressed = false;
    [System.NonSerialized] bool mIgnoreCallbacks = false;
    [System.NonSerialized] bool mCalculatedBounds = false;
    [System.NonSerialized] Bounds mBounds;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = GetComponent<UIPanel>();
            return mPanel;
        }
    }

    /// <summary>
    /// The box around the content, in the panel's space.
    /// </summary>
    public Bounds bounds
    {
        get
        {
            if (!mCalculatedBounds)
            {
                mCalculatedBounds = true;
                mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
            }
            return mBounds;
        }
    }

    internal bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; }
    }

    internal bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
    }

    /// <summary>
    /// Whether the content is higher than the view.
    /// </summary>
    public virtual bool shouldMoveVertically
    {
        get
        {
            float size = bounds.size.y;
            if (panel != null) size += panel.clipSoftness.y * 2f;
            return Mathf.RoundToInt(size - ViewSize().y) > 0;
        }
    }

    private Vector2 ViewSize()
    {
        return panel != null ? panel.GetViewSize() : Vector2.zero;
    }

    void Start()
    {
        if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
        UpdateScrollbars(true);
    }

    /// <summary>
    /// The content changed: its box is measured again when next needed.
    /// </summary>
    public void InvalidateBounds()
    {
        mCalculatedBounds = false;
    }

    /// <summary>
    /// Stops a spring that is moving the panel.
    /// </summary>
    public void DisableSpring()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
    }

    /// <summary>
    /// Moves the content by the offset (the view the other way).
    /// </summary>
    public virtual void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        if (panel != null)
        {
            Vector2 co = panel.clipOffset;
            co.x -= relative.x;
            co.y -= relative.y;
            panel.clipOffset = co;
        }
        UpdateScrollbars(false);
    }

    /// <summary>
    /// How far the content must move to come back within the view: a content smaller than the
    /// view goes to the side its contentPivot names.
    /// </summary>
    private Vector3 ConstrainOffset()
    {
        if (panel == null) return Vector3.zero;
        Bounds b = bounds;
        Vector4 cr = panel.finalClipRegion;
        Vector2 soft = panel.clipSoftness;
        float viewLeft = cr.x - cr.z * 0.5f + soft.x;
        float viewRight = cr.x + cr.z * 0.5f - soft.x;
        float viewBottom = cr.y - cr.w * 0.5f + soft.y;
        float viewTop = cr.y + cr.w * 0.5f - soft.y;
        Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
        Vector3 offset = Vector3.zero;
        if (canMoveHorizontally)
        {
            offset.x = Constrain(b.min.x, b.max.x, viewLeft, viewRight, pv.x);
        }
        if (canMoveVertically)
        {
            offset.y = Constrain(b.min.y, b.max.y, viewBottom, viewTop, pv.y);
        }
        return offset;
    }

    private static float Constrain(float min, float max, float viewMin, float viewMax, float pivot)
    {
        float size = max - min;
        float view = viewMax - viewMin;
        if (size <= view)
        {
            float target = Mathf.Lerp(viewMin, viewMax - size, pivot);
            return target - min;
        }
        if (min > viewMin) return viewMin - min;
        if (max < viewMax) return viewMax - max;
        return 0f;
    }

    /// <summary>
    /// Brings the content back within the view, at once or through a spring; false if it was
    /// within it already.
    /// </summary>
    public bool RestrictWithinBounds(bool instant)
    {
        return RestrictWithinBounds(instant, true, true);
    }

    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        Vector3 offset = ConstrainOffset();
        if (!horizontal) offset.x = 0f;
        if (!vertical) offset.y = 0f;
        if (offset.sqrMagnitude <= 0.1f) return false;
        if (instant)
        {
            MoveRelative(offset);
            currentMomentum = Vector3.zero;
        }
        else
        {
            SpringPanel.Begin(gameObject, transform.localPosition + offset, 13f);
        }
        return true;
    }

    /// <summary>
    /// Moves the view to a place in its content: 0 is the left or top end, 1 the right or bottom.
    /// </summary>
    private void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        if (panel == null) return;
        DisableSpring();
        Bounds b = bounds;
        Vector4 cr = panel.finalClipRegion;
        Vector2 soft = panel.clipSoftness;
        float viewWidth = cr.z - soft.x * 2f;
        float viewHeight = cr.w - soft.y * 2f;
        Vector3 move = Vector3.zero;
        if (canMoveHorizontally)
        {
            float left = Mathf.Lerp(b.min.x, Mathf.Max(b.min.x, b.max.x - viewWidth), x);
            move.x = (cr.x - cr.z * 0.5f + soft.x) - left;
        }
        if (canMoveVertically)
        {
            float top = Mathf.Lerp(b.max.y, Mathf.Min(b.max.y, b.min.y + viewHeight), y);
            move.y = (cr.y + cr.w * 0.5f - soft.y) - top;
        }
        mIgnoreCallbacks = true;
        MoveRelative(move);
        mIgnoreCallbacks = false;
        if (updateScrollbars) UpdateScrollbars(false);
    }

    /// <summary>
    /// Moves the content back to its start, the place its contentPivot names.
    /// </summary>
    public void ResetPosition()
    {
        InvalidateBounds();
        Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
        SetDragAmount(pv.x, 1f - pv.y, true);
    }

    /// <summary>
    /// Moves the content to where the scroll bars say.
    /// </summary>
    public void UpdatePosition()
    {
        if (mIgnoreCallbacks || verticalScrollBar == null) return;
        mIgnoreCallbacks = true;
        SetDragAmount(0f, verticalScrollBar.value, false);
        mIgnoreCallbacks = false;
    }

    void OnScrollBar()
    {
        if (!mIgnoreCallbacks) UpdatePosition();
    }

    /// <summary>
    /// Sets the scroll bars from where the view stands in the content and how much it shows.
    /// </summary>
    public void UpdateScrollbars()
    {
        UpdateScrollbars(true);
    }

    public virtual void UpdateScrollbars(bool recalculateBounds)
    {
        if (panel == null) return;
        if (recalculateBounds) InvalidateBounds();
        if (verticalScrollBar == null) return;
        Bounds b = bounds;
        Vector4 cr = panel.finalClipRegion;
        bool wasIgnoring = mIgnoreCallbacks;
        mIgnoreCallbacks = true;
        SetBar(verticalScrollBar, b.min.y, b.max.y, cr.y + cr.w * 0.5f, cr.w);
        mIgnoreCallbacks = wasIgnoring;
    }

    /// <summary>
    /// Sets a vertical bar: 0 with the view at the top of the content, 1 at its bottom.
    /// </summary>
    private static void SetBar(UIProgressBar bar, float min, float max, float viewTop, float view)
    {
        float size = max - min;
        float travel = size - view;
        float amount = 0f;
        if (travel > 0f) amount = (max - viewTop) / travel;
        UIScrollBar sb = bar as UIScrollBar;
        if (sb != null) sb.barSize = size > 0f ? Mathf.Clamp01(view / size) : 1f;
        bar.value = Mathf.Clamp01(amount);
    }

    /// <summary>
    /// A press on the content starts a drag; its release ends it and brings the content back within
    /// the view.
    /// </summary>
    public void Press(bool pressed)
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        if (pressed)
        {
            mPressed = true;
            currentMomentum = Vector3.zero;
            DisableSpring();
        }
        else if (mPressed)
        {
            mPressed = false;
            if (restrictWithinPanel) RestrictWithinBounds(false);
            if (onDragFinished != null) onDragFinished();
        }
    }

    /// <summary>
    /// Moves the content with a drag along the directions it may move in.
    /// </summary>
    public void Drag(Vector2 delta)
    {
        if (!enabled || !mPressed) return;
        Vector3 offset = new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f);
        currentMomentum = offset * momentumAmount * 0.1f;
        MoveRelative(offset);
    }

    /// <summary>
    /// The scroll wheel: moves the content through its momentum.
    /// </summary>
    public void Scroll(float delta)
    {
        if (!enabled || !gameObject.activeInHierarchy || scrollWheelFactor == 0f) return;
        DisableSpring();
        float amount = delta * scrollWheelFactor * momentumAmount;
        if (canMoveVertically) currentMomentum.y -= amount;
        else currentMomentum.x += amount;
    }

    void LateUpdate()
    {
        if (mPressed || currentMomentum.sqrMagnitude < 0.0001f) return;
        Vector3 move = NGUIMath.SpringDampen(ref currentMomentum, 9f, Time.deltaTime);
        MoveRelative(move);
        if (restrictWithinPanel) RestrictWithinBounds(false, canMoveHorizontally, canMoveVertically);
        if (currentMomentum.sqrMagnitude < 0.0001f) currentMomentum = Vector3.zero;
    }
}
