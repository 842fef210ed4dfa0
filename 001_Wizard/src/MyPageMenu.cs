/*
 * Runs the main menu screen: it builds seven page objects from prefabs, keeps one visible at a
 * time, and manages the shared top bar, the footer state, the tutorial guide effect and a
 * maintenance banner. When the screen opens, onOpen calls OpenSetup to create the pages and then
 * starts the Setup coroutine. Setup waits for the tutorial effects, fetches data from the server
 * through GetMyPageInfo, loads the card panel textures and fades the view in. The static
 * OnMyPageOpen coroutine waits for IsMyPageRequestEnd, which the server callback sets, and then
 * calls ChangeMenu; GetMyPageInfo waits for ChangeMenu's _changeMenuCalled flag before it tells
 * the pages that data has arrived. onClose destroys the pages and clears _isSetupFinish, so the
 * next open rebuilds everything.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Wizard;
using Cute;

/*****************************************************
 * マイページメインメニュー
 * 目次・お知らせメニュー
+****************************************************/
public class MyPageMenu : UIBase
{
    /// <summary>
    /// Fade-over time passed to Stop_Play_BGM when the home BGM starts, which happens only on the
    /// first completed setup.
    /// </summary>
    private const float TRANSITIONAL_BGM_DELAY_TIME = 0.5f;
    /// <summary>
    /// Panel depth set on every dialog made by CreateDialogForTutorial.
    /// </summary>
    private const int TUTORIAL_DIALOG_DEPTH = 3000;

    // インスタンス
    private static MyPageMenu _instance;
    
    /// <summary>
    /// Slot numbers into _pagePrefab, _pageInstance and _pageItem, also passed to the footer and
    /// ChangeMenu. CreateMyPageItem reads slots 0, 2, 3, 4 and 5 as literals, which must stay in
    /// step with these values.
    /// </summary>
    public const int HOME_INDEX = 0;
    public const int STORY_INDEX = 1;
    public const int BATTLE_INDEX = 2;
    public const int ARENA_INDEX = 3;
    public const int DECK_INDEX = 4;
    public const int SHOP_INDEX = 5;
    public const int OTHER_INDEX = 6;

    /// <summary>
    /// Length of all three page arrays. It must be greater than the largest index constant
    /// (OTHER_INDEX = 6), or the assignments in Awake go out of range.
    /// </summary>
    private const int MYPAGE_ITEM_MAX = 7;    //要素数

    // お知らせウィンドウ表示アニメーション時間
    private const float TWEEN_DISTANCE_X_MOVE_NAME_FRAME = 450f;
    /// <summary>
    /// HideNameWindow moves the name window 450 local units to the left of wherever it currently
    /// is.
    /// </summary>
    private const float TWEEN_DELAY_MOVE_NAME_FRAME = 0.0f;

    // 戻るボタン表示アニメーション時間
    private const float TWEEN_DISTANCE_Y_BACK_BUTTON = 500f;
    /// <summary>
    /// SetBackButtonEnable tweens the title and back button down from 500 units above their
    /// restored positions, starting 0.1 s late.
    /// </summary>
    private const float TWEEN_DELAY_BACK_BUTTON = 0.1f;

    /// <summary>
    /// Duration shared by every top-bar tween in this class.
    /// </summary>
    private const float TWEEN_TIME_TOP_BAR = 0.3f;

    /// <summary>
    /// Filled in Awake from the seven serialized prefabs, so each index constant selects its
    /// prefab.
    /// </summary>
    private GameObject[] _pagePrefab = null;
    [SerializeField] private GameObject _pagePrefabHome = null;
    [SerializeField] private GameObject _pagePrefabSoroPlay = null;
    [SerializeField] private GameObject _pagePrefabBattle = null;
    [SerializeField] private GameObject _pagePrefabArena = null;
    [SerializeField] private GameObject _pagePrefabCard = null;
    [SerializeField] private GameObject _pagePrefabShop = null;
    [SerializeField] private GameObject _pagePrefabOther = null;

    // マイページのゲームオブジェクトルート
    [SerializeField] private GameObject _myPageLayerRoot;

    /// <summary>
    /// Home element that lives outside the page prefabs. It is handed to the home page and used for
    /// card-load status, tutorial mode and card-circle reloads.
    /// </summary>
    [SerializeField] private MyPageHomeStatic _homeStatic = null;

    [SerializeField] private Wizard.MyPageMaintenanceNotification _maintenanceNotificationPrefab = null;

    /// <summary>
    /// Holds at most one live notification, because ShowMaintenanceNotification destroys the old
    /// one before creating a new one.
    /// </summary>
    private Wizard.MyPageMaintenanceNotification _maintenanceNotification = null;

    // ページのインスタンス
    private GameObject[] _pageInstance = null;

    // ページの操作クラス
    private MyPageItem[] _pageItem = null;

    // 選択中のインデックス
    private int _currentIndex = 0;

    // 各ページがアクティブになった場合に参照できるように
    private MyPageItemBattle _pageItemBattle = null;

    /// <summary>
    /// Typed handles on specific page instances. They are set in CreateMyPageItem and nulled in
    /// DestroyMyPageItem, so they are valid only between open and close.
    /// </summary>
    private MyPageItemHome _pageItemHome = null;
    private MyPageItemShop _pageItemShop = null;

    private MyPageItemArena _pageItemArena = null;
    private MyPageItemCard _pageItemCard = null;

    // 招待されている際のフラグ
    private bool _isEnableRoomInvite = false;

