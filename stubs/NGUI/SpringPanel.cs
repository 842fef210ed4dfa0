// Stand-in for NGUI's SpringPanel: moves a panel (and so its scroll view's content) to a target
// position frame by frame, faster the higher its strength, and calls onFinished on arrival.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    [System.NonSerialized] UIScrollView mDrag;

    /// <summary>
    /// Starts (or retargets) the spring of the object.
    /// </summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        if (mDrag == null) mDrag = GetComponent<UIScrollView>();
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * Time.deltaTime));
        bool arrived = (target - after).sqrMagnitude < 0.01f;
        if (arrived) after = target;
        Vector3 offset = after - before;
        if (mDrag != null)
        {
            mDrag.MoveRelative(offset);
        }
        else
        {
            transform.localPosition = after;
            UIPanel panel = GetComponent<UIPanel>();
            if (panel != null)
            {
                Vector2 co = panel.clipOffset;
                co.x -= offset.x;
                co.y -= offset.y;
                panel.clipOffset = co;
            }
        }
        if (arrived)
        {
            enabled = false;
            if (onFinished != null) onFinished();
        }
    }
}
