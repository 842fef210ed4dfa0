/*
 * Drives the 2Pick arena screen through a step machine. onOpen resets Step to SCENE_INIT and
 * clears the once-only flags, and onMove, which may be entered more than once, moves on through
 * loading the initial data, entry, class choice, card picking, the pre-battle matching view and
 * the result. Network tasks are started through TaskManager with this GameObject and the name of a
 * method of this class. Return handlers such as return_arenaPrepare and OnRetireFinish then set
 * Step. Init_Coroutine picks the starting step from the server's prepare state, and SetUpMatching
 * draws five battle orbs and the reward boxes from battleResult. Loaded asset paths are gathered
 * in assetPathList, which is shared with the class-select child and released as one group in
 * onClose.
 */
using Cute;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena;
using Wizard.UI;
using DateTime = System.DateTime;
using TwoPickDeck = Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.Deck;
/*==========================================================================*
* 2Pick アリーナUI
*===========================================================================*/
public class TwoPickUI : ArenaUIBase
{
    /// <summary>
    /// Set to the instance in onFirstStart and returned by GetInstance; as a static reference it
    /// stays null until the first onFirstStart runs.
    /// </summary>
    static public TwoPickUI main;
    /*----------------------*
     * 変数・定数
     *----------------------*/
    public static eARENA_MODE mode = eARENA_MODE.NONE;
    /// <summary>
    /// Static like mode; both are cast to int and sent with the prepare request in Entry, and mode
    /// starts as NONE.
    /// </summary>
    public static ArenaData.eARENA_PAY payType = ArenaData.eARENA_PAY.None;
    public const int MAX_PICK_NUM = 15;
    //INスタート時のアニメーション用データ
    private readonly static Vector3 TRESURE_BOX_TARGET_POS = new Vector3(-26f, -27f, 0f);
    /// <summary>
    /// Indices into RewardGrpObj.objs; onMove uses the literal indices 0 to 2 for the same get box,
    /// arrow and next box objects.
    /// </summary>
    private const int REWARD_GET_BASE_OBJ = 0;
    private const int REWARD_ARROW_OBJ = 1;
    private const int REWARD_NEXT_BASE_OBJ = 2;
    private const int REWARD_GET_TITLE_OBJ = 3;
    private const int REWARD_GET_ITEM_OBJ = 4;
    private const int REWARD_NEXT_ITEM_OBJ = 5;

    /// <summary>
    /// Sprite name format for the reward boxes; SetUpMatching pads the win count to two digits, so
    /// 2 wins gives box_2pick_02_close and the next box box_2pick_03_close.
    /// </summary>
    public const string ITEM_BOX_FILE_NAME = "box_2pick_{0}_close";

    /// <summary>
    /// Position of the step machine read by onMove; written by onOpen, onMove, Init_Coroutine,
    /// return_arenaPrepare, ClassCharaSet, SetUpMatching and OnRetireFinish.
    /// </summary>
    [HideInInspector] public STEP Step;
    [SerializeField] private UIPanel MatchingPanel;
    /// <summary>
    /// Class chosen for this run and the skin id looked up for it; selectClassId decides the player
    /// character when OnPushBattleBtn starts a battle.
    /// </summary>
    [HideInInspector] public int selectClassId = 0;
    [HideInInspector] public int selectSkinId = 0;

    private const int MAX_BATTLE_COUNT = 5;

    private TopBar _topBar;

    //バトルオーブのラベルのインデックス
    private const int TITLE_LABEL = 0;
    /// <summary>
    /// Label indices inside each BattleOrbs entry: 0 holds the numbered title set in onFirstStart,
    /// while 1 and 2 are the win and lose labels that SetUpMatching toggles.
    /// </summary>
    private const int WIN_LABEL = 1;
    private const int LOSE_LABEL = 2;
    //バトルオーブのエフェクトのインデックス
    private const int WIN_EFFECT_OBJ = 0;
    private const int LOSE_EFFECT_OBJ = 1;

    /// <summary>
    /// The same list object is handed to the class-select child as its LoadAssetList, and onClose
    /// removes the whole group from ResourcesManager.
    /// </summary>
    [NonSerialized] public List<string> assetPathList = new List<string>();

    /// <summary>
    /// Deck list view created in onFirstStart from _cardListPrefab and filled with the deck's cards
    /// in Init_Coroutine.
    /// </summary>
    [HideInInspector] public UICardList _uiCardListClass;
    [SerializeField] public UICardList _cardListPrefab;
    [SerializeField] public CardDetailUI CardDetailPrefab;
    [HideInInspector] public CardDetailUI CardDetail;
    [SerializeField] protected GameObject _classSelectPrefab;
    [SerializeField] protected GameObject _cardSelectPrefab;
    [HideInInspector] public TwoPickUIClassSelect _classSelectClass;
    [HideInInspector] public TwoPickUICardSelect _cardSelectClass;
    [SerializeField] private GameObject _bgMask;
    /// <summary>
    /// Once-only guards for the onMove cases; each case sets its flag the first time it runs, and
    /// onOpen clears all four so a reopened screen repeats the work.
    /// </summary>
    private bool isClassSelect;
    private bool isCardPick;
    private bool isBattleReady;
    private bool isResult;

    //バトルリザルトに表示するアイコンスプライトのファイル名
    private const string IconNormalStr = "orb_empty";
    private const string IconWinStr = "orb_win";
    private const string IconLoseStr = "orb_lose";

    //バトルリザルトに表示するテキスト
    private const string TextWinStr = "2pick_win";
    private const string TextLoseStr = "2pick_lose";

    //バトルリザルトに表示する獲得報酬アイコンに使用するスプライトのファイル名
    private const string IconCrystalStr = "thumbnail_crystal";
    private const string IconRedEtherStr = "thumbnail_liquid";
    private const string IconCardpackTicketStr = "thumbnail_cardpack_ticket";

    [SerializeField] private UITexture ClassCharacterTexture;
    [SerializeField] private GameObject WindowObj;
    [SerializeField] private UILabel WinLabel;
    [SerializeField] private GameObject SelecterObj;
    [SerializeField] private NguiObjs RewardGrpObj;
    [SerializeField] private NguiObjs BattleBtnObj;
    [SerializeField] private NguiObjs DeckViewBtnObj;
    [SerializeField] private NguiObjs DeckCodeBtnObj;
    [SerializeField] private NguiObjs RetireBtnObj;

