/// <summary>
/// Extension that makes dst take src's anchoring, draw region, size, color, pivot, depth,
/// aspect-ratio settings and collider auto-resize flag, so one widget can be made to match another.
/// </summary>
public static class UIWidgetExtension
{
    /// <summary>パラメータをコピーする</summary>
    /// <param name="dst">コピー先</param>
    /// <param name="src">コピー元</param>
    public static void CopyWidgetParameters(this UIWidget dst, UIWidget src)
    {
        // anchors
        dst.leftAnchor = src.leftAnchor;
        dst.rightAnchor = src.rightAnchor;
        dst.topAnchor = src.topAnchor;
        dst.bottomAnchor = src.bottomAnchor;
        dst.updateAnchors = src.updateAnchors;

        dst.drawRegion = src.drawRegion;

        dst.width = src.width;
        dst.height = src.height;
        dst.color = src.color;
        dst.pivot = src.pivot;
        dst.depth = src.depth;

        dst.aspectRatio = src.aspectRatio;
        dst.keepAspectRatio = src.keepAspectRatio;

        dst.autoResizeBoxCollider = src.autoResizeBoxCollider;
    }
}
