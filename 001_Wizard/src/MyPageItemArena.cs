/*
 * Drives the arena section of the my-page menu: a row of rotating card panels for the new mode (or
 * 2Pick before that mode is released), colosseum and convention, and the submenus each panel
 * opens. Callers outside pick a destination with GoToColosseum, GoToNewModeMenu,
 * GoToConventionListMenu or GoToConventionActionMenu, which only store a StartMenu value. Show
 * then runs ShowCoroutine, which waits for the my-page request and UI lock, reads that value once,
 * resets it to CARD_PANEL and either jumps straight into the chosen submenu or lays out the card
 * panels for selection. Card clicks clear every panel's handlers first so one tap opens one
 * submenu, and server data comes from ColosseumEntryInfoTask or ConventionInfoTask before the
 * matching menu is built.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;
using ResourcesManager = Cute.ResourcesManager;
using NetworkManager = Cute.NetworkManager;

public class MyPageItemArena : MyPageItem
{
    /// <summary>
    /// Set only by GoToColosseum; when true, ShowCoroutine fetches ColosseumEntryInfoTask before
    /// opening the colosseum entry screen, otherwise it opens the screen without a request.
    /// </summary>
    private List<EventDelegate> _conventionMenuStartBackEvent;
    private bool _goColosseumStartTask;

    /// <summary>
    /// Local positions for the panel layouts chosen in SetCardPanelAnimation: ±203 for two panels,
    /// ±367 with a raised centre (y = 20) for three.
    /// </summary>
    private readonly Vector3 CARD_POS_LEFT = new Vector3(-203f, 0.0f, 0.0f);
    private readonly Vector3 CARD_POS_RIGHT = new Vector3(203f, 0.0f, 0.0f);
    private readonly Vector3 CARD_POS_3_LEFT = new Vector3(-367f, 0.0f, 0.0f);
    private readonly Vector3 CARD_POS_CENTER = new Vector3(0.0f, 20f, 0.0f);
    private readonly Vector3 CARD_POS_3_RIGHT = new Vector3(367f, 0.0f, 0.0f);
    /// <summary>
    /// Where the chosen card panel is moved once its submenu opens.
    /// </summary>
    private readonly Vector2 CARD_PANEL_LEFT_POS = new Vector2(-328f, 0.0f);

    /// <summary>
    /// Pending destination set by the GoTo methods; ShowCoroutine consumes it and puts it back to
    /// CARD_PANEL, so it affects only the next Show.
    /// </summary>
    private MyPageItemArena.StartMenu _startMenu;
    /// <summary>
    /// Convention to open directly in the room menu; null means open the convention list instead.
    /// </summary>
    private ConventionInfo _goConventionInfo;

    [SerializeField]
    private UIButton _conventionRoomJoinButton;
    [SerializeField]
    private UIButton _conventionRoomCreateButton;
    [SerializeField]
    private UIButton _conventionDeckViewButton;
    [SerializeField]
    private GameObject _conventionButtonBase;
    [SerializeField]
    private MyPageCardPanel _newModeCardPanel;
    [SerializeField]
    private MyPageCardPanel _2PickCardPanel;
    [SerializeField]
    private MyPageCardPanel _colosseumCardPanel;
    [SerializeField]
    private MyPageCardPanel _conventionCardPanel;
    [SerializeField]
    private UIButton _newModeCardPanelButton;
    [SerializeField]
    private UIButton _2PickCardPanelButton;
    [SerializeField]
    private GameObject _newModeMenuRoot;
    [SerializeField]
    private GameObject _2pickRoot;
    [SerializeField]
    private GameObject _colosseumRoot;
    [SerializeField]
    private GameObject _colosseumEntryRoot;
    [SerializeField]
    private UILabel _conventionCardButtonTitle;
    [SerializeField]
    private UILabel _conventionCardButtonSubTitle;
    [SerializeField]
    private GameObject _deckEntryLimitRoot;
    [SerializeField]
    private UILabel _deckEntryLimitLabel;
    [SerializeField]
    private ConventionListUI _conventionListPrefab;
    /// <summary>
    /// The one live list instance; ShowConventionListMenu destroys the previous one before creating
    /// a new child from the prefab.
    /// </summary>
    private ConventionListUI _conventionList;

    private enum CONVENTION_JOING_BUTTON
    {
        JOING,
        HISTORY,
    }

    private enum CONVENTION_START_BUTTON
    {
        HOLDING,
        ENTRY,
        HISTORY
    }

    /// <summary>
    /// Asset paths loaded for the special colosseum mode; the group is released and the list
    /// emptied in OnDestroy.
    /// </summary>
    public List<string> _colosseumResource = new List<string>();

    /// <summary>
    /// The convention panel is offered to players who joined a convention and to admin watchers,
    /// who get an ID-entry flow instead of the list.
    /// </summary>
    private bool IsShowConventionCardPanel => Data.MyPage.data._isJoinConvention || Data.MyPage.data._isAdminWatcher;

    /// <summary>
    /// Stores the start positions of the submenu roots so RestoreDefaultPosition can reset them
    /// before each appear tween, and gives the colosseum card panel the entry screen's free-entry
    /// icon.
    /// </summary>
    public override void Initialize(MyPageMenu parent)
    {
        base.Initialize(parent);
        // ※UI位置調整用
        SaveDefaultPosition(_newModeMenuRoot);
        SaveDefaultPosition(_2pickRoot);
        SaveDefaultPosition(_colosseumRoot);
        SaveDefaultPosition(_conventionButtonBase);

        _colosseumCardPanel.GetComponent<ColosseumCardPanel>().MyPageFreeEntryIcon =
            _colosseumEntryRoot.GetComponent<ColosseumEntry>()._freeEntryIcon;
    }

    /// <summary>
    /// Hides the old convention list and the convention panel right away; the coroutine makes the
    /// panel visible again once loading and layout are done.
    /// </summary>
    public override void Show(bool skipCardAnimation = false)
    {
        base.Show(skipCardAnimation);

        // すでにあるリストは非表示
        if (_conventionList != null)
        {
            _conventionList.gameObject.SetActive(false);
        }

        // ※非表示にし、ロード完了後にSetCardPanelAnimationで表示
        _conventionCardPanel.gameObject.SetActive(false);

        // The coroutine runs on the UIManager instance, so its lifetime follows that object rather
        // than this item.
        UIManager.GetInstance().StartCoroutine(ShowCoroutine());
    }

    /// <summary>
    /// Hides the submenu roots, then waits until MyPageMenu reports its request finished and the UI
    /// is no longer locked, so the ArenaData and MyPage values read below are current.
    /// </summary>
    private System.Collections.IEnumerator ShowCoroutine()
    {
        _newModeMenuRoot.SetActive(false);
        _2pickRoot.SetActive(false);
        _colosseumEntryRoot.SetActive(false);

        yield return new WaitWhile(() => { return !MyPageMenu.IsMyPageRequestEnd; });
        yield return new WaitWhile(() => { return UIManager.GetInstance().IsLocked(); });

        // Loads the special colosseum texture once per instance; the flag stops the path being
        // added to the group again on later shows.
        if (_specialColosseumResourceLoaded == false && Data.ArenaData.ColosseumData.IsSpecialMode == true)
        {
            _specialColosseumResourceLoaded = true;
            _colosseumResource.Add(_colosseumCardPanel.GetResourcePath(false));
            yield return Toolbox.ResourcesManager.LoadAssetGroupSync(_colosseumResource);
            _colosseumCardPanel.AttachCardPanelTexture();
        }

        // Called again now that loading is done; Show already called it once with the caller's
        // skip flag.
        base.Show(false);

        // NewMode and TwoPick share index 0, so this one slot holds the new-mode panel after the
        // sealed mode is released and the 2Pick panel before that.
        CardPanelList[(int) MyPageItemArena.eCardPanelIndex.NewMode
        ] = !Wizard.Data.ArenaData.SealedMyPageResponseData.IsReleased ? _2PickCardPanel : _newModeCardPanel;

        // Taken before _startMenu is reset, so the end of the coroutine still knows a
        // non-convention submenu was requested and keeps the convention panel hidden.
        bool goStart = _startMenu == MyPageItemArena.StartMenu.NEW_MODE ||
                       _startMenu == MyPageItemArena.StartMenu.TWO_PICK ||
                       _startMenu == MyPageItemArena.StartMenu.COLOSSEUM;

        _conventionButtonBase.SetActive(false);
        if (_startMenu == StartMenu.NEW_MODE)
        {
            _startMenu = StartMenu.CARD_PANEL;
            SetCardPanelAnimation();
            ShowNewModeMenu(false);
        }
        else if (_startMenu == StartMenu.TWO_PICK)
        {
            _startMenu = StartMenu.CARD_PANEL;
            SetCardPanelAnimation();
            Show2PickMenu(false);
        }
        else if (_startMenu == StartMenu.COLOSSEUM)
        {
            _startMenu = StartMenu.CARD_PANEL;
            // Ends any running alpha tween on the colosseum panel so it cannot conflict with the
            // fade-in started below.
            var tweenAlpha = _colosseumCardPanel.gameObject.GetComponent<UITweenAlpha>();
            if (tweenAlpha != null)
            {
                tweenAlpha.End();
            }

            if (_goColosseumStartTask)
            {
                var nextTask = new ColosseumEntryInfoTask();
                // Yields until the request finishes, so the success handler has run before the
                // panels are laid out below.
                yield return UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(nextTask,ColosseumEntryInfoTaskSuccess));
            }
            else
            {
                ColosseumEntryInfoTaskSuccess(NetworkTask.ResultCode.Success);
            }
            
            SetCardPanelAnimation(); // 現在位置が左・右どちらかであり、表示する予定のカードだけを集めたリストに登録   
            CardAnimation.SetCardPanelAngle(); // システムの回転量を変更

            // 表示位置を左に移動し、他のカードを非表示
            for (int i = 0; i < CardPanelList.Length; i++)
                CardPanelList[i].gameObject.SetActive(false);
            _colosseumCardPanel.gameObject.SetActive(true);
            _colosseumCardPanel.gameObject.transform.localPosition = new Vector3(CARD_PANEL_LEFT_POS.x, CARD_PANEL_LEFT_POS.y);
            _colosseumCardPanel.GetComponent<UIPanel>().alpha = 0;
            FadeInObject(NGUITools.AddMissingComponent<UITweenAlpha>(_colosseumCardPanel.gameObject), () => _colosseumCardPanel.EffectActive = true);
        }
        else if (_startMenu == StartMenu.CONVENTION)
        {
            _startMenu = StartMenu.CARD_PANEL;
            var nextTask = new ConventionInfoTask();
            // The result code is not checked; once the request ends, the list or the room menu is
            // shown depending on whether a convention was given to GoToConventionActionMenu.
            yield return StartCoroutine(Toolbox.NetworkManager.Connect(nextTask, (result) =>
            {
                if (_goConventionInfo == null)
                {
                    ShowConventionListMenu(nextTask);
                }
                else
                {
                    ShowConventionRoomMenu(nextTask, _goConventionInfo);
                }

                TweenMoveTo(_conventionCardPanel.gameObject, CARD_PANEL_LEFT_POS.x, CARD_PANEL_LEFT_POS.y);
                IsEnableFooterCurrentMenu = true;
                Parent.SetBackButtonEnable();
            }));
        }
        else
        {
            // Normal case: lay out all panels and let the player choose.
            ShowCardPanel();
            if (IsShowConventionCardPanel)
            {
                // The handler ignores taps while cards rotate, sends admin watchers to ID entry,
                // and for players rotates to the panel and clears the handler before opening the
                // list so a second tap does nothing.
                _conventionCardPanel.GetComponent<UIButton>().onClick.Clear();
                _conventionCardPanel.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
                {
                    if (CardAnimation.IsCardMoving)
                    {
                        return;
                    }

                    if (Wizard.Data.MyPage.data._isAdminWatcher)
                    {
                        OnClickConventionCardPanelForAdmin();
                    }
                    else
                    {
                        CardAnimation.OnClicked(_conventionCardPanel.Index);
                        _conventionCardPanel.GetComponent<UIButton>().onClick.Clear();
                        OnClickConventionCardButtonNew();
                    }
                }));
            }
        }

        // Offline convention mode is turned off on every show; the convention paths set it to true
        // again just before switching to the deck list scene.
        Convention.Offline.IsConventionMode = false;


        // カード裏面表示(コンベンションボタン)
        if (IsShowConventionCardPanel)
        {
            _conventionCardPanel.gameObject.SetActive(!goStart);
            UpdateConventionCardPanelLabelOnConventionSelect();
        }
        else
        {
            _conventionCardPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the convention panel's labels for the convention-selection state and shows the
    /// deck-entry deadline only to non-admin players while a battle start time is set.
    /// </summary>
    private void UpdateConventionCardPanelLabelOnConventionSelect()
    {
        var systemText = Data.SystemText;

        // A non-null battle start time counts as the deck entry period; that time is also the
        // argument of the deadline text.
        bool isEntryPeriod = !(Data.MyPage.data._conventionBattleStartTime == null);

        if (isEntryPeriod && !Data.MyPage.data._isAdminWatcher)
        {
            _deckEntryLimitRoot.SetActive(true);
            _deckEntryLimitLabel.text = systemText.Get("Arena_0070", Data.MyPage.data._conventionBattleStartTime);
        }
        else
        {
            _deckEntryLimitRoot.SetActive(false);
        }

        if (Data.MyPage.data._isAdminWatcher)
        {
            _conventionCardButtonTitle.text = systemText.Get("Arena_0128");
            _conventionCardButtonSubTitle.text = systemText.Get("Arena_0129");
        }
        else
        {
            _conventionCardButtonTitle.text = systemText.Get("MyPage_0024");
            _conventionCardButtonSubTitle.text = systemText.Get("Arena_0127");
        }
    }

    /// <summary>
    /// Releases the asset group loaded for the special colosseum mode.
    /// </summary>
    protected void OnDestroy()
    {
        Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_colosseumResource);
        _colosseumResource.Clear();
    }

    /// <summary>
    /// Resets the card selection screen: takes the panels out of the fade group, gives each panel
    /// its click handler, hides the colosseum submenu, lays out the panels and plays their appear
    /// animation.
    /// </summary>
    void ShowCardPanel()
    {
        // アニメーション前にFadeObjectをDoTweenのFadeから除外する
        FadeUtility.RemoveFadeObject(_conventionCardPanel.gameObject);
        FadeUtility.RemoveFadeObject(_colosseumCardPanel.gameObject);
        FadeUtility.RemoveFadeObject(_newModeCardPanel.gameObject);

        // Lets the colosseum panel show its icons on the selection screen; the entry screen turns
        // this off again.
        _colosseumCardPanel.GetComponent<ColosseumCardPanel>().SetIconDisplayPermission(true);

        var colosseumCardPanelButton = _colosseumCardPanel.GetComponent<UIButton>();
        _newModeCardPanelButton.onClick.Clear();
        _newModeCardPanelButton.onClick.Add(new EventDelegate(() => { OnClickNewModeCardPanel(); }));
        _2PickCardPanelButton.onClick.Clear();
        _2PickCardPanelButton.onClick.Add(new EventDelegate(() => { Show2PickMenu(true); }));

        colosseumCardPanelButton.onClick.Clear();
        colosseumCardPanelButton.onClick.Add(new EventDelegate(() =>
        {
            OnClickColosseumCardButton(false);
        }));
        

        _colosseumRoot.SetActive(false);

        _conventionCardPanel.GetComponent<UIButton>().enabled = true;

        SetCardPanelAnimation();
        StartCardPanelAppearAnimation();
    }

    /// <summary>
    /// Activates every panel and restarts its effect, then places and hides panels according to
    /// whether the convention panel and the colosseum period apply. Example: convention only gives
    /// the new-mode panel at x = -203, convention at x = 203, and colosseum hidden; neither gives
    /// the new-mode panel alone at (0, 20).
    /// </summary>
    private void SetCardPanelAnimation()
    {
        for (var i = 0; i < CardPanelList.Length; i++)
        {
            var panel = CardPanelList[i];
            panel.gameObject.SetActive(true);
            // Switching the effect off and on again restarts it even if it was already running.
            panel.EffectActive = false;
            panel.EffectActive = true;
            panel.CheckMaintenanceType();
        }

        if (!IsShowConventionCardPanel && !Wizard.Data.ArenaData.ColosseumData.IsColosseumPeriod)
        {
            CardPanelList[(int)MyPageItemArena.eCardPanelIndex.NewMode].transform.localPosition = CARD_POS_CENTER;
            CardPanelList[(int)MyPageItemArena.eCardPanelIndex.Colosseum].gameObject.SetActive(false);
            CardPanelList[(int)MyPageItemArena.eCardPanelIndex.Convention].gameObject.SetActive(false);
            
        }
        else if (IsShowConventionCardPanel && Wizard.Data.ArenaData.ColosseumData.IsColosseumPeriod)
        {
            CardPanelList[(int)MyPageItemArena.eCardPanelIndex.NewMode].transform.localPosition = CARD_POS_3_LEFT;
            CardPanelList[(int)MyPageItemArena.eCardPanelIndex.Colosseum].transform.localPosition = CARD_POS_CENTER;
            CardPanelList[(int)MyPageItemArena.eCardPanelIndex.Convention].transform.localPosition = CARD_POS_3_RIGHT;
        }
        else if (IsShowConventionCardPanel)
        {
            CardPanelList[(int)MyPageItemArena.eCardPanelIndex.NewMode].transform.localPosition = CARD_POS_LEFT;
            CardPanelList[(int)MyPageItemArena.eCardPanelIndex.Convention].transform.localPosition = CARD_POS_RIGHT;
            CardPanelList[(int)MyPageItemArena.eCardPanelIndex.Colosseum].gameObject.SetActive(false);
        }
        else
        {
            CardPanelList[(int)MyPageItemArena.eCardPanelIndex.NewMode].transform.localPosition = CARD_POS_LEFT;
            CardPanelList[(int)MyPageItemArena.eCardPanelIndex.Colosseum].transform.localPosition = CARD_POS_RIGHT;
            CardPanelList[(int)MyPageItemArena.eCardPanelIndex.Convention].gameObject.SetActive(false);
        }

        // Only panels still active after the layout step are handed to the card animation, so
        // hidden ones take no slot in the rotation.
        List<GameObject> objList = new List<GameObject>();
        for (var i = 0; i < CardPanelList.Length; i++)
        {
            var panel = CardPanelList[i];
            if (!panel.isActiveAndEnabled)
            {
                continue;
            }

            objList.Add(panel.gameObject);
        }

        // ※UI位置調整用
        SaveCardPanelDefaultPosition();

        // システムにカードを反映させる
        CardAnimation.PanelClear();
        CardAnimation.SetCardPanelList(objList.ToArray());
        CardAnimation.SetCardPanelAngle(); // システムの回転量を変更
    }

    // 外部から呼び出す専用関数。EnemyCardResearchでインスタンス生成してもシステムに登録されないバグがあるため。
    public void GoToColosseum(bool isColosseumTask)
    {
        // Also clears all card handlers, sets the default back handler and skips the card move
        // animation, so the jump to colosseum is not interrupted by a panel tap or a running
        // rotation.
        _startMenu = MyPageItemArena.StartMenu.COLOSSEUM;
        _goColosseumStartTask = isColosseumTask;
        AllClickEventClear();
        MyPageMenu.Instance.SetDefaultBackButtonHandler();

        CardAnimation.SkipMoveAnimation();
    }

    /// <summary>
    /// Requests the convention list on the next show.
    /// </summary>
    public void GoToConventionListMenu()
    {
        _startMenu = StartMenu.CONVENTION;
        _goConventionInfo = null;
    }

    /// <summary>
    /// Requests the room menu of the given convention on the next show.
    /// </summary>
    public void GoToConventionActionMenu(ConventionInfo conventionInfo)
    {
        _startMenu = MyPageItemArena.StartMenu.CONVENTION;
        _goConventionInfo = conventionInfo;
    }

    /// <summary>
    /// Plays a slide-in from APPEAR_ANIMATION_DISTANCE_X to the right of the object's current local
    /// position over 0.3 s after a 0.1 s delay. Any iTween already on the object is destroyed first
    /// so tweens do not stack.
    /// </summary>
    public void AppearAnimation(GameObject obj, string completeMessage = "")
    {
        obj.gameObject.SetActive(true);
        var oldTween = obj.gameObject.GetComponent<iTween>();
        if (oldTween != null)
        {
            Destroy(oldTween);
        }

        var args = new Hashtable();
        args.Add("x", obj.transform.localPosition.x + APPEAR_ANIMATION_DISTANCE_X);
        args.Add("time", 0.3f);
        args.Add("delay", 0.1f);
        args.Add("islocal", true);
        args.Add("easetype", iTween.EaseType.easeOutExpo);

        // An empty message means no completion callback; otherwise the message is always sent to
        // the colosseum entry root, whatever object is animated.
        if (completeMessage != string.Empty)
        {
            args.Add("oncomplete", completeMessage); // ※tweenのコールバックは引数を渡せないので、メッセージで呼び出すしか無い
            args.Add("oncompletetarget", _colosseumEntryRoot);
        }

        iTween.MoveFrom(obj, args);
    }

    /// <summary>
    /// Opens the 2Pick submenu: clears card handlers, enables the footer and back button, sets the
    /// title and shows the tips for the mode.
    /// </summary>
    private void Show2PickMenu(bool isAnimate)
    {
        AllClickEventClear();
        IsEnableFooterCurrentMenu = true;
        Parent.SetBackButtonEnable();
        this.TopBar.SetTitleLabel(Data.SystemText.Get("Arena_0002"));
        ShowMenu(_2PickCardPanel, _2pickRoot, isAnimate);
        UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.TwoPick);
    }

    private bool _specialColosseumResourceLoaded = false;

    /// <summary>
    /// Shared by the colosseum panel tap; the card rotation runs unless skipped, and the entry
    /// screen opens when the entry-info request ends.
    /// </summary>
    private void OnClickColosseumCardButton(bool skipCardRotation)
    {
        AllClickEventClear();

        if (!skipCardRotation)
        {
            CardAnimation.OnClicked(_colosseumCardPanel.Index);
        }

        var nextTask = new ColosseumEntryInfoTask();
        StartCoroutine(Toolbox.NetworkManager.Connect(nextTask, ColosseumEntryInfoTaskSuccess));
    }
    
    // 次画面遷移した時の最初の遷移に必要な情報が詰まったタスクを引数に呼ばれる
    private void ColosseumEntryInfoTaskSuccess(NetworkTask.ResultCode inResult)
    {
        // The result code is not checked. The colosseum panel slides to the left slot while the
        // other panels fade out; the convention panel is faded only if it is active.
        IsEnableFooterCurrentMenu = true;
        _colosseumCardPanel.GetComponent<ColosseumCardPanel>().SetIconDisplayPermission(false);
        _colosseumEntryRoot.SetActive(true);
        Parent.SetBackButtonEnable();
        this.TopBar.SetTitleLabel(Data.SystemText.Get("Colosseum_0001"));
        TweenMoveTo(_colosseumCardPanel.gameObject, CARD_PANEL_LEFT_POS.x, CARD_PANEL_LEFT_POS.y);

        // 他カードを非表示
        _newModeCardPanel.EffectActive = false;
        FadeOutCardPanelAndNonActive(_newModeCardPanel);
        _2PickCardPanel.EffectActive = false;
        FadeOutCardPanelAndNonActive(_2PickCardPanel);
        if (_conventionCardPanel.gameObject.activeSelf)
        {
            _conventionCardPanel.EffectActive = false;
            FadeOutCardPanelAndNonActive(_conventionCardPanel);
        }

        // Entry起動演出
        RestoreDefaultPosition(_colosseumRoot);
        // When the deck was deleted, the completion message makes the entry root handle the dialog
        // once the slide-in ends.
        if (Data.ArenaData.ColosseumData.IsDeckDeleted)
            AppearAnimation(_colosseumRoot, "ColosseumDeckDeletedDialogMessageReceiver");
        else
            AppearAnimation(_colosseumRoot);

        // カウントダウン開始時刻更新
        _colosseumCardPanel.GetComponent<ColosseumCardPanel>().NowUpdate();

        // entryおよびdetail専用の戻るボタンの挙動を登録
        MyPageMenu.Instance.SetDefaultBackButtonHandler();
        
        //遊技説明チュートリアル
        UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.Colosseum);
    }


    /// <summary>
    /// Fades an object with an alpha tween from 0 to 1 over 0.1 s: showing activates it first and
    /// plays forward, hiding plays in reverse and deactivates it in the finish callback. The finish
    /// action may be null.
    /// </summary>
    private void SetFade(bool inDisp, GameObject inFadeObject, System.Action inFinishAction)
    {
        UITweenAlpha uiTA = NGUITools.AddMissingComponent<UITweenAlpha>(inFadeObject);
        uiTA._from = 0.0f;
        uiTA._to = 1.0f;
        uiTA._curve = AnimationCurve.Linear(0, 0, 1, 1);
        uiTA._endTime = 0.1f;
        if (inDisp == true)
        {
            uiTA._finishCallBack = (ta) =>
            {
                inFadeObject.SetActive(true);
                if (inFinishAction != null)
                {
                    inFinishAction();
                }
            };

            inFadeObject.SetActive(true);
            uiTA.PlayForward();
        }
        else
        {
            uiTA._finishCallBack = (ta) =>
            {
                inFadeObject.SetActive(false);
                if (inFinishAction != null)
                {
                    inFinishAction();
                }
            };
            uiTA.PlayReverse();
        }
    }

    /// <summary>
    /// Switches from the entry screen to colosseum detail: hides all four card panels, keeps the
    /// colosseum root active, hides the entry root and opens the detail view.
    /// </summary>
    private void DetailStart()
    {
        var colosseumEntry = _colosseumEntryRoot.GetComponent<ColosseumEntry>();

        _newModeCardPanel.gameObject.SetActive(false);
        _2PickCardPanel.gameObject.SetActive(false);
        _colosseumCardPanel.gameObject.SetActive(false);
        _conventionCardPanel.gameObject.SetActive(false);

        _colosseumRoot.SetActive(true);
        _colosseumEntryRoot.SetActive(false);

        colosseumEntry.OpenDetail();
        Parent.SetBackButtonEnable();

        TopBar.SetTitleLabel(Data.SystemText.Get("Colosseum_0001"));
    }

    /// <summary>
    /// Admin watchers enter a convention ID first; OnDecideConventionId then asks for a room ID.
    /// </summary>
    private void OnClickConventionCardPanelForAdmin()
    {
        IDInput.StartInputDialog(Data.SystemText.Get("Arena_0130"), 5, OnDecideConventionId);
    }

    /// <summary>
    /// The convention ID is captured by the lambda so both IDs reach OnDecideConventionWatch after
    /// the second dialog.
    /// </summary>
    private void OnDecideConventionId(string conventionId)
    {
        System.Action<string> onDecideRoomIdForWatcher = (string roomId) =>
        {
            OnDecideConventionWatch(conventionId, roomId);
        };
        IDInput.StartInputDialog(Data.SystemText.Get("RoomBattle_0006"), 5, onDecideRoomIdForWatcher);
    }

    private void OnDecideConventionWatch(string conventionId, string roomId)
    {
        // Joins the room as a watcher with no rule and Format.Max, tagged with a ConventionInfo
        // built from the entered ID.
        var nextTask = new Wizard.RoomMatch.RoomConnectController.InitializeParameter(
                Wizard.RoomMatch.RoomConnectController.eMODE.WATCHER, Wizard.RoomMatch.RoomConnectController.eRule.None, roomId, Format.Max);
        var conventionInfo = new ConventionInfo(conventionId);
        nextTask.ConventionInfo = conventionInfo;
        StartCoroutine(Parent.BattleMenu.JoinRoom(nextTask, false));
    }

    /// <summary>
    /// Player path from the convention panel: other panels fade out, the convention panel moves to
    /// the left slot, and the list opens when ConventionInfoTask ends, whatever its result.
    /// </summary>
    private void OnClickConventionCardButtonNew()
    {
        AllClickEventClear();
        FadeOutCardPanelAndNonActive(_newModeCardPanel);
        FadeOutCardPanelAndNonActive(_2PickCardPanel);
        FadeOutCardPanelAndNonActive(_colosseumCardPanel);
        TweenMoveTo(_conventionCardPanel.gameObject, CARD_PANEL_LEFT_POS.x, CARD_PANEL_LEFT_POS.y);

        var task = new ConventionInfoTask();
        StartCoroutine(Toolbox.NetworkManager.Connect(task, (result) => { ShowConventionListMenu(task); }));
    }

    /// <summary>
    /// Replaces any existing list with a new instance built from the task's offline conventions and
    /// slides it in from the right. The task is captured for later selections and for returning
    /// from a room menu.
    /// </summary>
    private void ShowConventionListMenu(ConventionInfoTask task)
    {
        if (_conventionList != null)
        {
            Destroy(_conventionList.gameObject);
        }

        _conventionCardButtonTitle.text = Data.SystemText.Get("MyPage_0024");

        TopBar.SetTitleLabel(Data.SystemText.Get("MyPage_0024"));

        IsEnableFooterCurrentMenu = true;
        Parent.SetBackButtonEnable();

        _conventionList = NGUITools.AddChild(this.gameObject, _conventionListPrefab.gameObject)
            .GetComponent<ConventionListUI>();
        _conventionList.Show(task.OfflineConventionList);
        AppearAnimationFromRight(_conventionList.gameObject);

        _conventionList.OnSelect = (convention) => { OnClickConvention(task, convention); };
    }

    private void OnClickConvention(ConventionInfoTask task, ConventionInfo convention)
    {
        // Conventions that have started open the room menu behind a fade-close/fade-open; the list
        // is hidden only after the fade closes.
        if (convention.Status == ConventionInfo.ConventionStatus.GameStart)
        {
            //アニメーション実行
            UIManager.GetInstance().CreatFadeClose(
                () =>
                {
                    UIManager.GetInstance().CreatFadeOpen(null);
                    ShowConventionRoomMenu(task, convention);
                    if (_conventionList != null)
                    {
                        _conventionList.Hide();
                    }
                }
            );
        }
        else
        {
            // Any other status goes to the deck list scene in offline convention mode with the
            // convention's format.
            Convention.Offline.IsConventionMode = true;
            DeckListUI.ChangeSceneToDeckList(convention.Format, null, convention);
        }
    }

    /// <summary>
    /// Builds the room menu for one convention: sets the current format, title and labels, shows
    /// the deadline only during deck entry, and wires the create, join and deck-view buttons to
    /// this convention's data.
    /// </summary>
    private void ShowConventionRoomMenu(ConventionInfoTask task, ConventionInfo data)
    {
        AllClickEventClear();
        Data.CurrentFormat = data.Format;
        var systemText = Data.SystemText;
        this.TopBar.SetTitleLabel(systemText.Get("MyPage_0042") + " " +
                                  (Data.CurrentFormat != default(Format)
                                      ? systemText.Get("Common_0155") //拡張構築
                                      : systemText.Get("Common_0154")) //スタンダード構築
        );

        _conventionCardButtonTitle.text = systemText.Get("MyPage_0042");
        _conventionCardButtonSubTitle.text = systemText.Get("MyPage_0044");

        if (data.Status == ConventionInfo.ConventionStatus.DeckEntry)
        {
            _deckEntryLimitLabel.text = systemText.Get("Arena_0070", Data.MyPage.data._conventionBattleStartTime);
            _deckEntryLimitRoot.SetActive(true);
        }
        else
        {
            _deckEntryLimitRoot.SetActive(false);
        }

        _conventionButtonBase.SetActive(true);
        _conventionCardPanel.GetComponent<UIButton>().onClick.Clear();
        RestoreDefaultPosition(_conventionButtonBase);
        AppearAnimation(_conventionButtonBase);

        // Each listed button object is activated and its sprite alpha reset, so a previous
        // fade-out does not leave it invisible.
        GameObject[] objs = new[]
        {
            _conventionRoomCreateButton.gameObject, _conventionRoomJoinButton.gameObject,
            _conventionRoomJoinButton.gameObject
        };
        foreach (var obj in objs)
        {
            obj.SetActive(true);
            ResetAlphaAndRemoveTween(obj.GetComponent<UISprite>());
        }

        _conventionRoomCreateButton.onClick.Clear();
        _conventionRoomCreateButton.onClick.Add(new EventDelegate(() =>
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // Creates a room as owner with the convention's rule and format, an empty room ID and
            // the convention's turn-selection setting.
            var nextTask = new Wizard.RoomMatch.RoomConnectController.InitializeParameter(
                Wizard.RoomMatch.RoomConnectController.eMODE.OWNER, data.Rule, string.Empty, data.Format);
            nextTask.IsEnableTurnSelect = data.IsSelectableTurn;
            nextTask.ConventionInfo = data;
            StartCoroutine(Parent.BattleMenu.JoinRoom(nextTask, false));
        }));

        _conventionRoomJoinButton.onClick.Clear();
        _conventionRoomJoinButton.onClick.Add(new EventDelegate(() =>
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            Parent.BattleMenu.StartRoomIDInput(false, data);
        }));

        _conventionDeckViewButton.onClick.Clear();
        _conventionDeckViewButton.onClick.Add(new EventDelegate(() =>
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            Convention.Offline.IsConventionMode = true;
            DeckListUI.ChangeSceneToDeckList(Data.CurrentFormat, null, data);
        }));

        //戻るボタンをオフラインの戻るボタンに仮書き換え
        var originalBackEvent = new List<EventDelegate>(TopBar.BackButton.onClick);
        TopBar.SetBackButtonEvent(null, UIManager.ViewScene.None
            , new EventDelegate(() =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                UIManager.GetInstance().CreatFadeClose(
                    () =>
                    {
                        UIManager.GetInstance().CreatFadeOpen(null);
                        ShowConventionListMenu(task);
                        UpdateConventionCardPanelLabelOnConventionSelect();
                        _conventionButtonBase.SetActive(false);
                        TopBar.BackButton.onClick = originalBackEvent;
                    }
                );
            }));
    }

    /// <summary>
    /// Clears the click handlers of all four card panels so taps during a transition cannot open
    /// another submenu; ShowCardPanel adds them back.
    /// </summary>
    private void AllClickEventClear()
    {
        _newModeCardPanelButton.onClick.Clear();
        _2PickCardPanelButton.onClick.Clear();
        _colosseumCardPanel.GetComponent<UIButton>().onClick.Clear();
        _conventionCardPanel.GetComponent<UIButton>().onClick.Clear();
    }

    /// <summary>
    /// Matches the slot choice in ShowCoroutine: the new-mode menu once the sealed mode is
    /// released, the 2Pick menu before that.
    /// </summary>
    public void GoToNewModeMenu()
    {
        if (Wizard.Data.ArenaData.SealedMyPageResponseData.IsReleased)
        {
            _startMenu = StartMenu.NEW_MODE;
        }
        else
        {
            _startMenu = StartMenu.TWO_PICK;
        }
    }

    /// <summary>
    /// Ignores taps while cards are rotating.
    /// </summary>
    private void OnClickNewModeCardPanel()
    {
        if (IsCardMoving)
        {
            return;
        }

        ShowNewModeMenu(true);
    }

    /// <summary>
    /// Opens the new-mode submenu in the same way as Show2PickMenu, with its own title and tips.
    /// </summary>
    private void ShowNewModeMenu(bool isAnimate)
    {
        AllClickEventClear();
        IsEnableFooterCurrentMenu = true;
        Parent.SetBackButtonEnable();
        this.TopBar.SetTitleLabel(Data.SystemText.Get("Arena_NewMode"));
        ShowMenu(_newModeCardPanel, _newModeMenuRoot, isAnimate);
        UIManager.GetInstance().CheckFirstTips((Wizard.FirstTips.TipsType.ArenaNewMode));
    }

    /// <summary>
    /// Indexes into CardPanelList; NewMode and TwoPick both map to slot 0, so only one of those
    /// panels is in the list at a time.
    /// </summary>
    public enum eCardPanelIndex
    {
        NewMode = 0,
        TwoPick = 0,
        Colosseum = 1,
        Convention = 2,
    }


    /// <summary>
    /// CARD_PANEL is the normal selection screen; the other values are one-shot requests that
    /// ShowCoroutine handles and then resets.
    /// </summary>
    private enum StartMenu
    {
        CARD_PANEL,
        TWO_PICK,
        COLOSSEUM,
        CONVENTION,
        NEW_MODE,
    }
}
