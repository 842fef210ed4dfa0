// Stand-in for NGUI's UIWrapContent: a recycling list. Its children stand itemSize apart along the
// scroll view's direction; when one leaves the view by more than half the span of them all, it
// moves to the other end and onInitializeItem is called to fill it for its new index (the
// position over itemSize: growing to the right, or 0, -1, -2 ... downwards), within
// minIndex..maxIndex unless the two are equal.
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    public bool cullContent = true;
    public int minIndex = 0;
    public int maxIndex = 0;
    public OnInitializeItem onInitializeItem;

    protected Transform mTrans;
    protected UIPanel mPanel;
    protected UIScrollView mScroll;
    protected bool mHorizontal = false;
    protected bool mFirstTime = true;
    protected List<Transform> mChildren = new List<Transform>();

    protected virtual void Start()
    {
        SortBasedOnScrollMovement();
        WrapContent();
        if (mPanel != null) mPanel.onClipMove += OnMove;
        mFirstTime = false;
    }

    protected virtual void OnMove(UIPanel panel)
    {
        WrapContent();
    }

    /// <summary>
    /// Takes the children in the order they stand along the scroll direction and lines them up
    /// from the start.
    /// </summary>
    public void SortBasedOnScrollMovement()
    {
        if (!CacheScrollView()) return;
        CollectChildren();
        if (mHorizontal) mChildren.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else mChildren.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        ResetChildPositions();
    }

    private void CollectChildren()
    {
        mChildren.Clear();
        for (int i = 0; i < mTrans.childCount; i++)
        {
            mChildren.Add(mTrans.GetChild(i));
        }
    }

    protected bool CacheScrollView()
    {
        mTrans = transform;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
        if (mScroll == null) return false;
        mHorizontal = mScroll.movement == UIScrollView.Movement.Horizontal;
        return true;
    }

    /// <summary>
    /// Puts child i at i itemSizes from the start and fills it.
    /// </summary>
    protected virtual void ResetChildPositions()
    {
        for (int i = 0; i < mChildren.Count; i++)
        {
            Transform t = mChildren[i];
            t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
            UpdateItem(t, i);
        }
    }

    /// <summary>
    /// Moves the children that left the view to the other end and fills them; true when none had
    /// to move.
    /// </summary>
    public virtual bool WrapContent()
    {
        if (mPanel == null || mChildren.Count == 0) return true;
        float extents = itemSize * mChildren.Count * 0.5f;
        Vector3[] corners = mPanel.worldCorners;
        for (int i = 0; i < 4; i++)
        {
            corners[i] = mTrans.InverseTransformPoint(corners[i]);
        }
        Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
        bool allWithinRange = true;
        float ext2 = extents * 2f;
        int axis = mHorizontal ? 0 : 1;
        float ignoreMin = corners[0][axis] - itemSize;
        float ignoreMax = corners[2][axis] + itemSize;

        for (int i = 0; i < mChildren.Count; i++)
        {
            Transform t = mChildren[i];
            Vector3 pos = t.localPosition;
            float distance = pos[axis] - center[axis];
            float shift = 0f;
            if (distance < -extents) shift = ext2;
            else if (distance > extents) shift = -ext2;

            if (shift != 0f)
            {
                pos[axis] += shift;
                int realIndex = Mathf.RoundToInt(pos[axis] / itemSize);
                if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
                {
                    t.localPosition = pos;
                    UpdateItem(t, i);
                    distance = pos[axis] - center[axis];
                }
                else
                {
                    allWithinRange = false;
                }
            }
            else if (mFirstTime)
            {
                UpdateItem(t, i);
            }

            if (cullContent)
            {
                float d = distance + center[axis];
                if (!UICamera.IsPressed(t.gameObject)) NGUITools.SetActive(t.gameObject, d > ignoreMin && d < ignoreMax, false);
            }
        }
        return allWithinRange;
    }

    /// <summary>
    /// Calls onInitializeItem for the child at slot `index` with the index its position stands for.
    /// </summary>
    protected virtual void UpdateItem(Transform item, int index)
    {
        if (onInitializeItem == null) return;
        int realIndex = mHorizontal
            ? Mathf.RoundToInt(item.localPosition.x / itemSize)
            : Mathf.RoundToInt(item.localPosition.y / itemSize);
        onInitializeItem(item.gameObject, index, realIndex);
    }
}
