// Stand-in for NGUI's UICenterOnChild: springs its scroll view so that a child (the one asked for,
// or the one nearest the view's centre) stands at the centre of the view.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;
    public SpringPanel.OnFinished onFinished;

    [System.NonSerialized] UIScrollView mScrollView;

    void Start()
    {
        Recenter();
    }

    private bool FindScrollView()
    {
        if (mScrollView == null) mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        return mScrollView != null && mScrollView.panel != null;
    }

    /// <summary>
    /// Centres on the child nearest the view's centre.
    /// </summary>
    public void Recenter()
    {
        if (!FindScrollView()) return;
        Vector3 center = ViewCenter();
        Transform closest = null;
        float best = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeInHierarchy) continue;
            float d = (t.position - center).sqrMagnitude;
            if (d < best)
            {
                best = d;
                closest = t;
            }
        }
        CenterOn(closest);
    }

    private Vector3 ViewCenter()
    {
        Vector3[] corners = mScrollView.panel.worldCorners;
        return (corners[0] + corners[2]) * 0.5f;
    }

    public void CenterOn(Transform target)
    {
        if (target == null || !FindScrollView()) return;
        Transform panelTrans = mScrollView.panel.transform;
        Vector3 offset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(ViewCenter());
        if (!mScrollView.canMoveHorizontally) offset.x = 0f;
        if (!mScrollView.canMoveVertically) offset.y = 0f;
        offset.z = 0f;
        SpringPanel.Begin(mScrollView.panel.gameObject, panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
    }
}