    /// <summary>
    /// Recorded in Awake before any tween moves the window; SetNameBarEnable tweens back to this
    /// absolute x.
    /// </summary>
    private float _nameWindowDefaultX;

    /// <summary>
    /// Set by ChangeMenu and consumed by GetMyPageInfo, which waits for it, resets it, and then
    /// calls OnMyPageInfoReceive on every page.
    /// </summary>
    private bool _changeMenuCalled = false;

    // リロード時にセットアップ処理を複数回呼ばれないように
    private bool _isSetupFinish = false;

    // チュートリアル中に使用するエフェクト
    private Transform _firstGuidEffectParent = null;

    /// <summary>
    /// Paths loaded for this screen: the tutorial effect files added in Setup and the card panel
    /// textures added in LoadResource. UnloadResource releases them as one group and empties the
    /// list.
    /// </summary>
    private List<string> _loadFileList = new List<string>();

    /// <summary>
    /// Set only inside LoadResource's completion callback and never cleared here. Later opens
    /// therefore skip loading, and CreateMyPageItem attaches the textures directly.
    /// </summary>
    private bool _loadResourceFinish = false;
    /// <summary>
    /// Cleared by the first SetupFinish, so the BGM switch, the wait on the background effect and
    /// the removal of the title view happen once.
    /// </summary>
    private bool _isFirstLoad = true;

    /// <summary>
    /// Handshake between coroutines: OnMyPageOpen sets it false and polls it, and
    /// OnRequestMyPageLoad sets it true after the my-page request returns.
    /// </summary>
    public static bool IsMyPageRequestEnd { get; set; } = false;

    /// <summary>
    /// Assigned in Awake and again in onFirstStart; the static helpers read it through this
    /// property.
    /// </summary>
    public static MyPageMenu Instance
    {
        get{ return _instance; }
    }

    public bool IsEnableRoomInvite
    {
        get { return _isEnableRoomInvite; }
    }

    public TopBar TopBar { get; set; } = null;

    public MyPageItemHome HomeMenu
    {
        get { return _pageItemHome; }
    }

    public MyPageItemBattle BattleMenu
    {
        get{ return _pageItemBattle; }
    }

    public bool IsCardLoadFinish
    {
        get { return _homeStatic.CardLoadFinish; }
    }

    /// <summary>
    /// True until the tutorial step reaches StepFinish. It blocks the name-window button and turns
    /// FinishFirstTips into a no-op once the tutorial is done.
    /// </summary>
    public bool IsFirstGuild
    {
        get { return Data.Load.data.user_tutorial.TutorialStep != TutorialStep.StepFinish; }
    }

    /// <summary>
    /// Created in Setup's tutorial-effect callback only while the tutorial is unfinished; otherwise
    /// it stays null and SetGuideEffect returns early.
    /// </summary>
    public Effect FirstGuidEffect { get; private set; } = null;

    /// <summary>
    /// Reads the page at _currentIndex, so the pages must exist (after OpenSetup) and the index
    /// must be in range.
    /// </summary>
    public bool IsEnableFooterCurrentMenu { get { return _pageItem[_currentIndex].IsEnableFooterCurrentMenu; } }

    /// <summary>
    /// Uses activeInHierarchy, so it is also false when any parent of the root is inactive.
    /// </summary>
    public bool IsVisible { get { return _myPageLayerRoot.activeInHierarchy; } }

    static readonly string MYPAGE_LAYER_NAME = "MyPage";

    /// <summary>
    /// Maps the serialized prefabs to their index slots, sizes the instance and item arrays to
    /// match, creates the top bar on the MyPage layer under the screen root, and wires the crystal
    /// and name-window buttons.
    /// </summary>
    private void Awake()
    {
        _instance = this;

        _pagePrefab = new GameObject[MYPAGE_ITEM_MAX];
        _pagePrefab[HOME_INDEX]   = _pagePrefabHome;
        _pagePrefab[STORY_INDEX]  = _pagePrefabSoroPlay;
        _pagePrefab[BATTLE_INDEX] = _pagePrefabBattle;
        _pagePrefab[ARENA_INDEX]  = _pagePrefabArena;
        _pagePrefab[DECK_INDEX]   = _pagePrefabCard;
        _pagePrefab[SHOP_INDEX]   = _pagePrefabShop; 
        _pagePrefab[OTHER_INDEX]  = _pagePrefabOther;

        _pageInstance = new GameObject[_pagePrefab.Length];
        _pageItem = new MyPageItem[_pagePrefab.Length];

        TopBar = UIManager.GetInstance().CreateTopBar(this.gameObject, string.Empty, UIManager.ViewScene.None);
        // Moves the whole top-bar hierarchy onto the same layer the rest of this screen uses.
        UIManager.GetInstance().SetLayerRecursive(TopBar.transform, LayerMask.NameToLayer("MyPage"));
        TopBar.BackButtonLabel.text = Data.SystemText.Get("Common_0137");
        TopBar.transform.parent = _myPageLayerRoot.transform;

        // Clearing first makes OnClickCrystalBuyButton the only handler on the button.
        TopBar.BuyCrystalButton.onClick.Clear();
        TopBar.BuyCrystalButton.onClick.Add(new EventDelegate(() => { OnClickCrystalBuyButton(); }));
        UIEventListener.Get(TopBar.NameWindowBg).onClick = delegate (GameObject g){ OnClickNameWindow(); };

        // Must be read before HideNameWindow or SetNameBarEnable move the window.
        this._nameWindowDefaultX = TopBar.NameWindowObject.transform.localPosition.x;
    }

