/*
 * Shows a list of item acquisition history entries in a recycling NGUI scroll, with a label that
 * appears when the list is empty. Start builds a fixed pool of slot objects under WrapContent and
 * registers InitScrollItem, which the wrap content calls to fill a slot for a given index. After
 * CurrentList and Handler are assigned, resetScrollWrap sets the index range to zero and below and
 * rebuilds the view. InitScrollItem negates each index to pick a list entry and hands it, with a
 * last-entry flag, to the item's AchievementWindowBase.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Scripts.Network.Data.TableData;

/// <summary>
/// エピソードラストのログイン報酬のスクロール・ダイアログスクロール
/// </summary>
public class DialogRewardScroll : MonoBehaviour
{
    [SerializeField]
    private UIWrapContentWizard WrapContent;

    [SerializeField]
    private GameObject Item;

    [SerializeField]
    private UIScrollBarWrapContent ScrollBar;

    [SerializeField]
    private WrapContentsScrollBarSize WrapScrollbar;

    [SerializeField]
    private UIScrollView ScrollView;

    [SerializeField]
    private UILabel _emptyLabel;

    /// <summary>
    /// Size of the slot pool; the wrap content reuses these slots as the view scrolls, so longer
    /// lists still need only this many objects.
    /// </summary>
    private const int SCROLL_ITEM_COUNT = 10;

    private const int HISTORY_ITEM_SPRITE_WIDTH = 800;

    private GameObject[] Items;

    private List<ItemAcquireHistory> _currentList;

    public List<ItemAcquireHistory> CurrentList
    {
        get { return _currentList; }
        // Reading Count here means the list must not be null; an empty list shows the empty label.
        set
        {
            _currentList = value;
            _emptyLabel.gameObject.SetActive(_currentList.Count == 0);
        }
    }

    public ResourceHandler Handler { get; set; }
    
    public void Start()
    {
        CreateSomeItems();
        WrapContent.onInitializeItem = InitScrollItem;
        ScrollBar.m_WrapContents = WrapContent;
    }

    public void resetScrollWrap()
    {
        // Indices run from -(Count-1) up to 0, e.g. 5 entries give -4..0, and InitScrollItem
        // negates them to get list positions 4..0; an empty list gives min 1 above max 0.
        WrapContent.minIndex = -(CurrentList.Count - 1);
        WrapContent.maxIndex = 0;

        ScrollView.ResetPosition();
        WrapContent.resetItems();
        WrapScrollbar.ContentUpdate();
        // Reset again after the items and scrollbar size have been rebuilt, so the view starts at
        // the top of the new content.
        ScrollView.ResetPosition();

        ScrollBar.gameObject.SetActive(true);
        ScrollView.UpdateScrollbars();
    }

    // インスタンスの中身を初期化する処理.
    private void InitScrollItem(GameObject obj, int wrapIndex, int realIndex)
    {
         
        var item = obj.transform.GetChild(0).gameObject;
        // Indices outside the list hide the slot's content, e.g. realIndex 2 gives -2 and
        // realIndex -5 with 5 entries gives 5.
        if (-realIndex < 0 || -realIndex >= CurrentList.Count)
        {
            item.SetActive(false);
            return;
        }

        item.SetActive(true);

        var index = -(realIndex);
        // Only the final entry gets true, which is passed on negated, so every other entry is told
        // it is not the last.
        SetHistoryItem(item, CurrentList[index], index == CurrentList.Count - 1);
        
    }

    /*  ログボのアイテム */
    private void SetHistoryItem(GameObject item, ItemAcquireHistory history, bool isLastItem)
    {
        // ログボアイテムの見た目調整用の処理
        item.GetComponent<UISprite>().width = HISTORY_ITEM_SPRITE_WIDTH;

        var achievementWindowBase = item.GetComponent<AchievementWindowBase>();
        achievementWindowBase.SetHistoryItem(history, !isLastItem, Handler);
    }

    private void CreateSomeItems()
    {
        // Each slot is an empty parent on the wrap content's layer with an identity local
        // transform; the prefab clone is its child 0, which InitScrollItem shows or hides.
        Items = new GameObject[SCROLL_ITEM_COUNT];
        for (int i = 0; i < SCROLL_ITEM_COUNT; ++i)
        {
            var parent = new GameObject();
            var trans = parent.transform;
            trans.parent = WrapContent.transform;
            trans.localPosition = Vector3.zero;
            trans.localRotation = Quaternion.identity;
            trans.localScale = Vector3.one;
            parent.layer = WrapContent.gameObject.layer;

            var item = NGUITools.AddChild(parent, Item);
            item.SetActive(true);
            parent.SetActive(true);

            Items[i] = parent;
        }
    }
}
