/*
 * Sizes a top-pivoted widget on this object to the full extent of a fixed-size wrap content,
 * adding a UIWidget if none exists.
 */
using UnityEngine;

public class WrapContentsScrollBarSize : MonoBehaviour
{

    public UIWrapContent wrapContent;
    // Use this for initialization
    void Start()
    {
        ContentUpdate();
    }

    public void ContentUpdate()
    {
        UIWidget uiwidget = this.gameObject.GetComponent<UIWidget>();
        if (uiwidget == null)
        {
            uiwidget = this.gameObject.AddComponent<UIWidget>();
        }
        // Covers every index from minIndex to maxIndex inclusive, so itemSize 100 with indices -9
        // to 0 gives 1000.
        uiwidget.height = wrapContent.itemSize * (Mathf.Abs(wrapContent.minIndex - wrapContent.maxIndex) + 1);
        uiwidget.pivot = UIWidget.Pivot.Top;
        transform.localPosition = new Vector3(0f, wrapContent.itemSize / 2f, 0);
    }
}
