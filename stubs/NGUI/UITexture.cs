// Stand-in for NGUI's UITexture: a widget showing a whole texture, or the part of it given by
// uvRect, with its own material or shader. It keeps them as state; nothing is drawn.
using UnityEngine;

public class UITexture : UIBasicSprite
{
    [SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
    [SerializeField] Texture mTexture;
    [SerializeField] Shader mShader;

    public override Texture mainTexture
    {
        get
        {
            if (mTexture != null) return mTexture;
            return mMat != null ? mMat.mainTexture : null;
        }
        set
        {
            if (mTexture == value) return;
            mTexture = value;
            MarkAsChanged();
        }
    }

    public Shader shader
    {
        get { return mShader; }
        set
        {
            if (mShader == value) return;
            mShader = value;
            MarkAsChanged();
        }
    }

    public Rect uvRect
    {
        get { return mRect; }
        set
        {
            if (mRect == value) return;
            mRect = value;
            MarkAsChanged();
        }
    }

    /// <summary>
    /// Takes the size of the texture.
    /// </summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        Texture tex = mainTexture;
        if (tex != null && (type == Type.Simple || type == Type.Filled))
        {
            SetSize(Mathf.RoundToInt(tex.width * mRect.width), Mathf.RoundToInt(tex.height * mRect.height));
        }
    }
}
