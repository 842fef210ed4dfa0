// Stand-in for NGUI's UIDrawCall: what a panel would draw a widget with (its shader).
// Nothing is drawn; each widget that its panel fills keeps its own.
using UnityEngine;

public class UIDrawCall
{
    public Shader shader;

    /// <summary>
    /// Frees the draw calls that no widget uses any more: each belongs to its widget here, so
    /// none is left over.
    /// </summary>
    public static void ReleaseInactive()
    {
    }
}