    /// <summary>
    /// Activated together with disabling the back key while the reward sequence runs; OnGotReward
    /// clears it before the reward dialog, and onOpen clears it too.
    /// </summary>
    [SerializeField] private GameObject _notColliderObject;

    /// <summary>
    /// One entry per battle; SetUpMatching indexes the first five, so the array needs at least five
    /// entries.
    /// </summary>
    [SerializeField] NguiObjs[] BattleOrbs;

    [SerializeField] private GameObject ReceiveObject;
    [SerializeField] private GameObject _stageSelectObject;

    //各ボタンの座標保存用Dictionary;
    IDictionary<string, Vector3> defPosDict = new Dictionary<string, Vector3>();

    //レアリティエフェクトの読み込み数
    int _loadEffectNum = 0;
    //レアリティエフェクトオブジェクトリスト。アニメーションの終端に合わせて出現させるため後から処理させる
    List<GameObject> _effectObjectList = new List<GameObject>();

    //二回目のOpenの時は初期化しない（再リザルトからの続行）
    bool isFirstLoad = true;
    // リタイアしたかどうか
    bool isRetire = false;
    // カードの詳細を表示するレイヤー
    private const int DetailLayer = 14;

    /// <summary>
    /// Pixel size of played orb sprites; orbs after the next battle shrink to OrbMinSize, while the
    /// next orb keeps its current size.
    /// </summary>
    private const int OrbNormalSize = 70;
    private const int OrbMinSize = 25;

    /// <summary>
    /// Last dialog opened by the stage-select or retire handler.
    /// </summary>
    private DialogBase dialog;


    /*--------------------*
     * 関　数
     *--------------------*/

