/// <summary>
/// Extension that makes dst draw like src by copying its slicing, flipping, border, fill and
/// per-side fill settings, with the atlas assigned before the sprite name as the last step. Size,
/// color and anchors are left untouched.
/// </summary>
public static class UISpriteExtension
{
    /// <summary>パラメータをコピーする</summary>
    /// <param name="dst">コピー先</param>
    /// <param name="src">コピー元</param>
    public static void CopySpriteParameters(this UISprite dst, UISprite src)
    {
        dst.type = src.type;
        dst.flip = src.flip;
        dst.border = src.border;
        dst.centerType = src.centerType;
        dst.fillDirection = src.fillDirection;
        dst.fillAmount = src.fillAmount;
        dst.invert = src.invert;
        dst.leftType = src.leftType;
        dst.rightType = src.rightType;
        dst.topType = src.topType;
        dst.bottomType = src.bottomType;

        dst.atlas = src.atlas;
        dst.spriteName = src.spriteName;
    }
}
