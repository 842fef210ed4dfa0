/*
 * Recycles a fixed pool of scroll-view children to show a longer list, but refuses moves that
 * would leave the minIndex..maxIndex range. Each call brings the panel corners into this
 * transform's space and measures every child from the panel center along the scroll axis. Any
 * child lying beyond half the pool's span is shifted by whole pool spans. When a move is refused,
 * the scroll view's restrictWithinPanel is turned on, so scrolling stops at the list's end.
 */
using UnityEngine;

// UIWrapContentの子要素に改造

public class UIWrapMuchContent : UIWrapContent
{
	/// <summary>
	/// Wrap all content, repositioning all children as needed.
	/// </summary>
	public override bool WrapContent()
	{
		bool res = false;//毎フレーム外れなくてよい判定
		bool needRebuildScrollview = true;//スクロールビューの書き換えが必要かどうかの判定に使用
		// extents is half the pool's span and range is its whole span. For example, itemSize 100
		// with 5 children gives extents 250 and range 500.
		float extents = itemSize * mChildren.Count * 0.5f;//選別開始値点
		float range = extents * 2f;//範囲

		// The corners are brought into mTrans local space so they compare directly with the
		// children's localPosition.
		Vector3[] corners = mPanel.worldCorners;

		for (int i = 0; i < 4; ++i)
		{
			Vector3 v = corners[i];
			v = mTrans.InverseTransformPoint(v);
			corners[i] = v;
		}

		//スクロールビュー中心
		Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);

        if (mHorizontal)
        {
            // 横方向処理
            float ignoreMin = corners[0].x - itemSize;
            float ignoreMax = corners[2].x + itemSize;

            for (int i = 0, imax = mChildren.Count; i < imax; ++i)
            {
                Transform t = mChildren[i];
                float distance;

                distance = t.localPosition.x - center.x;

                if (distance < -extents)
                {
                    Vector3 pos = t.localPosition;
                    // Counts the whole spans needed to bring the child back inside. A distance of
                    // -620 gives ceil(370/500) = 1, so x grows by 500 and the distance becomes
                    // -120.
                    float diff = Mathf.Ceil((-extents - distance) / (range));
                    pos.x += (range * diff);

                    distance = pos.x - center.x;

                    // realIndex is the item slot at the new position. When minIndex equals
                    // maxIndex, no range limit applies.
                    int realIndex = Mathf.RoundToInt(pos.x / itemSize);
                    //インデックスを超えた数の時は書き換え処理をしない
                    if (minIndex == maxIndex ||
                        (minIndex <= realIndex && realIndex <= maxIndex))
                    {
                        t.localPosition = pos;
                        UpdateItem(t, i);
                    }
                    else
                    {
                        // The child keeps its old place, which marks the list end as reached.
                        needRebuildScrollview = false;
                    }
                }
                else if (distance > extents)
                {
                    Vector3 pos = t.localPosition;
                    float diff = Mathf.Ceil((distance - extents) / (range));
                    pos.x -= (range * diff);

                    distance = pos.x - center.x;

                    int realIndex = Mathf.RoundToInt(pos.x / itemSize);
                    //インデックスを超えた数の時は書き換え処理をしない
                    if (minIndex == maxIndex ||
                        (minIndex <= realIndex && realIndex <= maxIndex))
                    {
                        t.localPosition = pos;
                        UpdateItem(t, i);
                    }
                    else
                    {
                        needRebuildScrollview = false;
                    }
                }
                else
                {
                    // Children already inside the band get their content only on the first pass.
                    // res becomes true when any child lies inside the band.
                    if (mFirstTime)
                        UpdateItem(t, i);//初回のみ更新
                    res = true;
                }

                if (cullContent)
                {
                    // Culling shows a child only within one itemSize beyond the panel edges. A
                    // pressed child's active state is left unchanged.
                    distance += mPanel.clipOffset.x - mTrans.localPosition.x;
                    if (!UICamera.IsPressed(t.gameObject))
                        NGUITools.SetActive(t.gameObject, (distance > ignoreMin && distance < ignoreMax), false);
                }
            }
        }
        else
        {
            // 縦方向処理
            float ignoreMin = corners[0].y - itemSize;
            float ignoreMax = corners[2].y + itemSize;

            // Same steps as the horizontal branch, using y instead of x.
            for (int i = 0, imax = mChildren.Count; i < imax; ++i)
            {
                Transform t = mChildren[i];
                float distance;

                distance = t.localPosition.y - center.y;

                if (distance < -extents)
                {
                    Vector3 pos = t.localPosition;
                    float diff = Mathf.Ceil((-extents - distance) / (range));
                    pos.y += (range * diff);

                    distance = pos.y - center.y;

                    int realIndex = Mathf.RoundToInt(pos.y / itemSize);
                    //インデックスを超えた数の時は書き換え処理をしない
                    if (minIndex == maxIndex ||
                        (minIndex <= realIndex && realIndex <= maxIndex))
                    {
                        t.localPosition = pos;
                        UpdateItem(t, i);
                    }
                    else
                    {
                        needRebuildScrollview = false;
                    }
                }
                else if (distance > extents)
                {
                    Vector3 pos = t.localPosition;
                    float diff = Mathf.Ceil((distance - extents) / (range));
                    pos.y -= (range * diff);

                    distance = pos.y - center.y;

                    int realIndex = Mathf.RoundToInt(pos.y / itemSize);
                    //インデックスを超えた数の時は書き換え処理をしない
                    if (minIndex == maxIndex ||
                        (minIndex <= realIndex && realIndex <= maxIndex))
                    {
                        t.localPosition = pos;
                        UpdateItem(t, i);
                    }
                    else
                    {
                        needRebuildScrollview = false;
                    }
                }
                else
                {
                    if (mFirstTime)
                        UpdateItem(t, i);
                    res = true;
                }

                if (cullContent)
                {
                    distance += mPanel.clipOffset.y - mTrans.localPosition.y;
                    if (!UICamera.IsPressed(t.gameObject))
                        NGUITools.SetActive(t.gameObject, (distance > ignoreMin && distance < ignoreMax), false);
                }
            }
        }

        // 最後列に詰める場合画面外エッジのスクロール機能を停止
		mScroll.restrictWithinPanel = !needRebuildScrollview;
		// Returns whether at least one child was already inside the band on this call.
		return res;
	}

}