    /// <summary>
    /// onFirstStart
    /// </summary>
    public override void onFirstStart()
    {
        //フッターメニューを消す
        IsShowFooterMenu = false;
        // Hidden here and shown again when onMove reaches SCENE_BATTLE_OK.
        UIManager.GetInstance().ShowFooterMenu(false);

        UIManager.GetInstance()._Footer.UpdateCurrentIndex(MyPageMenu.BATTLE_INDEX);

        main = this;


        SystemText systemText = Data.SystemText;
        // Back navigation from the top bar returns to the MyPage arena tab and, once that change
        // finishes, opens the arena new-mode menu.
        var changeViewScene = new UIManager.ChangeViewSceneParam
          {
            MyPageMenuIndex = MyPageMenu.ARENA_INDEX,
            IsCutCardMotion = true,
            OnFinishChangeView = delegate
            {
                MyPageMenu.Instance.GoToArenaNewModeMenu();
            },
          };
        _topBar = UIManager.GetInstance().CreateTopBar(
                          gameObject,
                          systemText.Get("Arena_0002"),
                          UIManager.ViewScene.MyPage,
                          false,
                          changeViewScene);

        //アニメーションの目標座標を記録
        defPosDict["ClassObj"] = ClassCharacterTexture.transform.localPosition;
        // End positions recorded once here; StartMatchingUI places each object at this position
        // plus an entry offset and tweens it back, so they must be read before any animation moves
        // them.
        defPosDict["BattleBtnObj"] = BattleBtnObj.transform.localPosition;
        defPosDict["WindowObj"] = WindowObj.transform.localPosition;


        for (int i = 0; i < BattleOrbs.Length; i++)
        {
            // Numbers the orb titles from 1, so the first orb passes "1" to Common_0103.
            BattleOrbs[i].labels[0].text = systemText.Get("Common_0103", (i + 1).ToString());
        }
        DeckViewBtnObj.labels[0].text = systemText.Get("Arena_0009");
        DeckCodeBtnObj.labels[0].text = systemText.Get("Card_0143");
        RetireBtnObj.labels[0].text =  systemText.Get("Common_0051");

        //カードリスト作成
        //liststartまでに設定が必要
        _uiCardListClass = Instantiate<UICardList>(_cardListPrefab).GetComponent<UICardList>();
        // Starts hidden; OnPushDetailBtnOpen shows it, and OnPushDetailBtnClose, passed to its
        // Init, hides it.
        _uiCardListClass.SetActive(false);
        _uiCardListClass.SubmitDeckType = GenerateDeckCodeTask.SubmitDeckType.TWO_PICK;

        // カード詳細の設定
        CardDetail = Instantiate<CardDetailUI>(CardDetailPrefab);
        // The card detail view is parented under this screen and set up on DetailLayer, the same
        // layer whose name Init_Coroutine passes to the card list.
        CardDetail.transform.parent = transform;
        CardDetail.transform.localPosition = Vector3.zero;
        CardDetail.transform.localScale = Vector3.one;
        CardDetail.Initialize(DetailLayer);
        CardDetail.gameObject.SetActive(false);

        //クラス選択用のプレハブの設定(二重構造）
        {
            var tmp_ClSe = Instantiate<GameObject>(_classSelectPrefab);
            // The select behaviour is added at runtime to the instantiated prefab; choosing a
            // class calls ClassCharaSet through DecideAction, which moves Step to SCENE_CARD_PICK.
            _classSelectClass = tmp_ClSe.AddComponent<TwoPickUIClassSelect>();
            _classSelectClass.transform.parent = transform;
            _classSelectClass.transform.localPosition = Vector3.zero;
            _classSelectClass.transform.localScale = Vector3.one;
            _classSelectClass.ParentObject = gameObject;
            _classSelectClass.LoadAssetList = assetPathList;
            _classSelectClass.DecideAction = ClassCharaSet;

            {
                //カード選択用のプレハブの設定
                var tmp = Instantiate<GameObject>(_cardSelectPrefab);
                _cardSelectClass = tmp.AddComponent<TwoPickUICardSelect>();
                _cardSelectClass.transform.parent = transform;
                _cardSelectClass.transform.localPosition = Vector3.zero;
                _cardSelectClass.transform.localScale = Vector3.one;
                // The card-pick child works on the same UICardList and CardDetailUI instances as
                // this screen.
                _cardSelectClass.UiCardList = _uiCardListClass;
                _cardSelectClass.UiCardDetail = CardDetail;

                //親の設定をしてから、SetActive(false)を行うこと
                _classSelectClass.gameObject.SetActive(false);
                _cardSelectClass.gameObject.SetActive(false);

                //ボタンのイベント発行の設定
                BattleBtnObj.buttons[0].onClick.Clear();
                // Each button's click list is cleared before adding, so only these handlers
                // respond.
                BattleBtnObj.buttons[0].onClick.Add(new EventDelegate(() => OnPushBattleBtn()));

                DeckViewBtnObj.buttons[0].onClick.Clear();
                DeckViewBtnObj.buttons[0].onClick.Add(new EventDelegate(() => OnPushDetailBtnOpen()));

                DeckCodeBtnObj.buttons[0].onClick.Clear();
                DeckCodeBtnObj.buttons[0].onClick.Add(new EventDelegate(() =>
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
                    // The loading overlay stays up until GenerateDeckCodeSuccessful closes it; the
                    // request carries the 2Pick deck's class id and card ids.
                    UIManager.GetInstance().createInSceneCenterLoading(false, false, true);

                    GenerateDeckCodeTask task = new GenerateDeckCodeTask();
                    TwoPickDeck tp = Data.TwoPickInfo.deckInfo;
                    int class_id = tp.classId;
                    task.SetParameter(class_id, GenerateDeckCodeTask.SubmitDeckType.TWO_PICK, tp.cardIds, null);
                    StartCoroutine(Toolbox.NetworkManager.Connect(task, GenerateDeckCodeSuccessful, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode));
                }));

                RetireBtnObj.buttons[0].onClick.Clear();
                RetireBtnObj.buttons[0].onClick.Add(new EventDelegate(() => OnPushRetireBtn()));

                // Runs alongside the base start below rather than blocking it.
                StartCoroutine(WaitForSetup());

                base.onFirstStart();
            }
        }
    }
    public static TwoPickUI GetInstance()
    {
        return main;
    }

    /// <summary>
    /// onOpen
    /// </summary>
    protected override void onOpen()
    {
        // Every open restarts from SCENE_INIT so the next onMove requests fresh arena data; the
        // four once-only flags and the retire flag are cleared with it.
        Step = STEP.SCENE_INIT;

        isClassSelect = false;
        isCardPick = false;
        isBattleReady = false;
        isResult = false;
        isRetire = false;
        //リザルトからのOpenの場合進行ステップは終了なのでMatchingUIを表示がされる。
        //表示直後に座標をUpdate内で一時的に動かしてUpdate終了後に直している。
        //なのでリザルトから戻って来た時にUI座標がおかしなことなってるのでここで初期化。
        MatchingPanel.gameObject.SetActive(false);
        _notColliderObject.SetActive(false);
        // Re-enables the battle button, which OnPushBattleBtn disables on every press, and removes
        // the grey that the result step puts on the retire button.
        BattleBtnObj.buttons[0].isEnabled = true;
        UIManager.SetObjectToGrey(RetireBtnObj.buttons[0].gameObject, false);
        if (Step != STEP.SCENE_INIT) CreateFadeOpen();

        base.onOpen();
    }

    /// <summary>
    /// onClose
    /// </summary>
    protected override void onClose()
    {
        // 何かのタイミングで消えていると思うんですが、無いとメモリが溜まって行き落ちます。多分何かのタイミング修正で消える？(メモリ見るとこうなるってだけでそれ以上の解析方法は無い))
        if (assetPathList != null) Toolbox.ResourcesManager.RemoveAssetGroup(assetPathList);

        // 各プレハブ（親オブジェクトではない）からResourcesで取ってきたオブジェクトを削除
        _cardSelectClass.RemoveData();
        // Child views release what they loaded; the ResourceHandler may be the one that
        // ShowReceivedDialog added.
        _uiCardListClass.RemoveData();
        ResourceHandler res = gameObject.GetComponent<ResourceHandler>();
        if (res != null)
        {
            res.UnloadAll();
        }

        // Relies on the STEP order: only SCENE_BATTLE_OK and SCENE_RESULT pass this check.
        if (Step >= STEP.SCENE_BATTLE_OK)
        {
            UIManager.GetInstance().ShowFooterMenu(false);
        }
    }

    /// <summary>
    /// 画面がフェードアウトしてきます。
    /// </summary>
    private void CreateFadeOpen()
    {
      // Signals UIManager that this view is ready; Init_Coroutine also calls it through Invoke by
      // name after 0.3 s, so renaming it breaks that call.
      UIManager.GetInstance().OnReadyViewScene();
    }

    /// <summary>
    /// 外からの進行トリガー説明
    /// TaskManagerからのトリガー
    /// 1:アリーナTopUIからのメニュー開き OnMoveから
    /// 2:カード決定での通信終了
    /// 3:バトル結果からの戻り画面移動
    /// </summary>

    // DL待ちの時間制限に引っかかるのでスタートを待つ
    IEnumerator WaitForSetup()
    {
        // Polls once per frame until the global load flag is set, then clears isFirstLoad.
        while (!Global.IS_LOAD_ALLDONE)
        {
            yield return null;
        }

        if (isFirstLoad)
        {
            isFirstLoad = false;
        }
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override void assetBundleEnd()
    {
        base.assetBundleEnd();
    }

    public override void onMove()
    {
        base.onMove();
        switch (Step)
        {
            case STEP.SCENE_INIT:
                // Requests the arena top data with this GameObject and the method name Init, then
                // moves to SCENE_INIT_WAIT so repeated onMove calls do not send a second request.
                TaskManager.GetInstance().StartArenaTopTaskData(gameObject, "Init", (int)eARENA_MODE.TWOPICK);
                // 二重処理アニメーション防止用ステップ(OnMoveで入った時、onMoveで二回以上入らないように）
                Step = STEP.SCENE_INIT_WAIT;
                break;
            // Does nothing until Init_Coroutine sets the next step from the returned prepare
            // state.
            case STEP.SCENE_INIT_WAIT:
                break;
            case STEP.SCENE_ENTRY:
                // Sends the prepare request; return_arenaPrepare later sets SCENE_CLASS_SEL.
                Entry();
                // 二重処理アニメーション防止用ステップ(OnMoveで入った時、onMoveで二回以上入らないように）
                Step = STEP.SCENE_ENTRY_WAIT;
                break;
            case STEP.SCENE_ENTRY_WAIT:
                // 二重処理アニメーション防止用のステップなので何も処理しない。
                break;
            case STEP.SCENE_CLASS_SEL:
                // クラス選択が終わり労ワークの通信が終わった時、一度だけ入るif
                if (!isClassSelect)
                {
                    // The class-select child handles the choice; this step only records its flag
                    // and waits for ClassCharaSet.
                    isClassSelect = true;
                }
                break;
            case STEP.SCENE_CARD_PICK:
                // カード選択決定通信が終了し結果が返って来て時に一度だけ入るif
                if (!isCardPick)
                {
                    isCardPick = true;
                    // Swaps the class-select view for the card-pick view once per open and
                    // initialises the card-pick view.
                    _classSelectClass.gameObject.SetActive(false);
                    _cardSelectClass.gameObject.SetActive(true);

                    _cardSelectClass.Init();
                }
                break;
            case STEP.SCENE_BATTLE_OK:
                // リザルトからの戻った時に通るif
                if (!isBattleReady)
                {
                    isBattleReady = true;
                    // The label carries the number of the next battle: with 2 results recorded,
                    // Arena_0051 gets "3".
                    BattleBtnObj.labels[0].text = Data.SystemText.Get("Arena_0051", (Data.TwoPickInfo.battleResult.resultList.Count + 1).ToString());
                    RewardGrpObj.objs[0].SetActive(true);//箱表示
                    RewardGrpObj.objs[1].SetActive(true);//矢印表示
                    RewardGrpObj.objs[2].SetActive(true);//報酬表示
                    RewardGrpObj.labels[0].text = Data.SystemText.Get("Arena_0017");//現在の報酬
                    RewardGrpObj.labels[1].text = Data.SystemText.Get("Arena_0018");//次の報酬
                    UIManager.GetInstance().ShowFooterMenu(true);

                    // SetUpMatching may move Step on to SCENE_RESULT when no more battles can be
                    // played, so the result case then runs on a later onMove.
                    SetUpMatching();
                }
                break;
            case STEP.SCENE_RESULT:
                if (!isResult)
                {
                    isResult = true;

                    // Greys the retire button; unless the run ended by retiring, the battle button
                    // gets the Arena_0027 label, and pressing it then leads to Finish through
                    // OnPushBattleBtn.
                    UIManager.SetObjectToGrey(RetireBtnObj.buttons[0].gameObject, true);

                    if (!isRetire)
                    {
                        BattleBtnObj.labels[0].text = Data.SystemText.Get("Arena_0027");
                    }

                    // Only the current reward box stays visible; the arrow and the next-reward box
                    // are hidden.
                    RewardGrpObj.objs[0].SetActive(true);//箱表示
                    RewardGrpObj.objs[1].SetActive(false);//矢印非表示
                    RewardGrpObj.objs[2].SetActive(false);//報酬非表示

                }

                break;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Init()
    {
        // Starts Init_Coroutine, which loads the deck's assets and chooses the starting step.
        StartCoroutine(Init_Coroutine());
    }

    private IEnumerator Init_Coroutine()
    {
        TwoPickDeck userArenaDeck = Data.TwoPickInfo.deckInfo;

        // Cleared by the load callback; the loop below waits on it each frame.
        bool is_load = true;

        List<string> loadAssetList = new List<string>();




        // 2なら職業選択の答え合わせ
        if (Data.TwoPickInfo.GetPrepareState() == TwoPickInfo.PREPARE_STATE.CARD_SELECT ||
            Data.TwoPickInfo.GetPrepareState() == TwoPickInfo.PREPARE_STATE.SETTING_COMPLETED)
        {
            // Once a class has been chosen, the saved selected class decides the skin, and that
            // skin's class character base image is added to the load list.
            selectClassId = Data.TwoPickInfo.classInfo.selectedClassId;
            selectSkinId = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(selectClassId, true).skin_id;
            loadAssetList.Add(Toolbox.ResourcesManager.GetAssetTypePath(
                                  selectSkinId.ToString("00"),
                                  ResourcesManager.AssetLoadPathType.ClassCharaBase,
                                  false));
        }

        //認証で帰ってきたデータから読み込みに必要な情報を抜き出す
        List<int> cardList = new List<int>();
        // Add each card's ID to cardList
        if (userArenaDeck != null)
        {
            // A null deck leaves the list empty; the card list then reports the files needed for
            // the deck's cards.
            cardList.AddRange(userArenaDeck.cardIds);
        }
        // Get card resources to load from the card IDs
        loadAssetList.AddRange(_uiCardListClass.GetLoadFileList(cardList));

        if (loadAssetList.Count > 0)
        {
            //非同期ロード
            StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(loadAssetList, (() => is_load = false)));
            // Recorded in the shared list so onClose can release them.
            assetPathList.AddRange(loadAssetList);

            while (is_load)
            {
                yield return null;
            }
        }

        if (Data.TwoPickInfo.GetPrepareState() == TwoPickInfo.PREPARE_STATE.SETTING_COMPLETED)
        {
            // A finished deck hides the background mask at once.
            _bgMask.SetActive(false);
        }

        if (Data.TwoPickInfo.GetPrepareState() == TwoPickInfo.PREPARE_STATE.CARD_SELECT ||
            Data.TwoPickInfo.GetPrepareState() == TwoPickInfo.PREPARE_STATE.SETTING_COMPLETED)
        {
            // ２だった場合のみリストが生成されている。
            if (userArenaDeck.cardIds.Length >= 30)
            {
                // ClassCharaSet sets SCENE_CARD_PICK, and a deck of 30 or more cards overrides
                // that with SCENE_BATTLE_OK: 30 ids open the matching view, while 20 ids resume
                // picking.
                ClassCharaSet(userArenaDeck.classId);
                Step = STEP.SCENE_BATTLE_OK;
            }
            else
            {
                ClassCharaSet(userArenaDeck.classId);
            }

            // The list is set up with the deck's class and a size of 30, and its close action is
            // OnPushDetailBtnClose on the static instance.
            _uiCardListClass.Init(gameObject, CardDetail, null, GetInstance().OnPushDetailBtnClose, LayerMask.LayerToName(DetailLayer), false, (CardBasePrm.ClanType)userArenaDeck.classId, 30);
            
            var cardIds = new List<int>();
            cardIds.AddRange(userArenaDeck.cardIds);
            // Ids are sorted in the card manager's default order before being added one by one.
            cardIds = UIManager.GetInstance().getUIBase_CardManager().SortIDList(
              cardIds,
              CardMaster.UseType.Default
            );

            for (int i = 0; i < cardIds.Count; i++)  
            {
                _uiCardListClass.addScrollItem(cardIds[i]);
            }

            // In this branch the ready signal is delayed 0.3 s, after the list has been filled.
            Invoke("CreateFadeOpen",0.3f);
        }
        else if (Data.TwoPickInfo.GetPrepareState() == TwoPickInfo.PREPARE_STATE.CLASS_SELECT)
        {
            _classSelectClass.Init(_topBar);
            _classSelectClass.gameObject.SetActive(true);
            // The three candidates come from the saved class info, so reopening during the choice
            // shows the same classes.
            int[] classIds = { Data.TwoPickInfo.classInfo.classId1, Data.TwoPickInfo.classInfo.classId2, Data.TwoPickInfo.classInfo.classId3 };
            _classSelectClass.setClass(classIds);
            Step = STEP.SCENE_CLASS_SEL;
            CreateFadeOpen();
            _uiCardListClass.Init(gameObject, CardDetail, null, GetInstance().OnPushDetailBtnClose, LayerMask.LayerToName(DetailLayer), false, null, 30);
        }
        else
        {
            // No earlier prepare state matched, so Step goes to SCENE_ENTRY and the next onMove
            // sends the prepare request.
            Step = STEP.SCENE_ENTRY;
            CreateFadeOpen();
            _classSelectClass.Init(_topBar);
            _classSelectClass.gameObject.SetActive(true);
            _uiCardListClass.Init(gameObject, CardDetail, null, GetInstance().OnPushDetailBtnClose, LayerMask.LayerToName(DetailLayer), false, null, 30);
        }

        _uiCardListClass.SetShareButtonUse(true);
    }

    public void OnPushDetailBtnOpen()
    {
        // Opens the deck list scrolled back to its start each time.
        _uiCardListClass.SetActive(true);
        _uiCardListClass.ResetScroll();
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
    }
    public void OnPushDetailBtnClose()
    {
        _uiCardListClass.SetActive(false);
    }

    public void OnPushStageSelect()
    {
        // A fresh stage-select object is instantiated on each press and placed in an OK-only
        // dialog.
        var newStageSelect = Instantiate(_stageSelectObject);
        SystemText systemText = Data.SystemText;

        dialog = UIManager.GetInstance().CreateDialogClose(false);
        dialog.SetObj(newStageSelect);
        dialog.SetTitleLabel(systemText.Get("Common_0021"));
        dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
    }

    /// <summary>
    /// バトルボタンが押された時点で5回対戦したら終了
    /// </summary>
    void OnPushBattleBtn()
    {
        // battleNum counts finished battles; maxBattle and the retire flag come from the entry
        // info, not from the local five-battle constant.
        int battleNum = Data.TwoPickInfo.battleResult.resultList.Count;
        int maxBattle = Data.TwoPickInfo.entryInfo.maxBattleCount;
        bool isRetire = Data.TwoPickInfo.entryInfo.isRetire;
        //クライアント側で対戦結果を検出次第、バトルボタンを押せないようにする
        BattleBtnObj.buttons[0].isEnabled = false;
        //ここは何回やっても良いので判定しないで良し
        if (battleNum < maxBattle && !isRetire)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);

            // Swaps the button's first object for its second before leaving the screen.
            BattleBtnObj.objs[0].SetActive(false);
            BattleBtnObj.objs[1].SetActive(true);

            DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();

            TwoPickDeck deck = Data.TwoPickInfo.deckInfo;

            // Without deck card ids nothing more happens and the button stays disabled.
            if (deck.cardIds != null)
            {
                // Sets the battle type, deck entry id, player character for selectClassId and the
                // deck's card ids in DataMgr, then switches to the RankMatch view scene.
                GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.TWO_PICK;
                dataMgr.SetSelectDeckId(deck.entryId);
                // 通常デッキ
                dataMgr.SetSelectDefDeck(false);
                dataMgr.SetPlayerCharaIdByClassId(selectClassId, true);

                dataMgr.SetCurrentDeckData(deck.cardIds);
                dataMgr.SetPlayerSleeveId(3000011L);
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.RankMatch);
            }
            return;
        }
        else if (battleNum == maxBattle || isRetire)
        {
            // Reached when all allowed battles are done or the run was retired; Finish starts the
            // finish task, which names OnGotReward as its return method.
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            Finish();
            return;
        }
    }

    void OnPushRetireBtn()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

        SystemText systemText = Data.SystemText;

        dialog = UIManager.GetInstance().CreateDialogClose(false);

        dialog.SetTitleLabel(systemText.Get("Common_0051"));
        dialog.SetText(systemText.Get("Arena_0026"), false);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
        dialog.SetButtonText(systemText.Get("Dia_Arena_006_Button"), null, null);

        // The dialog returns to OnRetireReady on this object by name, and that method starts the
        // retire task, which names OnRetireFinish.
        dialog.SetReturnMsg(gameObject, "OnRetireReady");

        dialog.SetPanelDepth(2000);
    }

        
    void OnRetireReady()
    {
        TaskManager.GetInstance().StartArenaRetireTaskData(gameObject, "OnRetireFinish", (int)eARENA_MODE.TWOPICK);
    }

    void OnRetireFinish()
    {
        // Jumps straight to SCENE_RESULT and sets isRetire, so OnGotReward hides the next-reward
        // objects and onMove keeps the battle button label.
        Step = STEP.SCENE_RESULT;
        isRetire = true;
        _notColliderObject.SetActive(true);
        GameMgr.GetIns().GetInputMgr().isBackKeyEnable = false;
        StartCoroutine(OnGotReward());
    }


    void Finish()
    {
        TaskManager.GetInstance().StartArenaFinishTaskData(gameObject, "OnGotReward", (int)eARENA_MODE.TWOPICK);
    }

    IEnumerator OnGotReward()
    {
        // Input stays blocked and the back key disabled for the whole box animation; both are
        // released just before the reward dialog.
        _notColliderObject.SetActive(true);
        GameMgr.GetIns().GetInputMgr().isBackKeyEnable = false;

        List<string> loadList = new List<string>();

        // The effect is chosen by wins plus one: 0 wins loads cmn_arena_treasure_1, and 3 wins
        // loads cmn_arena_treasure_4.
        string loadEffectName = "cmn_arena_treasure_" + (Data.TwoPickInfo.battleResult.winCount + 1).ToString();
        loadList.Add(Toolbox.ResourcesManager.GetAssetTypePath(
                         loadEffectName,
                         ResourcesManager.AssetLoadPathType.Effect2D));
        yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(loadList));
        // Effect paths and the particle shader assets join assetPathList so onClose releases them.
        assetPathList.AddRange(loadList);

        GameObject tresureEffectObject = Instantiate(Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(loadEffectName, ResourcesManager.AssetLoadPathType.Effect2D, true), true) as GameObject);
        // Parented to the get-item box object and kept hidden until the box has moved.
        tresureEffectObject.transform.SetParent(RewardGrpObj.objs[(int)REWARD_GET_ITEM_OBJ].transform);
        tresureEffectObject.transform.localPosition = Vector3.zero;
        assetPathList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(tresureEffectObject));
        tresureEffectObject.SetActive(false);

        if (isRetire)
        {
            RewardGrpObj.objs[(int)REWARD_ARROW_OBJ].SetActive(false);
            RewardGrpObj.objs[(int)REWARD_NEXT_BASE_OBJ].SetActive(false);
        }
        RewardGrpObj.objs[(int)REWARD_GET_BASE_OBJ].SetActive(true);
        RewardGrpObj.objs[(int)REWARD_GET_TITLE_OBJ].SetActive(false);

        // Moves the current box to TRESURE_BOX_TARGET_POS over 0.5 s; the 1 s wait below covers
        // the move before the box sprite is hidden and the effect is shown in its place.
        iTween.MoveTo(RewardGrpObj.objs[(int)REWARD_GET_BASE_OBJ], iTween.Hash("position", TRESURE_BOX_TARGET_POS, "time", 0.5f, "delay", 0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_2PICK_BOX_OPEN);
        yield return new WaitForSeconds(1f);
        RewardGrpObj.objs[(int)REWARD_GET_ITEM_OBJ].GetComponent<UISprite>().enabled = false;
        tresureEffectObject.SetActive(true);

        // Gives the effect 2.5 s before input returns and the received-reward dialog opens.
        yield return new WaitForSeconds(2.50f);

        _notColliderObject.SetActive(false);
        GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;

        ShowReceivedDialog();
    }

    private void GenerateDeckCodeSuccessful(NetworkTask.ResultCode error)
    {
        // Closes the overlay opened by the deck code button, then shows the returned code with a
        // copy button.
        UIManager.GetInstance().closeInSceneCenterLoading(true, false);
        String deckCode = Data.GenerateDeckCode.deck_code;
        var dialog = UIManager.GetInstance().CreateDialogClose(false);
        dialog.SetSize(DialogBase.Size.S);
        dialog.SetTitleLabel(Data.SystemText.Get("Card_0120"));
        dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
        dialog.SetText(Data.SystemText.Get("Card_0128", deckCode));
        dialog.SetButtonText(Data.SystemText.Get("Card_0133"), Data.SystemText.Get("Common_0008"));
        dialog.onPushButton1 = () =>
        {
            // Copies the code to the clipboard and confirms with a second dialog that shows it.
            NativePluginWrapper.SetStringToClipboard(deckCode);
            UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Card_0132", deckCode));
        };
    }

    /// <summary>
    /// はじめの準備に通信が必要なのでこっちで通信。
    /// データと保持がすべてこっち。
    /// </summary>
    void Entry()
    {
        // mode and payType are sent as ints; return_arenaPrepare is the return method and closes
        // the loading overlay opened next.
        TaskManager.GetInstance().StartArenaPrepareData(gameObject, "return_arenaPrepare", (int)mode, (int)payType);

        UIManager.GetInstance().createInSceneLoading(false, true);
    }

    void return_arenaPrepare()
    {
        UIManager.GetInstance().closeInSceneLoading(true);
        // On entry the candidates come from the entry response, while Init_Coroutine uses the
        // saved class info on reopen.
        int[] classIds = Data.TwoPickEntry.candidateClassIds;
        //候補クラスのIDを代入
        _classSelectClass.setClass(classIds);

        // Refreshes the crystal and rupy counts shown in the UI.
        UIManager.GetInstance().UpDateCrystalNum();
        UIManager.GetInstance().UpDateRupyNum();

        Step = STEP.SCENE_CLASS_SEL;
    }

    #region 遷移先で戻ってくる用処理
    /// <summary>
    /// Used both as the class-select DecideAction and by Init_Coroutine on reopen; it stores the
    /// class and its skin, sets SCENE_CARD_PICK and gives the card list the class's clan.
    /// </summary>
    public void ClassCharaSet(int id)
	{
        selectClassId = id;
        selectSkinId = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(selectClassId, true).skin_id;

        Step = STEP.SCENE_CARD_PICK;

        _uiCardListClass.SetClan((CardBasePrm.ClanType)id);
    }
    #endregion

    #region 画面MOVEしてきた場合の用処理
    private void SetUpMatching()
    {
        //Arena_mat_ui.anchorからみた座標で計算(マジックナンバー的な計算だけどUIなのでこれ以外無いです。)
        const int MAX_BATTLE_COUNT = 5;
        // Battle count, wins and the retire flag are read fresh from the saved results each time
        // the matching view is built.
        int battleNum = Data.TwoPickInfo.battleResult.resultList.Count;
        int winNum = Data.TwoPickInfo.battleResult.winCount;
        bool isRetire = Data.TwoPickInfo.entryInfo.isRetire;

        //
        //Icon_Orbの更新
        //

        if (battleNum < MAX_BATTLE_COUNT)
        {
            // The selector marks the next battle and is hidden once five battles are recorded.
            SelecterObj.gameObject.SetActive(true);
        }
        else
        {
            SelecterObj.gameObject.SetActive(false);
        }

        //爆破エフェクト数の初期化
        _loadEffectNum = 0;

        // Each orb's state follows its index against battleNum: with 2 played, orbs 0 and 1 show
        // win or lose at full size, orb 2 takes the selector, and orbs 3 and 4 shrink to
        // OrbMinSize as empty orbs.
        for (int i = 0; i < MAX_BATTLE_COUNT; i++)
        {
            BattleOrbs[i].objs[(int)eBattleButtonObjIndex.WaitEffect].SetActive(false);
            BattleOrbs[i].objs[(int)eBattleButtonObjIndex.DecideEffect].SetActive(false);

            // Copied on each pass so each load callback refers to its own orb.
            int orbNumber = i;

            //	クラス選択が終わり、バトル終了するまで
            if (i < battleNum)
            {
                // ボタンの大きさ調整
                BattleOrbs[i].sprites[0].width = OrbNormalSize;
                BattleOrbs[i].sprites[0].height = OrbNormalSize;

                //表示を隠していたボタンラベルを表示
                BattleOrbs[i].labels[0].gameObject.SetActive(true);
                BattleOrbs[i].sprites[0].spriteName = Data.TwoPickInfo.battleResult.resultList[i] ? IconWinStr : IconLoseStr;
                // Counts one pending effect per played orb; the callback below decrements it once
                // that orb's effect has loaded.
                _loadEffectNum++;

                //もし勝っていたら
                if (Data.TwoPickInfo.battleResult.resultList[i])
                {
                    BattleOrbs[i].labels[WIN_LABEL].gameObject.SetActive(true);
                    BattleOrbs[i].labels[LOSE_LABEL].gameObject.SetActive(false);

                    // Win orbs load the WaitEffect object and lose orbs the DecideEffect object;
                    // on load the object is queued in _effectObjectList instead of being shown, so
                    // it appears only after the character tween ends.
                    assetPathList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(
                                               BattleOrbs[i].objs[(int)eBattleButtonObjIndex.WaitEffect].gameObject, () =>
                {
                    _effectObjectList.Add(BattleOrbs[orbNumber].objs[(int)eBattleButtonObjIndex.WaitEffect]);

                    _loadEffectNum--;
                }));
                }
                //負けていたら
                else
                {
                    BattleOrbs[i].labels[WIN_LABEL].gameObject.SetActive(false);
                    BattleOrbs[i].labels[LOSE_LABEL].gameObject.SetActive(true);

                    assetPathList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(
                                               BattleOrbs[i].objs[(int)eBattleButtonObjIndex.DecideEffect].gameObject, () =>
                {
                    _effectObjectList.Add(BattleOrbs[orbNumber].objs[(int)eBattleButtonObjIndex.DecideEffect]);

                    _loadEffectNum--;
                }));
                }
            }
            //			それ以外
            //				次にこなすべき対戦数
            //				真っ白、背景透明
            else if (i > battleNum)
            {
                BattleOrbs[i].labels[TITLE_LABEL].gameObject.SetActive(true);
                BattleOrbs[i].labels[WIN_LABEL].gameObject.SetActive(false);
                BattleOrbs[i].labels[LOSE_LABEL].gameObject.SetActive(false);

                BattleOrbs[i].sprites[0].spriteName = IconNormalStr;
                BattleOrbs[i].sprites[0].width = OrbMinSize;
                BattleOrbs[i].sprites[0].height = OrbMinSize;
            }
            else
            {
                BattleOrbs[i].labels[TITLE_LABEL].gameObject.SetActive(true);
                BattleOrbs[i].labels[WIN_LABEL].gameObject.SetActive(false);
                BattleOrbs[i].labels[LOSE_LABEL].gameObject.SetActive(false);

                BattleOrbs[i].sprites[0].spriteName = IconNormalStr;

                //セレクターを次の対戦表示に移動する
                SelecterObj.transform.SetParent(BattleOrbs[i].gameObject.transform);
                // Moves the single selector object under this orb, at the orb sprite's position.
                SelecterObj.transform.localPosition = BattleOrbs[i].sprites[0].transform.localPosition;
            }
        }

        //
        //残りのUI処理
        //

        WinLabel.text = winNum.ToString();

        //ここでフェードアウトの改善案
        //１、座標を保存しておく　座標の保存は最初の描画のOnStartの時点で保存しておく
        //２、Changeシーンの時、座標を前進方向に１画面分動かして追加表示
        //３、MatchingPanelをアタッチしているPanelにAlphaを一瞬0に持ってきて表示してから戻す

        MatchingPanel.gameObject.SetActive(true);
        // The panel is active but transparent until StartMatchingUI has placed the objects at
        // their start positions after the fade.
        MatchingPanel.alpha = 0;

        //箱の表示更新
        RewardGrpObj.objs[(int)REWARD_GET_ITEM_OBJ].GetComponent<UISprite>().spriteName = string.Format(ITEM_BOX_FILE_NAME, winNum.ToString("00"));
        // With five battles played there is no next box, so only the current box sprite is
        // updated.
        if (battleNum < MAX_BATTLE_COUNT)
        {
            RewardGrpObj.objs[(int)REWARD_NEXT_ITEM_OBJ].GetComponent<UISprite>().spriteName = string.Format(ITEM_BOX_FILE_NAME, (winNum + 1).ToString("00"));
        }

        //次に戦えない場合はリザルト進行ステップへ
        if (battleNum >= MAX_BATTLE_COUNT || isRetire) Step = STEP.SCENE_RESULT;

        //
        //ユーザーのクラス
        //
        selectClassId = Data.TwoPickInfo.classInfo.selectedClassId;
        // Class and skin are read again from the saved class info, and the base texture is loaded
        // from the path that Init_Coroutine queued.
        selectSkinId = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(selectClassId, true).skin_id;

        // ファイル名を作成（例 01_base）  
            Texture load_tex = Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(
                                                             selectSkinId.ToString("00"),
                                                             ResourcesManager.AssetLoadPathType.ClassCharaBase, true), true) as Texture;
            ClassCharacterTexture.mainTexture = load_tex;

            // Both battle button effects start hidden; ActiveButtonEffect shows the wait effect
            // once its shader has loaded.
            BattleBtnObj.objs[(int)eBattleButtonObjIndex.WaitEffect].SetActive(false);
            BattleBtnObj.objs[(int)eBattleButtonObjIndex.DecideEffect].SetActive(false);

            // Fades the background mask to zero alpha over 0.5 s.
            TweenAlpha.Begin(_bgMask, 0.5f, 0);

            StartCoroutine(StartMatchingUI());
    }

    /// <summary>
    /// Matching前画面の表示
    /// </summary>
    private IEnumerator StartMatchingUI()
    {
        //フェードが終わるまで待ってから処理を始める
        while (UIManager.GetInstance().isFading())
        {
            yield return null;
        }
        //移動の終了座標を再代入
        ClassCharacterTexture.transform.localPosition = defPosDict["ClassObj"] + LEADER_ENTRY_POSITION;
        // Each object starts at its recorded position plus an entry offset and is tweened back
        // over 0.5 s with easeOutExpo: the character at once, the window after 0.2 s and the
        // button after 0.5 s. The character's tween completion calls OnCompleteWindowMoveTween.
        BattleBtnObj.transform.localPosition = defPosDict["BattleBtnObj"] + BATTLE_BUTTON_ENTRY_POSITION;
        WindowObj.transform.localPosition = defPosDict["WindowObj"] + WINDOW_ENTRY_POSITION;

        // The panel is shown only after the objects have been moved to their start positions.
        MatchingPanel.alpha = 1;

        //クラスブロマイドを右から移動

        iTween.MoveTo(
            ClassCharacterTexture.gameObject,
            iTween.Hash("position",
                        defPosDict["ClassObj"],
                        "time",
                        0.5f,
                        "delay",
                        0f,
                        "islocal",
                        true,
                        "easetype",
                        iTween.EaseType.easeOutExpo,
                        "oncomplete",
                        "OnCompleteWindowMoveTween",
                        "oncompletetarget",
                        gameObject)
        );
        //ウィンドウを上から移動
        iTween.MoveTo(
            WindowObj,
            iTween.Hash("position",
                        defPosDict["WindowObj"],
                        "time",
                        0.5f,
                        "delay",
                        0.2f,
                        "islocal",
                        true,
                        "easetype",
                        iTween.EaseType.easeOutExpo)
        );
        //ウィンドウが画面内に入った時に流すSE
        StartCoroutine(WindowMoveSePlay());

        //ボタンを左から移動
        iTween.MoveTo(
            BattleBtnObj.gameObject,
            iTween.Hash("position",
                        defPosDict["BattleBtnObj"],
                        "time",
                        0.5f,
                        "delay",
                        0.5f,
                        "islocal",
                        true,
                        "easetype",
                        iTween.EaseType.easeOutExpo,
                        "oncomplete", "OnCompleteBtnMoveTween",
                        "oncompletetarget", gameObject)
        );
        // ActiveButtonEffect runs as the callback once the battle button's wait effect has been
        // set up.
        assetPathList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(BattleBtnObj.objs[(int)eBattleButtonObjIndex.WaitEffect].gameObject, ActiveButtonEffect));
    }

    /// <summary>
    /// ウィンドウが入場完了してからエフェクト生成する(後ろに表示されないようにする)
    /// </summary>
    private void OnCompleteWindowMoveTween()
    {
        StartCoroutine(LoadEffectWaitCoroutine());
    }

    /// <summary>
    /// エフェクト読み込みタイミング待ち
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadEffectWaitCoroutine()
    {
        // Waits until every orb effect counted in SetUpMatching has loaded, then activates all the
        // queued objects; with no played battles the count is 0 and the loop ends at once.
        while (_loadEffectNum > 0)
        {
            yield return null;
        }

        for (int i = 0; i < _effectObjectList.Count; i++)
        {
            _effectObjectList[i].SetActive(true);
        }
    }

    /// <summary>
    /// ウィンドウが画面内に入った時に流すSE
    /// </summary>
    /// <returns></returns>
    private IEnumerator WindowMoveSePlay()
    {
        var windowBaseSprite = WindowObj.GetComponent<UISprite>();
        var parenetPanel = windowBaseSprite.transform.parent.GetComponent<UIPanel>();
        while (true)
        {
            // Checks every frame whether the window sprite is inside its parent panel's visible
            // area, plays the SE once it is, then stops.
            if (parenetPanel.IsVisible(windowBaseSprite))
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_WINDOW_MOVE);
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// バトルボタンのエフェクト読み込み完了時に呼ばれる
    /// </summary>
    private void ActiveButtonEffect()
    {
        BattleBtnObj.objs[(int)eBattleButtonObjIndex.WaitEffect].SetActive(true);
    }
    #endregion

    #region もらった報酬の付与用Dirologの表示
    /// <summary>
    /// ダイアログの表示でTopUIに飛ばす
    /// </summary>
    protected void ShowReceivedDialog()
    {
        // Adds the reward component and a ResourceHandler only if missing, so repeated calls reuse
        // them; onClose unloads that handler.
        ReceiveReward _ReceiveReward_script = NGUITools.AddMissingComponent<ReceiveReward>(gameObject);
		
        List<ReceivedReward> rewards = Data.TwoPickInfo.entryRewardList;
        SystemText systemText = Data.SystemText;
        DialogBase dia = UIManager.GetInstance().CreateDialogClose(false);

        dia.SetTitleLabel(systemText.Get("Mail_0021"));
        dia.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
        dia.SetButtonText(systemText.Get("System_0010"), null, null);
        dia.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
        // Closing the dialog leaves the arena for MyPage, which ends the result flow.
        dia.OnClose = () =>
        {
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
        };

        dia.SetScrollViewActive(true);
        ResourceHandler res = NGUITools.AddMissingComponent<ResourceHandler>(gameObject);
        // Rewards come from the entry reward list and are shown in the dialog's scroll view, using
        // ReceiveObject.
        _ReceiveReward_script.ShowReadDialog(rewards, ReceiveObject, gameObject, res, dia);
    }


    /// :::::::::::::::::::::::::::::
    /// Enum定義
    /// :::::::::::::::::::::::::::::
    #region Enum
    public enum STEP
    {
        /// <summary>
        /// Order matters: onClose compares Step with &gt;= SCENE_BATTLE_OK, so the post-battle
        /// steps must stay last.
        /// </summary>
        SCENE_INIT,
        SCENE_INIT_WAIT,
        SCENE_ENTRY,
        SCENE_ENTRY_WAIT,
        SCENE_CLASS_SEL,
        SCENE_CARD_PICK,
        SCENE_BATTLE_OK,
        SCENE_RESULT,
    };

    /// <summary>
    /// Values are cast to int for the arena tasks, and TWOPICK is 1.
    /// </summary>
    public enum eARENA_MODE
    {
        NONE = 0,//第二引数多いので0を使用せず。1つずれます。
        TWOPICK,
    }

    /// <summary>
    /// Indices into objs for both the battle orbs and the battle button: the wait effect and the
    /// decide effect.
    /// </summary>
    private enum eBattleButtonObjIndex
    {
        WaitEffect,
        DecideEffect,
    }
    #endregion
    #endregion
}