    public override void onFirstStart()
    {
        _instance = this;   //リロードするとAwakeが呼ばれない。staticではあるものの、何かの拍子に代入される以前に参照されないように念のため 
        base.onFirstStart();
    }

    /// <summary>
    /// The _isSetupFinish guard means a repeated open without a close runs no second setup.
    /// OpenSetup must run before Setup, because Setup uses _pageItemShop and LoadResource walks
    /// _pageItem.
    /// </summary>
    protected override void onOpen()
    {
        base.onOpen();
        _myPageLayerRoot.SetActive(true);

        // マイページのリロード前にセットアップを行うと、NGUIのwidgetがおかしくなる
        if(_isSetupFinish == false)
        {
            _isSetupFinish = true;
            OpenSetup();
            StartCoroutine(Setup());
            CommonBackGround.Instance.ChangeMyPageBG();
            assetSetting();
        }
    }

    /// <summary>
    /// Destroying the pages and clearing the flag makes the next onOpen rebuild the pages and rerun
    /// the whole Setup, including the server fetch.
    /// </summary>
    protected override void onClose()
    {
        base.onClose();
        _myPageLayerRoot.SetActive(false);
        DestroyMyPageItem();

        _isSetupFinish = false;
    }

    //閉じない用
    public void OpenSetup()
    {
        CreateMyPageItem();
        foreach(MyPageItem item in _pageItem)
        {
            item.AttachAtlas();
        }
    }

    //このクラスのOnFirstStart ⇒ onOpen で呼ぶと、下層画面を開いた時に呼ばれしまうのでDelegate側から呼ぶ。
    public static IEnumerator OnMyPageOpen(UIManager uiManager, UIManager.ChangeViewSceneParam param)
    {
        IsMyPageRequestEnd = false;

        while(IsMyPageRequestEnd == false)
            yield return null;

        //カード更新フラグが立っていたら対象カード情報を更新する;
        //（章報酬やカード強化を行ったカードの情報を再取得する為）
        if(Data.MyPage.CardUpdateFlag == true)
        {
            if(Instance != null)
                Instance.ReloadCardCircle();

            // Cleared even when there is no instance, so the reload request is dropped in that
            // case.
            Data.MyPage.CardUpdateFlag = false;
        }

        // マイページが開く前にuiManagerが最初のメニューを更新してしまう為、
        // マイページの表示完了後に更新する様遅らせる
        if(Instance != null)
        {
            Instance.ChangeMenu(param.MyPageMenuIndex, param.IsCutCardMotion);
        }
        else
        {
            uiManager._Footer.UpdateCurrentIndex(param.MyPageMenuIndex);
        }
    }

    // ページをインスタンス化する
    private void CreateMyPageItem()
    {
        // Only empty slots are filled. Each new instance is placed under the screen root with an
        // identity local transform and starts inactive until ChangeMenu shows it.
        for (int i = 0; i < _pagePrefab.Length; ++i)
        {
            if (_pageItem[i] != null)
                continue;

            _pageInstance[i] = (GameObject)GameObject.Instantiate(_pagePrefab[i]);
            _pageInstance[i].transform.parent = _myPageLayerRoot.transform;
            _pageInstance[i].transform.localPosition = Vector3.zero;
            _pageInstance[i].transform.localScale = Vector3.one;
            _pageInstance[i].transform.localRotation = Quaternion.identity;

            // インスタンスからMyPageItemを取得する
            _pageItem[i] = _pageInstance[i].GetComponent<MyPageItem>();
            _pageItem[i].Initialize(this);
            _pageInstance[i].SetActive(false);
        }

        // メニュー毎に処理を行うクラスを参照する
        _pageItemHome   = _pageInstance[0].GetComponent<MyPageItemHome>();
        _pageItemBattle = _pageInstance[2].GetComponent<MyPageItemBattle>();
        _pageItemShop   = _pageInstance[5].GetComponent<MyPageItemShop>();

        _pageItemArena  = _pageInstance[3].GetComponent<MyPageItemArena>();
        _pageItemCard   = _pageInstance[4].GetComponent<MyPageItemCard>();

        _pageItemHome.SetHomeStatic(_homeStatic);

        // After the first load the textures are already loaded, so they are attached here instead
        // of going through LoadResource again.
        if(_loadResourceFinish)
        {
            AttachCardPanelTexture();
        }
    }

    /// <summary>
    /// SetGuideEffect may parent the guide effect under a page object, so it is moved back to
    /// _firstGuidEffectParent first to keep it from being destroyed with the page. Each page gets
    /// OnClose before its object is destroyed, and nulled slots let CreateMyPageItem rebuild.
    /// </summary>
    private void DestroyMyPageItem()
    {
        // 親として指定されているガイド中のオブジェクトを削除する前に
        // 親指定を解除する
        if(FirstGuidEffect != null)
        {
            FirstGuidEffect.transform.parent = _firstGuidEffectParent;
        }

        for (int i = 0; i < _pageItem.Length; ++i)
        {
            if (_pageItem[i] != null)
            {
                _pageItem[i].OnClose();
                GameObject.Destroy(_pageItem[i].gameObject);
                _pageItem[i] = null;
            }
        }

        _pageItemHome = null;
        _pageItemBattle = null;
        _pageItemShop = null;

        _pageItemArena = null;
        _pageItemCard = null;
    }

