/*
 * Builds a paged dialog that lists purchase rewards eight per page, with flick and arrow paging.
 * Create instantiates the prefab, wraps it in a DialogBase through CreateDialog, then calls
 * Initialize. Initialize picks the page count and start page, then runs a coroutine. The coroutine
 * loads item, sleeve and emblem textures, then requests card objects from UIManager and waits for
 * them. Only after that does it create one PurchaseRewardItem per reward and show the chosen page.
 * That order matters because card rewards look up objects in _cardObjList, which SetCardObj fills.
 * OnDestroy destroys those card objects and releases every asset path this dialog loaded.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using static Wizard.Data;
using UnityEngine;

namespace Wizard
{
	/// <summary>購入報酬ダイアログ</summary>
	public class PurchaseRewardDialog : MonoBehaviour
	{
    // -------------------------------------------------- 定数
    const int REWARD_NUM_PAR_PAGE = 8;
    /// <summary>
    /// OnDrag compares a single drag delta against this value: a move of at least 70 along x, in
    /// either direction, turns one page. Smaller deltas are ignored and are not added up.
    /// </summary>
    const float FLICK_MARGIN = 70f;

    // カード表示設定
    const int CARD_OBJECT_DEPTH = 23;
    /// <summary>
    /// The card texture goes at depth 21, below the frame sprite at CARD_OBJECT_DEPTH 23. Every
    /// other texture and label on the card is shifted up by 23 instead.
    /// </summary>
    const int CARD_TEXTURE_DEPTH = 21;
    /// <summary>
    /// This size is given to the BoxCollider that SetCardObj adds to each card object, so the card
    /// can receive clicks and drags.
    /// </summary>
    readonly Vector3 CARDOBJECT_COLLIDER_SIZE = new Vector3(175, 230, 1);

    // =============== インスペクタ設定項目 ===============
    [SerializeField] private UIGrid _itemGrid;
    [SerializeField] private GameObject _purchaseRewardItemOriginal;

    [SerializeField] private UIButton _btnPrevPage;
    [SerializeField] private UIButton _btnNextPage;
    [SerializeField] private UIPageIndicator _indicator;
    [SerializeField] private BoxCollider _flickCollider;

    // 現在表示中のページ番号
    private int _currentPageIndex = 1;
    /// <summary>
    /// Page numbers are 1-based, and this holds the page count, so IsLastPage is reached when the
    /// current page equals it.
    /// </summary>
    private int _lastPageIndex = 1;

    // フリックが始まったフラグ
    private bool _flickStart;

    // 報酬オブジェクトリスト
    List<GameObject> _rewardObjectsList = new List<GameObject>();

    // ロードしたリソースパスのリスト
    protected List<string> _loadedResourceList = new List<string>();

    // カードオブジェクト保管用
    List<UIBase_CardManager.CardObjData> _cardObjList;

	/// <summary>
	/// This supplies the click handler that SetCardObj attaches to each card object.
	/// </summary>
	private CardDetailUI _cardDetail;

	DialogBase _dialog;

    // ページング操作が不可の場合はtrueを返す
    bool IsFirstPage { get { return (_currentPageIndex <= 1); } }
    /// <summary>
    /// With a single page, IsFirstPage and IsLastPage are both true, so ShowPage hides both arrows
    /// and the paging methods return early.
    /// </summary>
    bool IsLastPage { get { return (_currentPageIndex >= _lastPageIndex); } }


    // -------------------- 初期化処理 ---------------------
    public static DialogBase Create(
			List<PurchaseRewardInfo> purchaseRewardsList,
			CardDetailUI cardDetail)
			//カードデータのスクロール機能受け渡しに利用
    {
      // The prefab loaded from Resources must carry a PurchaseRewardDialog component on its root.
      GameObject obj = Instantiate((GameObject)Resources.Load("UI/layoutParts/Dialog/PurchaseRewardDialog"));
      PurchaseRewardDialog scr = obj.GetComponent<PurchaseRewardDialog>();

			// The dialog shell is set up first, so the returned DialogBase exists right away while
			// rewards are still loading in the coroutine.
			scr.CreateDialog();
      scr.Initialize(purchaseRewardsList, cardDetail);
      return scr._dialog;
    }

		private void CreateDialog()
		{
			// The dialog is configured as size M with only a close button, and this game object is
			// set as its content.
			_dialog = UIManager.GetInstance().CreateDialogClose(false);
			_dialog.SetSize(DialogBase.Size.M);
			_dialog.SetTitleLabel(Data.SystemText.Get("Shop_0142"));
			_dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			_dialog.SetObj(gameObject);
		}

    void Initialize(
			List<PurchaseRewardInfo> purchaseRewardsList,
			CardDetailUI cardDetail)
			//カードデータのスクロール機能受け渡しに利用
    {
			// This is stored before loading starts because SetCardObj reads it when it wires card
			// clicks.
			_cardDetail = cardDetail;
      // This runs synchronously, so the current page, page count and indicator are set before any
      // reward entry exists.
      InitializePage(purchaseRewardsList);
      // The centre loading indicator stays up until the onFinish callback below closes it.
      UIManager.GetInstance().createInSceneCenterLoading(false);

      // 各リソースをロード
      StartCoroutine(LoadResources(purchaseRewardsList, delegate()
      {
        // Card rewards need _cardObjList, which is filled only at the end of LoadCardObject, so
        // this call must come after loading.
        SetRewards(purchaseRewardsList);
        ShowPage( _currentPageIndex );
        UIManager.GetInstance().closeInSceneCenterLoading();
      }
      ));
    }

    // 報酬オブジェクトの生成
    void SetRewards(List<PurchaseRewardInfo> purchaseRewardsList)
    {
      // One grid child is created per reward, in list order, so the reward at index i lands on
      // page i/8+1.
      for (int i = 0; i < purchaseRewardsList.Count; i++)
      {
        GameObject obj = NGUITools.AddChild(_itemGrid.gameObject, _purchaseRewardItemOriginal.gameObject);
        PurchaseRewardInfo purchaseReward = purchaseRewardsList[i];

        // カード報酬ならばカードオブジェクトを引数で渡す
        ShopCommonRewardInfo rewardInfo = purchaseReward.RewardInfoList[0];
        // Only the first entry of RewardInfoList decides whether a card object is passed. Sleeve
        // and emblem pairs, for example, are passed without one.
        if (rewardInfo.Type == (int)UserGoods.Type.Card)
        {
          // This returns null when no created card object matches the id.
          GameObject cardObj = GetCardObj(rewardInfo.UserGoodsId);
          obj.GetComponent<PurchaseRewardItem>().SetUserGoods(purchaseReward, cardObj);
        }
        else
        {
          obj.GetComponent<PurchaseRewardItem>().SetUserGoods(purchaseReward);
        }
        // The list index stays equal to the reward index, and ShowPage depends on that for its
        // page slicing.
        _rewardObjectsList.Add(obj);
      }
    }


    private void InitializePage(List<PurchaseRewardInfo> rewardsList)
    {
      // Integer division gives the page count. For example, 17 rewards give 16/8+1 = 3 pages and 8
      // give 1. An empty list gives -1/8+1 = 1, since C# division truncates toward zero.
      _lastPageIndex = (rewardsList.Count -1) / 8 + 1;

      // The dialog opens on the page of the first reward not yet obtained, or on the last page
      // when every reward is obtained. For example, a first unobtained reward at index 9 gives
      // 9/8+1 = page 2.
      _currentPageIndex = _lastPageIndex;
      for (int count = 0; count < rewardsList.Count; count++)
      {
        if (!rewardsList[count].IsGet)
        {
          _currentPageIndex = count/8 + 1;
          break;
        }
      }

      // The indicator is built with the page count and updated by each ShowPage call.
      _indicator.Init(_lastPageIndex);

      // Flick and arrow handlers are attached only when there is more than one page. SetCardObj
      // uses the same test for the card objects.
      if (_lastPageIndex > 1)
      {
        // フリックのイベント登録
        _flickCollider.gameObject.SetActive(true);
        UIEventListener.Get(_flickCollider.gameObject).onDragStart += OnDragStart;
        UIEventListener.Get(_flickCollider.gameObject).onDrag += OnDrag;

        // ページ矢印設定
        UIEventListener.Get(_btnPrevPage.gameObject).onClick += delegate(GameObject g) {
          ShowPrevPage();
        };
        UIEventListener.Get(_btnNextPage.gameObject).onClick += delegate(GameObject g) {
          ShowNextPage();
        };
      }
    }

    // ページ表示
    private void ShowPage(int pageIndex)
    {
      // Every entry is deactivated first, then only the current page's slice is activated. For
      // example, page 3 of 17 rewards shows indices 16 to 16.
      _currentPageIndex = pageIndex;
      int i;
      for (i=0; i<_rewardObjectsList.Count; i++)
      {
        _rewardObjectsList[i].gameObject.SetActive(false);
      }
      int startIndex = (_currentPageIndex-1)*8;
      for (i=startIndex; i<Mathf.Min(startIndex+8, _rewardObjectsList.Count); i++)
      {
        _rewardObjectsList[i].gameObject.SetActive(true);
      }
      // The grid is re-laid after changing which children are active, so the visible entries are
      // packed into place.
      _itemGrid.Reposition();

      // The arrows are hidden at the ends, and the indicator is moved to the new page.
      _btnPrevPage.gameObject.SetActive(!IsFirstPage);
      _btnNextPage.gameObject.SetActive(!IsLastPage);
      _indicator.UpdateIndicator(_currentPageIndex);
    }

    private void ShowPrevPage()
    {
      // This guard stops both the slide sound and any move past page 1. ShowNextPage does the same
      // at the last page.
      if (IsFirstPage) return;
      GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);

      ShowPage(_currentPageIndex-1);
    }

    private void ShowNextPage()
    {
      if (IsLastPage) return;
      GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);

      ShowPage(_currentPageIndex+1);
    }


    void OnDragStart(GameObject obj)
    {
      // OnDrag clears this flag once it turns a page, so one drag gesture moves at most one page
      // until the next drag starts.
      _flickStart = true;
    }

    void OnDrag(GameObject obj, Vector2 dir)
    {
      // ドラッグ開始していない、またはページ上限ならドラッグイベントを無視する
      if (!_flickStart)return;
      // A drag to the right (positive x) goes to the previous page, and a drag to the left goes to
      // the next page.
      if (dir.x >= FLICK_MARGIN) {
        _flickStart = false;
        ShowPrevPage();
      }else if (dir.x <= -FLICK_MARGIN) {
        _flickStart = false;
        ShowNextPage();
      }
    }


    //リソースの読み込み後onFinishを実行する
    IEnumerator LoadResources(List<PurchaseRewardInfo> purchaseRewardsList, System.Action onFinish)
    {
      // This collects only the asset paths that still need loading for this call.
      List<string> rewardPathList = new List<string>();
      //報酬リストより必要なリソースを取得
      for (int i = 0; i < purchaseRewardsList.Count; i++)
      {
        for (int j = 0; j < purchaseRewardsList[i].RewardInfoList.Count; j++)
        {
          ShopCommonRewardInfo shopRewardInfo = purchaseRewardsList[i].RewardInfoList[j];
          string rewardPath = string.Empty;
          switch ((UserGoods.Type)shopRewardInfo.Type)
          {
            //カードリソースのみDL後表示
            case UserGoods.Type.Card: break;
            case UserGoods.Type.Item:
              string imageName = UserGoods.GetUserGoodsImageName(UserGoods.Type.Item, shopRewardInfo.UserGoodsId);
              rewardPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(imageName, Cute.ResourcesManager.AssetLoadPathType.Item);
              break;
            case UserGoods.Type.Sleeve:
              // The sleeve id is resolved through GetExistingSleeveId, as
              // PurchaseRewardItem.SetTexture does, so the path loaded here matches the sleeve it
              // later shows.
              long existingSleeveId = Cute.Toolbox.ResourcesManager.GetExistingSleeveId(shopRewardInfo.UserGoodsId);
              rewardPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(existingSleeveId.ToString(), Cute.ResourcesManager.AssetLoadPathType.SleeveTexture);
              Sleeve sleeve = Data.Master.SleeveMgr.Get(existingSleeveId);
              if (sleeve.IsPremiumSleeve)
              {
                // Extra premium sleeve paths are appended straight into rewardPathList by ref, so
                // they bypass the duplicate checks below.
                UIManager.GetInstance().getUIBase_CardManager().AddPremireSleevePath(ref rewardPathList, sleeve);
              }
              break;
            case UserGoods.Type.Emblem:
              rewardPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(shopRewardInfo.UserGoodsId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M);
              break;
          }
          // Empty paths are skipped, as are paths already queued in this call or already loaded by
          // this dialog.
          if (rewardPath != string.Empty && !rewardPathList.Contains(rewardPath) && !_loadedResourceList.Contains(rewardPath))
          {
            rewardPathList.Add(rewardPath);
          }
        }
      }

      //報酬紹介画像のロードを行う
      yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(rewardPathList));
      // Paths are recorded after loading so that OnDestroy releases them.
      _loadedResourceList.AddRange(rewardPathList);

      //カードオブジェクトを生成しカードデータをセットする
      yield return StartCoroutine(LoadCardObject(purchaseRewardsList));

      //報酬オブジェクト表示
      onFinish.Call();
    }

    // カードリソースの設定
    IEnumerator LoadCardObject(List<PurchaseRewardInfo> purchaseRewardsList)
    {
      List<int> cardIdList = GetCardIdList(purchaseRewardsList);
      // With no card rewards the coroutine finishes at once and _cardObjList stays null. That is
      // fine, because GetCardObj is only called for rewards whose first entry is a card.
      if (cardIdList.Count == 0) yield break;

      UIBase_CardManager uiCardMgr = UIManager.GetInstance().getUIBase_CardManager();
      int layerMyPage = LayerMask.NameToLayer("MyPage");

      // This starts creating card objects under this game object on the MyPage layer. The loop
      // below polls every frame until both creation and assets report ready, then sets the cards
      // up.
      UIManager.GetInstance().CardLoadSelect(
          gameObject, cardIdList, layerMyPage, true);

      while (!uiCardMgr.getCreateEndFlag() || !uiCardMgr.isAssetAllReady) yield return null;

      // カードオブジェクトの作成終了後にセット
      SetCardObj();
    }

    // 報酬カードIdのリストを作る
    List<int> GetCardIdList(List<PurchaseRewardInfo> purchaseRewardsList)
    {
      // Ids are kept distinct and narrowed from long to int, so a card appearing in several
      // rewards is requested once.
      List<int> cardIdList = new List<int>();
      for (int i = 0; i < purchaseRewardsList.Count; i++)
      {
        PurchaseRewardInfo purchaseReward = purchaseRewardsList[i];
        for (int j = 0; j < purchaseReward.RewardInfoList.Count; j++)
        {
          ShopCommonRewardInfo shopRewardInfo = purchaseReward.RewardInfoList[j];
          if (shopRewardInfo.Type == (int)UserGoods.Type.Card && !cardIdList.Contains((int)shopRewardInfo.UserGoodsId))
          {
            cardIdList.Add((int)shopRewardInfo.UserGoodsId);
          }
        }
      }
      return cardIdList;
    }

    //カードオブジェクトを一覧に格納し、表示設定を行う
    void SetCardObj()
    {
      // The card objects are taken from UIManager's 2D card list after loading. If that list is
      // null, no card setup happens.
      _cardObjList = UIManager.GetInstance().getCardList2DObjs();
      if (_cardObjList == null) return;

      for(int i=0; i < _cardObjList.Count; i++){

        // テクスチャとデータをセットしたオブジェクトの取得
				var card_object = _cardObjList[i].CardObj;

        // Null card objects are skipped, so they get no depth, collider or handlers.
        if (null == card_object) continue;

        // Each card stays hidden until PurchaseRewardItem.SetCardLayout reparents and activates
        // it.
        card_object.SetActive(false);

        // 数連なし
        var tmplate = card_object.GetComponent<CardListTemplate>();
        tmplate.HideNum();

        // New!! ラベルの非表示化
        tmplate._newLabel.gameObject.SetActive(false);

        // depthの調整
        UITexture[] uiTexCards = card_object.GetComponentsInChildren<UITexture>(true);
        // Each child texture and label is raised by 23. For example, a label at depth 2 ends at
        // 25, above the dialog's own widgets.
        for (int index = 0; index < uiTexCards.Length; index++) uiTexCards[index].depth += CARD_OBJECT_DEPTH;
        UILabel[] uiLabels = card_object.GetComponentsInChildren<UILabel>(true);
        for (int index = 0; index < uiLabels.Length; index++) uiLabels[index].depth += CARD_OBJECT_DEPTH;

        // The frame and card texture are then set absolutely to 23 and 21, overriding the offset
        // just applied, so the texture sits under the frame.
        tmplate._frameSprite.depth = CARD_OBJECT_DEPTH;
        tmplate._cardTexture.depth = CARD_TEXTURE_DEPTH;

        // ここからあらためて置く
        BoxCollider bcollider;
        // A fresh collider is added so the card receives the click and drag events below.
        bcollider = card_object.AddComponent<BoxCollider>();
        bcollider.size = CARDOBJECT_COLLIDER_SIZE;

        //フリック判定用のイベントを設定する
        UIEventListener.Get(card_object).onClick = _cardDetail.OnPushCardDetailOn;
        if (_lastPageIndex > 1)
        {
          UIEventListener.Get(card_object).onDragStart += OnDragStart;
          UIEventListener.Get(card_object).onDrag += OnDrag;
        }
      }
    }

    // IDから表示中の該当カードを検出
    GameObject GetCardObj(long userGoodsId)
    {
      // This returns the first card object whose ids equals the reward's id, or null if none
      // matches.
      GameObject retCardObj = null;
      for (int i = 0; i < _cardObjList.Count; i++)
      {
        if (_cardObjList[i] == null) continue;
        if (userGoodsId == _cardObjList[i].ids)
        {
          retCardObj = _cardObjList[i].CardObj;
          break;
        }
      }
      return retCardObj;
    }

    void OnDestroy()
    {
      //カードのテクスチャを開放する
      if (_cardObjList != null)
      {
        for (int i = 0; i < _cardObjList.Count; i++)
        {
          // This destroys the card objects handed to this dialog, then clears the list so they are
          // not touched again.
          Destroy(_cardObjList[i].CardObj.gameObject);
        }
        _cardObjList.Clear();
      }

      //ロードしていた画像を開放
      if(_loadedResourceList.Count > 0){
        // Every path loaded by LoadResources is released as one group.
        Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadedResourceList);
        _loadedResourceList.Clear();
      }
    }
  }
}
