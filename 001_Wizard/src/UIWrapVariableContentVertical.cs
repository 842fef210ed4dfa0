/*
 * Recycles a fixed set of NGUI child items over a vertical list whose entries have different
 * heights. ItemParamList holds each entry's y position and height, with entry 0 at the top and
 * each following entry placed Size below the one before. AddItemList and UpdateItemSize keep these
 * positions consistent. WrapContent moves children that leave the panel edges onto the next or
 * previous entry, while _nowIndex tracks where the recycled block starts. Entry indices reach
 * onInitializeItem negated, so entry 3 appears as -3 and minIndex is -(Count-1).
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIWrapVariableContentVertical : UIWrapContent {
    // 初期化で生成した点数
    private int _cashNum;
    // 中央になるIndex
    private int _nowIndex;
    /// <summary>
    /// Invariant kept by AddItemList and UpdateItemSize: each entry's Position equals the previous
    /// entry's Position minus the previous entry's Size.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
    List<ItemParam> _itemParamList = new List<ItemParam>();
    public List<ItemParam> ItemParamList{ get{ return _itemParamList;} }
    // 生成した長さの最小値
    float _marginSize = float.MaxValue;

    /// <summary>
    /// Must run before items are wrapped, because _cashNum is the child count that
    /// ResetScrollPositionByIndex and WrapContent rely on.
    /// </summary>
    public void Init(int cashNum, int nowIndex, int maxIndex, OnInitializeItem _onInitializeItem){
        _cashNum = cashNum;
        _nowIndex = nowIndex;
        this.onInitializeItem = _onInitializeItem;
    }

    /// <summary>
    /// A list too short to scroll always counts as being at the bottom. Otherwise the panel's y is
    /// compared with the point where the last entry meets the clipped bottom edge.
    /// </summary>
    public bool IsBottom(){
        // スクロールする必要がないものはすぐに判断
        if (!IsScrollEnableSize()){
            return true;
        }
        // 現在値と最終地点と比較
        return mPanel.gameObject.transform.localPosition.y > GetPosYBottomItem();
    }

    /// <summary>
    /// Out-of-range indices are ignored. diffSize is old minus new, so growing entry 2 from 100 to
    /// 150 gives -50. The panel then moves up 50, and every later entry's Position shifts by -50,
    /// which keeps the position invariant.
    /// </summary>
    public void UpdateItemSize(int index, int size){
        if (index < 0 || index >= ItemParamList.Count){
            return;
        }
        // 整形して差分をだす
        ItemParam itemParam = ItemParamList [index];
        int diffSize = (int)(itemParam.Size - size);
        itemParam.Size = (int)size;
        // 位置変更
        MoveScrollPanel(mPanel.gameObject.transform.localPosition.y - diffSize);
        // それより下の値の要素もずらす
        if(++index < ItemParamList.Count){
            for (int i = index; i < ItemParamList.Count; i++) {
                ItemParamList [i].Position += diffSize;
            }
        }
        // 位置修正後の全更新処理
        UpdateItemCurrentAll();
        // scroll更新
        WrapContent();
        mScroll.UpdateScrollbars();
    }

    public void AddItemList(List<int> addItemSizeList, bool isBottom){
        // Bottomならばindexを使わないでListをそのまま繋げる
        if (isBottom){
            // このUtilでは原点に近いほうが小さいので値の小さいほうをBottomに付けていくいわゆるベタ付け方式で実装
            // Listを逆順に付けていく必要がある
            for (int i = 0; i < addItemSizeList.Count; i++){
                float pos = 0;
                if(ItemParamList.Count > 0){
                    ItemParam bottomItemParam = ItemParamList [ItemParamList.Count - 1];
                    // Each bottom entry goes at the last entry's Position minus its Size, starting
                    // at 0 on an empty list. For example, adding sizes 100 and 80 to an empty list
                    // gives positions 0 and -100.
                    pos = bottomItemParam.Position - bottomItemParam.Size;
                }
                AddItemListBottom(pos, addItemSizeList [i]);
            }
            SortChildrenVertical(false);
        }else{
            //  INDEXの位置も変更
            if(ItemParamList.Count > 0){
                // Inserting at the top pushes existing entries to higher indices, so _nowIndex is
                // shifted to keep pointing at the same entry. On an empty list it is left as is.
                _nowIndex += addItemSizeList.Count;
            }

            for (int i = addItemSizeList.Count - 1; i >= 0; i--){
                int size = addItemSizeList [i];
                float pos = 0;
                if(ItemParamList.Count > 0){
                    // Entries are inserted in reverse so the first size ends at index 0. Each new
                    // entry sits its own height above the current top, so adding 80 above a top at
                    // 0 places it at 80.
                    pos = ItemParamList [0].Position + size;
                }
                AddItemListTop(pos, size);
            }
            SortChildrenVertical(true);
        }
        // Only the lower bound is set here, following the negated-index convention.
        minIndex = -(ItemParamList.Count - 1);
    }

    void AddItemListBottom(float pos, int size){
        ItemParamList.Add(new ItemParam(pos, size));
        if(size < _marginSize){
            _marginSize = size;
        }
    }
    void AddItemListTop(float pos, int size){
        ItemParamList.Insert(0, new ItemParam(pos, size));
        if(size < _marginSize){
            _marginSize = size;
        }
    }
    protected override void ResetChildPositions(){
        ResetChildPositionsByIndex(0);
    }
    /// <summary>
    /// Places child i at entry index+i and refreshes it through the callback. Children beyond the
    /// end of the data keep their old position but are still refreshed.
    /// </summary>
    void ResetChildPositionsByIndex(int index){
        _nowIndex = index;

        for (int i = 0; i < mChildren.Count; i++){
            int targetIndex = index + i;
            Transform t = mChildren[i];
            if(targetIndex < ItemParamList.Count){
                t.localPosition = new Vector3(0f, ItemParamList[targetIndex].Position, 0f);
            }
            UpdateItem(t, i);
        }
    }
    /// <summary>
    /// Scrolls so that the entries from centerIndex onward fill at least half the clipped view,
    /// then lays the children out from a start entry that fills the view.
    /// </summary>
    public void ResetScrollPositionByIndex(int centerIndex){
        centerIndex = Mathf.Clamp(centerIndex, 0, ItemParamList.Count - 1);
        // 整形
        // センターIndexの最後尾と場所と全体の長さを取得する
        // とりならべた最後尾の位置
        int bottomPos = 0;
        // Indexの来た位置上付近のINDEX
        int maxIndexTop = ItemParamList.Count - 1;

        // 範囲
        float renge = mPanel.GetViewSize().y - (mPanel.clipSoftness.y * 2);
        // 半分の範囲で
        float halfRenge = renge / 2f;
        // Sums heights from the top, and stops once the entries from centerIndex on exceed half
        // the view. For example, with a view of 400, all heights 100 and centerIndex 2, the loop
        // stops at i=4 with bottomPos 500.
        for (int i = 0; i < ItemParamList.Count; i++){
            bottomPos += ItemParamList [i].Size;
            // とってきた場所からINDEXが始まる
            if(i >= centerIndex){
                halfRenge -= ItemParamList [i].Size;
                if(halfRenge < 0){
                    maxIndexTop = i;
                    break;
                }
            }
        }

        // The reset happens before the early return, so a list that fits in the view also ends up
        // at its reset position.
        mScroll.ResetPosition();
        // 来た範囲の所に移動できる必要がある
        // スクロールビューの高さ以上がなければ終わり
        if(renge > bottomPos){
            // スクロールが不要なので移動しなくして終わり
            return;
        }
        // MOVEで移動
        Vector3 move = Vector3.up * (bottomPos - renge);
        // Moving the scroll view up and the clip offset down by the same amount scrolls the
        // content while the visible window stays put. In the example the move is 100.
        mScroll.transform.localPosition += move;
        mPanel.clipOffset -= (Vector2)move;
        // 動かしたら今のそこに合致するときに回すINDEXを探す
        int MaxIndex = Mathf.Max(0, ItemParamList.Count - _cashNum);
        // Walks back from maxIndexTop until the heights reach the view height. In the example it
        // reaches 400 at entry 1. Because bottomPos is at least the view height here, this happens
        // by entry 0 at the latest. If _cashNum entries are not enough, the start stays at
        // Count-_cashNum.
        int drawIndex = MaxIndex;
        float tmpPos = 0;
        // 求めたもっとも大きい値から_cashNum分をさかのぼり
        for (int i = 0; i < _cashNum; i++){
            int checkIndex = maxIndexTop - i;
            tmpPos += ItemParamList [checkIndex].Size;
            // 余っている場合
            if(tmpPos >= renge){
                drawIndex = checkIndex;
                break;
            }
        }
        drawIndex = Mathf.Clamp(drawIndex, 0, MaxIndex);
        ResetChildPositionsByIndex(drawIndex);
    }

    /// <summary>
    /// The easing runs as a coroutine, so the panel reaches the bottom over later frames rather
    /// than when this returns.
    /// </summary>
    public void ResetScrollPositionBottomEasing(){
        StartCoroutine(SetPositionBottomEasing());
    }
    // イージングを使いながら最後にずれがないようにする
    IEnumerator SetPositionBottomEasing(){
        // 今の状態を纏める
        mScroll.currentMomentum = Vector3.zero;
        // Momentum and the spring are stopped first so they don't fight the eased position each
        // frame.
        mScroll.DisableSpring();
        WrapContent();
        mScroll.UpdateScrollbars();

        // 最終値Y
        float targetPosY = GetPosYBottomItem() + ItemParamList [ItemParamList.Count - 1].Size;
        var easing = new Wizard.CustomEasing(
                         Wizard.CustomEasing.eType.outQuad,
                         mPanel.gameObject.transform.localPosition.y,
                         targetPosY,
                         0.3f
                     );
        while (easing.IsMoving){
            MoveScrollPanel(easing.GetCurVal(Time.deltaTime, false));
            yield return null;
        }
        MoveScrollPanel(targetPosY);
    }
    /// <summary>
    /// Computes the clip region's centre y minus half its height, plus twice the softness, minus
    /// the last entry's Position. That gives the panel y at which the last entry's Position meets
    /// the bottom edge. The list must not be empty.
    /// </summary>
    float GetPosYBottomItem(){
        float offsetHeight = 0;

        // Panelの高さはmPanel.baseClipRegionの値
        offsetHeight = mPanel.baseClipRegion.y;
        offsetHeight -= mPanel.baseClipRegion.w * 0.5f;
        offsetHeight += mPanel.clipSoftness.y * 2f;
        // 余白も入れておく
        offsetHeight -= ItemParamList [ItemParamList.Count - 1].Position;
        return offsetHeight;
    }
    /// <summary>
    /// Positive while the panel still has to move up to bring the last entry's lower edge into
    /// view.
    /// </summary>
    public float GetDistanceBetweenBottomItemAndScrollBottomPos(){
        float height = GetPosYBottomItem() + ItemParamList [ItemParamList.Count - 1].Size;
        return height - mPanel.gameObject.transform.localPosition.y;
    }

    /// <summary>
    /// Moves the panel to targetPosY and shifts clipOffset the opposite way. For example, going
    /// from y 0 to 50 gives a move of (0,-50): the panel ends at 50 and clipOffset drops by 50.
    /// </summary>
    public void MoveScrollPanel(float targetPosY){
        Vector3 move = (mPanel.gameObject.transform.localPosition.y - targetPosY) * Vector3.up;
        mPanel.gameObject.transform.localPosition -= move;
        mPanel.clipOffset += (Vector2)move;
        mScroll.UpdateScrollbars();
    }
    /// <summary>
    /// Returns true as soon as the summed heights reach the view height. An empty list returns
    /// false.
    /// </summary>
    public bool IsScrollEnableSize(){
        float margin = mPanel.GetViewSize().y;
        for (int i = 0; i < ItemParamList.Count; i++){
            margin -= ItemParamList [i].Size;
            if(margin <= 0){
                return true;
            }
        }
        return false;
    }
    // いくつかの上部のアイテムが超えている終わりの値
    public float TopOverflowItemSize(){
        // 終わり地点 + 基準
        Vector3[] worldCorners = mPanel.worldCorners;
        // Panel corner 1 is the top-left in NGUI's corner order. Taken into this transform's space
        // and lowered by the softness, it marks the visible top, so the result is how far entry 0
        // rises above it.
        float topOverTmp = mTrans.InverseTransformPoint(worldCorners[1]).y - mPanel.clipSoftness.y;
        // いくつかのアイテムの上部の要素を加算する
        float topOverflowSize = ItemParamList [0].Position - topOverTmp;
        return topOverflowSize;
    }

    /// <summary>
    /// Horizontal layouts and an empty child list are left untouched and reported as within range.
    /// </summary>
    public override bool WrapContent(){
        if (mHorizontal){
            return true;
        }
        if (mChildren.Count <= 0){
            return true;
        }

        bool allWithinRange = false;
        bool scrollRestrain = true;

        // World空間で値を取る
        Vector3[] worldCorners = mPanel.worldCorners;
        for (int i = 0; i < worldCorners.Length; i++){
            worldCorners[i] = mTrans.InverseTransformPoint(worldCorners[i]);
        }

        // 更新したものを保存
        List<bool> updateList = new List<bool>(mChildren.Count);
        for (int i = 0, count = mChildren.Count; i < count; i++){
            updateList.Add(false);
        }

        // After this sort, mChildren[0] is the lowest child and the last one is the highest.
        SortChildrenVertical(true);

        // 下部付近と下部左の値を計る
        float bottomPos = mChildren[mChildren.Count - 1].localPosition.y;
        // bottomPos is the highest child's y. topPos is the lowest child's lower edge, found by
        // matching that child's y to an entry.
        float topPos = mChildren[0].localPosition.y - ItemParamList [-1 * GetRealIndex(mChildren[0].localPosition)].Size;

        // Corner 2 gives the top edge and corner 0 the bottom edge, each widened by _marginSize.
        float checkBottomPos = worldCorners[2].y + _marginSize;
        float checkTopPos = worldCorners[0].y - _marginSize;
        // 下部だ
        if (bottomPos < checkBottomPos){
            // When the highest child falls below the top edge plus the margin, children are taken
            // from the lowest upward. Each is moved onto the entry above _nowIndex, until a child
            // is no longer below the bottom edge minus the margin.
            int t = 0;

            for (int i = 0; i < ItemParamList.Count; ++i){
                
                Transform t1 = mChildren [t];
                int tmpIndex = _nowIndex - 1;
                // This is the negated entry index, or 1 when no entry lies above. Any value
                // outside minIndex..maxIndex ends the loop and clears scrollRestrain.
                int index = tmpIndex >= 0 ? tmpIndex * -1 : 1;
                // Index超えの項目があるのでスクロールをしない
                if(minIndex > index || index > maxIndex){
                    scrollRestrain = false;
                    break;
                }
                // 位置修正
                if (t1.localPosition.y > checkTopPos){
                    break;
                }
                t1.localPosition = new Vector3(t1.localPosition.x, ItemParamList [tmpIndex].Position, t1.localPosition.z);
                _nowIndex--;
                updateList[t] = true;
                // 次のチャック次回用に
                t = (t + 1) % mChildren.Count;
            }

        }else if(topPos > checkTopPos){
            // Mirror case: when the lowest child's lower edge is above the bottom edge minus the
            // margin, children are taken from the highest downward and moved to entry
            // _nowIndex+_cashNum. Past the last entry the index becomes minIndex-1, which always
            // ends the loop.
            int t = mChildren.Count - 1;

            for (int i = 0; i < ItemParamList.Count; ++i){
                
                Transform t1 = mChildren [t];
                int tmpIndex = _nowIndex + _cashNum;
                int index = tmpIndex < ItemParamList.Count? tmpIndex * -1 : minIndex - 1;
                // Index超えの項目があるのでスクロールをしない
                if(minIndex > index || index > maxIndex){
                    scrollRestrain = false;
                    break;
                }
                if (t1.localPosition.y - ItemParamList [_nowIndex].Size < checkBottomPos){
                    break;
                }
                t1.localPosition = new Vector3(t1.localPosition.x, ItemParamList [tmpIndex].Position, t1.localPosition.z);
                _nowIndex++;
                updateList[t] = true;
                t = (t - 1 + mChildren.Count) % mChildren.Count;
            }
        }else{
            // Nothing needs moving, but on the first pass every child is still refreshed once.
            if (mFirstTime){
                for (int i = 0, count = mChildren.Count; i < count; ++i){
                    Transform t1 = mChildren[i];
                    UpdateItem(t1, i);
                }
            }
            allWithinRange = true;
        }
        // 位置に変更があるものだけ更新させる
        for (int i = 0, count = mChildren.Count; i < count; ++i){
            if(updateList [i]){
                Transform t1 = mChildren[i];
                UpdateItem(t1, i);
            }
        }
        // restrictWithinPanel is turned on only when a loop ran out of entries.
        mScroll.restrictWithinPanel = !scrollRestrain;
        return allWithinRange;
    }
    
    /// <summary>
    /// Recovers the entry from the child's current y, so the child must already sit exactly on an
    /// entry's Position.
    /// </summary>
    protected override void UpdateItem(Transform item, int index){
        if (onInitializeItem != null){
            int realIndex = GetRealIndex(item.localPosition);
            onInitializeItem(item.gameObject, index, realIndex);
        }
    }
    /// <summary>
    /// Re-places the children in list order from _nowIndex and reports each to the callback. It
    /// stops at the first child past the data and leaves later children unchanged.
    /// </summary>
    void UpdateItemCurrentAll(){
        for (int i = 0, imax = mChildren.Count; i < imax; ++i){
            Transform t = mChildren[i];
            int targetIndex = _nowIndex + i;
            // データを超えてる場合更新はなし
            if(targetIndex >= ItemParamList.Count){
                break;
            }
            Vector3 pos = t.localPosition;
            pos.y = ItemParamList[targetIndex].Position;
            t.localPosition = pos;
            if (onInitializeItem != null){
                onInitializeItem(t.gameObject, i, targetIndex * -1);
            }
        }
    }
    /// <summary>
    /// Uses an exact float match against the stored positions. A y that matches nothing returns 0,
    /// the same as entry 0.
    /// </summary>
    int GetRealIndex(Vector3 item){
        int realIndex = 0;
        for (int i = 0; i < ItemParamList.Count; i++){
            if(item.y == ItemParamList[i].Position){
                realIndex = i * -1;
                break;
            }
        }
        return realIndex;
    }
    void SortChildrenVertical(bool isAscendingOrder){
        if(isAscendingOrder){
            mChildren.Sort((Transform a, Transform b) => a.localPosition.y.CompareTo(b.localPosition.y));
        }else{
            mChildren.Sort((Transform a, Transform b) => b.localPosition.y.CompareTo(a.localPosition.y));
        }
    }

    /// <summary>
    /// The setters are public so UpdateItemSize can change sizes and positions in place on the
    /// objects ItemParamList exposes.
    /// </summary>
    public class ItemParam {
        public ItemParam(float pos, int size){
            Position = pos;
            Size = size;
        }
        public float Position { get; set; }
        public int Size { get; set; }
    }
}
