// Stand-in for NGUI's UIStretch: sizes the widget on its object (or its scale, without one) to a
// part (relativeSize) of its container widget or, without one, of the screen, once each time it is
// enabled.
using UnityEngine;

public class UIStretch : MonoBehaviour
{
    public enum Style
    {
        None,
        Horizontal,
        Vertical,
        Both,
    }

    public Camera uiCamera;
    public GameObject container;
    public Style style = Style.None;
    public Vector2 relativeSize = Vector2.one;

    void Update()
    {
        if (style == Style.None) return;
        Vector2 size;
        UIWidget cw = container != null ? container.GetComponent<UIWidget>() : null;
        if (cw != null) size = new Vector2(cw.width, cw.height);
        else if (uiCamera != null) size = new Vector2(uiCamera.pixelWidth, uiCamera.pixelHeight);
        else size = new Vector2(Screen.width, Screen.height);

        float w = size.x * relativeSize.x;
        float h = size.y * relativeSize.y;
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            if (style == Style.Horizontal || style == Style.Both) widget.width = Mathf.RoundToInt(w);
            if (style == Style.Vertical || style == Style.Both) widget.height = Mathf.RoundToInt(h);
        }
        else
        {
            Vector3 ls = transform.localScale;
            if (style == Style.Horizontal || style == Style.Both) ls.x = w;
            if (style == Style.Vertical || style == Style.Both) ls.y = h;
            transform.localScale = ls;
        }
        enabled = false;
    }
}
