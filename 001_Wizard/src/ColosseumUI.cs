/*
 * Runs the colosseum screen as a step machine. onOpen picks a starting STEP from the rule and the
 * saved entry status. Each init case in onMove starts one network task, parks in INIT_WAIT, and
 * lets the task's callback coroutine move Step forward. Two-pick entries go through class
 * selection and card picking. Other rules go straight to BASE_INIT, which loads the background,
 * class art, deck card and orb effect assets, fills the deck list and info labels, then sets
 * BATTLE. BATTLE lays out the match orbs and plays the entry tweens, and RESULT follows when all
 * matches are played, after a retire, or when the data marks the run finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Wizard;
using static Wizard.CardMaster;
using System;
using Cute;

public class ColosseumUI : ArenaUIBase
{
    /// <summary>
    /// Declaration order matters: onClose tests Step &gt;= STEP.BATTLE, so BATTLE and RESULT must
    /// stay the last two values.
    /// </summary>
    public enum STEP
    {
        /// <summary>
        /// Idle state while a network task or load coroutine is running; onMove does nothing here,
        /// and the callback of that work sets the next step.
        /// </summary>
        INIT_WAIT,
        TWOPICK_CLASS_INIT,
        TWOPICK_CARD_INIT,
        BASE_INIT,
        TWOPICK_CLASS_SELECT,
        TWOPICK_CARD_PICK,
        BATTLE,
        RESULT,
    }

    /// <summary>
    /// Scale given to the background effect instance that BgLoadAndSetCoroutine parents under
    /// _bgEffectRoot.
    /// </summary>
    private readonly Vector3 EFFECT_SCALE = new Vector3(320f, 320f, 320f);

    /// <summary>
    /// Static handle set in onFirstStart and returned by GetInstance; it points at the most
    /// recently started instance.
    /// </summary>
    public static ColosseumUI main = null;

    [HideInInspector]
    public STEP Step = STEP.TWOPICK_CLASS_INIT;

    [SerializeField]
    private UIPanel MainUIRoot = null;

    [HideInInspector]
    public int selectClassId = 0;

    [HideInInspector]
    public int selectSkinId = 0;

    [HideInInspector]
    public UICardList _uiCardListClass;

    [SerializeField]
    public UICardList _cardListPrefab;

    [SerializeField]
    public CardDetailUI CardDetailPrefab;

    [HideInInspector]
    public CardDetailUI CardDetail;

    [SerializeField]
    protected GameObject _classSelectPrefab = null;

    [SerializeField]
    protected GameObject _cardSelectPrefab = null;

    /// <summary>
    /// Resting local positions captured in onFirstStart; StartAnimationUI moves the objects off by
    /// the entry offsets and tweens them back to these values.
    /// </summary>
    IDictionary<string, Vector3> defPosDict = new Dictionary<string, Vector3>();

    [HideInInspector]
    public ColosseumTwoPickClassSelect _classSelectClass;

    [HideInInspector]
    public ColosseumTwoPickCardSelect _cardSelectClass;

    [SerializeField]
    private GameObject _bgMask = null;

    /// <summary>
    /// Flags for the once-only setup of their onMove cases (class select, card pick, battle,
    /// result); onOpen clears all four so a reopened screen runs the setup again.
    /// </summary>
    bool isClassSelect = false;

    bool isCardPick = false;

    bool isBattleReady = false;

    bool isResult = false;

    /// <summary>
    /// Orb result effects created inactive by ColosseumUIInit and switched on by
    /// LoadEffectWaitCoroutine after the class character tween ends.
    /// </summary>
    private List<GameObject> _effectObjectList = new List<GameObject>();

    [System.NonSerialized]
    public List<string> _assetPathList = new List<string>();

    private const string ICON_NORMAL_SPRITE = "orb_empty";

    private const string ICON_WIN_SPRITE = "orb_win";

    private const string ICON_LOSE_SPRITE = "orb_lose";

    [SerializeField]
    private UITexture _bgTexture;

    [SerializeField]
    private GameObject _bgEffectRoot;

    [SerializeField]
    private UITexture ClassCharacterTexture = null;

    [SerializeField]
    private GameObject WindowObj = null;

    [SerializeField]
    private UILabel WinLabel = null;

    [SerializeField]
    private GameObject SelecterObj = null;

    [SerializeField]
    private NguiObjs BattleBtnObj = null;

    [SerializeField]
    private UIButton DeckViewBtn = null;

    [SerializeField]
    private UIButton _colosseumDetailButton = null;

    [SerializeField]
    private UIButton _stageSelectButton = null;

    [SerializeField]
    private UIButton _retireButton = null;

    [SerializeField]
    private UIGrid BattleOrbsGrid = null;

    [SerializeField]
    private NguiObjs[] BattleOrbs = null;

    [SerializeField]
    private GameObject _stageSelectObject = null;

    [SerializeField]
    private GameObject _detailPrefab = null;

    [SerializeField]
    private GameObject _detailTotalBpPrefab = null;

    [SerializeField]
    private UILabel _colosseumInfoLabel = null;

    [SerializeField]
    private UILabel _colosseumStatusLabel = null;

    [SerializeField]
    private ColosseumUIRewardBox _colosseumRewardBox = null;

    [SerializeField]
    private UILabel _winNumUnitLabel = null;

    /// <summary>
    /// Reset to 0 by ColosseumUIInit; LoadEffectWaitCoroutine holds back the orb effects while it
    /// is above zero.
    /// </summary>
    private int _loadEffectNum = 0;

    /// <summary>
    /// Card cap passed to the deck list by CardInit: 30 under the two-pick rule and 40 otherwise,
    /// set in BaseInitCoroutine.
    /// </summary>
    private int _deckCardMax;

    /// <summary>
    /// Set by RetireTaskSuccess. While true, the RESULT step keeps its button label and the battle
    /// button takes the reward finish path instead of matching.
    /// </summary>
    private bool isRetire = false;

    /// <summary>
    /// Layer number for the card detail and deck list; it is passed by name through
    /// LayerMask.LayerToName.
    /// </summary>
    private const int DetailLayer = 14;

    /// <summary>
    /// Pixel size of orbs whose match has been played; orbs for later matches use ORB_MIN_SIZE.
    /// </summary>
    private const int ORB_NORMAL_SIZE = 70;

    private const int ORB_MIN_SIZE = 25;

    /// <summary>
    /// Total grid width shared out between orbs: cellWidth = 420 / (BattleMax - 1) in integer math,
    /// so 7 matches give 70 and 5 matches give 105.
    /// </summary>
    private const int ORB_GRID_WIDTH = 420;

    private DialogBase dialog;

    private const string ITEM_BOX_FILE_NAME = "box_2pick_{0}_close";

    /// <summary>
    /// ColosseumUIInit walks this many orbs and indexes BattleOrbs directly, so the serialized
    /// array needs at least seven entries.
    /// </summary>
    private const int MAX_BATTLE_COUNT = 7;

    private TopBar _topBar;

    /// <summary>
    /// Makes FileLoadAndSetCoroutine do its loading once per instance; onOpen does not reset it.
    /// </summary>
    private bool _isLoadEnd;

    private GameObject _decideButtonEffect;

    /// <summary>
    /// Rows are normal or special mode and columns are non-final or final round, chosen by the four
    /// index constants below. BG_EFFECT_NAME_TABLE uses the same layout, so the texture and effect
    /// stay paired.
    /// </summary>
    private readonly string[,] BG_TEXTURE_NAME_TABLE =
    {
        { "bg_colosseum_01", "bg_colosseum_02" },
        { "bg_gp_special_01", "bg_gp_special_02" },
    };

    private readonly string[,] BG_EFFECT_NAME_TABLE =
    {
        { "cmn_bg_colosseum_1", "cmn_bg_colosseum_2" },
        { "cmn_bg_gp_special_01", "cmn_bg_gp_special_02" },
    };

    private const int NORMAL_BG_RES_DEF_ROW = 0;

    private const int SPECIAL_BG_RES_DEF_ROW = 1;

    private const int NOT_FINAL_BG_RES_DEF_COL = 0;

    private const int FINAL_BG_RES_DEF_COL = 1;

    /// <summary>
    /// Read from the arena data on every access, so the value follows the data rather than being
    /// fixed at start.
    /// </summary>
    private bool IsSpecialMode
    {
        get { return Wizard.Data.ArenaData.ColosseumData.IsSpecialMode; }
    }

    private const string SPECIAL_ATLAS_NAME = "GrandPrixSpecial";

    private UIAtlas _specialAtlas;

    /// <summary>
    /// The two UI roots whose sprites SpriteAtlasChanger switches to the special atlas.
    /// </summary>
    private GameObject[] _specialAtlasTargetList;

    /// <summary>
    /// Positions in each orb's labels array: title, win mark and lose mark. ColosseumUIInit uses
    /// the same positions as literal 0, 1 and 2.
    /// </summary>
    private const int TITLE_LABEL = 0;

    private const int WIN_LABEL = 1;

    private const int LOSE_LABEL = 2;

    // Get instance.
    public static ColosseumUI GetInstance()
    {
        return main;
    }

    public override void onFirstStart()
    {
        // The footer starts hidden here; the BATTLE step shows it again, and onClose hides it when
        // leaving from BATTLE or RESULT.
        IsShowFooterMenu = false;
        UIManager.GetInstance().ShowFooterMenu(false);
        UIManager.GetInstance()._Footer.UpdateCurrentIndex(3);

        main = this;

        SystemText text = Data.SystemText;

        // Back navigation from the top bar returns to My Page menu index 3 and calls GoToColosseum
        // once the view change finishes.
        UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
        param.MyPageMenuIndex = 3;
        param.IsCutCardMotion = true;
        param.OnFinishChangeView = () => { MyPageMenu.Instance.GoToColosseum(); };
        _topBar = UIManager.GetInstance().CreateTopBar(gameObject, text.Get("Colosseum_0001"),
            UIManager.ViewScene.MyPage, false, param).GetComponent<TopBar>();

        // Taken before any tween has moved these objects, so the values are their authored layout
        // positions.
        defPosDict["ClassObj"] = ClassCharacterTexture.transform.localPosition;
        defPosDict["BattleBtnObj"] = BattleBtnObj.transform.localPosition;
        defPosDict["WindowObj"] = WindowObj.transform.localPosition;

        //リスト生成
        _uiCardListClass = (Instantiate(_cardListPrefab)).GetComponent<UICardList>();
        // The deck list starts hidden; the deck view button opens it and OnClickDetailBtnClose,
        // passed to its Init, hides it again.
        _uiCardListClass.SetActive(false);

        //デッキ送信タイプ切り替え
        if (Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.TwoPick)
        {
            // The deck list is given the submit type that matches the rule: TWO_PICK for two-pick,
            // NORMAL for every other rule.
            _uiCardListClass.SubmitDeckType = GenerateDeckCodeTask.SubmitDeckType.TWO_PICK;
        }
        else
        {
            _uiCardListClass.SubmitDeckType = GenerateDeckCodeTask.SubmitDeckType.NORMAL;
        }

        // カード詳細
        CardDetail = Instantiate<CardDetailUI>(CardDetailPrefab);
        // The detail panel is parented to this screen with an identity transform and stays hidden
        // until a card is inspected.
        CardDetail.transform.parent = transform;
        CardDetail.transform.localPosition = Vector3.zero;
        CardDetail.transform.localScale = Vector3.one;
        CardDetail.Initialize(DetailLayer, UseType.Default);
        CardDetail.gameObject.SetActive(false);

        // 2Pick用UI生成
        if (Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.TwoPick)
        {
            // クラス選択
            GameObject classSelect = Instantiate(_classSelectPrefab);
            // The component is added to the prefab instance at runtime. It shares _assetPathList
            // so its loads are freed with this screen, and its DecideAction is TwoPickClassSet,
            // which moves Step on to card picking.
            _classSelectClass = classSelect.AddComponent<ColosseumTwoPickClassSelect>();
            _classSelectClass.transform.parent = transform;
            _classSelectClass.transform.localPosition = Vector3.zero;
            _classSelectClass.transform.localScale = Vector3.one;
            _classSelectClass.ParentObject = this.gameObject;
            _classSelectClass.LoadAssetList = _assetPathList;
            _classSelectClass.DecideAction = this.TwoPickClassSet;

            // カード選択
            GameObject cardSelect = Instantiate(_cardSelectPrefab);
            // Card select works on the same deck list and detail panel as the main screen, so
            // picked cards appear in the list that the deck view button opens.
            _cardSelectClass = cardSelect.AddComponent<ColosseumTwoPickCardSelect>();
            _cardSelectClass.transform.parent = transform;
            _cardSelectClass.transform.localPosition = Vector3.zero;
            _cardSelectClass.transform.localScale = Vector3.one;
            _cardSelectClass.UiCardList = _uiCardListClass;
            _cardSelectClass.UiCardDetail = CardDetail;

            // Both two-pick panels stay hidden until TwoPickClassSelectInit or the
            // TWOPICK_CARD_PICK step turns them on.
            _classSelectClass.gameObject.SetActive(false);
            _cardSelectClass.gameObject.SetActive(false);
        }

        // Each handler list is cleared before adding, so calling this again does not stack
        // duplicate click handlers.
        BattleBtnObj.buttons[0].onClick.Clear();
        BattleBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate () { this.OnClickBattleBtn(); }));
        DeckViewBtn.onClick.Clear();
        DeckViewBtn.onClick.Add(new EventDelegate(delegate () { this.OnClickDetailBtnOpen(); }));
        _colosseumDetailButton.onClick.Clear();
        _colosseumDetailButton.onClick.Add(new EventDelegate(delegate () { OnClickColosseumDetailButton(); }));
        _retireButton.onClick.Clear();
        _retireButton.onClick.Add(new EventDelegate(delegate () { this.OnClickRetireBtn(); }));

        // In special mode the atlas load starts and the label colours are changed before the base
        // class start runs.
        if (IsSpecialMode)
        {
            PrepareSpecialAtlas();
            ChangeLabelToSpecial();
        }

        base.onFirstStart();
    }

    protected override void onOpen()
    {
        // 状態管理
        if (Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.TwoPick)
        {
            // Two-pick resumes where the server entry status left off; any status other than the
            // two selection phases goes to the normal base screen.
            switch (Data.ArenaData.ColosseumData.EntryStatus)
            {
                case ArenaColosseum.eEntryStatus.TwoPickClassSelect:
                    Step = STEP.TWOPICK_CLASS_INIT;
                    break;
                case ArenaColosseum.eEntryStatus.TwoPickCardSelect:
                    Step = STEP.TWOPICK_CARD_INIT;
                    break;
                default:
                    Step = STEP.BASE_INIT;
                    break;
            }
        }
        else
        {
            // Non two-pick rules have no selection phase, so the entry is marked as set up in the
            // local data before BASE_INIT.
            Data.ArenaData.ColosseumData.EntryStatus = ArenaColosseum.eEntryStatus.SetUpComplete;
            Step = STEP.BASE_INIT;
        }

        isClassSelect = false;
        isCardPick = false;
        isBattleReady = false;
        isResult = false;
        isRetire = false;

        // Hidden until ColosseumUIInit shows it at alpha 0, so nothing is visible before the entry
        // animation places the widgets.
        MainUIRoot.gameObject.SetActive(false);

        // Undoes the disable done by OnClickBattleBtn and lifts the retire button grey from a
        // previous RESULT.
        BattleBtnObj.buttons[0].isEnabled = true;
        UIManager.SetObjectToGrey(_retireButton.gameObject, false);

        base.onOpen();
    }

    protected override void onClose()
    {
        // アトラスの恒久変更箇所を元に戻す
        if (IsSpecialMode)
        {
            // The special atlas path is part of _assetPathList, so sprites are switched back
            // before the group release that follows.
            UndoAtlasChangedSprite();
            UndoChangedLabel();
        }

        // ロード済みリソース破棄
        if (_assetPathList != null) { Toolbox.ResourcesManager.RemoveAssetGroup(_assetPathList); }

        // _cardSelectClass is only created for two-pick, so its RemoveData is guarded by the rule
        // check.
        if (Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.TwoPick)
            _cardSelectClass.RemoveData();
        _uiCardListClass.RemoveData();

        // 自動sprite破棄
        ResourceHandler resourceHandler = gameObject.GetComponent<ResourceHandler>();
        // Drops sprites loaded automatically through the ResourceHandler, when this object has
        // one.
        if (resourceHandler != null)
        {
            resourceHandler.UnloadAll();
        }

        // Relies on STEP order: the footer was shown by the BATTLE step, so it is hidden again
        // when leaving from BATTLE or RESULT.
        if (Step >= STEP.BATTLE)
        {
            UIManager.GetInstance().ShowFooterMenu(false);
        }
    }

    private void CreateFadeOpen()
    {
        // Reports the view as ready. Each init path calls this as its last step, once its content
        // is in place.
        UIManager.GetInstance().OnReadyViewScene(true, null, null);
    }

    public override void onMove()
    {
        base.onMove();
        // Each init case starts a task and switches to INIT_WAIT in the same call, so the next
        // onMove cannot start the task twice. The callbacks do not check the result code.
        switch (Step)
        {
            case STEP.INIT_WAIT:
                break;

            // 2Pick・クラス選択画面初期化
            case STEP.TWOPICK_CLASS_INIT:
                ColosseumTwoPickClassInitTask classInitTask = new ColosseumTwoPickClassInitTask();
                StartCoroutine(Toolbox.NetworkManager.Connect(classInitTask, (NetworkTask.ResultCode result) =>
                {
                    StartCoroutine(TwoPickClassSelectInit());
                }));

                // The class list arrives through the task; TwoPickClassSelectInit then reads the
                // three candidate ids from the two-pick data.
                Step = STEP.INIT_WAIT;
                break;

            // 2Pick・カード選択画面初期化
            case STEP.TWOPICK_CARD_INIT:
                ColosseumTwoPickCardGetTask cardInitTask = new ColosseumTwoPickCardGetTask();
                StartCoroutine(Toolbox.NetworkManager.Connect(cardInitTask, (NetworkTask.ResultCode result) =>
                {
                    StartCoroutine(TwoPickCardSelectInit());
                }));

                // TwoPickCardSelectInit loads assets, rebuilds the deck list and sets
                // TWOPICK_CARD_PICK when it finishes.
                Step = STEP.INIT_WAIT;
                break;

            // ベース初期化
            case STEP.BASE_INIT:
                ColosseumTopTask taskClz = new ColosseumTopTask();

                StartCoroutine(Toolbox.NetworkManager.Connect(taskClz, (NetworkTask.ResultCode result) =>
                {
                    BaseInit();
                }));

                // BaseInit runs BaseInitCoroutine, which sets BATTLE itself when loading is done.
                Step = STEP.INIT_WAIT;
                break;

            // 2Pick・クラス選択
            case STEP.TWOPICK_CLASS_SELECT:
                // Nothing runs here; the class choice comes through DecideAction, which moves Step
                // on.
                if (!isClassSelect)
                {
                    isClassSelect = true;
                }
                break;

            // 2Pick・カード選択
            case STEP.TWOPICK_CARD_PICK:
                if (!isCardPick)
                {
                    // Swaps the class panel for the card panel and starts card picking once per
                    // open.
                    isCardPick = true;

                    _classSelectClass.gameObject.SetActive(false);
                    _cardSelectClass.gameObject.SetActive(true);

                    _cardSelectClass.Init();
                }
                break;

            // コロッセオ・バトル
            case STEP.BATTLE:

                if (!isBattleReady)
                {
                    // The orb titles read here for the button label were set by BaseInitCoroutine
                    // before it switched Step to BATTLE.
                    isBattleReady = true;

                    // BattleResultList.Count is the index of the next match, so the button label
                    // reuses that orb's title text. When every orb has a result, the label is left
                    // for the result step to set.
                    if (Data.ArenaData.ColosseumData.BattleResultList.Count < BattleOrbs.Length)
                        BattleBtnObj.labels[0].text = Data.SystemText.Get("Colosseum_0087", BattleOrbs[Data.ArenaData.ColosseumData.BattleResultList.Count].labels[0].text);

                    // ColosseumUIInit below may switch Step to RESULT straight away, so the RESULT
                    // case can run on the next onMove.
                    UIManager.GetInstance().ShowFooterMenu(true);

                    // 基本画面初期化
                    ColosseumUIInit();
                }
                break;

            // コロッセオ・結果
            case STEP.RESULT:
                if (!isResult)
                {
                    // Retire is greyed out once the run is over. The button text changes to the
                    // finish label unless the player retired, in which case it stays as it was.
                    isResult = true;
                    UIManager.SetObjectToGrey(_retireButton.gameObject, true);

                    if (!isRetire)
                    {
                        BattleBtnObj.labels[0].text = Data.SystemText.Get("Arena_0027");
                    }
                }
                break;
        }
    }

    private void LateUpdate()
    {
        if (IsSpecialMode)
        {
            // Exec runs every frame, so widgets that appear under the target roots after loading
            // are switched too; until the atlas has loaded the call does nothing.
            ChangeSpriteAtlasToSpecial();
        }
    }

    private void BaseInit()
    {
        StartCoroutine(BaseInitCoroutine());
    }

    IEnumerator BaseInitCoroutine()
    {
        ArenaColosseum data = Data.ArenaData.ColosseumData;

        // デッキ枚数
        if (data.Rule == ArenaColosseum.eRule.TwoPick) { _deckCardMax = 30; }
        else { _deckCardMax = 40; }

        // ファイルロード・ウィンドウ配置を行う
        yield return FileLoadAndSetCoroutine();

        // Runs after the loads because the deck list and class art use the files
        // FileLoadAndSetCoroutine loaded.
        CardInit();

        ColosseumInfoLabelInit();

        // バトルボタンエフェクト生成
        _decideButtonEffect = EffectUtility.CreateEffect2D(new Effect2dCreateParam
        {
            Parent = BattleBtnObj.gameObject,
            EffectName = "cmn_ui_btn_1",
            // 有効の時のボタンと色味が異なるため対応
            ColorCode = (IsSpecialMode ? eColorCodeId.GP_SP_DECISION_BTN_1_COLOR : eColorCodeId.GP_UN_DECISION_BTN_COLOR),
            InitActive = false,
            UnloadAssetList = _assetPathList
        });

        // No yield follows, so the orb titles and buttons below are in place before the next
        // onMove runs the BATTLE setup that reads them.
        Step = STEP.BATTLE;

        // In the final round the last two orbs get their own titles, but only while isAllWin
        // holds. When FinalRoundEliminateCount is below 2 the result check is skipped and isAllWin
        // stays true.
        if (data.IsFinalRound())
        {
            bool isAllWin = true;

            if (data.FinalRoundEliminateCount >= 2)
            {
                // Only the first BattleMax - 1 results are checked. For example, BattleMax 5 with
                // results W, W, L gives loopCount min(3, 4) = 3, the loss is found and every orb
                // gets a plain numbered title.
                int loopCount = Mathf.Min(data.BattleResultList.Count, data.BattleMax - 1);
                for (int i = 0; i < loopCount; i++)
                {
                    if (!data.BattleResultList[i])
                    {
                        isAllWin = false;
                        break;
                    }
                }
            }

            // With BattleMax 5 and isAllWin true, orb index 4 gets Colosseum_0066, index 3 gets
            // Colosseum_0082 and indexes 0 to 2 are numbered 1 to 3. Orbs past BattleMax get
            // titles too but are hidden later.
            for (int i = 0; i < BattleOrbs.Length; i++)
            {
                if (i == data.BattleMax - 1 && isAllWin != false)
                {
                    BattleOrbs[i].labels[0].text = Data.SystemText.Get("Colosseum_0066");
                }
                else if (i == data.BattleMax - 2 && isAllWin != false)
                {
                    BattleOrbs[i].labels[0].text = Data.SystemText.Get("Colosseum_0082");
                }
                else
                {
                    BattleOrbs[i].labels[0].text = Data.SystemText.Get("Colosseum_0083", (i + 1).ToString());
                }
            }

            // No retire in the final round. The stage select button's old position goes to the
            // detail button before stage select takes the retire slot, so these two lines must
            // stay in this order.
            _retireButton.gameObject.SetActive(false);
            _colosseumDetailButton.transform.localPosition = _stageSelectButton.transform.localPosition;
            _stageSelectButton.transform.localPosition = _retireButton.transform.localPosition;
        }
        else
        {
            // Outside the final round every orb is numbered from 1, and the retire button is shown
            // again in case a final-round layout hid it.
            for (int i = 0; i < BattleOrbs.Length; i++)
            {
                BattleOrbs[i].labels[0].text = Data.SystemText.Get("Common_0103", (i + 1).ToString());
            }

            _retireButton.gameObject.SetActive(true);
        }

        _colosseumStatusLabel.gameObject.SetActive(true);

        // Set up on every base init, after the status label it sits beside is shown.
        _colosseumRewardBox.Init();

        // Sharing is turned off when the special deck select rule is on.
        _uiCardListClass.SetShareButtonUse(!Data.ArenaData.ColosseumData.IsSpecialDeckSelectRule);

        CreateFadeOpen();
    }

    // デッキリストを開く
    public void OnClickDetailBtnOpen()
    {
        // The scroll is reset on each open, so the list always starts at the top.
        _uiCardListClass.SetActive(true);
        _uiCardListClass.ResetScroll();
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
    }

    // デッキリストを閉じる
    public void OnClickDetailBtnClose()
    {
        _uiCardListClass.SetActive(false);
    }

    // ステージボタンダイアログの表示
    public void OnClickStageButton()
    {
        // The stage select content sits inside a close dialog kept in the shared dialog field,
        // with a single OK button.
        GameObject obj = Instantiate<GameObject>(_stageSelectObject);

        SystemText systemText = Data.SystemText;

        dialog = UIManager.GetInstance().CreateDialogClose(false);
        dialog.SetObj(obj);

        dialog.SetTitleLabel(systemText.Get("Common_0021"));
        dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
    }

    //バトルに移行
    private void OnClickBattleBtn()
    {
        // When the battle scene is already current, the click is only logged and the button stays
        // enabled.
        if (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Battle)
        {
            LocalLog.AccumulateTraceLog("Move Matching From ColosseumUI");
            return;
        }

        // A finished or retired run uses the button to claim rewards instead of starting a match.
        bool isFinish = Data.ArenaData.ColosseumData.IsFinish;
        // Further clicks are ignored from here until onOpen enables the button again.
        BattleBtnObj.buttons[0].isEnabled = false;

        if (!isFinish && !isRetire)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
            DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();

            // The match uses the colosseum deck format and the first entry of the colosseum deck
            // list.
            Data.CurrentFormat = Data.ArenaData.ColosseumData.DeckFormat;

            DeckData deckData = Data.ArenaData.ColosseumData.DeckList[0];

            // Sets the battle type for the rule; a rule that is not listed leaves the previous
            // m_BattleType in place.
            switch (Data.ArenaData.ColosseumData.Rule)
            {
                case ArenaColosseum.eRule.TwoPick:
                    GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.COLOSSEUM_TWOPICK;
                    break;
                case ArenaColosseum.eRule.HOF:
                    GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.COLOSSEUM_HOF;
                    break;
                case ArenaColosseum.eRule.RotationBo1:
                case ArenaColosseum.eRule.UnlimitedBo1:
                    GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.COLOSSEUM_NORMAL;
                    break;
                case ArenaColosseum.eRule.WindFall:
                    GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.COLOSSEUM_WIND_FALL;
                    break;
                default:
                    break;
            }

            // Loads the selected deck id, card ids, sleeve and skin-based character into DataMgr
            // before switching to the matching scene, which reads them.
            dataMgr.SetSelectDeckId(Data.ArenaData.ColosseumData.DeckEntryId); //デッキIDを指定
            dataMgr.SetSelectDefDeck(false); //通常のデッキ
            dataMgr.SetPlayerCharaIdBySkinId(selectSkinId);
            dataMgr.SetCurrentDeckData(deckData.GetCardIdList().ToArray());
            dataMgr.SetPlayerSleeveId(deckData.GetDeckSleeveID());
            // Cleared before the scene change to RankMatch, so this match is not flagged as rank
            // matching.
            Data.ArenaData.ColosseumData.IsRankMatching = false;
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.RankMatch, null);        // 通常ランクマッチへ移行
        }
        else
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // Claims the attached reward, then the reward box opens and the received-rewards
            // dialog follows.
            FinishTaskAttachedReward();
        }
    }

    // リタイアボタンクリック時
    private void OnClickRetireBtn()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        SystemText systemText = Data.SystemText;

        dialog = UIManager.GetInstance().CreateDialogClose(false);
        dialog.SetTitleLabel(systemText.Get("Common_0051"));
        // Relies on round order: FinalA and every round declared after it count as final for the
        // warning text.
        if (Data.ArenaData.ColosseumData.Round >= ArenaColosseum.eRound.FinalA)
        {
            dialog.SetText(systemText.Get("Colosseum_0031"), false);
        }
        else
        {
            dialog.SetText(systemText.Get("Arena_0026"), false);
        }

        dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
        dialog.SetButtonText(systemText.Get("Dia_Arena_006_Button"));
        // The confirm button calls OnRetireReady by name through a message, so renaming that
        // method breaks retiring without a compile error.
        dialog.SetReturnMsg(gameObject, "OnRetireReady", "", "", "");
        dialog.SetPanelDepth(2000);
    }

    // リタイア処理
    private void OnRetireReady()
    {
        ColosseumRetireTask _colosseumRetireTask = new ColosseumRetireTask();
        // RetireTaskSuccess runs when the task ends; it does not inspect the result code.
        StartCoroutine(Toolbox.NetworkManager.Connect(_colosseumRetireTask, RetireTaskSuccess));
    }

    private void RetireTaskSuccess(NetworkTask.ResultCode inResult)
    {
        // Setting RESULT before the flag means the next onMove greys the retire button and,
        // because isRetire is set, keeps the battle button label.
        Step = STEP.RESULT;
        isRetire = true;
        // The reward box loads its assets into _assetPathList and calls ShowReceivedDialog when
        // opened.
        StartCoroutine(_colosseumRewardBox.OpenBox(_assetPathList, ShowReceivedDialog));
    }

    private void FinishTaskAttachedReward()
    {
        ColosseumFinishAttachedRewardTask task = new ColosseumFinishAttachedRewardTask();
        StartCoroutine(Toolbox.NetworkManager.Connect(task, FinishTaskSuccess));
    }

    private void FinishTaskSuccess(NetworkTask.ResultCode inResult)
    {
        // Same reward path as retiring, but Step and isRetire are left alone.
        StartCoroutine(_colosseumRewardBox.OpenBox(_assetPathList, ShowReceivedDialog));
    }

    // 2Pick時クラスを設定
    public void TwoPickClassSet(int id)
    {
        // Called by the class select DecideAction and by CardInit when a two-pick deck is
        // restored. The skin comes from the character parameters for the class, and both are
        // written into deck 0.
        selectClassId = id;
        selectSkinId = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(selectClassId, true).skin_id;

        Data.ArenaData.ColosseumData.DeckList[0].SetDeckClassID(id);
        Data.ArenaData.ColosseumData.DeckList[0].SetSkinId(GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(id, true).skin_id);

        // When reached through CardInit inside BaseInitCoroutine, this Step is later overwritten
        // with BATTLE in that coroutine.
        Step = STEP.TWOPICK_CARD_PICK;

        // The class id is cast straight to a clan type, so the two numberings must match.
        _uiCardListClass.SetClan((CardBasePrm.ClanType)id);
    }

    private void ColosseumUIInit()
    {
        int battleResultCount = Data.ArenaData.ColosseumData.BattleResultList.Count;
        int winNum = Data.ArenaData.ColosseumData.WinBattleNum;
        int battleMaxNum = Data.ArenaData.ColosseumData.BattleMax;
        // This local is read from the data and is not the isRetire field that RetireTaskSuccess
        // sets.
        bool isRetire = Data.ArenaData.ColosseumData.IsRetire;

        // Integer division: BattleMax 7 gives 420 / 6 = 70 per cell.
        BattleOrbsGrid.cellWidth = ORB_GRID_WIDTH / (Data.ArenaData.ColosseumData.BattleMax - 1);

        // セレクター処理
        if (battleResultCount < battleMaxNum)
        {
            // The selector is shown while matches remain and hidden once every match has a result;
            // the final-round elimination case below can hide it again.
            SelecterObj.gameObject.SetActive(true);
        }
        else
        {
            SelecterObj.gameObject.SetActive(false);
        }

        // Reset before the orb effects are built; LoadEffectWaitCoroutine waits on this count.
        _loadEffectNum = 0;

        // Each orb falls into one of four cases: played, still ahead, the current slot after
        // final-round elimination, or the current slot for the next match.
        for (int i = 0; i < MAX_BATTLE_COUNT; ++i)
        {
            // オーブオブジェクト
            NguiObjs orb = BattleOrbs[i];

            // 非表示指定以降はスキップ
            if (i > battleMaxNum - 1)
            {
                // Orbs past BattleMax are hidden; with BattleMax 5, indexes 5 and 6 are turned
                // off.
                orb.gameObject.SetActive(false);
                continue;
            }

            orb.gameObject.SetActive(true);
            // プレイ済みの勝敗ステータスを算出
            if (i < battleResultCount)
            {
                // A played match shows its win or lose label, the matching orb sprite at full
                // size, and an inactive result effect.
                bool isWin = Data.ArenaData.ColosseumData.BattleResultList[i];

                orb.labels[0].gameObject.SetActive(true);
                orb.labels[1].gameObject.SetActive(isWin);
                orb.labels[2].gameObject.SetActive(!isWin);

                UISprite orbSprite = orb.sprites[0];
                orbSprite.spriteName = isWin ? ICON_WIN_SPRITE : ICON_LOSE_SPRITE;

                orbSprite.width = ORB_NORMAL_SIZE;
                orbSprite.height = ORB_NORMAL_SIZE;

                // Effects start inactive and LoadEffectWaitCoroutine shows them after the
                // character tween; their assets are added to _assetPathList.
                _effectObjectList.Add(EffectUtility.CreateEffect2D(new Wizard.Effect2dCreateParam
                {
                    Parent = orb.gameObject,
                    EffectName = isWin ? GetWinOrbEffectName() : GetLoseOrbEffectName(),
                    ColorCode = isWin ? GetWinOrbEffectColor() : GetLoseOrbEffectColor(),
                    InitActive = false,
                    UnloadAssetList = _assetPathList
                }));
            }
            else if (i > battleResultCount)
            {  // プレイ済み前
                // Matches after the next one show an empty orb at the small size.
                orb.labels[0].gameObject.SetActive(true);
                orb.labels[1].gameObject.SetActive(false);
                orb.labels[2].gameObject.SetActive(false);

                orb.sprites[0].spriteName = ICON_NORMAL_SPRITE;
                orb.sprites[0].width = ORB_MIN_SIZE;
                orb.sprites[0].height = ORB_MIN_SIZE;
            }
            else if (Data.ArenaData.ColosseumData.IsFinalRound() && battleResultCount - winNum >= Data.ArenaData.ColosseumData.FinalRoundEliminateCount)
            {
                // Losses are count minus wins. With 3 played, 1 win and an eliminate count of 2,
                // losses are 2 >= 2, so the next slot stays empty and the selector is hidden.
                orb.labels[0].gameObject.SetActive(true);
                orb.labels[1].gameObject.SetActive(false);
                orb.labels[2].gameObject.SetActive(false);

                orb.sprites[0].spriteName = ICON_NORMAL_SPRITE;
                orb.sprites[0].width = ORB_MIN_SIZE;
                orb.sprites[0].height = ORB_MIN_SIZE;
                SelecterObj.gameObject.SetActive(false);
            }
            else
            {
                orb.labels[0].gameObject.SetActive(true);
                orb.labels[1].gameObject.SetActive(false);
                orb.labels[2].gameObject.SetActive(false);

                // The next match slot gets the empty sprite, and the selector is moved under this
                // orb on top of its sprite.
                orb.sprites[0].spriteName = ICON_NORMAL_SPRITE;
                SelecterObj.transform.SetParent(orb.gameObject.transform);
                SelecterObj.transform.localPosition = orb.sprites[0].transform.localPosition;
            }
        }

        // The total win count is shown as a plain number.
        WinLabel.text = winNum.ToString();

        MainUIRoot.gameObject.SetActive(true);
        // Made active but fully transparent; StartAnimationUI sets alpha to 1 only after moving
        // the widgets to their entry offsets.
        MainUIRoot.alpha = 0.0f;

        // All matches played, a retire recorded in the data, or a finished flag all move the
        // screen to RESULT.
        if (battleResultCount >= battleMaxNum || isRetire || Data.ArenaData.ColosseumData.IsFinish)
        {
            Step = STEP.RESULT;
        }

        selectClassId = Data.ArenaData.ColosseumData.DeckList[0].GetDeckClassID();
        selectSkinId = Data.ArenaData.ColosseumData.DeckList[0].GetSkinId();

        // Uses the same ClassCharaBase path that FileLoadAndSetCoroutine loaded, so this load
        // reads an asset that is already present.
        Texture classTexture = Toolbox.ResourcesManager.LoadObject(
            Toolbox.ResourcesManager.GetAssetTypePath(selectSkinId.ToString("00"), ResourcesManager.AssetLoadPathType.ClassCharaBase, true),
            true) as Texture;
        ClassCharacterTexture.mainTexture = classTexture;
        // Fades the background mask out over half a second.
        TweenAlpha.Begin(_bgMask, 0.5f, 0.0f);

        StartCoroutine(StartAnimationUI());
    }

    IEnumerator StartAnimationUI()
    {
        // Polls each frame until the scene fade ends, so the entry tweens are not hidden behind
        // it.
        while (UIManager.GetInstance().isFading())
        {
            yield return null;
        }

        // Widgets jump to their entry offsets and then tween back to the positions stored in
        // defPosDict.
        ClassCharacterTexture.transform.localPosition = defPosDict["ClassObj"] + LEADER_ENTRY_POSITION;
        BattleBtnObj.transform.localPosition = defPosDict["BattleBtnObj"] + BATTLE_BUTTON_ENTRY_POSITION;
        WindowObj.transform.localPosition = defPosDict["WindowObj"] + WINDOW_ENTRY_POSITION;

        MainUIRoot.alpha = 1.0f;

        // Tweens start at 0 s, 0.2 s and 0.5 s for the character, window and button, each taking
        // 0.5 s. The oncomplete callbacks are looked up on this object by name.
        iTween.MoveTo(ClassCharacterTexture.gameObject, iTween.Hash("position", defPosDict["ClassObj"],
                                                                    "time", 0.5f,
                                                                    "delay", 0.0f,
                                                                    "islocal", true,
                                                                    "easetype", iTween.EaseType.easeOutExpo,
                                                                    "oncomplete", "OnCompleteWindowMoveTween",
                                                                    "oncompletetarget", gameObject));
        iTween.MoveTo(WindowObj, iTween.Hash("position", defPosDict["WindowObj"],
                                            "time", 0.5f,
                                            "delay", 0.2f,
                                            "islocal", true,
                                            "easetype", iTween.EaseType.easeOutExpo));
        // The sound waits for the window to become visible, not for the tween to finish.
        StartCoroutine(WindowMoveSePlay());
        iTween.MoveTo(BattleBtnObj.gameObject, iTween.Hash("position", defPosDict["BattleBtnObj"],
                                                            "time", 0.5f,
                                                            "delay", 0.5f,
                                                            "islocal", true,
                                                            "easetype", iTween.EaseType.easeOutExpo,
                                                            "oncomplete", "OnCompleteBtnMoveTween",
                                                            "oncompletetarget", gameObject));
        // The button effect created in BaseInitCoroutine is shown as the button starts moving in.
        _decideButtonEffect.SetActive(true);
    }

    private void OnCompleteWindowMoveTween()
    {
        // Called by name from the class character tween's oncomplete; it then switches on the orb
        // result effects.
        StartCoroutine(LoadEffectWaitCoroutine());
    }

    private IEnumerator LoadEffectWaitCoroutine()
    {
        // Waits while _loadEffectNum is above zero, then activates every orb effect collected in
        // the list.
        while (_loadEffectNum > 0)
        {
            yield return null;
        }

        for (int i = 0; i < _effectObjectList.Count; i++)
        {
            _effectObjectList[i].SetActive(true);
        }
    }

    private IEnumerator WindowMoveSePlay()
    {
        // The window's parent panel is asked each frame whether the window sprite is inside its
        // visible area.
        UISprite windowBaseSprite = WindowObj.GetComponent<UISprite>();
        UIPanel parenetPanel = windowBaseSprite.transform.parent.GetComponent<UIPanel>();

        while (true)
        {
            // The sound plays once, on the first frame the sprite is visible, and the loop ends.
            if (parenetPanel.IsVisible(windowBaseSprite))
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_WINDOW_MOVE);
                break;
            }
            yield return null;
        }
    }

    private void OnClickColosseumDetailButton()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

        ColosseumDetailTask task = new ColosseumDetailTask();
        // The detail dialog is built only after the detail task finishes, from the two serialized
        // prefabs.
        StartCoroutine(Toolbox.NetworkManager.Connect(task, ColosseumDetailTaskSucces));

    }

    private void ColosseumDetailTaskSucces(NetworkTask.ResultCode inResultCode)
    {
        Data.ArenaData.ColosseumData.CreateDetailDialog(_detailPrefab, _detailTotalBpPrefab);
    }

    /// <summary>
    /// Called by the reward box once it opens. Lists every received reward, then either shows the
    /// retry summary or returns to My Page.
    /// </summary>
    protected void ShowReceivedDialog()
    {
        List<ReceivedReward> rewardList = Data.ArenaData.ColosseumData.RewardList;
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
        dialog.SetSize(DialogBase.Size.M);
        dialog.SetTitleLabel(Data.SystemText.Get("Mail_0021"));
        dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

        RewardBase rewardDialogBase = NGUITools.AddChild(dialog.gameObject, UIManager.GetInstance().GetRewardDialogPrefab().gameObject).GetComponent<RewardBase>();
        for (int i = 0; i < rewardList.Count; i++)
        {
            rewardDialogBase.AddReward(rewardList[i]);
        }
        rewardDialogBase.EndCreate();

        // Relies on round order: before FinalA, closing shows the retry summary from
        // EndDialogCreate; from FinalA on it goes straight to My Page.
        if (Data.ArenaData.ColosseumData.Round < ArenaColosseum.eRound.FinalA)
        {
            dialog.OnClose = EndDialogCreate;
        }
        else
        {
            dialog.OnClose = () => { UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage); };
        }
    }

    // ダイアログ生成
    private void EndDialogCreate()
    {
        // The dialog text is built from three parts: a ticket line, an optional group retry line
        // and an optional next-group line.
        ArenaColosseum data = Data.ArenaData.ColosseumData;
        string text = string.Empty;
        SystemText systemText = Data.SystemText;

        // チケットテキストを切り替える
        string ticketText = string.Empty;

        // The ticket key depends on retry and last-day status, giving four keys, and each is
        // filled with the remaining retry count.
        if (data.IsRetry)
        {
            if (data.IsLastDay)
            {
                ticketText = systemText.Get("Colosseum_0050", data.RetryRemainingNum.ToString());
            }
            else
            {
                ticketText = systemText.Get("Colosseum_0047", data.RetryRemainingNum.ToString());
            }
        }
        else
        {
            if (data.IsLastDay)
            {
                ticketText = systemText.Get("Colosseum_0051", data.RetryRemainingNum.ToString());
            }
            else
            {
                ticketText = systemText.Get("Colosseum_0049", data.RetryRemainingNum.ToString());
            }
        }

        // 各グループ開催日込のリトライ出来ますテキスト
        string becomeGroupRoundText = string.Empty;
        string groupText = string.Empty;
        string addGroupText = string.Empty;

        // From Round1 the group text is only set when the next round is Round2B. From later rounds
        // it is set for an undecided next round, or for Round2A without FinalA, where the _Group
        // suffix picks the alternate keys.
        if (data.Round == ArenaColosseum.eRound.Round1)
        {
            if (data.NextRound == ArenaColosseum.eRound.Round2B)
            {
                groupText = systemText.Get("Colosseum_0020"); // Xグループ
            }
        }
        else
        {
            if (data.NextRound == ArenaColosseum.eRound.Undecided) // 最終日開催未定
            {
                groupText = systemText.Get("Colosseum_0008");
            }
            else if (data.Round == ArenaColosseum.eRound.Round2A && data.NextRound != ArenaColosseum.eRound.FinalA)
            {
                groupText = systemText.Get("Colosseum_0020"); // Xグループ
                addGroupText = "_Group";
            }
        }

        if (groupText != string.Empty)
        {
            // On the last day only the retry case gets a group line; before that, retry and
            // non-retry each have their own key.
            if (!data.IsLastDay)
            {
                if (data.IsRetry)
                {
                    becomeGroupRoundText = systemText.Get("Colosseum_0098" + addGroupText, groupText);
                }
                else
                {
                    becomeGroupRoundText = systemText.Get("Colosseum_0099" + addGroupText, groupText);
                }
            }
            else
            {
                if (data.IsRetry)
                {
                    becomeGroupRoundText = systemText.Get("Colosseum_0098" + addGroupText, groupText);
                }
            }

            // A newline is added only when there is a line, so an empty part adds no blank line.
            if (becomeGroupRoundText != string.Empty)
                becomeGroupRoundText = "\n" + becomeGroupRoundText;
        }


        // 次回開催グループテキスト
        string nextGroupText = string.Empty;

        // Round1 names the next group only when it is Round2A or Round2B. Later rounds describe an
        // undecided next round or a final group.
        if (data.Round == ArenaColosseum.eRound.Round1)
        {
            if (data.NextRound == ArenaColosseum.eRound.Round2A || data.NextRound == ArenaColosseum.eRound.Round2B)
            {
                nextGroupText = systemText.Get("Colosseum_0048", data.GetGroupText(data.NextRound));
            }
        }
        else if (data.NextRound == ArenaColosseum.eRound.Undecided) // 最終日開催未定
        {
            nextGroupText = systemText.Get("Colosseum_0052");
        }
        else if (data.NextRound == ArenaColosseum.eRound.FinalA || data.NextRound == ArenaColosseum.eRound.FinalB)
        {
            nextGroupText = systemText.Get("Colosseum_0037_Group", data.GetGroupText(data.NextRound));
        }

        // Wrapped in the NGUI [fcd24a]...[-] colour tags after a blank line.
        if (nextGroupText != string.Empty)
            nextGroupText = "\n\n" + "[fcd24a]" + nextGroupText + "[-]";


        // For example, a retry before the last day from Round2A toward a non-final round gives the
        // ticket line, then a newline and the grouped retry line, with no next-group line.
        text = ticketText + becomeGroupRoundText + nextGroupText;


        DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
        dialog.SetSize(DialogBase.Size.S);
        dialog.SetTitleLabel(Data.SystemText.Get("Colosseum_0001"));
        // The summary dialog always returns to My Page when closed.
        dialog.SetText(text, false);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        dialog.OnClose = () => { UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage); };
    }

    private void ColosseumInfoLabelInit()
    {
        SystemText systemText = Data.SystemText;
        ArenaColosseum colosseumData = Data.ArenaData.ColosseumData;

        string currentRoundText = string.Empty;
        string currentTimeText = string.Empty;
        string nowStateText = string.Empty;

        // Stage1 shows the round number alone, Stage2 adds the group, and later stages use the
        // Colosseum_0008 text with the group.
        if (colosseumData.GetStageNoFromRoundId(colosseumData.Round) == ArenaColosseum.eStageNo.Stage1)
        {
            currentRoundText = systemText.Get("Colosseum_0007", colosseumData.GetRoundNumber(colosseumData.Round).ToString());
        }
        else if (colosseumData.GetStageNoFromRoundId(colosseumData.Round) == ArenaColosseum.eStageNo.Stage2)
        {
            currentRoundText = systemText.Get("Colosseum_0040", systemText.Get("Colosseum_0007", colosseumData.GetRoundNumber(colosseumData.Round).ToString()), colosseumData.GetGroupText(colosseumData.Round));
        }
        else
        {
            currentRoundText = systemText.Get("Colosseum_0040", systemText.Get("Colosseum_0008"), colosseumData.GetGroupText(colosseumData.Round));
        }

        currentTimeText = colosseumData.NowRoundTimeText;

        _colosseumInfoLabel.text = currentRoundText + "   " + currentTimeText;

        // 最終ラウンド
        if (colosseumData.IsFinalRound())
        {
            // The final round shows either the cleared text with the colosseum name or the
            // eliminate-count text.
            if (colosseumData.IsClear)
            {
                _colosseumStatusLabel.text = "[fcd24a]" + systemText.Get("Colosseum_0038", colosseumData.Name) + "[-]";
            }
            else
            {
                _colosseumStatusLabel.text = "[fcd24a]" + systemText.Get("Colosseum_0095", colosseumData.FinalRoundEliminateCount.ToString()) + "[-]";
            }
        }
        else
        {
            // Matches left. With BattleMax 5, 2 played, 1 win and ClearWinNum 4, the check 4 > 1 +
            // 3 is false, so the label asks for 3 more wins. With 3 played it becomes 4 > 1 + 2,
            // which picks the out-of-reach text.
            int remainingMatchNum = colosseumData.BattleMax - colosseumData.BattleResultList.Count;                 // 残り試行回数

            if (colosseumData.Round == ArenaColosseum.eRound.Round1)
            {
                if (colosseumData.NextRound == ArenaColosseum.eRound.Round2A)
                {
                    // From Round1, a next round of Round2A picks Colosseum_0034 before the win
                    // counts are looked at.
                    nowStateText = systemText.Get("Colosseum_0034");
                }
                else if (colosseumData.ClearWinNum > colosseumData.WinBattleNum + remainingMatchNum)
                {
                    nowStateText = systemText.Get("Colosseum_0096", colosseumData.ClearWinNum.ToString());
                }
                else
                {
                    nowStateText = systemText.Get("Colosseum_0035", (colosseumData.ClearWinNum - colosseumData.WinBattleNum).ToString(), systemText.Get("Colosseum_0020"));
                }
            }
            else
            {
                string roundGroupText = colosseumData.GetGroupText(colosseumData.Round);

                // && binds tighter than ||: the condition is an undecided next round, or Round2A
                // with a next round other than FinalA.
                if (colosseumData.NextRound == ArenaColosseum.eRound.Undecided ||
                    colosseumData.Round == ArenaColosseum.eRound.Round2A && colosseumData.NextRound != ArenaColosseum.eRound.FinalA)
                {
                    if (colosseumData.ClearWinNum > colosseumData.WinBattleNum + remainingMatchNum)
                    {
                        nowStateText = systemText.Get("Colosseum_0097_Group", roundGroupText, colosseumData.ClearWinNum.ToString());
                    }
                    else
                    {
                        nowStateText = systemText.Get("Colosseum_0036_Group", (colosseumData.ClearWinNum - colosseumData.WinBattleNum).ToString(), roundGroupText);
                    }
                }
                else
                {
                    // Any other later round shows the fixed group text with no win counts.
                    nowStateText = systemText.Get("Colosseum_0037_Group", roundGroupText);
                }
            }
            // The chosen text is wrapped in the same [fcd24a]...[-] colour tags used for the
            // final-round lines.
            _colosseumStatusLabel.text = "[fcd24a]" + nowStateText + "[-]";
        }
    }

    // マイページに戻る際の処理
    private void ReturnMyPageMenu()
    {
        UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
        param.MyPageMenuIndex = 3;
        param.IsCutCardMotion = true;
        param.OnFinishChangeView = () => { MyPageMenu.Instance.GoToColosseum(); };
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
    }

    #region Two Pick

    private IEnumerator TwoPickClassSelectInit()
    {
        ArenaColosseum data = Data.ArenaData.ColosseumData;

        // Only the background is loaded here; card and effect assets wait until
        // FileLoadAndSetCoroutine runs for card picking or the base screen.
        yield return BgLoadAndSetCoroutine();

        _bgMask.SetActive(true);

        _classSelectClass.Init(_topBar);
        _classSelectClass.gameObject.SetActive(true);

        // Exactly three candidate class ids are passed from the two-pick data.
        int[] ids = { data.TwoPickData.CandidateClass.classId1,
                      data.TwoPickData.CandidateClass.classId2,
                      data.TwoPickData.CandidateClass.classId3 };
        _classSelectClass.setClass(ids);

        if (IsSpecialMode)
        {
            _classSelectClass.SetDecideButtonEffectColor(eColorCodeId.GP_SP_DECISION_BTN_2_COLOR);
        }

        // No deck name and no clan yet, since no class has been chosen; the card cap is 30.
        _uiCardListClass.Init(gameObject, CardDetail, null, OnClickDetailBtnClose, LayerMask.LayerToName(DetailLayer), false, null, 30);

        Step = STEP.TWOPICK_CLASS_SELECT;

        CreateFadeOpen();
    }

    private IEnumerator TwoPickCardSelectInit()
    {
        // ロード系
        yield return FileLoadAndSetCoroutine();

        // Under the two-pick rule CardInit calls TwoPickClassSet, which restores the class already
        // chosen on the server.
        CardInit();

        // CardInit hides the mask, so it is shown again here for the card pick panel.
        _bgMask.SetActive(true);

        // The list is initialised again after CardInit with no deck name, no clan and a 30-card
        // cap.
        _uiCardListClass.Init(gameObject, CardDetail, null, OnClickDetailBtnClose, LayerMask.LayerToName(DetailLayer), false, null, 30);

        Step = STEP.TWOPICK_CARD_PICK;

        CreateFadeOpen();
    }

    #endregion

    private IEnumerator FileLoadAndSetCoroutine()
    {
        // Once _isLoadEnd is set, later calls return straight away and reuse what the first call
        // loaded.
        if (!_isLoadEnd)
        {
            _isLoadEnd = true;

            ArenaColosseum colosseumData = Data.ArenaData.ColosseumData;
            DeckData colosseumDeck = colosseumData.DeckList[0];

            bool isLoad = true;

            // The background is loaded and applied before the other assets are gathered.
            yield return BgLoadAndSetCoroutine();

            List<string> loadAssetList = new List<string>();

            selectClassId = colosseumDeck.GetDeckClassID();
            selectSkinId = colosseumDeck.GetSkinId();

            // Class art path uses the skin id as two digits, so skin 5 becomes "05".
            loadAssetList.Add(Toolbox.ResourcesManager.GetAssetTypePath(selectSkinId.ToString("00"),
                ResourcesManager.AssetLoadPathType.ClassCharaBase, false));

            List<int> cardList = new List<int>();

            if (colosseumDeck != null)
            {
                if (!colosseumDeck.IsNoCard())
                {
                    cardList.AddRange(colosseumDeck.GetCardIdList());
                }
            }

            // File paths for each card in deck 0, asked from the deck list; an empty deck adds
            // none.
            loadAssetList.AddRange(_uiCardListClass.GetLoadFileList(cardList));

            // The battle button effect and both orb effects for the current mode are loaded here
            // so BaseInitCoroutine and ColosseumUIInit can create them.
            loadAssetList.Add(Toolbox.ResourcesManager.GetAssetTypePath("cmn_ui_btn_1", ResourcesManager.AssetLoadPathType.Effect2D, false));
            loadAssetList.Add(Toolbox.ResourcesManager.GetAssetTypePath(GetWinOrbEffectName(), ResourcesManager.AssetLoadPathType.Effect2D, false));
            loadAssetList.Add(Toolbox.ResourcesManager.GetAssetTypePath(GetLoseOrbEffectName(), ResourcesManager.AssetLoadPathType.Effect2D, false));

            if (loadAssetList.Count > 0)
            {
                StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(loadAssetList, () =>
                {
                    isLoad = false;
                }));

                // Paths are recorded while the async load is still running, so onClose can release
                // them even if loading has not finished.
                _assetPathList.AddRange(loadAssetList);

                // isLoad turns false only in the group load callback; the loop yields one frame at
                // a time until then.
                while (isLoad)
                {
                    yield return null;
                }
            }
        }
    }

    private IEnumerator BgLoadAndSetCoroutine()
    {
        ArenaColosseum colosseumData = Data.ArenaData.ColosseumData;

        List<string> loadAssetList = new List<string>();
        bool isLoad = true;
        bool isEffectLoad = true;

        // Special mode in a final round picks row 1, column 1: bg_gp_special_02 with
        // cmn_bg_gp_special_02.
        int rowIndex = IsSpecialMode ? SPECIAL_BG_RES_DEF_ROW : NORMAL_BG_RES_DEF_ROW;
        int colIndex = colosseumData.IsFinalRound() ? FINAL_BG_RES_DEF_COL : NOT_FINAL_BG_RES_DEF_COL;
        string bgTextureName = BG_TEXTURE_NAME_TABLE[rowIndex, colIndex];
        string bgEffectName = BG_EFFECT_NAME_TABLE[rowIndex, colIndex];

        loadAssetList.Add(Toolbox.ResourcesManager.GetAssetTypePath(bgTextureName, ResourcesManager.AssetLoadPathType.Background, false));
        loadAssetList.Add(Toolbox.ResourcesManager.GetAssetTypePath(bgEffectName, ResourcesManager.AssetLoadPathType.Effect2D, false));

        if (loadAssetList.Count > 0)
        {
            StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(loadAssetList, () =>
            {
                isLoad = false;
            }));

            _assetPathList.AddRange(loadAssetList);

            while (isLoad)
            {
                yield return null;
            }
        }

        // The effect prefab is taken from the group just loaded, instantiated and parented under
        // _bgEffectRoot at EFFECT_SCALE.
        GameObject effectObject = Instantiate<GameObject>(
            Toolbox.ResourcesManager.LoadObject<GameObject>(
                Toolbox.ResourcesManager.GetAssetTypePath(bgEffectName, ResourcesManager.AssetLoadPathType.Effect2D, true),
                true
            )
        );

        effectObject.transform.SetParent(_bgEffectRoot.transform);
        effectObject.transform.localScale = EFFECT_SCALE;

        // SetUIParticleShader returns extra asset paths that are recorded for release, and its
        // callback clears isEffectLoad.
        _assetPathList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(
            _bgEffectRoot, () => isEffectLoad = false));

        while (isEffectLoad)
        {
            yield return null;
        }

        // The effect root is turned on only after the shader work reports done, then the
        // background texture is applied.
        _bgEffectRoot.SetActive(true);

        _bgTexture.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(
                Toolbox.ResourcesManager.GetAssetTypePath(bgTextureName, ResourcesManager.AssetLoadPathType.Background, true),
                true);
    }

    // デッキカード生成
    private void CardInit()
    {
        ArenaColosseum data = Data.ArenaData.ColosseumData;
        DeckData colosseumDeck = data.DeckList[0];

        // Hides the background mask; TwoPickCardSelectInit shows it again afterwards for the pick
        // panel.
        _bgMask.SetActive(false);

        if (data.Rule == ArenaColosseum.eRule.TwoPick)
        {
            TwoPickClassSet(colosseumDeck.GetDeckClassID());
        }

        // デッキリスト1行目
        string deckName;

        // Two-pick decks pass no name for the first row of the list; other rules use the saved
        // deck name.
        if (data.Rule == ArenaColosseum.eRule.TwoPick)
        {
            deckName = null;
        }
        else
        {
            deckName = colosseumDeck.GetDeckName();
        }

        // The clan comes from deck 0's class and the cap from _deckCardMax.
        _uiCardListClass.Init(gameObject, CardDetail, deckName,
            OnClickDetailBtnClose, LayerMask.LayerToName(DetailLayer),
            false, (CardBasePrm.ClanType)colosseumDeck.GetDeckClassID(), _deckCardMax);
        _uiCardListClass.SetFormat(data.DeckFormat);

        if (!colosseumDeck.IsNoCard())
        {
            // デッキカードリスト
            List<int> cardList = new List<int>();
            cardList.AddRange(colosseumDeck.GetCardIdList());
            // Card ids are sorted by the shared card manager before being added one row at a time.
            List<int> sortList = UIManager.GetInstance().getUIBase_CardManager().SortIDList(cardList, UseType.Default);
            for (int i = 0; i < sortList.Count; ++i)
            {
                _uiCardListClass.addScrollItem(sortList[i]);
            }


            // デッキ枚数の特別変更が設定されていればリストを変更する
            if (data.IsDeckMaxNumberChange)
            {
                // The special maximum is applied only inside the non-empty branch, so an empty
                // deck keeps _deckCardMax.
                _uiCardListClass.SetMaxCardNum(data.DeckMaxNumber);
            }
        }
    }

    private void PrepareSpecialAtlas()
    {
        UIManager uiMgr = UIManager.GetInstance();
        _specialAtlasTargetList = new GameObject[]{
            uiMgr.UIManagerRoot.gameObject,
            uiMgr.UIRootSystem.gameObject
        };
        // Locks view changes until the atlas has loaded; the decrement in the load callback must
        // stay paired with this increment, or the lock stays on.
        uiMgr.Force_Increment_LockCountChangeView();

        ResourcesManager resMgr = Toolbox.ResourcesManager;
        string loadPath = resMgr.GetAssetTypePath(
            SPECIAL_ATLAS_NAME,
            ResourcesManager.AssetLoadPathType.GrandPrixSpecialAtlas,
            false);
        // Recorded at once, so onClose releases the atlas with the rest of the screen's assets.
        _assetPathList.Add(loadPath);

        StartCoroutine(resMgr.LoadAssetAsync(loadPath, () =>
        {
            // Runs after the async load finishes, so the synchronous LoadObject reads a loaded
            // asset. The atlas is applied at once and again on each LateUpdate.
            _specialAtlas = resMgr.LoadObject<GameObject>(resMgr.GetAssetTypePath(SPECIAL_ATLAS_NAME,
                ResourcesManager.AssetLoadPathType.GrandPrixSpecialAtlas, true)).GetComponent<UIAtlas>();
            ChangeSpriteAtlasToSpecial();

            uiMgr.Force_Decrement_LockCountChangeView();
        }));
    }

    private void ChangeSpriteAtlasToSpecial()
    {
        if (_specialAtlas != null)
        {
            // Does nothing until the atlas has loaded.
            SpriteAtlasChanger.Exec(_specialAtlas, _specialAtlasTargetList);
        }
    }

    private void UndoAtlasChangedSprite()
    {
        if (_specialAtlas != null)
        {
            // Reverts only when an atlas was applied; if closed before the load finished, there is
            // nothing to undo.
            SpriteAtlasChanger.Undo(_specialAtlas);
        }
    }

    private void ChangeLabelToSpecial()
    {
        // second index
        UILabel[] footerButtonLabels = UIManager.GetInstance()._Footer.UnderButtonLabels;
        for (int i = 0; i < footerButtonLabels.Length; i++)
        {
            // Footer label settings are saved before they are changed so UndoChangedLabel can
            // restore them. Only footer labels are saved; the other labels changed below are not
            // restored on close.
            UILabelTemporarySaved.SaveParam(footerButtonLabels[i]);
        }

        // first index
        {
            // The top bar back label gets the special gradient colours.
            UILabel backButtonlLabel = _topBar.BackButtonLabel;
            backButtonlLabel.applyGradient
                = true;
            backButtonlLabel.gradientTop
                = ColorCode.Get(eColorCodeId.GP_SP_BACK_BTN_GRAD_TOP);
            backButtonlLabel.gradientBottom
                = ColorCode.Get(eColorCodeId.GP_SP_BACK_BTN_GRAD_BOTTOM);
        }

        // second index
        for (int i = 0; i < footerButtonLabels.Length; i++)
        {
            UILabel lab = footerButtonLabels[i];

            lab.applyGradient
                = true;
            lab.gradientTop
                = ColorCode.Get(eColorCodeId.GP_SP_FOOTER_GRAD_TOP);
            lab.gradientBottom
                = ColorCode.Get(eColorCodeId.GP_SP_FOOTER_GRAD_BOTTOM);
            lab.effectStyle
                = UILabel.Effect.Outline8;
            lab.effectColor
                = ColorCode.Get(eColorCodeId.GP_SP_FOOTER_OUTLINE);
        }

        // third index
        for (int i = 0; i < BattleOrbs.Length; i++)
        {
            // Each orb's title gets a flat colour; its win and lose marks get gradient fills with
            // an eight-way outline.
            UILabel[] orbLabels = BattleOrbs[i].labels;

            orbLabels[TITLE_LABEL].color
                = ColorCode.Get(eColorCodeId.GP_SP_MATCH_COLOR);

            UILabel winLabel = orbLabels[WIN_LABEL];
            winLabel.applyGradient
                = true;
            winLabel.gradientTop
                = ColorCode.Get(eColorCodeId.GP_SP_WIN_GRAD_TOP);
            winLabel.gradientBottom
                = ColorCode.Get(eColorCodeId.GP_SP_WIN_GRAD_BOTTOM);
            winLabel.effectStyle
                = UILabel.Effect.Outline8;
            winLabel.effectColor
                = ColorCode.Get(eColorCodeId.GP_SP_WIN_OUTLINE);

            UILabel loseLabel = orbLabels[LOSE_LABEL];
            loseLabel.applyGradient
                = true;
            loseLabel.gradientTop
                = ColorCode.Get(eColorCodeId.GP_SP_LOSE_GRAD_TOP);
            loseLabel.gradientBottom
                = ColorCode.Get(eColorCodeId.GP_SP_LOSE_GRAD_BOTTOM);
            loseLabel.effectStyle
                = UILabel.Effect.Outline8;
            loseLabel.effectColor
                = ColorCode.Get(eColorCodeId.GP_SP_LOSE_OUTLINE);
        }

        // fourth index
        {
            // number
            {
                // The win count number and its unit label use their own gradient and outline
                // colours.
                WinLabel.applyGradient
                    = true;
                WinLabel.gradientTop
                    = ColorCode.Get(eColorCodeId.GP_SP_WIN_NUM_GRAD_TOP);
                WinLabel.gradientBottom
                    = ColorCode.Get(eColorCodeId.GP_SP_WIN_NUM_GRAD_BOTTOM);
                WinLabel.effectStyle
                    = UILabel.Effect.Outline8;
                WinLabel.effectColor
                    = ColorCode.Get(eColorCodeId.GP_SP_WIN_NUM_OUTLINE);
            }

            // unit
            {
                _winNumUnitLabel.applyGradient
                    = true;
                _winNumUnitLabel.gradientTop
                    = ColorCode.Get(eColorCodeId.GP_SP_WIN_NUM_UNIT_GRAD_TOP);
                _winNumUnitLabel.gradientBottom
                    = ColorCode.Get(eColorCodeId.GP_SP_WIN_NUM_UNIT_GRAD_BOTTOM);
                _winNumUnitLabel.effectStyle
                    = UILabel.Effect.Outline8;
                _winNumUnitLabel.effectColor
                    = ColorCode.Get(eColorCodeId.GP_SP_WIN_NUM_UNIT_OUTLINE);
            }
        }
    }

    private void UndoChangedLabel()
    {
        UILabel[] footerButtonLabels = UIManager.GetInstance()._Footer.UnderButtonLabels;
        for (int i = 0; i < footerButtonLabels.Length; i++)
        {
            // Restores each footer label from the settings saved in ChangeLabelToSpecial.
            UILabelTemporarySaved.RestoreParam(footerButtonLabels[i], true);
        }
    }

    private string GetWinOrbEffectName()
    {
        // The effect name picked here is both loaded in FileLoadAndSetCoroutine and created in
        // ColosseumUIInit, so the two always agree for the current mode.
        return IsSpecialMode ? "cmn_ui_orb_gp_1" : "cmn_ui_orb_1";
    }

    private Wizard.eColorCodeId? GetWinOrbEffectColor()
    {
        // Special mode returns no colour code, leaving the effect's own colours; normal mode tints
        // it with the win orb colour.
        if (IsSpecialMode)
        {
            return null;
        }
        else
        {
            return (Wizard.eColorCodeId?)Wizard.eColorCodeId.WIN_ORB_EFFECT_COLOR;
        }
    }

    private string GetLoseOrbEffectName()
    {
        // The lose counterpart of GetWinOrbEffectName, with the same split between loading and
        // creation.
        return IsSpecialMode ? "cmn_ui_orb_gp_2" : "cmn_ui_orb_2";
    }

    private Wizard.eColorCodeId? GetLoseOrbEffectColor()
    {
        // Same pattern as the win colour: null in special mode, the lose orb colour otherwise.
        if (IsSpecialMode)
        {
            return null;
        }
        else
        {
            return (Wizard.eColorCodeId?)Wizard.eColorCodeId.LOSE_ORB_EFFECT_COLOR;
        }
    }
}
