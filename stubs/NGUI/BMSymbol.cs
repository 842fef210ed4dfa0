// Stand-in for NGUI's BMSymbol: a character sequence of a bitmap font that prints as one image
// (an emoticon), with its size, offsets, advance and place in the font texture.
using UnityEngine;

public class BMSymbol
{
    public string sequence;
    public int offsetX;
    public int offsetY;
    public int width;
    public int height;
    public int advance;
    public Rect uvRect;

    public int length { get { return sequence != null ? sequence.Length : 0; } }
}
