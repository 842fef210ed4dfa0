// Stand-in for NGUI's UILabel: a widget of text. It keeps its text, font, size, colour, effect and
// overflow rule, and works out the text as printed (wrapped to the width, shrunk or resized as
// the overflow rule says) with NGUIText's measures. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline,
        Outline8,
    }

    public enum Overflow
    {
        ShrinkContent,
        ClampContent,
        ResizeFreely,
        ResizeHeight,
    }

    [SerializeField] string mText = "";
    [SerializeField] UIFont mFont;
    [SerializeField] Font mTrueTypeFont;
    [SerializeField] int mFontSize = 16;
    [SerializeField] Effect mEffectStyle = Effect.None;
    [SerializeField] Color mEffectColor = Color.black;
    [SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
    [SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
    [SerializeField] bool mApplyGradient = false;
    [SerializeField] Color mGradientTop = Color.white;
    [SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
    [SerializeField] int mSpacingX = 0;

    private string mProcessedText;
    private Vector2 mPrintedSize = Vector2.zero;
    private float mScale = 1f;
    private bool mShouldBeProcessed = true;

    public string text
    {
        get { return mText; }
        set
        {
            if (mText == value) return;
            mText = value ?? "";
            MarkAsChanged();
        }
    }

    public UIFont bitmapFont
    {
        get { return mFont; }
        set
        {
            if (mFont == value) return;
            mFont = value;
            MarkAsChanged();
        }
    }

    public Font trueTypeFont
    {
        get { return mTrueTypeFont; }
        set
        {
            if (mTrueTypeFont == value) return;
            mTrueTypeFont = value;
            MarkAsChanged();
        }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set
        {
            value = Mathf.Clamp(value, 0, 256);
            if (mFontSize == value) return;
            mFontSize = value;
            MarkAsChanged();
        }
    }

    public Effect effectStyle
    {
        get { return mEffectStyle; }
        set
        {
            if (mEffectStyle == value) return;
            mEffectStyle = value;
            MarkAsChanged();
        }
    }

    public Color effectColor
    {
        get { return mEffectColor; }
        set
        {
            if (mEffectColor == value) return;
            mEffectColor = value;
            MarkAsChanged();
        }
    }

    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set
        {
            if (mOverflow == value) return;
            mOverflow = value;
            MarkAsChanged();
        }
    }

    public NGUIText.Alignment alignment
    {
        get { return mAlignment; }
        set
        {
            if (mAlignment == value) return;
            mAlignment = value;
            MarkAsChanged();
        }
    }

    public bool applyGradient
    {
        get { return mApplyGradient; }
        set
        {
            if (mApplyGradient == value) return;
            mApplyGradient = value;
            MarkAsChanged();
        }
    }

    public Color gradientTop
    {
        get { return mGradientTop; }
        set
        {
            if (mGradientTop == value) return;
            mGradientTop = value;
            MarkAsChanged();
        }
    }

    public Color gradientBottom
    {
        get { return mGradientBottom; }
        set
        {
            if (mGradientBottom == value) return;
            mGradientBottom = value;
            MarkAsChanged();
        }
    }

    public int spacingX
    {
        get { return mSpacingX; }
        set
        {
            if (mSpacingX == value) return;
            mSpacingX = value;
            MarkAsChanged();
        }
    }

    /// <summary>
    /// The text as printed: wrapped to the width and cut where the overflow rule says.
    /// </summary>
    private string processedText
    {
        get
        {
            if (mShouldBeProcessed) ProcessText();
            return mProcessedText;
        }
    }

    /// <summary>
    /// The size of the printed text in the label's own space.
    /// </summary>
    public Vector2 printedSize
    {
        get
        {
            if (mShouldBeProcessed) ProcessText();
            return mPrintedSize;
        }
    }

    public override void MarkAsChanged()
    {
        mShouldBeProcessed = true;
        base.MarkAsChanged();
    }

    protected override void OnResize()
    {
        mShouldBeProcessed = true;
    }

    /// <summary>
    /// Gets the font ready for measuring: hands the label's font settings to NGUIText.
    /// </summary>
    public void InitializeFont()
    {
        UpdateNGUIText();
    }

    /// <summary>
    /// Lays the text out again now.
    /// </summary>
    public void RefreshCustom()
    {
        MarkAsChanged();
        ProcessText();
    }

    /// <summary>
    /// Sets the text with its line breaks already placed for the label's width.
    /// </summary>
    public void SetWrapText(string value)
    {
        string wrapped;
        Wrap(value ?? "", out wrapped, 1000000);
        text = wrapped;
    }

    /// <summary>
    /// Works out the printed text and its size; a label whose overflow is ResizeFreely or
    /// ResizeHeight takes the size of its text, ShrinkContent makes the font smaller until the text
    /// fits, ClampContent cuts off what doesn't.
    /// </summary>
    public void ProcessText()
    {
        mScale = 1f;
        string final;
        if (mOverflow == Overflow.ResizeFreely)
        {
            UpdateNGUIText();
            NGUIText.regionWidth = 1000000;
            NGUIText.regionHeight = 1000000;
            NGUIText.WrapText(mText, out final);
            mProcessedText = final;
            mPrintedSize = NGUIText.CalculatePrintedSize(final);
            SetSize(Mathf.CeilToInt(mPrintedSize.x), Mathf.CeilToInt(mPrintedSize.y));
        }
        else if (mOverflow == Overflow.ResizeHeight)
        {
            UpdateNGUIText();
            NGUIText.regionHeight = 1000000;
            NGUIText.WrapText(mText, out final);
            mProcessedText = final;
            mPrintedSize = NGUIText.CalculatePrintedSize(final);
            SetSize(mWidth, Mathf.CeilToInt(mPrintedSize.y));
        }
        else if (mOverflow == Overflow.ShrinkContent)
        {
            for (int size = mFontSize; size > 0; size--)
            {
                mScale = mFontSize > 0 ? (float)size / mFontSize : 1f;
                UpdateNGUIText();
                if (NGUIText.WrapText(mText, out final) || size == 1)
                {
                    mProcessedText = final;
                    break;
                }
            }
            if (mFontSize <= 0)
            {
                UpdateNGUIText();
                NGUIText.WrapText(mText, out final);
                mProcessedText = final;
            }
            mPrintedSize = NGUIText.CalculatePrintedSize(mProcessedText);
        }
        else
        {
            UpdateNGUIText();
            NGUIText.WrapText(mText, out final);
            mProcessedText = final;
            mPrintedSize = NGUIText.CalculatePrintedSize(final);
        }
        mShouldBeProcessed = false;
    }

    /// <summary>
    /// Breaks the text into lines for the label's width and height; false if it doesn't all fit.
    /// </summary>
    public bool Wrap(string text, out string final)
    {
        return Wrap(text, out final, 1000000);
    }

    public bool Wrap(string text, out string final, int height)
    {
        UpdateNGUIText();
        NGUIText.regionHeight = height;
        return NGUIText.WrapText(text, out final);
    }

    /// <summary>
    /// Index in the printed text of the character at a point in the world, or -1 if none is there.
    /// </summary>
    private int GetCharacterIndexAtPosition(Vector3 worldPos)
    {
        return FindCharacter(transform.InverseTransformPoint(worldPos), null);
    }

    /// <summary>
    /// As GetCharacterIndexAtPosition, looking only at the characters inside the given ranges of
    /// the text (each a pair of a first and a last index); -1 if none of them is at the point.
    /// </summary>
    public int GetCharacterIndexAtPositionRangeSpecification(Vector3 worldPos, List<int[]> ranges)
    {
        return FindCharacter(transform.InverseTransformPoint(worldPos), ranges);
    }

    /// <summary>
    /// The address of the [url=...] tag around the character at a point in the world, or null.
    /// </summary>
    public string GetUrlAtPosition(Vector3 worldPos)
    {
        int index = GetCharacterIndexAtPosition(worldPos);
        if (index < 0) return null;
        string printed = processedText;
        int open = printed.LastIndexOf("[url=", index, System.StringComparison.Ordinal);
        if (open < 0) return null;
        int close = printed.LastIndexOf("[/url]", index, System.StringComparison.Ordinal);
        if (close > open) return null;
        int end = printed.IndexOf(']', open);
        if (end < 0 || end > index) return null;
        return printed.Substring(open + 5, end - open - 5);
    }

    private int FindCharacter(Vector3 local, List<int[]> ranges)
    {
        string printed = processedText;
        UpdateNGUIText();
        List<NGUIText.CharBox> boxes = NGUIText.Layout(printed);
        Vector3[] corners = localCorners;
        float left = corners[0].x;
        float top = corners[1].y;
        foreach (NGUIText.CharBox box in boxes)
        {
            if (ranges != null && !InRanges(box.index, ranges)) continue;
            if (local.x >= left + box.x0 && local.x < left + box.x1 && local.y <= top + box.yTop && local.y > top + box.yBottom)
            {
                return box.index;
            }
        }
        return -1;
    }

    private static bool InRanges(int index, List<int[]> ranges)
    {
        foreach (int[] range in ranges)
        {
            if (range.Length >= 2 && range[0] <= index && index <= range[1]) return true;
        }
        return false;
    }

    /// <summary>
    /// Hands the label's settings to NGUIText: font, size (scaled down by ShrinkContent), spacing,
    /// alignment, colours, and its rectangle as the region to print in.
    /// </summary>
    private void UpdateNGUIText()
    {
        NGUIText.bitmapFont = mFont;
        NGUIText.fontSize = mFontSize;
        NGUIText.fontScale = mScale;
        NGUIText.pixelDensity = 1f;
        NGUIText.spacingX = mSpacingX;
        NGUIText.encoding = true;
        NGUIText.tint = mColor;
        NGUIText.gradient = mApplyGradient;
        NGUIText.gradientTop = mGradientTop;
        NGUIText.gradientBottom = mGradientBottom;
        NGUIText.rectWidth = mWidth;
        NGUIText.regionWidth = mWidth;
        NGUIText.regionHeight = mHeight;
        NGUIText.Alignment align = mAlignment;
        if (align == NGUIText.Alignment.Automatic)
        {
            Vector2 offset = pivotOffset;
            align = offset.x < 0.25f ? NGUIText.Alignment.Left : offset.x > 0.75f ? NGUIText.Alignment.Right : NGUIText.Alignment.Center;
        }
        NGUIText.alignment = align;
        NGUIText.Update();
    }

    /// <summary>
    /// Takes the size of its printed text.
    /// </summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) return;
        Overflow overflow = mOverflow;
        mOverflow = Overflow.ResizeFreely;
        ProcessText();
        mOverflow = overflow;
    }
}
