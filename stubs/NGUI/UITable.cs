// Stand-in for NGUI's UITable: lays its children out in rows of `columns` cells, each column as
// wide and each row as high as the widest and highest child in it (measured by their widgets),
// with `padding` around each, when it starts and whenever it is repositioned.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITable : UIWidgetContainer
{
    public enum Direction
    {
        Down,
        Up,
    }

    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
        Custom,
    }

    public int columns = 0;
    public Direction direction = Direction.Down;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public UIWidget.Pivot cellAlignment = UIWidget.Pivot.TopLeft;
    public bool hideInactive = true;
    public bool keepWithinPanel = false;
    public Vector2 padding = Vector2.zero;
    public Comparison<Transform> onCustomSort;

    [NonSerialized] public bool repositionNow = false;

    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        else if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
        return list;
    }

    protected virtual void Start()
    {
        Reposition();
    }

    protected virtual void LateUpdate()
    {
        if (repositionNow) Reposition();
    }

    /// <summary>
    /// Unlike NGUI's UITable, whose onReposition delegate is called once the children have been
    /// placed, this stub has no such callback and calls nothing when the layout is done.
    /// </summary>
    public virtual void Reposition()
    {
        repositionNow = false;
        List<Transform> children = GetChildList();
        int count = children.Count;
        if (count > 0)
        {
            int cols = columns > 0 ? Mathf.Min(columns, count) : count;
            int rows = (count + cols - 1) / cols;
            var bounds = new Bounds[count];
            var colWidth = new float[cols];
            var rowHeight = new float[rows];
            for (int i = 0; i < count; i++)
            {
                bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(children[i], children[i]);
                colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
                rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
            }
            Vector2 align = NGUIMath.GetPivotOffset(cellAlignment);
            float y = 0f;
            for (int r = 0; r < rows; r++)
            {
                float x = 0f;
                for (int c = 0; c < cols; c++)
                {
                    int i = r * cols + c;
                    if (i >= count) break;
                    Bounds b = bounds[i];
                    Transform t = children[i];
                    float cellLeft = x + padding.x;
                    float cellTop = direction == Direction.Down ? -(y + padding.y) : y + padding.y + rowHeight[r];
                    Vector3 pos = t.localPosition;
                    pos.x = cellLeft + (colWidth[c] - b.size.x) * align.x - b.min.x;
                    pos.y = cellTop - (rowHeight[r] - b.size.y) * (1f - align.y) - b.max.y;
                    t.localPosition = pos;
                    x += colWidth[c] + padding.x * 2f;
                }
                y += rowHeight[r] + padding.y * 2f;
            }
            if (pivot != UIWidget.Pivot.TopLeft)
            {
                Vector2 po = NGUIMath.GetPivotOffset(pivot);
                float width = 0f;
                foreach (float w in colWidth) width += w + padding.x * 2f;
                float dx = width * po.x;
                float dy = direction == Direction.Down ? -y * (1f - po.y) : y * po.y;
                foreach (Transform t in children)
                {
                    Vector3 pos = t.localPosition;
                    pos.x -= dx;
                    pos.y -= dy;
                    t.localPosition = pos;
                }
            }
        }
        if (keepWithinPanel)
        {
            UIScrollView scroll = NGUITools.FindInParents<UIScrollView>(gameObject);
            if (scroll != null) scroll.RestrictWithinBounds(true);
        }
    }
}
