// Stand-in for NGUI's UIPanel: the container that its widgets would be drawn by. It keeps its
// alpha, depth, sorting order and clipping region (the view of a scroll view: a rectangle around
// baseClipRegion, moved by clipOffset), tells its listeners when the clipping moves, and says
// whether a point or widget is inside the view. Nothing is drawn.
using UnityEngine;

public class UIPanel : UIRect
{
    public enum Clipping
    {
        None,
        TextureMask,
        SoftClip,
        ConstrainButDontClip,
    }

    /// <summary>
    /// Depths that the screens give their panels.
    /// </summary>
    public static class UIPanelCommonDepthType
    {
        /// <summary>
        /// A message dialog: above the screens' own dialogs (up to 900) and below the video
        /// overlay (5000).
        /// </summary>
        public const int DIALOG_MESSAGE = 1000;
    }

    public delegate void OnClippingMoved(UIPanel panel);

    public OnClippingMoved onClipMove;

    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth = 0;
    [SerializeField] int mSortingOrder = 0;
    [SerializeField] Clipping mClipping = Clipping.None;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
    [SerializeField] Vector2 mClipOffset = Vector2.zero;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public int sortingOrder
    {
        get { return mSortingOrder; }
        set { mSortingOrder = value; }
    }

    public Clipping clipping
    {
        get { return mClipping; }
        set { mClipping = value; }
    }

    /// <summary>
    /// The clipping rectangle before clipOffset: centre x, centre y, width, height.
    /// </summary>
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    public Vector2 clipSoftness
    {
        get { return mClipSoftness; }
        set { mClipSoftness = value; }
    }

    /// <summary>
    /// How far the view has moved over the panel's content; its listeners hear of each change.
    /// </summary>
    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set
        {
            if (mClipOffset == value) return;
            mClipOffset = value;
            if (onClipMove != null) onClipMove(this);
        }
    }

    /// <summary>
    /// The view rectangle with clipOffset: centre x, centre y, width, height. Without clipping it
    /// is the size of the screen around the panel.
    /// </summary>
    public Vector4 finalClipRegion
    {
        get
        {
            Vector2 size = GetViewSize();
            if (mClipping == Clipping.None) return new Vector4(0f, 0f, size.x, size.y);
            return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
        }
    }

    public float width { get { return GetViewSize().x; } }

    public float height { get { return GetViewSize().y; } }

    public Vector2 GetViewSize()
    {
        if (mClipping != Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
        return new Vector2(Screen.width, Screen.height);
    }

    public Vector3[] localCorners
    {
        get
        {
            Vector4 region = finalClipRegion;
            float x0 = region.x - region.z * 0.5f;
            float y0 = region.y - region.w * 0.5f;
            float x1 = x0 + region.z;
            float y1 = y0 + region.w;
            return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            Vector3[] corners = localCorners;
            for (int i = 0; i < 4; i++)
            {
                corners[i] = transform.TransformPoint(corners[i]);
            }
            return corners;
        }
    }

    /// <summary>
    /// Whether a point in the world is inside the view; always so without clipping.
    /// </summary>
    public bool IsVisible(Vector3 worldPos)
    {
        if (mClipping == Clipping.None || mClipping == Clipping.ConstrainButDontClip) return true;
        Vector3[] corners = worldCorners;
        return worldPos.x >= corners[0].x && worldPos.x <= corners[2].x && worldPos.y >= corners[0].y && worldPos.y <= corners[2].y;
    }

    /// <summary>
    /// Whether some of a widget is inside the view and it can be seen.
    /// </summary>
    public bool IsVisible(UIWidget w)
    {
        if (w == null || !w.enabled || !w.gameObject.activeInHierarchy || w.alpha < 0.001f) return false;
        if (mClipping == Clipping.None || mClipping == Clipping.ConstrainButDontClip) return true;
        Vector3[] view = worldCorners;
        Vector3[] corners = w.worldCorners;
        return corners[2].x >= view[0].x && corners[0].x <= view[2].x && corners[2].y >= view[0].y && corners[0].y <= view[2].y;
    }

    /// <summary>
    /// With clipping, fits the clipping rectangle to the anchors.
    /// </summary>
    protected override void OnAnchor()
    {
        if (mClipping == Clipping.None) return;
        Transform parent = transform.parent;
        Vector3 pos = transform.localPosition;
        float left = pos.x + mClipRange.x - mClipRange.z * 0.5f;
        float right = left + mClipRange.z;
        float bottom = pos.y + mClipRange.y - mClipRange.w * 0.5f;
        float top = bottom + mClipRange.w;
        if (leftAnchor.target != null) left = GetAnchorPoint(leftAnchor, parent, true).x;
        if (rightAnchor.target != null) right = GetAnchorPoint(rightAnchor, parent, true).x;
        if (bottomAnchor.target != null) bottom = GetAnchorPoint(bottomAnchor, parent, false).y;
        if (topAnchor.target != null) top = GetAnchorPoint(topAnchor, parent, false).y;
        mClipRange = new Vector4((left + right) * 0.5f - pos.x, (bottom + top) * 0.5f - pos.y, right - left, top - bottom);
    }
}
