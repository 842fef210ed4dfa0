/*
 * Shows the player's card collection as a grid of 16 cards per page, and switches between an
 * owned-cards list mode and a craft mode that also shows unowned craftable cards, greyed out.
 * Setup runs as a coroutine from onOpen. It builds a CachingCardBundle, preloads cards, and then
 * loads page 0; LoadCards and its two CreateCards callbacks then drive each later page turn,
 * filter change and detail refresh. The filter, the search box, the tab buttons and flick or
 * scroll gestures all lead to SwitchFilter or NextPage/PreviousPage, which read the cached
 * filtered id list. A card detail view can step card by card across page boundaries, and a
 * sell-all flow turns owned copies above three into red ether.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;
using Wizard;
using Wizard.DeckCardEdit;

/// <summary>
/// カード一覧とか
/// </summary>
public class CardAllListUI : UIBase
{
    /// <summary>
    /// Public sprite-name constants; they are not read anywhere in this class.
    /// </summary>
    public const string FORMAT_ICON_ROTATION_M = "icon_rotation_m";
    public const string FORMAT_ICON_UNLIMITED_M = "icon_unlimited_m";
    [SerializeField] private CardSelectListUI_Positioning AllCardGrid;
    [SerializeField] private UIButton BtnNextPage, BtnPrevPage;
    [SerializeField] private GameObject BtnNextPageGrayout, BtnPrevPageGrayout;
    [SerializeField] private UILabel PageLabel;
    [SerializeField] private UILabel CardCountLabel;
    [SerializeField] private UILabel RedEtherLabel;
    private const int TOP_BAR_WIDTH = 294;
    [SerializeField] private UILabel NoCardLabel;

	/// <summary>
	/// Holds the card objects created for the current page. It is built in WaitForSetup and
	/// destroyed in onClose, so any method that reads it must run after setup has finished.
	/// </summary>
	private CachingCardBundle Cards;
    [SerializeField] private SelectDestructModeView _prefabSelectDestructDialog;

	/// <summary>
	/// カード詳細
	/// </summary>
	[SerializeField] private CardDetailUI CardDetailPrefab;
    /// <summary>
    /// Created once in onOpen and kept across later opens; its callbacks feed back into this list's
    /// counts and reload logic.
    /// </summary>
    private CardDetailUI CardDetail = null;
    private static readonly Vector3 GridPosOn = new Vector3(0, 0, 0);
    private static readonly Vector3 GridPosOffRight = new Vector3(1500, 0, 0);
    private static readonly Vector3 GridPosOffLeft = new Vector3(-1500, 0, 0);

	[SerializeField] private GameObject CardSortingButton;
    [SerializeField] GameObject _hideFilter = null;
    [SerializeField] FilterController _prefabFilter = null;
    FilterController _filter = null;
    string _lastFilterWord = string.Empty;
    enum SlideType
    {
        NONE,
        NEXT,
        PREVIOUS,
    }

    /// <summary>
    /// Direction of the current page slide. NONE means no slide is in progress; onOpen sets it to
    /// NONE before any paging happens.
    /// </summary>
    SlideType m_SlideType = SlideType.PREVIOUS;
    /// <summary>
    /// The setter stores true only when setup has finished. While isSetup is true, setting true
    /// still stores false and closes the centre loading overlay instead of opening it, so
    /// IsGetOutOfScene and the paging guards don't block during setup.
    /// </summary>
    private bool IsLoading
    {
        get { return isLoading; }
        set
        {
            // Example: with isSetup true, IsLoading = true leaves isLoading false and calls
            // closeInSceneCenterLoading.
            isLoading = value && !isSetup;
            if (isLoading)
            {
                UIManager.GetInstance().createInSceneCenterLoading(true, isAbleTapWhenLoading);
            }
            else
            {
                UIManager.GetInstance().closeInSceneCenterLoading(true);
            }
        }
    }
    bool isLoading = false;
    bool isFirstLoad = true;
    bool isSetup = true;
    /// <summary>
    /// Passed to the loading overlay each time it opens. PagingContinuity, SwitchFilter and the
    /// cross-page detail step clear it, and NextPage/PreviousPage set it again.
    /// </summary>
    bool isAbleTapWhenLoading = true;

	[SerializeField] private UILabel[] LabelsSell;
    [SerializeField] private UILabel[] LabelsValueSell;
    [SerializeField] private UIButton BtnCardList;
    [SerializeField] private UIButton BtnCardCraft;
    [SerializeField] private GameObject BtnSellAll;
    [SerializeField] private GameObject SellAll;
    [SerializeField] private GameObject _sellSurplusCardResultDialog;
    [SerializeField] private UILabel _sellSurplusDialogLabel;
    [SerializeField] private UILabel _sellSurpluseItemName;
    [SerializeField] private NguiObjs[] _sellSurpluseClassLabel;
    [SerializeField] private UILabel _sellSurpluseBeforeCount;
    [SerializeField] private UILabel _sellSurpluseAfterCount;
    [SerializeField] private UIInputWizard _searchInput = null;
    [SerializeField] UIButton _searchCancelButton = null;
    [SerializeField] private GameObject CardBg;
    [SerializeField] private UITexture SleeveOriginal;
    private int _redCountBeforeSurplusSell = 0;

    /// <summary>
    /// Zero-based index of the last page, recomputed as (count - 1) / CardNumPerPage. Because C#
    /// integer division truncates toward zero, an empty list gives 0, not -1.
    /// </summary>
    private int MaxPageIndex = 1;
    private int PageIndex;
    /// <summary>
    /// Maps a card id string to a "surplus,owned" pair for every card the sell-all flow would sell;
    /// updateDestructDict rebuilds it.
    /// </summary>
    private IDictionary<string, string> DestructDict;
    private const float CARD_SCALE_FACTOR = 0.60f;
	public const float FLICK_MARGIN = 70;
	private int _detailCardId;
    /// <summary>
    /// Ids of cards marked new that have been shown on some page; onClose clears their new flag so
    /// they count as seen only after being displayed.
    /// </summary>
    List<int> _listNewCardDisplayedIds = new List<int>();

	int CardDetailLayer;
	private const int CardNumPerPage = 16;
	private const float PAGE_MOVE_TIME = 0.5f;

	private int characterIconLoad = 0;
	bool buildDone = false;
	private List<string> resourcePathList;

	private IFormatBehavior _formatBehavior = FormatBehaviorManager.GetDefaultBehaviour(Format.Max);

	#region カートクラフトで使用
	List<GameObject> AllCardObjList;
	IDictionary<int, NguiObjs> AllCardObjDict;
	/// <summary>
	/// Cached result of the last filter query, in sort order. Paging, detail stepping and page
	/// lookup all index into it.
	/// </summary>
	List<int> _filteringIdList;
	UIBase_CardManager.FilterParameter _lastFilterParam;
	const int RARITY_COUNT = 4;
	const int SELL_ALL_CARD_LIMIT = 3;
	[SerializeField] private NguiObjs[] SellAllDialogObjs;
	bool IsCraft = false;
    bool _liquefyAllCard = false;
    bool _changeCardFavoriteState = false;
    #endregion カートクラフトで使用

    //破棄状況を共通で管理する構造体
    SurplusList surplusList = new SurplusList();
    /// <summary>
    /// Snapshot of surplusList taken when the sell-all dialog opens. The result dialog still needs
    /// the values from before the sale, after updateDestructDict has rebuilt surplusList.
    /// </summary>
    SurplusList surplusListSave = new SurplusList();



    /// <summary>
    /// onFirstStart
    /// </summary>
    public override void onFirstStart()
	{
		IsShowFooterMenu = false;
		UIManager.GetInstance().ShowFooterMenu(false);
		base.onFirstStart();
		SystemText txt = Data.SystemText;
		UIManager.ChangeViewSceneParam chgViewParam = new UIManager.ChangeViewSceneParam();
		chgViewParam.MyPageMenuIndex = 4;
		chgViewParam.IsCutCardMotion = true;
		// MyPageMenuIndex and IsCutCardMotion are passed through to the top bar's back navigation
		// target.
		TopBar topBar = UIManager.GetInstance().CreateTopBar(gameObject, txt.Get("Card_0074"), UIManager.ViewScene.MyPage, false, chgViewParam);
		topBar.SetTitleLabelWidth(TOP_BAR_WIDTH);

		string[] strTxt = { "Card_0093", "Card_0096", "Card_0097" };
		// Uses the shorter of the two arrays, so extra labels or extra keys are ignored without an
		// index error.
		for (int i = 0; i < Mathf.Min(LabelsSell.Length, strTxt.Length); i++)
		{
			LabelsSell[i].text = txt.Get(strTxt[i]);
		}

		_sellSurpluseItemName.text = txt.Get("Card_0097");

        // Only one filter panel is instantiated. The sort button shows it inside a dialog, and on
        // close it is hidden and moved back under _hideFilter so it is kept outside the dialog.
        _filter = GameObject.Instantiate<FilterController>(_prefabFilter);
        _filter.Initialize(_formatBehavior);
        _filter.Hide();
        _filter.InitializeFilterForAllCardList();

        UIEventListener.Get(CardSortingButton).onClick += g =>
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
            dialog.SetSize(DialogBase.Size.XL);
            dialog.SetTitleLabel(Data.SystemText.Get("Card_0021"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dialog.SetObj(_filter.gameObject);
            dialog.CloseOnOff(false);
            _filter.Show();
            dialog.OnClose = () =>
            {
                _filter.Hide();
                _filter.transform.parent = _hideFilter.transform;
            };
        };

        // Paging reacts to the press itself rather than to a click, so that PagingContinuity can
        // keep turning pages while the button stays held.
        UIEventListener.Get(BtnNextPage.gameObject).onPress += (g, b) => { if (b) OnNextPage(g); };
        UIEventListener.Get(BtnPrevPage.gameObject).onPress += (g, b) => { if (b) OnPreviousPage(g); };

        // If a drag starts on a page button while no slide is running, the button is reset to
        // Normal. This stops PagingContinuity from treating it as still pressed.
        UIEventListener.Get(BtnNextPage.gameObject).onDrag += (g, v) => { if (m_SlideType == SlideType.NONE) BtnNextPage.state = UIButtonColor.State.Normal; };
        UIEventListener.Get(BtnPrevPage.gameObject).onDrag += (g, v) => { if (m_SlideType == SlideType.NONE) BtnPrevPage.state = UIButtonColor.State.Normal; };

        GameMgr.GetIns().GetGameObjMgr().GetUIContainer().SetActive(false);

        // The tab handlers fire on both press and release; GotoCardCraft and GotoCardList ignore
        // the call when the mode already matches.
        UIEventListener.Get(BtnCardCraft.gameObject).onPress += (g, b) => { GotoCardCraft(); };
        UIEventListener.Get(BtnCardList.gameObject).onPress += (g, b) => { GotoCardList(); };
        UIEventListener.Get(BtnSellAll).onClick += (gameObj) =>
        {
            OpenSelectDestructMode();
        };

        UIEventListener.Get(SellAll).onClick += (gameObj) =>
        {
            CloseSellAllDialog();
        };

        // Submit and deselect both apply the typed word. SearchApply returns early when the word
        // is unchanged, so firing both does only one filter pass.
        Action onSearchTextInput = () => 
        {
            SearchApply(_searchInput.value);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
        };

        _searchInput.onSubmit.Add(new EventDelegate(() =>
        {
            onSearchTextInput();
        }));

        _searchInput.onDeselect.Add(new EventDelegate(() =>
        {
            onSearchTextInput();
        }));

        UIEventListener.Get(_searchCancelButton.gameObject).onClick = (obj) =>
        {
            SearchApply(string.Empty);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL);
        };

        SetObjectAsFlicker(CardBg);
    }
    /// <summary>
    /// onOpen
    /// </summary>
    protected override void onOpen()
	{
		// Kept true until WaitForSetup finishes, which suppresses the loading overlay and the
		// IsLoading flag during setup.
		isSetup = true;
		if (CardDetail == null)
		{
			CardDetail = Instantiate(CardDetailPrefab);
			CardDetail.transform.parent = transform;
			CardDetail.transform.localPosition = Vector3.zero;
			CardDetail.transform.localScale = Vector3.one;
			CardDetail.gameObject.SetActive(false);

            // After the detail view closes, the surplus data, ether and counts are refreshed. If a
            // liquefy or favourite change left the list stale, the current page is rebuilt with
            // updateList true so the page index is clamped to the new list.
            CardDetail.OnClose = () =>
            {
                updateDestructDict();
                UpdateRedEther();
                UpdateCardNum();
                if (IsReloadCards)
                {
                    IsReloadCards = false;
                    LoadCards(PageIndex, null, true);
                }
            };
            CardDetail.OnCardNumChange = () =>
            {
                UpdateCardNum();
            };
			CardDetail.OnDragCard = OnDragDetailCard;
			CardDetail.OnConvertedPremiumCard = OnConvertedPremiumCard;
			// Flags a reload when liquefying changes what this list shows: always in list mode,
			// and in craft mode only for foil cards.
			CardDetail.OnLiquefyAllCard = (cardParameter) =>
			{
				if (!_liquefyAllCard)
				{
					if (!IsCraft || cardParameter.IsFoil)
					{
						_liquefyAllCard = true;
					}
				}
			};
            // In list mode, creating a first copy undoes a pending liquefy reload; craft mode
            // keeps the flag.
            CardDetail.OnCreateFirstCard = () =>
			{
				if (_liquefyAllCard && !IsCraft)
				{
					_liquefyAllCard = false;
				}
			};
            // Only matters when the filter restricts by favourite state. The flag toggles, so two
            // favourite changes in a row leave it false and no reload is done.
            CardDetail.OnChangeCardFavoriteState += () =>
            {
                UIBase_CardManager.FilterParameter filterParameter = new UIBase_CardManager.FilterParameter();
                filterParameter = _filter.GetFilterParameter(filterParameter);
                if (!filterParameter.IsFavoriteState(UIBase_CardManager.FilterParameter.FavoriteBit.ALL))
                {
                    if (!_changeCardFavoriteState)
                    {
                        _changeCardFavoriteState = true;
                    }
                    else
                    {
                        _changeCardFavoriteState = false;
					}
				}
			};
		}

		_searchInput.value = string.Empty;
		_searchCancelButton.gameObject.SetActive(false);

		// The selected tab shows its pressed sprite as its normal sprite and the other tab shows
		// its disabled sprite; GotoCardCraft and GotoCardList swap them the same way.
		if (StartWithCraftTab)
		{
			BtnCardCraft.normalSprite = BtnCardCraft.pressedSprite;
			BtnCardList.normalSprite = BtnCardList.disabledSprite;
		}
		else
		{
			BtnCardList.normalSprite = BtnCardList.pressedSprite;
			BtnCardCraft.normalSprite = BtnCardCraft.disabledSprite;
		}

		CardDetailLayer = CardDetail.gameObject.layer;
		m_SlideType = SlideType.NONE;

        base.onOpen();

        PageIndex = 0;

		if (AllCardObjList == null)
		{
			AllCardObjList = new List<GameObject>();
			AllCardObjDict = new Dictionary<int, NguiObjs>();
		}
		updateDestructDict();
		// The craft-tab request set by StartWithCraft is used once here and then cleared, so the
		// next open defaults to list mode.
		IsCraft = StartWithCraftTab;
		StartWithCraftTab = false;

		StartCoroutine(WaitForSetup());
		UpdateRedEther();
        UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.CardCreate);
    }
    public override void assetBundleEnd()
    {
        base.assetBundleEnd();
        StartCoroutine(assetSetting());
    }
    public override void onMove()
    {
        // Restores full scale if the view was left scaled.
        if (transform.localScale.x != 1f)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
        if (Cards != null)
        {
            Cards.UpdateCardCreator();
        }

        base.onMove();
    }
    /// <summary>
    /// onClose
    /// </summary>
    protected override void onClose()
	{
        // Unsubscribes before destroying the filter so no validation callback reaches this closed
        // view.
        _filter.OnValidate -= SwitchFilter;
		_filter.Reset();
		Destroy(_filter.gameObject);
		Cards.DestroyAll();
		Cards = null;

		Cute.Toolbox.ResourcesManager.RemoveAssetGroup(this.resourcePathList);
		// Each card shown while open stops being marked new only now, at close.
		for (int i = 0; i < _listNewCardDisplayedIds.Count(); i++)
		{
			GameMgr.GetIns().GetDataMgr().SetIsNewCard(_listNewCardDisplayedIds[i], false);
		}
		MyPageMenu.SetEnableReloadCard();
		base.onClose();
	}

    public override bool IsGetOutOfScene(Action backupExec)
	{
		// Back navigation first closes an open card detail and stays in the scene; it is also
		// refused while a page is loading.
		if (CardDetail.isActiveAndEnabled)
		{
			CardDetail.CloseDefault(false);
			return false;
		}
		if (IsLoading)
		{
			return false;
		}
		return true;
    }

    IEnumerator WaitForSetup()
    {
        // The loop exits as soon as loading is done or characterIconLoad is not positive.
        while (Global.IS_LOAD_ALLDONE == false && characterIconLoad > 0){ yield return null; }

        // The sleeve texture is registered in resourcePathList so that onClose can release the
        // same asset group.
        resourcePathList = new List<string>();
        this.resourcePathList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(3000011.ToString(), Cute.ResourcesManager.AssetLoadPathType.SleeveTexture, false));
        yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(this.resourcePathList, null, true));

        SleeveOriginal.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<UnityEngine.Texture>(
            Cute.Toolbox.ResourcesManager.GetAssetTypePath(3000011.ToString(), Cute.ResourcesManager.AssetLoadPathType.SleeveTexture, true), true, false);

		// The bundle is created here, after the sleeve texture is loaded, because it takes
		// SleeveOriginal as its sleeve.
		Cards = new CachingCardBundle(new CardCreator(), AllCardGrid.transform, SleeveOriginal, 0.65f, true, _formatBehavior);
		Cards.OnCreateCard += OnCreateEachCard;

        // This local flag hides the isLoading field inside this coroutine; it only tracks
        // completion of the two loads below.
        bool isLoading = true;

		UpdateCardIdList(0);
		// Preloads up to 32 ids, two pages' worth, into the bundle and hides them, before the
		// first visible page is built.
		List<int> cacheList = GetFilteringIDList().Take(32).ToList();
		Cards.Load(cacheList, false, (created) =>
		{
			created.ForEach(entry => entry.CardObj.SetActive(false));
			isLoading = false;
		});

		while (isLoading)
		{
            yield return null;
		}

		isLoading = true;

		// Loads page 0 through the normal path. The loading overlay stays off because isSetup is
		// still true.
		LoadCards(0, () =>
		{
			isLoading = false;
		});

		while (isLoading)
		{
			yield return null;
		}

		RepositionAllList(true);

		// Detail view settings and the arrow callback are applied only on the first open; later
		// opens reuse the same CardDetail.
		if (isFirstLoad)
		{
			isFirstLoad = false;
			CardDetail.Initialize(CardDetailLayer, CardMaster.UseType.Default, null);
            CardDetail.IsShowFlavorTextButton = true;
            CardDetail.IsShowFavoriteButton = true;
            CardDetail.IsShowVoiceButton = true;
            CardDetail.IsShowEvolutionButton = true;
			CardDetail.IsShowCraftButtons = true;
			CardDetail.IsShowPremiumCardConversionButton = true;
			CardDetail.OnDetailCardUpdate = UpdateCardDetailArrowButton;
		}

		UpdateCardNum();

		UIManager.GetInstance().OnReadyViewScene(true, null, null);
		// The filter is reset before SwitchFilter is subscribed, so the reset does not trigger a
		// reload.
		_filter.Reset();
        _filter.OnValidate += SwitchFilter;
        // From here on, IsLoading = true shows the overlay and blocks paging.
        isSetup = false;
    }

    private void RepositionAllList(bool isImmediate = false)
    {
        // Hands the current card objects to the grid for layout; with isImmediate the grid snaps
        // to place via Immediate instead of moving.
        AllCardGrid.Change(Cards.ObjectList.ToArray());
        if (isImmediate)
        {
            AllCardGrid.Immediate();
        }
    }

    private IEnumerator CardAreaMoveIn(Action onFinished)
    {
        // Sets Speed to 1 for one frame while the grid is placed at the entry side, then restores
        // the original Speed and targets the centre offset. NEXT enters from the right and
        // PREVIOUS from the left.
        var speed = AllCardGrid.Speed;
        AllCardGrid.Speed = 1f;
        switch (m_SlideType)
        {
            case SlideType.NEXT: AllCardGrid.Offset = GridPosOffRight; break;
            case SlideType.PREVIOUS: AllCardGrid.Offset = GridPosOffLeft; break;
            default: break;
        }
        yield return null;
        AllCardGrid.Speed = speed;
        AllCardGrid.Offset = GridPosOn;

        // Counts frames until a value stepped by (1 - prog) * Speed reaches 0.9. With Speed 0.2
        // the values run 0.2, 0.36, 0.488 and so on, passing 0.9 on the eleventh step, which is
        // ten yielded frames.
        float prog = 0;

        while ((prog += (1f - prog) * AllCardGrid.Speed) < 0.9f) yield return null;

        onFinished.Call();
    }

    private IEnumerator CardAreaMoveOut(Action onFinished)
    {
        // The exit side is the opposite of the entry side: NEXT leaves to the left and PREVIOUS to
        // the right.
        switch (m_SlideType)
        {
            case SlideType.NEXT: AllCardGrid.Offset = GridPosOffLeft; break;
            case SlideType.PREVIOUS: AllCardGrid.Offset = GridPosOffRight; break;
            default: break;
        }

        float prog = 0;

        while ((prog += (1f - prog) * AllCardGrid.Speed) < 0.9f) yield return null;

        // The page index changes and the next page loads only after this wait, inside
        // NextPage/PreviousPage.
        onFinished.Call();
    }

    private void ClearPreviousPageCardObj()
    {
        if (AllCardObjList != null)
        {
            AllCardObjList.Clear();
        }

        // Destroys every grid child and clears both lookup collections.
        for (int i = 0; i < AllCardGrid.transform.childCount; i++)
        {
            var obj = AllCardGrid.transform.GetChild(i).gameObject;
            Destroy(obj);
        }
        if (AllCardObjDict != null)
        {
            AllCardObjDict.Clear();
        }
    }

    /// <summary>
    /// いずれかのページャー
    /// </summary>
    /// <param name="g"></param>
    private void OnNextPage(GameObject g)
    {
        // A word typed but not yet submitted is applied before paging, so the page is taken from
        // the list for that word.
        if (_searchInput.value != _lastFilterWord)
        {
            SearchApply(_searchInput.value);
        }
        // Paging repeats while the button is held: PagingContinuity calls this method again once
        // the load finishes.
        if (NextPage())
        {
            StartCoroutine(PagingContinuity(OnNextPage));
        }
    }
    private void OnPreviousPage(GameObject g)
    {
        if (_searchInput.value != _lastFilterWord)
        {
            SearchApply(_searchInput.value);
        }
        if (PreviousPage())
        {
            StartCoroutine(PagingContinuity(OnPreviousPage));
        }
    }

    private bool NextPage(System.Action onFinish = null)
    {
        // Returns false without side effects on the last page.
        if (PageIndex >= MaxPageIndex)
        {
            return false;
        }
        // A request during a load is dropped. When the running slide is the opposite direction,
        // the Next button is reset to Normal so it doesn't stay pressed.
        if (isLoading)
        {
            if (m_SlideType == SlideType.PREVIOUS)
            {
                BtnNextPage.state = UIButtonColor.State.Normal;
            }
            return false;
        }
        isAbleTapWhenLoading = true;
        IsLoading = true;
        m_SlideType = SlideType.NEXT;
        // The slide-out runs first; PageIndex changes only in its callback, and onFinish runs
        // after the new page's cards are created.
        StartCoroutine(CardAreaMoveOut(() =>
        {
            PageIndex++;
            StartPageLoading(onFinish);
        }));
        return true;
    }

    private bool PreviousPage(System.Action onFinish = null)
    {
        // Mirror of NextPage: refused on page 0 or during a load, resetting the Prev button when a
        // NEXT slide is running.
        if (PageIndex <= 0)
        {
            return false;
        }
        if (isLoading)
        {
            if (m_SlideType == SlideType.NEXT)
            {
                BtnPrevPage.GetComponent<UIButton>().state = UIButtonColor.State.Normal;
            }
            return false;
        }
        isAbleTapWhenLoading = true;
        IsLoading = true;
        m_SlideType = SlideType.PREVIOUS;
        StartCoroutine(CardAreaMoveOut(() =>
        {
            PageIndex--;
            StartPageLoading(onFinish);
        }));
        return true;
    }

    /// <summary>
    /// Waits for the current page load to end and then calls the pager again. It stops early, and
    /// disables taps on the overlay, once the mouse is released, the slide has ended, or neither
    /// page button is still pressed.
    /// </summary>
    private IEnumerator PagingContinuity(Action<GameObject> func)
    {
        while (IsLoading)
        {
            // By operator precedence this reads: released, or no slide, or (Next not pressed and
            // Prev not pressed).
            if (!Input.GetMouseButton(0) || m_SlideType == SlideType.NONE ||
                BtnNextPage.state != UIButtonColor.State.Pressed &&
                BtnPrevPage.state != UIButtonColor.State.Pressed)
            {
                isAbleTapWhenLoading = false;
                yield break;
            }
            yield return null;
        }
        func.Call(null);
    }

    /// <summary>
    /// A horizontal drag on the detail card steps to a neighbour. dir.x &gt;= 70 goes to the
    /// previous card, dir.x &lt;= -70 to the next, and smaller drags are ignored.
    /// </summary>
    private void OnDragDetailCard(Vector2 dir)
	{
		if (IsLoading)
		{
			return;
		}
		if (!CardDetail.IsEnableShowDetail)
		{
			return;
		}

        bool changePrevCard;
		if (dir.x >= FLICK_MARGIN)
		{
			changePrevCard = true;
		}
		else if (dir.x <= -FLICK_MARGIN)
		{
			changePrevCard = false;
		}
		else
		{
			return;
		}

		// When a liquefy or favourite change is pending, the id list is rebuilt first so the
		// neighbour lookup uses the current filter result.
		if (IsReloadCards)
		{
			UpdateCardIdList(PageIndex);
		}

		ChangeDetailCard(changePrevCard);
		// The pending reload flags are cleared after stepping; the step itself reloads the page
		// where needed.
		IsReloadCards = false;
	}

	/// <summary>
	/// カード詳細を表示している間にページ送りした時に反映させる
	/// </summary>
	private bool IsReloadCards
	{
		// True while either a liquefy or a favourite change is waiting to be reflected in the
		// list.
		get { return _liquefyAllCard || _changeCardFavoriteState; }
		set
		{
			// Assigning true has no effect; only false writes, clearing both flags.
			if (!value)
			{
				_liquefyAllCard = false;
				_changeCardFavoriteState = false;
			}
		}
	}

	private void ChangeDetailCard(bool changePrevCard)
	{
		// NextPage and PreviousPage both match Func<Action, bool>, so the step direction picks
		// which pager runs.
		Func<Action, bool> changePage = NextPage;
		if (changePrevCard)
		{
			changePage = PreviousPage;
		}

		int nextCardId = (changePrevCard == false) ? NextDetailCardID(_detailCardId) : PreviousDetailCardID(_detailCardId);

		// When the neighbour sits on another page, the page turn runs first and the callback
		// switches the detail card after the new cards exist. Detail buttons and overlay taps stay
		// disabled until then, but only if the turn actually started.
		if (IsChangePage(nextCardId, changePrevCard))
		{
			if (changePage(() =>
			{
				ChangeCard(nextCardId);
				m_SlideType = SlideType.NONE;
				CardDetail.SetEnableButtons(true);
				isAbleTapWhenLoading = true;
			}))
			{
				isAbleTapWhenLoading = false;
				CardDetail.SetEnableButtons(false);
			}
		}
		else
		{
			// When staying on the same page with a pending reload, the page is rebuilt before
			// switching so the neighbour's card object exists.
			if (IsReloadCards)
			{
				LoadCards(PageIndex, () =>
				{
					ChangeCard(nextCardId);
				});
            }
            else
            {

                ChangeCard(nextCardId);
            }
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
        }
	}

    /// <summary>
    /// カード詳細用にカードを変える
    /// </summary>
    /// <param name="nextCardId"></param>
    private void ChangeCard(int nextCardId)
	{
		// Looks the id up among the loaded cards. If the id isn't loaded or the detail view is
		// hidden, nothing changes.
		CardObject prevCardInfo = Cards.FindWithID(nextCardId);
		if (CardDetail.isActiveAndEnabled && prevCardInfo != null)
		{
			CardDetail.CloseDefault(false);
			if (CardDetail.ShowCardDetail(prevCardInfo.CardObj))
			{
				_detailCardId = prevCardInfo.ids;
				UpdateCardDetailArrowButton();
			}
		}
    }

    /// <summary>
    /// カード詳細表示中に次へ進む際に次のカードIdを返す
    /// </summary>
    /// <param name="cardId"></param>
    /// <returns></returns>
    int NextDetailCardID(int cardId)
	{
		// At the end of the list this returns 0; IsChangePage and ChangeCard then find no matching
		// card.
		if (IsTailDetailCard(cardId))
		{
			return 0;
		}

		// Takes 17 ids so the last card of the page still has a successor, the first card of the
		// next page. Page 1, for example, reads indices 16 to 32.
		var currentPageCard = _filteringIdList.Skip(PageIndex * CardNumPerPage).Take(CardNumPerPage + 1).ToList();

		if (currentPageCard.Contains(cardId))
		{
			return currentPageCard[currentPageCard.IndexOf(cardId) + 1];
		}
		else
		{
			// When the card is no longer in the list, for example after liquefying or
			// unfavouriting, it is inserted and the list re-sorted so its successor can still be
			// found by position.
			currentPageCard.Add(cardId);
			currentPageCard = UIManager.GetInstance().getUIBase_CardManager().SortIDList(currentPageCard, CardMaster.UseType.Default);
			return currentPageCard[currentPageCard.IndexOf(cardId) + 1];
		}
	}

    /// <summary>
    /// カード詳細表示中に前へ戻る際に前のカードIdを返す
    /// </summary>
    /// <param name="cardId"></param>
    /// <returns></returns>
    int PreviousDetailCardID(int cardId)
	{
		if (IsHeadDetailCard(cardId))
		{
			return 0;
		}

		// Starts one id early so the first card of the page can reach the last card of the
		// previous page. Page 2 starts at index 31 and reads up to 47; page 0 starts at 0.
		int startPosition = (PageIndex == 0) ? 0 : (PageIndex * CardNumPerPage) - 1;

		var currentPageCard = _filteringIdList.Skip(startPosition).Take(CardNumPerPage + 1).ToList();

		if (currentPageCard.Contains(cardId))
		{
			return currentPageCard[currentPageCard.IndexOf(cardId) - 1];
		}
		else
		{
			currentPageCard.Add(cardId);
			currentPageCard = UIManager.GetInstance().getUIBase_CardManager().SortIDList(currentPageCard, CardMaster.UseType.Default);
			return currentPageCard[currentPageCard.IndexOf(cardId) - 1];
		}
	}

    /// <summary>
    /// 指定の詳細カードIdが現在表示中のカードでソート順のトップならtrue
    /// </summary>
    /// <param name="cardId"></param>
    /// <returns></returns>
    bool IsHeadDetailCard(int cardId)
	{
		// An empty list counts as head, hiding the left arrow. Otherwise the card is sorted with
		// the first listed id, and it is the head if it sorts first, which includes being that id.
		if (_filteringIdList.Count == 0)
		{
			return true;
		}

		var ui_card_manager = UIManager.GetInstance().getUIBase_CardManager();
		List<int> conbineCardIdList;
		List<int> limitCardIdList = new List<int>();
		limitCardIdList.Add(cardId);
		limitCardIdList.Add(_filteringIdList[0]);
		conbineCardIdList = ui_card_manager.SortIDList(limitCardIdList, CardMaster.UseType.Default);
		return (cardId == conbineCardIdList[0]);
	}

    /// <summary>
    /// 指定の詳細カードIdが現在表示中のカードでソート順の末尾ならtrue
    /// </summary>
    /// <param name="cardId"></param>
    /// <returns></returns>
    bool IsTailDetailCard(int cardId)
	{
		// Same test against the last listed id: the card is the tail if it sorts second.
		if (_filteringIdList.Count == 0)
		{
			return true;
		}

		var ui_card_manager = UIManager.GetInstance().getUIBase_CardManager();
		List<int> conbineCardIdList;
		List<int> limitCardIdList = new List<int>();
		limitCardIdList.Add(cardId);
		limitCardIdList.Add(_filteringIdList[_filteringIdList.Count - 1]);
		conbineCardIdList = ui_card_manager.SortIDList(limitCardIdList, CardMaster.UseType.Default);
		return (cardId == conbineCardIdList[1]);
	}

    /// <summary>
    /// ページをまたぐかどうか
    /// </summary>
    /// <param name="changeCardId"></param>
    /// <param name="changePrevCard"></param>
    /// <returns></returns>
    bool IsChangePage(int changeCardId, bool changePrevCard)
	{
		// On page 0 a step back stays on the page; on the last page a step forward stays.
		if (PageIndex == 0)
		{
			if (changePrevCard)
			{
				return false;
			}
		}
		if (PageIndex >= MaxPageIndex)
		{
			if (!changePrevCard)
			{
				return false;
			}
		}
		// A step back crosses a page only when it lands on the last id of the previous page, index
		// PageIndex * 16 - 1; a step forward only when it lands on the first id of the next page,
		// index (PageIndex + 1) * 16. On page 1 these are indices 15 and 32.
		if (changePrevCard)
		{
			return (changeCardId == _filteringIdList[(PageIndex * CardNumPerPage) - 1]);
		}
		else
		{
			return (changeCardId == _filteringIdList[(PageIndex + 1) * CardNumPerPage]);
		}
	}

	/// <summary>
	/// Runs when the filter validates, the tab changes or the search word changes. It cancels any
	/// slide, refreshes the sell-all data and reloads without an animation.
	/// </summary>
	public void SwitchFilter()
	{
		m_SlideType = SlideType.NONE;
		isAbleTapWhenLoading = false;
		updateDestructDict();
        FetchCards();
	}
	
    private void GotoCardCraft()
	{
		// Ignored while loading or when already in craft mode.
		if (!IsCraft && !IsLoading)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
			BtnCardList.normalSprite = BtnCardList.disabledSprite;
			BtnCardCraft.normalSprite = BtnCardCraft.pressedSprite;
			IsCraft = true;
			SwitchFilter();
		}
	}

	private void GotoCardList()
	{
		if (IsCraft && !IsLoading)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
			BtnCardCraft.normalSprite = BtnCardCraft.disabledSprite;
			BtnCardList.normalSprite = BtnCardList.pressedSprite;
			IsCraft = false;
			SwitchFilter();
        }
    }
    private void CloseSellAllDialog()
    {
        SellAll.SetActive(false);
    }

    private void OpenSelectDestructMode()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
        updateDestructDict();
        // Whether the sell-all option is selectable depends on updateDestructDict finding at least
        // one surplus card; the other option changes scene to the destruct view.
        var isSelectable = DestructDict.Count > 0;

        var dia = UIManager.GetInstance().CreateDialogClose(false);
        dia.SetSize(DialogBase.Size.S);
        dia.SetTitleLabel(Data.SystemText.Get("Dia_CardList_004_Title"));
        dia.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
        var dest = GameObject.Instantiate(_prefabSelectDestructDialog.gameObject);
        dia.SetObj(dest);
        dest.GetComponent<SelectDestructModeView>().Init(isSelectable
            , () =>
            {
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.CardDestruct);
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
                dia.Close();
            }
            , () =>
            {
                OpenSellAllDialog();
                dia.Close();
            });
    }

    private void OpenSellAllDialog()
    {
        SystemText txt = Data.SystemText;
        var dia = UIManager.GetInstance().CreateDialogClose(false);
        dia.SetSize(DialogBase.Size.M);
        dia.SetTitleLabel(txt.Get("Card_0065"));
        dia.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
        dia.SetButtonText(txt.Get("Dia_CardList_001_Button"));

        // Recomputes the figures before the dialog content is copied from SellAll, so the copy
        // carries the current labels.
        UpdateSellAllDialog();

        // The dialog gets a copy of SellAll; the original stays as a template and is kept inactive
        // by the cancel and close handlers.
        GameObject obj = Instantiate(SellAll);
        obj.SetActive(true);
        dia.SetObj(obj);
        dia.onPushButton1 = () =>
        {
            StartDestructAll();
        };
        dia.onPushButton2 = () =>
        {
            SellAll.SetActive(false);
            dia.CloseWithoutSelect();
        };
        dia.OnClose = () =>
        {
            SellAll.SetActive(false);
        };
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
    }

    /// <summary>
    /// Rebuilds the sell-all data from scratch from the player's owned card ids.
    /// </summary>
    private void updateDestructDict()
    {
        if (DestructDict == null)
        {
            DestructDict = new Dictionary<string, string>();
        }
        else
        {
            DestructDict.Clear();
        }
        surplusList.Clear();

        DataMgr pDataMgr = GameMgr.GetIns().GetDataMgr();
        List<int> cardIds = pDataMgr.GetPossessionCardIdList();
        CardMaster cardMaster = CardMaster.GetInstance(CardMaster.UseType.Default);
        var favoriteCardList = GameMgr.GetIns().GetDataMgr().FavoriteCardList;
        foreach (int cardId in cardIds)
        {
            int haveCount = pDataMgr.GetPossessionCardNum(cardId);
            CardParameter cardData = cardMaster.GetCardParameterFromId(cardId);
            // A card counts as craftable when either its use or its gain ether value is non-zero.
            bool noCraftable = (cardData.UseRedEther == 0 && cardData.GetRedEther == 0);
            if (cardData.IsPreReleaseCard)
            {
                continue;
            }
            int rarity = cardData.Rarity;
            // Only non-foil, craftable, non-favourite cards with more than three copies are sold.
            // Example: 5 copies with GetRedEther 50 give the entry "2,5" and add 2 cards and 100
            // ether to that rarity's slot.
            if (haveCount > 3 && !cardData.IsFoil && noCraftable == false)
            {
                if (!favoriteCardList.Contains(cardId))
                {
                    long num = haveCount - 3;
                    string valString = num + "," + haveCount;
                    DestructDict.Add(cardId.ToString(), valString);

                    // Rarity is used as a 1-based index into the four-slot arrays.
                    surplusList._cardCount[rarity - 1] += num;
                    surplusList._redEtherCount[rarity - 1] += num * cardData.GetRedEther;
                }
            }
        }
    }
    /// <summary>
    /// Per-rarity totals of surplus cards and the ether they yield, indexed rarity - 1 in four
    /// slots.
    /// </summary>
    class SurplusList
    {
        public long[] _cardCount = new long[4];
        public long[] _redEtherCount = new long[4];
        public void Clear()
        {
            for (int i = 0; i < 4; ++i)
            {
                _cardCount[i] = 0;
                _redEtherCount[i] = 0;
            }
        }
        public void CopyFrom(SurplusList src)
        {
            for (int i = 0; i < 4; ++i)
            {
                _cardCount[i] = src._cardCount[i];
                _redEtherCount[i] = src._redEtherCount[i];
            }
        }
    };
    private void UpdateSellAllDialog()
    {
        StartCoroutine(assetSetting());

        updateDestructDict();
        // The copy and the ether balance recorded here are what OnDestuctAllFinish shows as the
        // before-sale state.
        surplusListSave.CopyFrom(surplusList);
        _redCountBeforeSurplusSell = PlayerStaticData.UserRedEtherCount;
        SystemText txt = Data.SystemText;
        long GetRedEtherCount = SurplusCardSellDialogReallityLabelSet(SellAllDialogObjs, surplusList);
        // The three labels show the expected gain, the current balance and the balance after the
        // sale.
        LabelsValueSell[0].text = txt.Get("Card_0079", GetRedEtherCount.ToString());
        LabelsValueSell[1].text = PlayerStaticData.UserRedEtherCount.ToString();
        LabelsValueSell[2].text = txt.Get("Card_0094", (PlayerStaticData.UserRedEtherCount + GetRedEtherCount).ToString());
    }

    private long SurplusCardSellDialogReallityLabelSet(NguiObjs[] objs, SurplusList surpluseList)
    {
        SystemText txt = Data.SystemText;
        long allRedEtherCount = 0;
        // Rows are filled from the highest rarity down: row 0 shows slot 3 and uses a text key
        // ending in 4, row 3 shows slot 0. The returned sum covers all four slots in any order.
        for (int i = 0; i < RARITY_COUNT; i++)
        {
            objs[i].labels[0].text = txt.Get("Card_Rarity_000" + (RARITY_COUNT - i));
            objs[i].labels[1].text = txt.Get("Card_0047", surpluseList._cardCount[RARITY_COUNT - 1 - i].ToString());
            objs[i].labels[2].text = txt.Get("Card_0095", surpluseList._redEtherCount[RARITY_COUNT - 1 - i].ToString());
            allRedEtherCount += surpluseList._redEtherCount[i];
        }
        return allRedEtherCount;
    }

    private void StartDestructAll()
    {
        // Selling is done by the CardMake component on this same GameObject. While it runs, each
        // sold card's count label on the current page is updated, and when it closes ether,
        // surplus data and counts are refreshed.
        var cardmake = this.gameObject.GetComponent<CardMake>();
        cardmake.OnCardSellId = (cardId) =>
        {
            if (AllCardObjDict.ContainsKey(cardId))
            {
                AllCardObjDict[cardId].labels[5].text = GameMgr.GetIns().GetDataMgr().GetPossessionCardNum(cardId).ToString();
            }
        };
        cardmake.OnClose = () =>
        {
            UpdateRedEther();
            updateDestructDict();
            UpdateCardNum();
        };
        cardmake.StartDestructAll(DestructDict, OnDestuctAllFinish);
        SellAll.SetActive(false);
    }

    private void OnDestuctAllFinish()
    {
        SystemText txt = Data.SystemText;
        var dia = UIManager.GetInstance().CreateDialogClose(false);
        dia.SetSize(DialogBase.Size.M);
        dia.SetTitleLabel(txt.Get("Card_0152"));
        dia.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        _sellSurplusDialogLabel.text = txt.Get("Card_0153");
        // The result dialog is built from the pre-sale snapshot and the balance recorded when the
        // sell-all dialog opened.
        SurplusCardSellDialogReallityLabelSet(_sellSurpluseClassLabel, surplusListSave);

        _sellSurpluseBeforeCount.text = _redCountBeforeSurplusSell.ToString();
        _sellSurpluseAfterCount.text = txt.Get("Card_0094", PlayerStaticData.UserRedEtherCount.ToString());
        var result = GameObject.Instantiate<GameObject>(_sellSurplusCardResultDialog);
        result.SetActive(true);
        dia.SetObj(result);
    }

    /// <summary>
    /// Refreshes the count shown on every loaded card and returns true if any owned count changed.
    /// </summary>
    private bool UpdateCardNum()
    {
        bool ret = false;
        for (int k = 0; k < Cards.CountKind; k++)
        {
            CardObject childInfo = Cards.FindWithIndex(k);
            bool updated = UpdateCardNum(childInfo);
            if (!ret)
            {
                if (updated)
                {
                    ret = true;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Stores the owned count and the spot count on the card object and updates its display;
    /// returns whether the owned count changed.
    /// </summary>
    private bool UpdateCardNum(CardObject card)
    {
        DataMgr pDataMgr = GameMgr.GetIns().GetDataMgr();
        int num = pDataMgr.GetPossessionCardNum(card.ids);
        int spotCardNum = pDataMgr.SpotCardData.GetSpotCardNum(card.ids);
        var updated = card.MainCardNum != num;
        card.MainCardNum = num;
        card.SubCardNum = spotCardNum;
        SetCardNum(card.CardObj, num, spotCardNum);
        return updated;
    }

    private void SetCardNum(GameObject card, int num, int spotCardNum)
    {
        CardListTemplate template = card.GetComponent<CardListTemplate>();
        if (template == null)
        {
            return;
        }
        template.SetNum(num, spotCardNum);
        // In craft mode a card with no owned or spot copies is greyed out and shows no count; list
        // mode always uses the normal shaders.
        if (IsCraft)
        {
            if (num + spotCardNum > 0)
            {
                template.AttachShaders(_formatBehavior.CardMasterUseType);
                template.ShowNum();
            }
            else
            {
                template.AttachGrayShader();
                template.HideNum();
            }
        }
        else
        {
            template.AttachShaders(_formatBehavior.CardMasterUseType);
        }
    }

    /// <summary>
    /// Drag and scroll on the given object turn pages. A drag right by at least 70 or a positive
    /// scroll goes back; a drag left by at least 70 or a scroll of zero or below goes forward.
    /// Repeated drag events during a load are dropped by the pagers' loading check.
    /// </summary>
    private void SetObjectAsFlicker(GameObject o)
    {
        UIEventListener.Get(o).onDrag = (GameObject g, Vector2 d) =>
        {
            if (d.x >= FLICK_MARGIN) OnPreviousPage(o);
            else if (d.x <= -FLICK_MARGIN) OnNextPage(o);
        };

        UIEventListener.Get(o).onScroll = (GameObject g, float f) =>
        {
            if (f > 0) OnPreviousPage(o);
            else OnNextPage(o);
        };
    }

    /// <summary>
    /// Must be called before the view opens; onOpen reads the flag once to select the craft tab.
    /// </summary>
    public static void StartWithCraft(GameObject o)
    {
        var cardAllListUI = o.GetComponent<CardAllListUI>();
        cardAllListUI.StartWithCraftTab = true;
    }

    [NonSerialized]
    public bool StartWithCraftTab = false;
    /// <summary>
    /// Plays the slide sounds and loads whatever PageIndex now holds; the pagers change PageIndex
    /// before calling this.
    /// </summary>
    private void StartPageLoading(Action onFinish = null)
    {
        IsLoading = true;
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_DECK_CARD_MOVE_OUT);
        GameMgr.GetIns().GetSoundMgr().StopSe(Se.TYPE.SYS_CARDLIST_REVERSE);
        LoadCards(PageIndex, onFinish);
    }

	private void UpdateRedEther()
	{
		RedEtherLabel.text = PlayerStaticData.UserRedEtherCount.ToString();
	}

	/// <summary>
	/// The page argument is used only when updateList is true, to rebuild the list and clamp
	/// PageIndex; the cards loaded always come from PageIndex.
	/// </summary>
	private void LoadCards(int page, Action onFinish = null, bool updateList = false)
	{
		if (updateList)
		{
			UpdateCardIdList(page);
		}
		List<int> loadCardIdList = GetLoadCardIdList(PageIndex);
		IsLoading = true;
		// CreateCards gets two callbacks: the first updates the pager and layout once sleeves
		// exist, and the second finalises counts, ends loading and then runs onFinish.
		Cards.CreateCards(loadCardIdList, true, true,
			() =>
			{
				OnCreateSleeve();
			},
			() =>
			{
				OnCreateCard();
				onFinish.Call();
			});

		// Only ids marked new are recorded, without duplicates, for onClose to clear.
		for (var i = 0; i < loadCardIdList.Count(); i++)
		{
			int cardId = loadCardIdList[i];
			var dataMgr = GameMgr.GetIns().GetDataMgr();
			if (dataMgr.IsNewCard(cardId) && !_listNewCardDisplayedIds.Contains(cardId))
			{
				_listNewCardDisplayedIds.Add(cardId);
			}
		}
	}

	/// <summary>
	/// After a filter change, the new page is the one holding a card that is currently displayed,
	/// falling back to page 0.
	/// </summary>
	private void FetchCards(Action onFinish = null)
	{
		UpdateCardIdList(PageIndex);
		PageIndex = FindCurrentPage();
		LoadCards(PageIndex, onFinish);
    }

    private void UpdateCardIdList(int page)
    {
        List<int> temp = GetFilteringIDList(true);
        // Example: 33 ids give MaxPageIndex 2 (pages 0 to 2); a requested page 5 is clamped to 2.
        MaxPageIndex = (temp.Count - 1) / CardNumPerPage;
        PageIndex = (page > MaxPageIndex) ? MaxPageIndex : page;
    }

    private List<int> GetLoadCardIdList(int page, bool ignoreFilterCache = false)
	{
		List<int> filteringList = GetFilteringIDList(ignoreFilterCache);
		return
			filteringList.Skip(page * CardNumPerPage).Take(CardNumPerPage).ToList();
	}

	/// <summary>
	/// Scans the filtered list page by page and returns the first page containing any currently
	/// loaded card; returns 0 if none is found or nothing is loaded.
	/// </summary>
	private int FindCurrentPage()
	{
		if (Cards == null || Cards.CountKind == 0)
			return 0;

		List<int> temp = GetFilteringIDList();
		int totalCardPages = temp.Count();
		MaxPageIndex = (temp.Count - 1) / CardNumPerPage;
		int pageIndex = 0;
		bool containsFixedCard = false;
		bool isExceededTotalCardNum = false;
		List<int> currentPageIdList = new List<int>();

		while (true)
		{
			currentPageIdList.Clear();
			for (int i = 0; i < CardNumPerPage; i++)
			{
				int index = pageIndex * CardNumPerPage + i;
				if (index >= totalCardPages)
				{
					isExceededTotalCardNum = true;
					break;
				}
				currentPageIdList.Add(temp[index]);
				for (int k = 0; k < Cards.CountKind; k++)
				{
					// Every id is compared with every loaded card, so the cost is the number of
					// ids scanned times the number of loaded cards.
					containsFixedCard = containsFixedCard || (Cards.FindWithIndex(k).ids == temp[index]);
				}
			}
			if (containsFixedCard || isExceededTotalCardNum)
			{
				break;
			}
			pageIndex++;
		}

		if (containsFixedCard)
		{
			return pageIndex;
		}
		else
		{
			return 0;
		}
	}

	private List<int> GetFilteringIDList(bool ignoreCache = false)
	{
		// Every query requires craftable cards; list mode also requires ownership and craft mode
		// does not.
		var filterParam = new UIBase_CardManager.FilterParameter
		{
			Craftable = 1,
			Own = (IsCraft) ? 0 : 1
		};
	    filterParam.Word = _searchInput.value;
        // Syncs _lastFilterWord with the box, so a word read here is not applied again by
        // SearchApply.
        SetSearchKeyword(filterParam.Word);
		filterParam = _filter.GetFilterParameter(filterParam);

		// The cached list is reused when a list exists, the caller allows the cache, and the
		// parameter compares equal with == to the last one.
		if (_filteringIdList != null && !ignoreCache && filterParam == _lastFilterParam)
		{
			return _filteringIdList;
		}
		_lastFilterParam = filterParam;
		_filteringIdList = UIManager.GetInstance().getUIBase_CardManager().SelectAllCardIDInConditionMask(filterParam, _formatBehavior, false, IsCraft).ToList();
		return _filteringIdList;
    }

    private void OnCreateSleeve()
    {
        // Shows the page as PageIndex + 1 of MaxPageIndex + 1. At each end the page button is
        // swapped for its greyed-out copy.
        PageLabel.text = Data.SystemText.Get("Card_0053", (this.PageIndex + 1).ToString(), (MaxPageIndex + 1).ToString());
        var next = (this.PageIndex + 1) <= MaxPageIndex;
        var prev = (this.PageIndex - 1) >= 0;
        BtnNextPage.gameObject.SetActive(next);
        BtnPrevPage.gameObject.SetActive(prev);
        BtnNextPageGrayout.gameObject.SetActive(!next);
        BtnPrevPageGrayout.gameObject.SetActive(!prev);

        NoCardLabel.gameObject.SetActive(Cards.CountKind <= 0);

        RepositionAllList();

        // The slide-in animation runs only for page turns; filter reloads use NONE and just place
        // the cards.
        if (m_SlideType != SlideType.NONE)
        {
            StartCoroutine(CardAreaMoveIn(null));
        }
    }

	private void OnCreateCard()
	{
		UpdateCardNum();
		RepositionAllList(true);
		// Ends loading and the slide here, once all cards exist, so paging and back navigation
		// work again.
		IsLoading = false;
		m_SlideType = SlideType.NONE;
	}

	private void OnCreateEachCard(CardObject card)
	{
		// Each card gets a collider sized to its texture with depth 1, so it can take clicks and
		// flick drags.
		BoxCollider collider = card.CardObj.AddComponent<BoxCollider>();
		Vector3 size = card.CardObj.GetComponent<CardListTemplate>()._cardTexture.localSize;
		size.z = 1f;
		collider.size = size;
		SetObjectAsFlicker(card.CardObj);
		// A tap opens the detail view and records the card id that detail stepping and the arrow
		// buttons start from.
		UIEventListener.Get(card.CardObj).onClick = g =>
		{
			CardDetail.OnPushCardDetailOn(g);
			_detailCardId = card.ids;
			UpdateCardDetailArrowButton();
		};
		card.ResetMaterial();
		UpdateCardNum(card);
	}

    /// <summary>
    /// 現在表示中の詳細ページを前後に進めた際に
    /// 左右矢印の表示可不可を処理する
    /// </summary>
    private void UpdateCardDetailArrowButton()
	{
		// The left arrow hides at the head of the filtered list and the right arrow at its tail.
		if (IsHeadDetailCard(_detailCardId))
		{
			CardDetail.LeftButtonVisible = false;
		}
		else
		{
			CardDetail.LeftButtonVisible = true;
		}

		if (IsTailDetailCard(_detailCardId))
		{
			CardDetail.RightButtonVisible = false;
		}
		else
		{
			CardDetail.RightButtonVisible = true;
		}
	}

	private void SearchApply(string word)
	{
		// Ignored while a page is loading or when the word equals the last applied word.
		if (isLoading || word == _lastFilterWord)
		{
			return;
		}
		SetSearchKeyword(word);
		SwitchFilter();
	}

	private void SetSearchKeyword(string word)
	{
		if (word == _lastFilterWord) return;
		_lastFilterWord = word;
		_searchInput.RemoveFocus();
        // The cancel button is shown only while the word is non-empty.
        _searchCancelButton.gameObject.SetActive(word.Length > 0);
        _searchInput.value = word;
	}

	private void OnConvertedPremiumCard(CardParameter cardData)
	{
		// The detail switches to the premium card's id. If that id now sits first on the next
		// page, the page index moves forward before the reload so the converted card is on screen.
		_detailCardId = cardData.FoilCardId;
		UpdateCardIdList(PageIndex);
		if (IsChangePage(_detailCardId, false))
		{
			PageIndex++;
		}
		LoadCards(PageIndex, null, false);
		IsReloadCards = false;
	}
}
