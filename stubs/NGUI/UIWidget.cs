// Stand-in for NGUI's UIWidget: a rectangle of the user interface with its size, pivot, depth and
// colour, placed by its transform and anchors. Nothing is drawn: each frame that it is visible it
// takes a draw call (the material it would be drawn with) and runs its onRender callback.
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    public enum AspectRatioSource
    {
        Free,
        BasedOnWidth,
        BasedOnHeight,
    }

    public delegate void OnRenderCallback(Material mat);

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;
    [SerializeField] protected Material mMat;

    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    public float aspectRatio = 1f;
    public bool autoResizeBoxCollider = false;
    public OnRenderCallback onRender;

    /// <summary>
    /// Set when something that changes how the widget looks was changed, until its panel fills it.
    /// </summary>
    public bool mChanged = true;

    [System.NonSerialized] public UIDrawCall drawCall;

    protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);
    protected UIPanel mPanel;

    public Color color
    {
        get { return mColor; }
        set
        {
            if (mColor == value) return;
            mColor = value;
            MarkAsChanged();
        }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set
        {
            if (mColor.a == value) return;
            mColor.a = value;
            MarkAsChanged();
        }
    }

    /// <summary>
    /// The alpha with that of the panel above it.
    /// </summary>
    private float finalAlpha
    {
        get { return panel != null ? mColor.a * panel.alpha : mColor.a; }
    }

    public bool isVisible { get { return finalAlpha > 0.001f && enabled && gameObject.activeInHierarchy; } }

    public int depth
    {
        get { return mDepth; }
        set
        {
            if (mDepth == value) return;
            mDepth = value;
            MarkAsChanged();
        }
    }

    /// <summary>
    /// Changing the pivot keeps the rectangle where it is and moves the transform instead.
    /// </summary>
    public Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot == value) return;
            Vector3 before = worldCorners[0];
            mPivot = value;
            Vector3 after = worldCorners[0];
            transform.position += before - after;
            MarkAsChanged();
        }
    }

    /// <summary>
    /// Where the transform stands inside the rectangle, from (0, 0) bottom-left to (1, 1) top-right.
    /// </summary>
    public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

    public int width
    {
        get { return mWidth; }
        set { SetSize(value, keepAspectRatio == AspectRatioSource.BasedOnWidth ? Mathf.RoundToInt(value / aspectRatio) : mHeight); }
    }

    public int height
    {
        get { return mHeight; }
        set { SetSize(keepAspectRatio == AspectRatioSource.BasedOnHeight ? Mathf.RoundToInt(value * aspectRatio) : mWidth, value); }
    }

    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    public Vector4 drawRegion
    {
        get { return mDrawRegion; }
        set
        {
            if (mDrawRegion == value) return;
            mDrawRegion = value;
            MarkAsChanged();
        }
    }

    public virtual Material material
    {
        get { return mMat; }
        set
        {
            if (mMat == value) return;
            mMat = value;
            MarkAsChanged();
        }
    }

    public virtual Texture mainTexture
    {
        get
        {
            Material mat = material;
            return mat != null ? mat.mainTexture : null;
        }
        set { }
    }

    /// <summary>
    /// The nearest panel above the widget.
    /// </summary>
    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
            return mPanel;
        }
    }

    /// <summary>
    /// Corners in the widget's own space: bottom-left, top-left, top-right, bottom-right.
    /// </summary>
    public virtual Vector3[] localCorners
    {
        get
        {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * mWidth;
            float y0 = -offset.y * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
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

    public virtual void MarkAsChanged()
    {
        mChanged = true;
    }

    protected void SetSize(int w, int h)
    {
        w = Mathf.Max(w, 0);
        h = Mathf.Max(h, 0);
        if (w == mWidth && h == mHeight) return;
        mWidth = w;
        mHeight = h;
        if (keepAspectRatio == AspectRatioSource.Free && h != 0) aspectRatio = (float)w / h;
        if (autoResizeBoxCollider) ResizeCollider();
        MarkAsChanged();
        OnResize();
    }

    /// <summary>
    /// Called after the size changed.
    /// </summary>
    protected virtual void OnResize() { }

    /// <summary>
    /// Fits the box collider of the widget to its rectangle.
    /// </summary>
    private void ResizeCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box == null) return;
        Vector3[] corners = localCorners;
        box.center = Vector3.Lerp(corners[0], corners[2], 0.5f);
        box.size = new Vector3(mWidth, mHeight, box.size.z);
    }

    /// <summary>
    /// Rounds the position to whole pixels; a sprite, texture or label also takes its natural size.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        transform.localPosition = pos;
    }

    /// <summary>
    /// Where it would be drawn: takes a draw call with its material and runs onRender.
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (isVisible) Fill();
    }

    private void Fill()
    {
        Material mat = material;
        if (mat != null)
        {
            if (drawCall == null) drawCall = new UIDrawCall();
            if (onRender != null) onRender(mat);
        }
        mChanged = false;
    }

    protected override void OnAnchor()
    {
        Transform parent = transform.parent;
        Vector3 pos = transform.localPosition;
        Vector3 scale = transform.localScale;
        Vector3[] corners = localCorners;
        float left = pos.x + corners[0].x * scale.x;
        float right = pos.x + corners[2].x * scale.x;
        float bottom = pos.y + corners[0].y * scale.y;
        float top = pos.y + corners[2].y * scale.y;

        if (leftAnchor.target != null) left = GetAnchorPoint(leftAnchor, parent, true).x;
        if (rightAnchor.target != null) right = GetAnchorPoint(rightAnchor, parent, true).x;
        if (bottomAnchor.target != null) bottom = GetAnchorPoint(bottomAnchor, parent, false).y;
        if (topAnchor.target != null) top = GetAnchorPoint(topAnchor, parent, false).y;

        Vector2 offset = pivotOffset;
        pos.x = Mathf.Lerp(left, right, offset.x);
        pos.y = Mathf.Lerp(bottom, top, offset.y);
        transform.localPosition = pos;
        SetSize(Mathf.RoundToInt((right - left) / (scale.x != 0f ? scale.x : 1f)),
                Mathf.RoundToInt((top - bottom) / (scale.y != 0f ? scale.y : 1f)));
    }

    protected override void OnEnable()
    {
        mPanel = null;
        mChanged = true;
        base.OnEnable();
    }
}
