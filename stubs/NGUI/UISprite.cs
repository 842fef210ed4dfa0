// Stand-in for NGUI's UISprite: a widget showing one sprite of an atlas, named by spriteName. It
// keeps the atlas, the name and the border; nothing is drawn.
using UnityEngine;

public class UISprite : UIBasicSprite
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;
    [SerializeField] Vector4 mBorder = Vector4.zero;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set
        {
            if (mAtlas == value) return;
            mAtlas = value;
            mChanged = true;
            MarkAsChanged();
        }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            if (mSpriteName == value) return;
            mSpriteName = value;
            MarkAsChanged();
        }
    }

    /// <summary>
    /// The sprite of the atlas named by spriteName, or null.
    /// </summary>
    public UISpriteData GetAtlasSprite()
    {
        return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
    }

    /// <summary>
    /// Left, bottom, right and top border in pixels.
    /// </summary>
    public Vector4 border
    {
        get { return mBorder; }
        set
        {
            if (mBorder == value) return;
            mBorder = value;
            MarkAsChanged();
        }
    }

    public override Material material
    {
        get { return mAtlas != null ? mAtlas.spriteMaterial : mMat; }
        set { base.material = value; }
    }

    /// <summary>
    /// Takes the size of the sprite in the atlas.
    /// </summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        UISpriteData sprite = GetAtlasSprite();
        if (sprite != null && (type == Type.Simple || type == Type.Filled))
        {
            SetSize(sprite.width, sprite.height);
        }
    }
}
