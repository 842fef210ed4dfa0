// Stand-in for NGUI's NGUIMath: small helpers of the widgets (hex digits, pivot offsets).
using UnityEngine;

public static class NGUIMath
{
    /// <summary>
    /// The value of one hexadecimal digit; 15 for a character that is not one.
    /// </summary>
    public static int HexToDecimal(char ch)
    {
        if (ch >= '0' && ch <= '9') return ch - '0';
        if (ch >= 'a' && ch <= 'f') return ch - 'a' + 10;
        if (ch >= 'A' && ch <= 'F') return ch - 'A' + 10;
        return 0xF;
    }

    public static char DecimalToHexChar(int num)
    {
        num &= 0xF;
        return (char)(num < 10 ? '0' + num : 'A' + num - 10);
    }

    /// <summary>
    /// Where a pivot stands in a rectangle, from (0, 0) bottom-left to (1, 1) top-right.
    /// </summary>
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        Vector2 v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
        return v;
    }

    /// <summary>
    /// The box around the widgets under `content` (active ones only), in the space of
    /// `relativeTo`; a zero box at the content's position when it has none.
    /// </summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>(false);
        bool found = false;
        Bounds b = new Bounds(relativeTo.InverseTransformPoint(content.position), Vector3.zero);
        foreach (UIWidget w in widgets)
        {
            if (!w.enabled) continue;
            foreach (Vector3 corner in w.worldCorners)
            {
                Vector3 v = relativeTo.InverseTransformPoint(corner);
                if (!found)
                {
                    b = new Bounds(v, Vector3.zero);
                    found = true;
                }
                else
                {
                    b.Encapsulate(v);
                }
            }
        }
        return b;
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform trans)
    {
        return CalculateRelativeWidgetBounds(trans, trans);
    }

    /// <summary>
    /// Moves a value towards zero by the spring strength over the time, as a spring slows down.
    /// </summary>
    public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
    {
        float dampen = Mathf.Exp(-strength * deltaTime);
        Vector3 moved = velocity * ((1f - dampen) / Mathf.Max(strength, 0.0001f));
        velocity *= dampen;
        return moved;
    }
}
