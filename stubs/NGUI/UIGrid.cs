// Stand-in for NGUI's UIGrid: lays its children out in cells of cellWidth by cellHeight, in rows
// (Horizontal) or columns (Vertical) of maxPerLine, in the order its sorting says, when it starts
// and whenever it is repositioned (Reposition, or repositionNow on the next frame).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
        CellSnap,
    }

    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
        Custom,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = false;
    public bool keepWithinPanel = false;
    public Comparison<Transform> onCustomSort;

    /// <summary>
    /// Set to lay the children out again on the next frame.
    /// </summary>
    [NonSerialized] public bool repositionNow = false;

    /// <summary>
    /// The children to lay out (the active ones only with hideInactive), in the grid's order.
    /// </summary>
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

    public void AddChild(Transform trans)
    {
        AddChild(trans, true);
    }

    public void AddChild(Transform trans, bool sort)
    {
        if (trans == null) return;
        trans.parent = transform;
        Reposition();
    }

    protected virtual void Start()
    {
        Reposition();
    }

    protected virtual void Update()
    {
        if (repositionNow) Reposition();
    }

    /// <summary>
    /// Puts each child in its cell now, the whole grid placed by its pivot.
    /// </summary>
    public virtual void Reposition()
    {
        repositionNow = false;
        List<Transform> list = GetChildList();
        if (arrangement == Arrangement.CellSnap)
        {
            foreach (Transform t in list)
            {
                Vector3 pos = t.localPosition;
                if (cellWidth > 0f) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
                if (cellHeight > 0f) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
                t.localPosition = pos;
            }
        }
        else
        {
            int x = 0;
            int y = 0;
            int maxX = 0;
            int maxY = 0;
            foreach (Transform t in list)
            {
                float depth = t.localPosition.z;
                t.localPosition = arrangement == Arrangement.Horizontal
                    ? new Vector3(cellWidth * x, -cellHeight * y, depth)
                    : new Vector3(cellWidth * y, -cellHeight * x, depth);
                maxX = Mathf.Max(maxX, x);
                maxY = Mathf.Max(maxY, y);
                if (++x >= maxPerLine && maxPerLine > 0)
                {
                    x = 0;
                    ++y;
                }
            }
            if (pivot != UIWidget.Pivot.TopLeft && list.Count > 0)
            {
                Vector2 po = NGUIMath.GetPivotOffset(pivot);
                float width = arrangement == Arrangement.Horizontal ? maxX * cellWidth : maxY * cellWidth;
                float height = arrangement == Arrangement.Horizontal ? maxY * cellHeight : maxX * cellHeight;
                float dx = Mathf.Lerp(0f, width, po.x);
                float dy = Mathf.Lerp(-height, 0f, po.y);
                foreach (Transform t in list)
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
