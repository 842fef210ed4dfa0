// Stand-in for NGUI's UIRect: the base of widgets and panels. It keeps the four side anchors
// (a target transform, a relative point on it and an absolute offset in pixels) and, when anchored,
// moves and sizes itself to them each time its anchors are updated.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public Transform target;
        public float relative = 0f;
        public int absolute = 0;

        public AnchorPoint() { }

        public AnchorPoint(float relative)
        {
            this.relative = relative;
        }
    }

    public enum AnchorUpdate
    {
        OnEnable,
        OnUpdate,
        OnStart,
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

    protected bool mAnchorsCached = false;

    public abstract float alpha { get; set; }

    public bool isAnchored
    {
        get
        {
            return leftAnchor.target != null || rightAnchor.target != null
                || bottomAnchor.target != null || topAnchor.target != null;
        }
    }

    /// <summary>
    /// Corners in world space: bottom-left, top-left, top-right, bottom-right.
    /// </summary>
    public abstract Vector3[] worldCorners { get; }

    /// <summary>
    /// Forgets what was worked out from the anchor targets, so the next update reads them anew.
    /// </summary>
    public virtual void ResetAnchors()
    {
        mAnchorsCached = false;
    }

    public void ResetAndUpdateAnchors()
    {
        ResetAnchors();
        UpdateAnchors();
    }

    public void UpdateAnchors()
    {
        if (!isAnchored) return;
        mAnchorsCached = true;
        OnAnchor();
    }

    /// <summary>
    /// Moves and sizes this rectangle to its anchors.
    /// </summary>
    protected abstract void OnAnchor();

    protected virtual void OnEnable()
    {
        if (updateAnchors == AnchorUpdate.OnEnable) UpdateAnchors();
    }

    protected virtual void Start()
    {
        UpdateAnchors();
    }

    protected virtual void Update()
    {
        if (updateAnchors == AnchorUpdate.OnUpdate || !mAnchorsCached) UpdateAnchors();
    }

    /// <summary>
    /// The side of the anchor target that the anchor points at, in the space of `relativeTo`:
    /// a rectangle's corners give its edges, any other transform its position.
    /// </summary>
    protected Vector3 GetAnchorPoint(AnchorPoint anchor, Transform relativeTo, bool horizontal)
    {
        Vector3 min;
        Vector3 max;
        UIRect rect = anchor.target.GetComponent<UIRect>();
        if (rect != null)
        {
            Vector3[] corners = rect.worldCorners;
            min = corners[0];
            max = corners[2];
        }
        else
        {
            min = max = anchor.target.position;
        }
        if (relativeTo != null)
        {
            min = relativeTo.InverseTransformPoint(min);
            max = relativeTo.InverseTransformPoint(max);
        }
        Vector3 point = Vector3.Lerp(min, max, anchor.relative);
        if (horizontal) point.x += anchor.absolute;
        else point.y += anchor.absolute;
        return point;
    }
}
