/*
 * Sizes a top-pivoted widget to the summed heights of the variable-height list and puts its top at
 * the first entry, so it spans all the content.
 */
using UnityEngine;

public class WrapVariableContentsScrollBarSize : MonoBehaviour
{
    
    public UIWrapVariableContentVertical wrapContent;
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
        // 全要素分の長さを作る
        int hight = 0;
        for (int i = 0; i < wrapContent.ItemParamList.Count; i++)
        {
            hight += wrapContent.ItemParamList[i].Size;
        }
        uiwidget.height = hight;
        uiwidget.pivot = UIWidget.Pivot.Top;

        // 一番上の要素のみ位置決めの基準値を持っているのでその位置をオプション分も込めて作る
        Vector3 setPos = Vector3.zero;
        // An empty list leaves a height of 0 at the origin. Otherwise entry 0's Position is the
        // top, since every later entry sits below it.
        if (wrapContent.ItemParamList.Count > 0)
        {
            float pos = wrapContent.ItemParamList[0].Position;
            setPos = new Vector3(setPos.x, pos, setPos.z);
        }
        transform.localPosition = setPos;
    }
}