    /// <summary>
    /// Order: reset the convention flag and show the bars, load the tutorial effects (tutorial
    /// only), fetch server data, load textures once, start the tips on the FirstMyPage step, wait
    /// for the card decorations and the background, then finish.
    /// </summary>
    private IEnumerator Setup()
    {
        // 大会フラグをオフにする
        Convention.Offline.IsConventionMode = false;

        if(UIManager.GetInstance() != null)
        {
            TopBar.SetBackButtonEnable(true);

            if(UIManager.GetInstance()._Footer != null)
            {
                UIManager.GetInstance()._Footer.ShowFooterMenu(true);
            }
        }

        // チュートリアルのリソース読み込み処理が終了するまで待機
        bool finishTutorialResouce = true;
        // The effect files are added to _loadFileList so UnloadResource can release them. The
        // callback creates the tap guide hidden, with FirstGuidEffect set before the wait below
        // ends.
        if(Data.Load.data.user_tutorial.TutorialStep != TutorialStep.StepFinish)
        {
            finishTutorialResouce = false;
            _loadFileList.AddRange(GameMgr.GetIns().GetEffectMgr().InitCommonEffect("Json/EffectTutorialData"
                                                                                    , true
                                                                                    , false
                                                                                    , false
                                                                                    , ()=>{
                                                                                        finishTutorialResouce = true;
                                                                                        FirstGuidEffect = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_TUTORIAL_TAP_1, Vector3.zero, Quaternion.identity, -1);
                                                                                        FirstGuidEffect.gameObject.SetActive(false);
            }));
        }

        while(!finishTutorialResouce) yield return null;

        //CardPanelの整備中用の表示を後から読み込んでも良いのだけどかなりのフレームレートが下がったので、できたら数確保するように
        GameMgr.GetIns().GetPrefabMgr().Load("Prefab/UI/Menu/CardPanelMaintenancePlate");

        //情報更新
        yield return StartCoroutine(GetMyPageInfo());

        // LoadResource runs only until its first completion; after that the flag stays true.
        if(_loadResourceFinish == false)
            LoadResource();

        //リソースロードの完了を待つ
        while(!_loadResourceFinish) yield return null;

        if(Data.Load.data.user_tutorial.TutorialStep == TutorialStep.FirstMyPage)
        {
            // Started without being awaited, so setup keeps going while the tips run.
            StartCoroutine(OpenFirstTipsAndGuid(FirstTips.TipsType.MyPage));
        }

        // カードの装飾を取得し終えるまで待機
        while(IsCardLoadFinish == false) yield return null;

        while(CommonBackGround.Instance.IsFinishLod == false) yield return null;

