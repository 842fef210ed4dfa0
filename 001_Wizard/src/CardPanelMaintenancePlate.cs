/*
 * Gives the sprite the given depth and the label depth+1, drawing the label above it.
 */
using UnityEngine;

public class CardPanelMaintenancePlate : MonoBehaviour
{
    [SerializeField]
    private UISprite _sprite;
    [SerializeField]
    private UILabel _label;

    public void SetDepth(int depth)
    {
        _sprite.depth   = depth;
        _label.depth    = depth + 1;
    }
}
