// Stand-in for NGUI's UIAnchor: puts its object at a side or corner of its container (a widget or
// panel) or, without one, of its camera's view, moved by relativeOffset (a part of that size) and
// pixelOffset, once each time it is enabled.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center,
    }

    public Camera uiCamera;
    public GameObject container;
    public Side side = Side.Center;
    public Vector2 relativeOffset = Vector2.zero;
    public Vector2 pixelOffset = Vector2.zero;

    void Start()
    {
        if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        Update();
    }

    void Update()
    {
        Vector3[] corners = null;
        UIRect rect = container != null ? container.GetComponent<UIRect>() : null;
        if (rect != null)
        {
            corners = rect.worldCorners;
        }
        else if (uiCamera != null)
        {
            float z = uiCamera.WorldToViewportPoint(transform.position).z;
            corners = new[]
            {
                uiCamera.ViewportToWorldPoint(new Vector3(0f, 0f, z)),
                uiCamera.ViewportToWorldPoint(new Vector3(0f, 1f, z)),
                uiCamera.ViewportToWorldPoint(new Vector3(1f, 1f, z)),
                uiCamera.ViewportToWorldPoint(new Vector3(1f, 0f, z)),
            };
        }
        if (corners == null) return;

        float fx = 0.5f;
        float fy = 0.5f;
        if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) fx = 0f;
        else if (side == Side.TopRight || side == Side.Right || side == Side.BottomRight) fx = 1f;
        if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) fy = 0f;
        else if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight) fy = 1f;

        Vector3 min = corners[0];
        Vector3 max = corners[2];
        Vector3 size = max - min;
        Vector3 pos = new Vector3(
            Mathf.Lerp(min.x, max.x, fx) + relativeOffset.x * size.x,
            Mathf.Lerp(min.y, max.y, fy) + relativeOffset.y * size.y,
            transform.position.z);
        Vector3 scale = transform.parent != null ? transform.parent.lossyScale : Vector3.one;
        pos.x += pixelOffset.x * scale.x;
        pos.y += pixelOffset.y * scale.y;
        transform.position = pos;
        // Turns itself off after one placement, so it is placed again only when re-enabled; NGUI's
        // UIAnchor does this only when runOnlyOnce is set and otherwise keeps placing its object
        // every frame.
        enabled = false;
    }
}
