// Stand-in for NGUI's NGUIText: the shared text settings that a label hands over before it
// measures or prints (font, size, scale, spacing, alignment, colours, region), and the measuring,
// wrapping and colour-tag helpers. No font file is read: a glyph is as high as the font size and
// half as wide, or as wide for a wide (CJK) character.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
        Center,
        Right,
        Justified,
    }

    public enum SymbolStyle
    {
        None,
        Normal,
        Colored,
    }

    /// <summary>
    /// A printed character: its corners (v0 bottom-left, v1 top-right) from the pen position,
    /// its texture coordinates, how far the pen moves, and the texture channel it is in.
    /// </summary>
    public class GlyphInfo
    {
        public Vector2 v0;
        public Vector2 v1;
        public Vector2 u0;
        public Vector2 u1;
        public Vector2 u2;
        public Vector2 u3;
        public float advance = 0f;
        public int channel = 0;
    }

    /// <summary>
    /// One printed character of a layout: its index in the text and its box.
    /// </summary>
    internal struct CharBox
    {
        public int index;
        public float x0;
        public float x1;
        public float yTop;
        public float yBottom;
    }

    public static UIFont bitmapFont;
    public static int fontSize = 16;
    public static float fontScale = 1f;
    public static float pixelDensity = 1f;
    public static Alignment alignment = Alignment.Left;
    public static Color tint = Color.white;
    public static int rectWidth = 1000000;
    public static int regionWidth = 1000000;
    public static int regionHeight = 1000000;
    public static bool gradient = false;
    public static Color gradientBottom = Color.white;
    public static Color gradientTop = Color.white;
    public static bool encoding = false;
    public static float spacingX = 0f;
    public static bool premultiply = false;
    public static SymbolStyle symbolStyle = SymbolStyle.Normal;
    public static int finalSize = 0;
    public static float finalSpacingX = 0f;
    public static float finalLineHeight = 0f;

    public static bool useSymbols
    {
        get { return bitmapFont != null && bitmapFont.symbols.Count > 0 && encoding && symbolStyle != SymbolStyle.None; }
    }

    /// <summary>
    /// Works out the final size, spacing and line height from the settings.
    /// </summary>
    public static void Update()
    {
        finalSize = fontSize;
        finalSpacingX = spacingX * fontScale;
        finalLineHeight = fontSize * fontScale;
    }

    /// <summary>
    /// Gets the settings ready to print the text.
    /// </summary>
    public static void Prepare(string text)
    {
        Update();
    }

    public static bool IsWide(int ch)
    {
        return ch >= 0x1100;
    }

    public static float GetGlyphWidth(int ch)
    {
        return (IsWide(ch) ? fontSize : fontSize * 0.5f) * fontScale;
    }

    public static GlyphInfo GetGlyph(int ch, int prev)
    {
        if (ch < 32) return null;
        float w = GetGlyphWidth(ch);
        var glyph = new GlyphInfo();
        glyph.v0 = new Vector2(0f, -fontSize * fontScale);
        glyph.v1 = new Vector2(w, 0f);
        glyph.advance = w;
        return glyph;
    }

    public static BMSymbol GetSymbol(string text, int index, int textLength)
    {
        return bitmapFont != null ? bitmapFont.MatchSymbol(text, index, textLength) : null;
    }

    public static bool IsHex(char ch)
    {
        return (ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F');
    }

    public static Color ParseColor24(string text, int offset)
    {
        return new Color(HexByte(text, offset) / 255f, HexByte(text, offset + 2) / 255f, HexByte(text, offset + 4) / 255f);
    }

    public static Color ParseColor32(string text, int offset)
    {
        return new Color(HexByte(text, offset) / 255f, HexByte(text, offset + 2) / 255f,
                         HexByte(text, offset + 4) / 255f, HexByte(text, offset + 6) / 255f);
    }

    private static int HexByte(string text, int offset)
    {
        return (NGUIMath.HexToDecimal(text[offset]) << 4) | NGUIMath.HexToDecimal(text[offset + 1]);
    }

    public static string EncodeColor24(Color c)
    {
        return EncodeByte(c.r) + EncodeByte(c.g) + EncodeByte(c.b);
    }

    public static string EncodeColor32(Color c)
    {
        return EncodeColor24(c) + EncodeByte(c.a);
    }

    private static string EncodeByte(float value)
    {
        int b = Mathf.Clamp(Mathf.RoundToInt(value * 255f), 0, 255);
        return new string(new[] { NGUIMath.DecimalToHexChar(b >> 4), NGUIMath.DecimalToHexChar(b) });
    }

    /// <summary>
    /// Skips one encoding tag at the index ([-], [b], [/b], [i], [u], [s], [c], [sub], [sup], their
    /// closing forms, [url=...], [/url], [AA], [RRGGBB], [RRGGBBAA]); false if none starts there.
    /// </summary>
    public static bool ParseSymbol(string text, ref int index)
    {
        if (index >= text.Length || text[index] != '[') return false;
        int close = text.IndexOf(']', index + 1);
        if (close < 0) return false;
        string tag = text.Substring(index + 1, close - index - 1);
        if (!IsTag(tag)) return false;
        index = close + 1;
        return true;
    }

    private static bool IsTag(string tag)
    {
        switch (tag)
        {
            case "-": case "b": case "/b": case "i": case "/i": case "u": case "/u": case "s": case "/s":
            case "c": case "/c": case "sub": case "/sub": case "sup": case "/sup": case "/url":
                return true;
        }
        if (tag.StartsWith("url=")) return true;
        if (tag.Length != 2 && tag.Length != 6 && tag.Length != 8) return false;
        foreach (char ch in tag)
        {
            if (!IsHex(ch)) return false;
        }
        return true;
    }

    /// <summary>
    /// Lays out the text from the top-left corner (y going down), line by line at '\n', each line
    /// placed by the alignment within rectWidth.
    /// </summary>
    internal static List<CharBox> Layout(string text)
    {
        Update();
        var boxes = new List<CharBox>();
        if (string.IsNullOrEmpty(text)) return boxes;
        float lineHeight = fontSize * fontScale;
        int lineStart = 0;
        float x = 0f;
        float y = 0f;
        for (int i = 0; i <= text.Length; )
        {
            if (i == text.Length || text[i] == '\n')
            {
                AlignLine(boxes, lineStart, x - finalSpacingX);
                if (i == text.Length) break;
                lineStart = boxes.Count;
                x = 0f;
                y -= finalLineHeight;
                i++;
                continue;
            }
            if (encoding && ParseSymbol(text, ref i)) continue;
            float w = GetGlyphWidth(text[i]);
            boxes.Add(new CharBox { index = i, x0 = x, x1 = x + w, yTop = y, yBottom = y - lineHeight });
            x += w + finalSpacingX;
            i++;
        }
        return boxes;
    }

    private static void AlignLine(List<CharBox> boxes, int start, float lineWidth)
    {
        float offset = 0f;
        if (alignment == Alignment.Center) offset = (rectWidth - lineWidth) * 0.5f;
        else if (alignment == Alignment.Right) offset = rectWidth - lineWidth;
        if (offset == 0f) return;
        for (int i = start; i < boxes.Count; i++)
        {
            CharBox box = boxes[i];
            box.x0 += offset;
            box.x1 += offset;
            boxes[i] = box;
        }
    }

    /// <summary>
    /// Moves the vertices printed since indexOffset so that a line as wide as printedWidth stands
    /// where the alignment puts it within rectWidth.
    /// </summary>
    public static void Align(BetterList<Vector3> verts, int indexOffset, float printedWidth, int elements = 4)
    {
        float offset = 0f;
        if (alignment == Alignment.Center) offset = (rectWidth - printedWidth) * 0.5f;
        else if (alignment == Alignment.Right) offset = rectWidth - printedWidth;
        if (offset == 0f) return;
        for (int i = indexOffset; i < verts.size; i++)
        {
            Vector3 v = verts.buffer[i];
            v.x += offset;
            verts.buffer[i] = v;
        }
    }

    /// <summary>
    /// Width of the widest line and height of all lines.
    /// </summary>
    public static Vector2 CalculatePrintedSize(string text)
    {
        Update();
        if (string.IsNullOrEmpty(text)) return Vector2.zero;
        float widest = 0f;
        float x = 0f;
        int lines = 1;
        for (int i = 0; i < text.Length; )
        {
            if (text[i] == '\n')
            {
                widest = Mathf.Max(widest, x - finalSpacingX);
                x = 0f;
                lines++;
                i++;
                continue;
            }
            if (encoding && ParseSymbol(text, ref i)) continue;
            x += GetGlyphWidth(text[i]) + finalSpacingX;
            i++;
        }
        widest = Mathf.Max(widest, x - finalSpacingX);
        return new Vector2(Mathf.Max(widest, 0f), lines * finalLineHeight);
    }

    /// <summary>
    /// Breaks the text into lines no wider than regionWidth (after the last space that fits, else
    /// before the character that doesn't), keeping as many lines as regionHeight
    /// allows. False when some text had to be left out.
    /// </summary>
    public static bool WrapText(string text, out string finalText)
    {
        Update();
        if (string.IsNullOrEmpty(text))
        {
            finalText = string.Empty;
            return true;
        }
        int lineLimit = int.MaxValue;
        if (finalLineHeight > 0f) lineLimit = Mathf.Max(Mathf.FloorToInt(regionHeight / finalLineHeight), 1);
        var sb = new StringBuilder(text.Length + 16);
        int lines = 1;
        float x = 0f;
        int lineStart = 0;
        int lastSpace = -1;
        for (int i = 0; i < text.Length; )
        {
            char ch = text[i];
            if (ch == '\n')
            {
                if (lines == lineLimit)
                {
                    finalText = sb.ToString();
                    return false;
                }
                sb.Append('\n');
                lines++;
                x = 0f;
                lineStart = sb.Length;
                lastSpace = -1;
                i++;
                continue;
            }
            int tagStart = i;
            if (encoding && ParseSymbol(text, ref i))
            {
                sb.Append(text, tagStart, i - tagStart);
                continue;
            }
            float w = GetGlyphWidth(ch);
            if (x > 0f && x + w > regionWidth)
            {
                if (lines == lineLimit)
                {
                    finalText = sb.ToString();
                    return false;
                }
                lines++;
                if (ch == ' ')
                {
                    sb.Append('\n');
                    x = 0f;
                    lineStart = sb.Length;
                    lastSpace = -1;
                    i++;
                    continue;
                }
                if (lastSpace >= lineStart)
                {
                    sb[lastSpace] = '\n';
                    lineStart = lastSpace + 1;
                    x = CalculatePrintedSize(sb.ToString(lineStart, sb.Length - lineStart)).x;
                    if (sb.Length > lineStart) x += finalSpacingX;
                }
                else
                {
                    sb.Append('\n');
                    lineStart = sb.Length;
                    x = 0f;
                }
                lastSpace = -1;
            }
            if (ch == ' ') lastSpace = sb.Length;
            sb.Append(ch);
            x += w + finalSpacingX;
            i++;
        }
        finalText = sb.ToString();
        return true;
    }
}
