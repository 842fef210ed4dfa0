// Stand-in for NGUI's UISpriteData: one sprite of an atlas, by name, with its place in the atlas
// texture and its border.
public class UISpriteData
{
    public string name = "Sprite";
    public int x = 0;
    public int y = 0;
    public int width = 0;
    public int height = 0;
    public int borderLeft = 0;
    public int borderRight = 0;
    public int borderTop = 0;
    public int borderBottom = 0;
}
