// Stand-in for NGUI's UIFont: a bitmap font, with the size and part of its texture that its glyphs
// come from and its symbols (sequences printed as one image). No texture is read.
using System.Collections.Generic;
using UnityEngine;

public class UIFont : MonoBehaviour
{
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
    public int texWidth = 1;
    public int texHeight = 1;
    public int defaultSize = 16;
    public List<BMSymbol> symbols = new List<BMSymbol>();

    /// <summary>
    /// The longest symbol whose sequence starts the text at the offset, or null.
    /// </summary>
    public BMSymbol MatchSymbol(string text, int offset, int textLength)
    {
        BMSymbol best = null;
        foreach (BMSymbol symbol in symbols)
        {
            int length = symbol.length;
            if (length == 0 || offset + length > textLength) continue;
            if (string.CompareOrdinal(text, offset, symbol.sequence, 0, length) != 0) continue;
            if (best == null || length > best.length) best = symbol;
        }
        return best;
    }
}
