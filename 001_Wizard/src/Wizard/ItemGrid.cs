/*
 * Exposes an NGUI UIGrid assigned in the inspector so setting-dialog code can read and change its
 * arrangement and its cell width and height as a row item. The change-callback and separator-line
 * overrides have empty bodies, so neither has any effect for this item.
 */
using MessagePack;
using UnityEngine;

namespace Wizard
{
    namespace Dialog
    {
        namespace Setting
        {
			public class ItemGrid : Item
            {
                [SerializeField]
                private UIGrid _grid;

                public UIGrid GetUIGrid()
                {
                    return _grid;
                }
                /// <summary>
                /// Writes straight to the grid and requests no reposition here, so existing
                /// children move only when the grid next lays itself out.
                /// </summary>
                public void SetArangement(UIGrid.Arrangement arrangement)
                {
                    _grid.arrangement = arrangement;
                }
                public UIGrid.Arrangement GetArrangement()
                {
                    return _grid.arrangement;
                }

                public void SetCellWidth(float width)
                {
                    _grid.cellWidth = width;
                }
                public float GetCellWidth()
                {
                    return _grid.cellWidth;
                }

                public void SetCellHeight(float height)
                {
                    _grid.cellHeight = height;
                }
                public float GetCellHeight()
                {
                    return _grid.cellHeight;
                }

                public override void AddChangeCallback(EventDelegate.Callback callback) { }

                public override void SetActive_SeparatorLine(bool isActive) { }
            }
        }
    }
}