        yield return StartCoroutine(SetupFinish());
    }

    /// <summary>
    /// The first time, it switches to the home BGM, waits for the current background effect's
    /// EffectSetUp to finish and only then destroys the title view before fading in. Later setups
    /// fade in at once.
    /// </summary>
    private IEnumerator SetupFinish()
    {
        if(_isFirstLoad == true)
        {
            _isFirstLoad = false;
            // BGM変更
            // ※タイトルが終了しないと次シーンが走りはじめないので、タイトルを呼ぶのが早い場合には独自にボリューム調整をする必要があります
            GameMgr.GetIns().GetSoundMgr().Stop_Play_BGM(Bgm.BGM_TYPE.HOME, null, TRANSITIONAL_BGM_DELAY_TIME);

            ParticleSystem bgEffect = CommonBackGround.Instance.GetBgEffectNow(CommonBackGround.Instance.BGType);
            while(!bgEffect.GetComponent<EffectSetUp>().isFinished) yield return null;

            UIManager.GetInstance().DestroyView(UIManager.ViewScene.Title);
            bool debugShortCut = false;

            //　最初の画面は表示されていない状態からフェードインする
            if(debugShortCut == false)
            {
                FadeOpen();
            }
        }
        else
        {
            FadeOpen();
        }
    }

    /// <summary>
    /// Tells UIManager this view is ready to show, with no extra delay before the fade-in or the
    /// fade-out.
    /// </summary>
    private void FadeOpen()
    {
        // 準備完了になったらシーン表示する
        // 最初の処理はTitle側で行うので表示しない
        UIManager.GetInstance().OnReadyViewScene(
                        true,
                        /*delayAfterFadeIn */null,
                        /*delayBeforeFadeOut*/ null);
    }

    /// <summary>
    /// Unloads the asset group, destroys the pages and resets the asset bundle settings, in that
    /// order.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        UnloadResource();
        DestroyMyPageItem();
        resetAssetBaundleSetting();
    }

    private void Update()
    {
    }

    void BackKeyCheck()
    {
    }

    // 初めて表示したときのヘルプ表示
    private IEnumerator OpenFirstTipsAndGuid(FirstTips.TipsType type)
    {
        SetTutorialMode();
        _pageItemHome.SetGiftReceiveTutorialMode();
        bool finishTips = false;
        UIManager.GetInstance().StartFirstTips(type, () =>
        {
            finishTips = true;
        });

        while(finishTips == false) yield return null;

        DialogBase dia = CreateDialogForTutorial();
        dia.SetTitleLabel(Data.SystemText.Get("Dia_Home_001_Title"));
        dia.SetText(Data.SystemText.Get("Tutorial_0010"), false);
        dia.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        dia.OnClose = () => { _pageItemHome.SetGuideEffectToGiftButton(); };

        SetGuideToOkOnlyDialog(dia);
        _pageItemHome.SetFirstTips();
    }

    /// <summary>
    /// Waits delayTime seconds and then attaches the guide to the dialog's OK button, skipping this
    /// if the dialog is null by then.
    /// </summary>
    private IEnumerator FirstGuideDelay(DialogBase dialog, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        if(dialog != null)
        {
            SetGuideToOkOnlyDialog(dialog);
        }
    }

    /// <summary>
    /// Places the guide 95 units left of the first button, rotated -90 degrees around z. When the
    /// dialog starts closing, the guide is moved under this object's parent and hidden, so it is
    /// not removed along with the dialog.
    /// </summary>
    public void SetGuideToOkOnlyDialog(DialogBase dialog)
    {
        SetGuideEffect(dialog.Btn1GameObject.transform, new Vector3(-95f, 0f, 0f), -90f);
        dialog.OnCloseStart += () => {
            FirstGuidEffect.transform.parent = this.transform.parent;
            FirstGuidEffect.gameObject.SetActive(false);
        };
    }

    //マイページに示すチュートリアルモード
    public void SetTutorialMode()
    {
        Footer footer = UIManager.GetInstance()._Footer;
        for(int i = 0; i < footer._underButtons.Length; i++)
        {
            footer.SetButtonEnableColorChange(i, false);
        }

        TopBar.BuyCrystalButton.isEnabled = false;

        _homeStatic.SetTutorialMode();

        UIManager.GetInstance()._Footer.ArenaIconDisp(false);
    }

    //チュートリアルモード完了
    public void FinishTutorialMode()
    {
        TopBar.BuyCrystalButton.isEnabled = true;

        _homeStatic.FinishFirstTips();
    }

    /// <summary>
    /// Static so other screens can use it. It makes a non-closing dialog, raises it to
    /// TUTORIAL_DIALOG_DEPTH and puts both the dialog and its back view on the MyPage layer.
    /// </summary>
    public static DialogBase CreateDialogForTutorial()
    {
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
        int mypageLayer = LayerMask.NameToLayer(MYPAGE_LAYER_NAME);
        dialog.SetPanelDepth(TUTORIAL_DIALOG_DEPTH);

        dialog.gameObject.SetLayer(mypageLayer);
        dialog.SetBackViewLayer(mypageLayer);

        return dialog;
    }

    /// <summary>
    /// Does nothing once the tutorial step is StepFinish. Otherwise it stops the guide, re-enables
    /// every footer button and the crystal button, and ends the home page's tips.
    /// </summary>
    public void FinishFirstTips()
    {
        if(IsFirstGuild == false)
        {
            return;
        }

        ResetFirstGuide();

        Footer footer = UIManager.GetInstance()._Footer;

        for(int i = 0; i < footer._underButtons.Length; i++)
        {
            footer.SetButtonEnableColorChange(i, true);
        }

        TopBar.BuyCrystalButton.isEnabled = true;

        _pageItemHome.FinishFirstTips();
    }

    /// <summary>
    /// Stops the guide and reparents it to _firstGuidEffectParent; it does not hide it.
    /// </summary>
    public void ResetFirstGuide()
    {
        if(FirstGuidEffect != null)
        {
            FirstGuidEffect.Stop();
            FirstGuidEffect.transform.parent = _firstGuidEffectParent;
        }
    }

    // マイページ情報を取得する
    private IEnumerator GetMyPageInfo()
    {
        while(Toolbox.NetworkManager == null && Global.IS_LOAD_ALLDONE == false)
        {
            yield return null;
        }

        TopBar.NameLabel.text = PlayerStaticData.UserName;
        TopBar.RupyLabel.gameObject.SetActive(false);
        TopBar.CrystalLabel.gameObject.SetActive(false);
        TopBar.RankTexture.gameObject.SetActive(false);
        TopBar.SetActiveBattlePoint(false);

        // 戦闘記録の時間整合を取る間用に通信中アイコンを表示する
        UIManager uiMgr = UIManager.GetInstance();
        uiMgr.createInSceneCenterLoading(false);

        if(TaskManager.GetInstance().IsMyPageSend() == true)
        {
            LocalLog.SendLastTraceLog();
        }

        // マスター更新月が変わったらマスターデータのリセットを行う
        yield return StartCoroutine(MasterResetMonthTask.MasterReset());

        // ページを取得する
        MyPageTask task = GameMgr.GetIns().GetMyPageTask();

        task.SetParameter();
        // OnRequestMyPageLoad runs as the callback; that is what sets IsMyPageRequestEnd for
        // OnMyPageOpen.
        yield return StartCoroutine(Toolbox.NetworkManager.Connect((NetworkTask)task, OnRequestMyPageLoad));

        while(!(task.isServerResultCodeOK()))
        {
            yield return null;
        }

        // クリスタル値が変わるので↓で初期化される前に
        yield return StartCoroutine(_pageItemShop.CrystalAppeal.Initialize(Data.MyPage.data.ServerUnixTime));

        TopBar.RupyLabel.gameObject.SetActive(true);
        TopBar.CrystalLabel.gameObject.SetActive(true);

        // 終わっていない戦闘があったら
        if(Data.MyPage.data.IsExistUnfinishedBattle)
        {
            // リザルト画面で決着演出を遅延させる時間を確保する
            System.DateTime startTime = DateTime.Now;
            // The wait is measured in wall-clock milliseconds from DateTime.Now. For example, 1500
            // means about 1.5 s of yielded frames.
            while((DateTime.Now - startTime).TotalMilliseconds < Data.MyPage.data.BattleFinishWaitTime)
            {
                yield return null;
            }

            // 戦闘終了処理をクライアントから実行する
            MyPageFinishBattleTask battleFinishTask = new MyPageFinishBattleTask();

            battleFinishTask.SetParameter();
            yield return StartCoroutine(Toolbox.NetworkManager.Connect((NetworkTask)battleFinishTask));

            while(!(task.isServerResultCodeOK()))
            {
                yield return null;
            }
        }
        // ルーム番号が残っていたら
        else if(Data.MyPage.data.IsExistUnfinishedRoom)
        {
        }

        // 章情報取得が完了したら
        uiMgr.closeInSceneCenterLoading(true, false);

        TopBar.RankTexture.gameObject.SetActive(true);
        TopBar.SetActiveBattlePoint(true);

        // 取得した情報からユーザー情報を再構築
        Format highRankFormat = PlayerStaticData.HighRankFormat();
        PlayerStaticData.LoadUserRankTexture(highRankFormat);
            
        PlayerStaticData.AttachUserEmblemTexture(TopBar.EmblemTexture, PlayerStaticData.EmblemTexSize.M);
        PlayerStaticData.AttachUserRankTexture(TopBar.RankTexture, PlayerStaticData.RankTexSize.S);

        // マスター帯はマスターP
        if(PlayerStaticData.IsMasterRank(highRankFormat))
        {
            TopBar.SetBattlePoint(PlayerStaticData.UserMasterPointHighAllFormat(), PlayerStaticData.IsMasterRank(highRankFormat));
        }
        else
        {
            TopBar.SetBattlePoint(PlayerStaticData.UserBattlePointHighFormat(), PlayerStaticData.IsMasterRank(highRankFormat));
        }

        // Held until ChangeMenu runs, which OnMyPageOpen does after the request ends. This ensures
        // a page is selected before the pages receive the new data.
        while(!_changeMenuCalled)
        {
            yield return null;
        }

        // 画面更新
        _changeMenuCalled = false;
        foreach(MyPageItem item in _pageItem)
        {
            item.OnMyPageInfoReceive();    
        }
    }

    /// <summary>
    /// Shows the footer invite icon whenever the invite count is above zero, refreshes the crystal
    /// and rupy labels, and then releases OnMyPageOpen.
    /// </summary>
    private void OnRequestMyPageLoad(NetworkTask.ResultCode error)
    {
        // 招待チェック
        if(Data.Load.data.ReceiveInviteCount > 0)
        {
            _isEnableRoomInvite = true;
        }
        else
        {
            _isEnableRoomInvite = false;
        }
        UIManager.GetInstance()._Footer.InviteIconDisp(_isEnableRoomInvite);

        // クリスタルフレーム更新
        UpdateCrystalCount();
        UpdateRupyCount();

        IsMyPageRequestEnd = true;
    }

    // リソースの読み込み
    private void LoadResource()
    {
        UIManager uiManager = UIManager.GetInstance();
        ResourcesManager resourceManager = Toolbox.ResourcesManager;

        List<MyPageCardPanel> cardPanelList = new List<MyPageCardPanel>();

        foreach(MyPageItem item in _pageItem)
        {
            foreach(MyPageCardPanel cardPanel in item.CardPanelList)
            {
                if((string.IsNullOrEmpty(cardPanel.FilePath) == true)
                    || (cardPanel.Texture == null))
                {
                    continue;
                }

                string path = cardPanel.GetResourcePath(false);
                _loadFileList.Add(path);
                cardPanelList.Add(cardPanel);

                uiManager.Force_Increment_LockCountChangeView();
            }
        }

        resourceManager.StartCoroutine_LoadAssetGroupSync(_loadFileList, () =>
        {
            // Set before the textures are assigned, inside the callback; Setup's wait ends on this
            // flag.
            _loadResourceFinish = true;

            for(int i = 0, i_max = cardPanelList.Count; i < i_max; ++i)
            {
                var cardPanel = cardPanelList[i];
                UITexture texture = cardPanel.Texture;
                texture.mainTexture = resourceManager.LoadObject(cardPanel.GetResourcePath(true)) as Texture;
                uiManager.Force_Decrement_LockCountChangeView();
            }
        }, loadErase:true);
    }

    /// <summary>
    /// Uses the same filter as LoadResource and asks each panel to attach its own already-loaded
    /// texture.
    /// </summary>
    private void AttachCardPanelTexture()
    {
        foreach(MyPageItem item in _pageItem)
        {
            foreach(MyPageCardPanel cardPanel in item.CardPanelList)
            {
                if((string.IsNullOrEmpty(cardPanel.FilePath) == true)
                    || (cardPanel.Texture == null))
                {
                    continue;
                }

                cardPanel.AttachCardPanelTexture();
            }
        }
    }

    private void UnloadResource()
    {
        Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadFileList);
        _loadFileList.Clear();
    }

    // 押したらホームの詳細を見るを有効化する
    public void ReloadCardCircle()
    {
        _homeStatic.ReloadCardCircle();
    }

    /// <summary>
    /// Only raises the flag while an instance exists; OnMyPageOpen reads it and clears it on the
    /// next open.
    /// </summary>
    public static void SetEnableReloadCard()
    {
        if(Instance == null)
        {
            return;
        }

        Data.MyPage.CardUpdateFlag = true;
    }

    // デッキ保有数取得
    public int GetDetailCardCount()
    {
        return _homeStatic.GetDetailCardCount();
    }

    // ウィンドウアニメーション関数群
    private void HideNameWindow()
    {
        iTween.MoveTo(TopBar.NameWindowObject, iTween.Hash("x", TopBar.NameWindowObject.transform.localPosition.x - TWEEN_DISTANCE_X_MOVE_NAME_FRAME, "time", TWEEN_TIME_TOP_BAR, "delay", TWEEN_DELAY_MOVE_NAME_FRAME, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
    }

    public void RemoveTween(GameObject obj)
    {
        iTween existingTween = obj.GetComponent<iTween>();
        if (existingTween != null)
        {
            Destroy(existingTween);
        }
    }

    /// <summary>
    /// Old iTween components are removed and the positions are restored first, so MoveFrom starts
    /// from the resting positions and not from a half-finished tween.
    /// </summary>
    public void SetBackButtonEnable()
    {
        HideNameWindow();

        TopBar.SetBackButtonActive(true);
        RemoveTween(TopBar.TitleObject.gameObject);
        RemoveTween(TopBar.BackButton.gameObject);

        TopBar.RestorePosition();

        iTween.MoveFrom(TopBar.TitleObject, iTween.Hash("y", (TopBar.TitleObject.transform.localPosition.y + TWEEN_DISTANCE_Y_BACK_BUTTON), "time", TWEEN_TIME_TOP_BAR, "delay", TWEEN_DELAY_BACK_BUTTON, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        iTween.MoveFrom(TopBar.BackButton.gameObject, iTween.Hash("y", (TopBar.BackButton.transform.localPosition.y + TWEEN_DISTANCE_Y_BACK_BUTTON), "time", TWEEN_TIME_TOP_BAR, "delay", TWEEN_DELAY_BACK_BUTTON, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
    }

    /// <summary>
    /// Tweens back to the absolute x recorded in Awake, so this undoes any number of HideNameWindow
    /// calls.
    /// </summary>
    public void SetNameBarEnable()
    {
        //表示にする場合
        iTween.MoveTo(TopBar.NameWindowObject, iTween.Hash("x", this._nameWindowDefaultX, "time", TWEEN_TIME_TOP_BAR, "delay", 0, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

        TopBar.SetBackButtonActive(false);
        TopBar.ChangeNameWindowMode();
    }

    // button
    public void ChangeMenu(int index, bool isCutCardMotion = false)
    {
        UIManager.GetInstance()._Footer.UpdateCurrentIndex(index);

        SetNameBarEnable();
        SetDefaultBackButtonHandler();

        // 選択中だったメニュー削除
        if (_currentIndex >= 0 && _currentIndex < _pageItem.Length)
        {
            _pageItem[_currentIndex].Hide();
        }

        // 値を保持
        _currentIndex = index;

        // 切り替えるメニューを有効化
        if (index >= 0 && index < _pageItem.Length)
        {
            _pageItem[index].Show(isCutCardMotion);
        }

        bool isMagicCircleDisable = (index == HOME_INDEX);
        CommonBackGround.Instance.SetMagicCircle(!isMagicCircleDisable);

        // 大会フラグをオフにする
        Convention.Offline.IsConventionMode = false;

        _changeMenuCalled = true;
    }

    /// <summary>
    /// The back button re-shows whichever page is current when it is pressed, which undoes sub-page
    /// navigation within that page.
    /// </summary>
    public void SetDefaultBackButtonHandler()
    {
        TopBar.SetBackButtonEvent(null, UIManager.ViewScene.None, new EventDelegate(() =>
        {
            _pageItem[_currentIndex].Show();
            SetNameBarEnable();
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SWITCH_MENU);
        }));
    }

    // バトルメニューのルームタブに飛ぶ
    public void GoToRoomMatch()
    {
        SetBackButtonEnable();
        _pageItemBattle.GoToRoomMatch();
    }

    // アリーナのコロセウムに飛ぶ
    public void GoToArenaNewModeMenu()
    {
        _pageItemArena.GoToNewModeMenu();
    }
    //コロセウムページに飛ぶ
    public void GoToColosseum(bool isColosseumTask = true)
    {
        _pageItemArena.GoToColosseum(isColosseumTask);
    }
    //大会一覧画面に飛ぶ
    public void GoToConventionListMenu()
    {
        _pageItemArena.GoToConventionListMenu();
    }
    //大会アクション画面に飛ぶ
    public void GoToConventionActionMenu(ConventionInfo conventionInfo)
    {
        _pageItemArena.GoToConventionActionMenu(conventionInfo);
    }

    // ショップのサプライタブに飛ぶ
    public void GoToShopSupply()
    {
        _pageItemShop.GoToShopSupply();
    }

    //ショップのカードパックに飛ぶ
    public void GoToShopCard()
    {
        _pageItemShop.GoToShopCard();
    }

    // デッキページに飛ぶ
    public void GoToCardDeck()
    {
        _pageItemCard.GoToCardDeck();  
    }

    // 他のシーンから任意の画面に飛ばす処理
    // デフォルト画面表示の際にバトル⇒トップ⇒マイページと呼ばれて0番目の設定で固定になってしまう問題
    // UIManager上で設定できるのだけど、こちらはマイページ間の遷移のみなのでこちらで設定するようにしました。
    private static UIManager.ChangeViewSceneParam CreateMyPageChangeParam(int index, bool isCutCard)
    {
        UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
        param.MyPageMenuIndex = index;
        param.IsCutCardMotion = isCutCard;
        param.IsUpdateFooterMenuTexture = true;

        return param;
    }

    // カードパック購入ページに遷移
    public static void ChangeSceneAndBuyCard(Action onChange)
    {
        UIManager.ChangeViewSceneParam param = CreateMyPageChangeParam(SHOP_INDEX, true);
        param.OnFinishChangeView = () =>
        {
            Instance.GoToShopCard();
            onChange.Call();
        };
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
    }

    // サプライ購入画面に遷移
    public static void ChangeSceneAndBuySupply(Action onChange)
    {
        // Sets the footer to the shop slot before the view change; the card variant leaves the
        // footer update to OnMyPageOpen.
        UIManager.GetInstance()._Footer.UpdateCurrentIndex(SHOP_INDEX);
        UIManager.ChangeViewSceneParam param = CreateMyPageChangeParam(SHOP_INDEX, true);
        param.OnFinishChangeView = () =>
        {
            Instance.GoToShopSupply();
            onChange.Call();
        };
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
    }

    public void ShowBanner()
    {
        if(_pageItemHome != null)
        {
            _pageItemHome.ShowBanner();
        }
    }

    public void HideBanner()
    {
        if(_pageItemHome != null)
        {
            _pageItemHome.HideBanner();
        }
    }

    /// <summary>
    /// Clears only the flag; the footer invite icon is left as it is (ReceivedInvite updates both).
    /// </summary>
    public void RoomInviteClear()
    {
        _isEnableRoomInvite = false;
    }

    public void OnReadGift()
    {
        if(_pageItemHome != null)
        {
            _pageItemHome.OnReadGift();
        }
    }

    private void OnClickCrystalBuyButton()
    {
        UIManager.GetInstance().createBuyCrystal(true);
    }

    // プロフィールシーンへの遷移ボタン
    void OnClickNameWindow()
    {
        // チュートリアル中の文字列ボタンが押せてしまうのを防止する
        if(IsFirstGuild == true)
        {
            return;
        }

        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

        UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
        param.IsUpdateFooterMenuTexture = true;
        param.OnChange = () => 
        {
            CommonBackGround.Instance.SetMagicCircle( true );
        };

        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Profile, param);
    }

    // クリスタルフレーム更新
    public void UpdateCrystalCount()
    {
        UIManager.GetInstance().UpDateCrystalNum();
    }

    // ルピー表示の更新
    public void UpdateRupyCount()
    {
        UIManager.GetInstance().UpDateRupyNum();
    }

    public void UpdateMissionCount()
    {
        if(_pageItemHome != null)
        {
            _pageItemHome.UpdateMissionNumber();
        }
    }

    /// <summary>
    /// Replaces any existing notification and shows the maintenance start time converted to local
    /// time.
    /// </summary>
    public void ShowMaintenanceNotification(DateTime startDateTime)
    {
        if(_maintenanceNotification != null)
        {
            GameObject.Destroy(_maintenanceNotification.gameObject);
            _maintenanceNotification = null;
        }

        _maintenanceNotification = NGUITools.AddChild(this.gameObject, _maintenanceNotificationPrefab.gameObject)
                                                .GetComponent<MyPageMaintenanceNotification>();

        // MyPageオブジェクトと同じレイヤーを設定するとウィンドウ重ね相が下に来てしまうのでSystemUIレイヤにする
        _maintenanceNotification.gameObject.layer = LayerMask.NameToLayer("SystemUI");

        NotificatonAnimation.Param param = new NotificatonAnimation.Param(NotificatonAnimation.Param.Type.MaintenanceOnHome,
                                                                          Data.SystemText.Get("System_0044", new string[]{ConvertTime.ToLocal(startDateTime, ConvertTime.FORMAT.TIME_DATE_LONG)}));

        StartCoroutine(_maintenanceNotification.Show(param));
    }

    /// <summary>
    /// アプリケーションのスコープ確認メソッド
    /// </summary>
    /// <param name="focusStatus"></param>
    protected void OnApplicationFocus(bool focusStatus)
    {
        if(UIManager.GetInstance().IsCrystalDialogExe == false
            && UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.MyPage)
        {
            if(focusStatus == true
                && Toolbox.NetworkManager.isConnect == false
                && Toolbox.NetworkManager.isTimeOut == false
                && Toolbox.NetworkManager.isError == false
                && Data.MyPage != null
                && Data.MyPage.data != null)
            {
                MyPageRefreshTask task = new MyPageRefreshTask();

                task.SetParameter();
                StartCoroutine(Toolbox.NetworkManager.Connect(task, (NetworkTask.ResultCode code) =>
                {
                    RefreshInviteIcon();
                }));
            }
        }
    }

    // ノード招待状態の更新
    private void RefreshInviteIcon()
    {
        bool status = false;
        if(Data.Load.data.ReceiveInviteCount > 0)
        {
            status = true;
        }
        ReceivedInvite(status);
    }

    // ノード招待状態の設定
    public void ReceivedInvite(bool isInvite)
    {
        _isEnableRoomInvite = isInvite;
        
        UIManager.GetInstance()._Footer.InviteIconDisp(isInvite);
    }

    /// <summary>
    /// No-op when the guide was never created. Otherwise the guide is shown under the given parent
    /// with the given offset and z rotation, and it takes the parent's layer so it renders with the
    /// parent.
    /// </summary>
    public void SetGuideEffect(Transform parent, Vector3 localPosition, float rotation)
    {
        if(FirstGuidEffect == null)
        {
            return;
        }

        FirstGuidEffect.gameObject.SetActive(true);
        FirstGuidEffect.transform.parent = parent;
        FirstGuidEffect.transform.localPosition = localPosition;
        FirstGuidEffect.transform.localRotation = Quaternion.Euler(0f, 0f, rotation);
        FirstGuidEffect.gameObject.SetLayer(parent.gameObject.layer);
    }
}
