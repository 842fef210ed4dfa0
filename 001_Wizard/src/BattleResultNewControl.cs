/*
 * Runs the post-battle result screen, from loading its assets to animating class experience, rank
 * points and total BP onto gauges. StartUI loads assets and effects, then picks three strategy
 * objects by battle type: a next-scene selector, a result reporter and an animation handler.
 * ResultSetupEnd moves the panels off-screen, and GetServerData copies the reporter's numbers into
 * the initial and added values before starting the handler's RunUI coroutine, which drives the
 * public Run* and Add* methods. Add* methods start iTween value tweens whose named Start*, Update*
 * and Complete* callbacks redraw the gauges through the Set* methods, which split a running total
 * into a level and in-level progress. Rank-up, rank-down and tier-up coroutines end in a waiting
 * ResultState, so a background tap runs the matching End* coroutine. Start must run before StartUI
 * because it records the default positions that every later offset is measured from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using LitJson;
using UnityEngine;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.Recovery;

public class BattleResultNewControl : MonoBehaviour
{
    /// <summary>
    /// Both start colors have zero alpha, so a label given one of them stays invisible until
    /// TweenAlpha raises it; PLUS_END_COLOR is fully opaque and is set directly on the bonus label,
    /// which has no fade-in of its own.
    /// </summary>
    private static readonly Color PLUS_START_COLOR = new Color32 (255, 192, 0, 0);
    private static readonly Color PLUS_END_COLOR = new Color32 (255, 192, 0, 255);
    private static readonly Color MINUS_START_COLOR = new Color32 (128, 192, 255, 0);
    private const string PLUS_STRING = "+";

    /// <summary>
    /// Each non-NONE value means a rank change coroutine has finished its intro and is waiting for
    /// a tap on the background; OnClickBgBtn maps each value to its End coroutine and ignores NONE.
    /// </summary>
    private enum ResultState
    {
        NONE,
        RANK_UP_END,
        RANK_DOWN_END,
        TIER_UP_END,
    }

    /// <summary>
    /// Keyboard focus inside the mission dialog; None means no arrow key has been pressed yet, and
    /// Enter is ignored in that state.
    /// </summary>
    private enum MenuDialogSelect {
        None = -1,
        Button1 = 0,
        ButtonClose = 1,
    }

    /// <summary>
    /// Gauge timings in seconds: AddTotalBp uses GAUGEUP_DURATION and GAUGEUP_DELAY, while the add
    /// labels and RunMatch use the LABEL duration and the 10-unit rise distance.
    /// </summary>
    private const float GAUGEUP_DURATION = 0.5f;
    private const float GAUGEUP_DELAY = 0.5f;
    private const float GAUGEUP_LABEL_DURATION = 0.3f;
    private const float GAUGEUP_LABEL_MOVE_DISTANCE = 10.0f;
    private const float GAUGEUP_LABEL_DISAPPEAR_DURATION = 0.5f;
    private const float GAUGEUP_LABEL_DISAPPEAR_DELAY = 0.5f;
    /// <summary>
    /// Set together by SetSpecialResultTypeText; ShowSpecialResultInfo puts only the message on
    /// screen.
    /// </summary>
    public string resultTypeTitle = string.Empty;
    public string resultTypeMsg = string.Empty;

    // 共通
    [Header ("共通")]
    [SerializeField] public UIPanel MainPanel;
    [SerializeField] public NguiObjs ClassCharObj;
    [SerializeField] public UITexture Bg;
    [SerializeField] public UIButton BgBtn;
    [SerializeField] public UISprite ArcaneIn;
    [SerializeField] public UISprite ArcaneOut;
    [SerializeField] public UISprite ResultTitle;
    /// <summary>
    /// Filled in Start from the editor layout; ResultSetupEnd, RunMatchUI and RunTierUp place
    /// widgets at these positions plus fixed offsets, so every slide-in returns to the same spot.
    /// </summary>
    public IDictionary<string, Vector3> DefaultPosDict = new Dictionary<string, Vector3>();
    /// <summary>
    /// Every entry is hidden in ResultSetupEnd before the animation starts.
    /// </summary>
    public IList<NguiObjs> MissionLogList = new List<NguiObjs> ();

    // クラス情報
    [Header ("クラス情報")]
    [SerializeField]
    public GameObject ClassInfo;

    [SerializeField]
    private ClassInfoParts _classInfoParts;

    [SerializeField]
    private UITexture ClassLvImg;

    [SerializeField]
    private UILabel ClassLvLabel;

    [SerializeField]
    private UISprite ClassGaugeBar;

    [SerializeField]
    private ParticleSystem ClassGaugeEfc;

    /// <summary>
    /// During the tween this label counts down the experience still to be added, rather than
    /// showing the total.
    /// </summary>
    [SerializeField] public UILabel ClassExpAddLabel;

    [SerializeField]
    private UILabel ClassExpNextTitle, ClassExpNextLabel;

    [SerializeField]
    public NguiObjs WinsObj;

    // ランク情報
    [Header ("ランク情報")]
    [SerializeField]
    public GameObject RankInfo;

    [SerializeField]
    private UITexture RankIcon;

    [SerializeField]
    private GameObject RankGaugeParent;

    [SerializeField]
    private UISprite RankGaugeBar;

    [SerializeField]
    private ParticleSystem RankGaugeEfc;

    [SerializeField]
    private UILabel RankExpTitle;

    [SerializeField]
    private UILabel RankExpLabel;

    /// <summary>
    /// Counts down the rank points still to be added, mirroring ClassExpAddLabel.
    /// </summary>
    [SerializeField] public UILabel RankExpAddLabel;

    [SerializeField]
    private UILabel RankExpNextTitle, RankExpNextLabel;

    /// <summary>
    /// The bonus title, label and info stay at zero alpha until AddRankExpBonus shows them.
    /// </summary>
    [SerializeField] public UILabel RankExpBonusTitle;
    [SerializeField] public UILabel RankExpBonusLabel;
    [SerializeField] public UILabel RankExpBonusInfo;

    /// <summary>
    /// Start sets its text once, choosing between two system text keys by whether the current
    /// format is Rotation.
    /// </summary>
    [SerializeField]
    private UILabel _formatLabel;

    // 累計BP情報
    [Header ("累計BP情報")]
    [SerializeField]
    public GameObject _totalBpInfo;

    [SerializeField]
    private UISprite _totalBpGaugeBar;
    
    [SerializeField]
    private ParticleSystem _totalBpGaugeEffect;

    [SerializeField]
    private UILabel _totalBpLabel;

    [SerializeField] public UILabel _totalBpAddLabel;

    /// <summary>
    /// Shows the BP still missing to the maximum, which is _totalBpMax minus the current animated
    /// total.
    /// </summary>
    [SerializeField] 
    public UILabel _totalBpRestLabel;

    // 下部ボタン
    [Header ("下部ボタン")]
    [SerializeField] public UIAnchor AnchorBottom;
    [SerializeField] public UIGrid ButtonGrid;
    [SerializeField] public NguiObjs MissionBtnObj;
    [SerializeField] public NguiObjs HomeBtnObj;
    [SerializeField] public NguiObjs RetryBtnObj;
    [SerializeField] public NguiObjs ReportBtnObj;

    // タイトル画像
    [Header ("タイトル画像")]
    [SerializeField] public UISprite TitleWin;
    [SerializeField] public UISprite TitleLose;
    [SerializeField] public UISprite TitleDraw;
    [SerializeField] public UISprite TitleMatch;
    [SerializeField] private UISprite TitleFailed;

    // ランク昇格降格
    [Header ("ランク昇格降格")]
    [SerializeField]
    private UITexture DivRankIcon;

    [SerializeField]
    private UITexture TierRankIcon;

    [SerializeField]
    private UISprite TierUpFrontImg;

    [SerializeField] public UISprite BlackBg;

    [SerializeField] public GameObject DivPanel;

    [SerializeField]
    private UISprite DivPanelBg;

    [SerializeField]
    private UISprite RankUpImg, RankDownImg;

    [SerializeField] public UISprite PromoTitle;
    [SerializeField] public UITexture PromoRankIcon;
    [SerializeField] public GameObject PromoPanel;

    [SerializeField]
    private UIGrid PromoOrbGrid;

    /// <summary>
    /// One orb per promotion match; RunMatchUI shows the first match_count entries and reads
    /// sprites[0] plus labels[0] to labels[2] on each.
    /// </summary>
    [SerializeField]
    private NguiObjs[] PromoOrbList;

    [SerializeField]
    private UISprite PromoOrbLine;

    // 通知表示
    [Header ("通知表示")]
    [SerializeField]
    public NguiObjs ResultInfo;

    [SerializeField]
    private GameObject _notificationAnimationParent;

    [SerializeField]
    private NotificatonAnimation _notificationAnimationPrefab;

    /// <summary>
    /// Becomes true only through SetSpecialResultTypeText; nothing in this class clears it.
    /// </summary>
    public bool resultMsgWindowFlag = false;

    /// <summary>
    /// Set only by SetBattleFinishConsistency.
    /// </summary>
    public bool resultMsgReportBtnFlag { get; private set; }

    /// <summary>
    /// Raised by FinishResult.
    /// </summary>
    public event Action OnResultFinish;

    public int TotalBpAdd
    {
        get
        {
            return _totalBpAdd;
        }
    }

    public bool IsDisplayTotalBp
    {
        get
        {
            return _isDisplayTotalBp;
        }
    }

    /// <summary>
    /// Start resets this to false; only SetBattleFinishConsistency sets it to true.
    /// </summary>
    public bool isDraw { get; private set; }

    /// <summary>
    /// Guards StartUI so the loading chain runs once per screen.
    /// </summary>
    public bool IsResultOn { get; private set; }

    public IBattleResultReporter ResultReporter
    {
        get
        {
            return resultReporter;
        }
    }

    SystemText WizardText;
    bool isWin;
    /// <summary>
    /// When true, GetRankLv returns RankLvPrev unchanged and GetRankExpNow caps progress inside
    /// that level, so the rank gauge can fill but never crosses into another rank.
    /// </summary>
    bool isRankFix = false;

    /// <summary>
    /// ClassExp is the running total, ClassExpNow the progress inside the current level, and
    /// ClassExpNext the amount left to the next level; the rank fields below follow the same
    /// pattern.
    /// </summary>
    public int ClassLv, ClassLvPrev;
    int ClassLvMax;
    int ClassExp, ClassExpNow, ClassExpNext;
    int RankLv, RankLvPrev;
    /// <summary>
    /// The rank held before this battle, captured in GetServerData for rank battles only; icon
    /// paths use RankLvInit, RankLvInit + 1 and RankLvInit - 1 for the before and after images.
    /// </summary>
    public int RankLvInit;
    int RankLvMax;
    int RankExp, RankExpNow, RankExpNext;
    ResultState resultState = ResultState.NONE;
    public bool isRunUIStop = false;
    /// <summary>
    /// Sum of the first 24 RankExpList entries; adding it to a master point total makes GetRankLv
    /// count past all those levels, so the gauge starts at or beyond them instead of at level 1.
    /// </summary>
    private int _cumulativeBattlePointToMaster = 0; //マスター戦績のランク終了までの累計ポイントを保存する用

    /// <summary>
    /// Promotion status after and before the battle; GetServerData compares the two to decide
    /// isRankFix.
    /// </summary>
    public bool isPromoNow;
    public bool isPromoPrev;

    /// <summary>
    /// Starting value before the tween; SetClassExp adds the tweened amount to it. RankExpInit
    /// works the same way for SetRankExp.
    /// </summary>
    int ClassExpInit = 0;
    public int ClassExpAdd = 0;
    int RankExpInit = 0;
    public int RankExpAdd = 0;
    public int WinCount = 0;
    public int RankExpBonus = 0;
    /// <summary>
    /// Total BP before the battle; _totalBpAdd is after minus before, and _totalBpMax is the
    /// gauge's full value.
    /// </summary>
    private int _totalBpInit;

    private int _totalBpAdd;

    private int _totalBpMax;

    private bool _isDisplayTotalBp;

    /// <summary>
    /// Set on the tutorial path; it keeps GetServerData from reading class experience for a
    /// selected class.
    /// </summary>
    bool isResultTutorial = false;
    bool isUsingSpecialDeck = false;
    /// <summary>
    /// Zero means no class id was found, and GetServerData then falls back to the player's class.
    /// </summary>
    int usingSpecialDeckClassId = 0;
    private int _selectedClassId;

    /// <summary>
    /// Experience or points needed to pass each level, indexed from zero; level n uses entry n - 1
    /// as its gauge size.
    /// </summary>
    IList<int> ClassExpList = new List<int>();
    IList<int> RankExpList = new List<int>();
    /// <summary>
    /// Paths preloaded in StartUI and afterwards appended to the resource manager's battle asset
    /// list.
    /// </summary>
    List<string> ResultAssetList = new List<string>();

    /// <summary>
    /// Strategy objects chosen by SetResultFunc or the tutorial branch; ResultSetupEnd and
    /// GetServerData use them without null checks.
    /// </summary>
    INextSceneSelector nextSceneSelector;
    IBattleResultReporter resultReporter;
    IResultAnimationHandler resultAnimationHandler;

    BattleCamera m_BattleCamera;

    /// <summary>
    /// Width of each cloned mission entry and the left and right inset of the mission scroll view.
    /// </summary>
    private const int MISSION_SPRITE_WIDTH = 800;
    private const int MISSION_MARGIN = 24;
    private const string MAINTENANCE_TIME_KEY = "maintenance_time";

    /// <summary>
    /// Puts the HUD scene back to Home, stops the three looping background effects, and releases
    /// the animation handler and any reward object left on GameMgr. The null check covers a screen
    /// that was destroyed before StartUI finished choosing its handlers.
    /// </summary>
    void OnDestroy()
    {
        VideoHostingUtil.SetHUDScene(VideoHostingUtil.HUDScene.Home);
        GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_RESULT_BACK_1);
        GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_RESULT_BACK_2);
        GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_RESULT_BACK_3);
        if (resultAnimationHandler != null)
        {
            resultAnimationHandler.Destroy();
        }

        if (GameMgr.GetIns()._rankWinnerReward != null)
        {
            GameMgr.GetIns()._rankWinnerReward.RemoveObject();
            GameMgr.GetIns()._rankWinnerReward = null;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Position capture has to happen here, before any slide offsets are applied, so
        // DefaultPosDict holds the editor layout. Animated widgets start at zero alpha, and the
        // object deactivates itself at the end of Start so nothing shows until StartUI reactivates
        // it.
        IsResultOn = false;
        WizardText = Wizard.Data.SystemText;
        DefaultPosDict["ClassCharObj"] = ClassCharObj.transform.localPosition;
        DefaultPosDict["ResultTitle"] = ResultTitle.transform.localPosition;
        DefaultPosDict["ClassInfo"] = ClassInfo.transform.localPosition;
        DefaultPosDict["RankInfo"] = RankInfo.transform.localPosition;
        DefaultPosDict["TotalBpInfo"] = _totalBpInfo.transform.localPosition;
        DefaultPosDict["ButtonGrid"] = ButtonGrid.transform.localPosition;
        DefaultPosDict["TierUpFrontImg"] = TierUpFrontImg.transform.localPosition;
        DefaultPosDict["PromoTitle"] = PromoTitle.transform.localPosition;
        DefaultPosDict["PromoRankIcon"] = PromoRankIcon.transform.localPosition;
        DefaultPosDict["PromoPanel"] = PromoPanel.transform.localPosition;
        MainPanel.alpha = 0.0f;
        TitleMatch.alpha = 0.0f;
        TitleFailed.alpha = 0.0f;
        DivRankIcon.alpha = 0.0f;
        TierRankIcon.alpha = 0.0f;
        TierUpFrontImg.alpha = 0.0f;
        BlackBg.alpha = 0.0f;
		Cute.Toolbox.AudioManager.AddCueSheet("bgm_btl_jingle", "bgm_btl_jingle.acb", "b/", "bgm_btl_jingle.awb");
        
        ButtonGrid.gameObject.SetActive(false);
        // The click list is cleared before the one handler is added, so background taps reach only
        // OnClickBgBtn.
        BgBtn.onClick.Clear();
        BgBtn.onClick.Add(new global::EventDelegate(() => {
            OnClickBgBtn();
        }));
        BgBtn.gameObject.SetActive(false);
        isDraw = false;
        gameObject.SetActive(false);

        _formatLabel.text = 
            Data.CurrentFormat == Format.Rotation ? 
                Data.SystemText.Get("Common_0154") : 
                    Data.SystemText.Get("Common_0155");
    }

    /// <summary>
    /// Activates the screen and, on the first call, runs a chain of callbacks: set the particle
    /// shader, initialise the common result effects, load ResultAssetList, then pick strategies and
    /// call ResultSetupEnd. A later call only reactivates the object and returns.
    /// </summary>
    public void StartUI(bool win, BattleCamera battleCamera)
    {
        gameObject.SetActive(true);
        if (IsResultOn) {
            return;
        }
        IsResultOn = true;
        // The cue sheet is registered again here as well as in Start.
        Cute.Toolbox.AudioManager.AddCueSheet("bgm_btl_jingle", "bgm_btl_jingle.acb", "b/", "bgm_btl_jingle.awb");
        VideoHostingUtil.SetHUDScene(VideoHostingUtil.HUDScene.BattleResult);
        m_BattleCamera = battleCamera;
        
        DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
        int SkinId = dataMgr.GetPlayerSkinId();

        // Tutorial battles load no class character texture or voice; otherwise the win or lose
        // pose and the matching emotion voice are queued for loading.
        if (BattleMgrBase.IsTutorial == false)
        {
            if (win)
            {
                ResultAssetList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(SkinId.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBaseWin, false));
                ResultAssetList.Add("v/vo_" + dataMgr.GetPlayerEmotionData()[ClassCharaPrm.EmotionType.WIN].voice_id + ".acb");
            }
            else
            {
                ResultAssetList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(SkinId.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBaseLose, false));
                ResultAssetList.Add("v/vo_" + dataMgr.GetPlayerEmotionData()[ClassCharaPrm.EmotionType.LOSE].voice_id + ".acb");
            }
        }

        // The current rank icon is loaded only for battle types that use formats, the same
        // condition that gates the rank gauge in SetRankExp.
        if (dataMgr.IsFormatEnableBattleType())
        {
            int currentRankNo = PlayerStaticData.UserRankCurrentFormat();
            ResultAssetList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(currentRankNo.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, false));
        }

        // The three gauge particle systems get the UI particle shader before the effects start,
        // because the shader setup callback is what begins the rest of the chain.
        List<GameObject> effectList = new List<GameObject>();
        effectList.Add(ClassGaugeEfc.gameObject);
        effectList.Add(RankGaugeEfc.gameObject);
        effectList.Add(_totalBpGaugeEffect.gameObject);

        GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(effectList,
            delegate () {
                GameMgr.GetIns().GetEffectMgr().InitCommonEffect("Json/EffectResultData", true, false, true, 
                    delegate () {
                        Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupAsync(ResultAssetList,
                            delegate {
                                // 英霊解放リストに結果最下部で表示するアセットを追加
                                Toolbox.ResourcesManager.BattleListAssetPathList.AddRange(ResultAssetList);
                                // isWin is assigned only inside this callback, so every later
                                // method that reads it runs after the assets have loaded.
                                isWin = win;
                                DataMgr.BattleType battleType = dataMgr.m_BattleType;
                                // A real tutorial, or a tutorial replay of a story battle, uses
                                // the tutorial strategies and skips SetResultFunc entirely.
                                if (BattleMgrBase.IsTutorial || (AreaSelectUI.AREASELECT_MODE == AreaSelectUI.AreaSelectMode.TutorialReplay && battleType == DataMgr.BattleType.STORY))
                                {
                                    isResultTutorial = true;
                                    nextSceneSelector = new TutorialNextSceneSelector(this);
                                    resultReporter = new TutorialResultReporter();
                                    resultAnimationHandler = new TutorialResultAnimationHandler(battleCamera);
                                }
                                else
                                {
                                    // The same path that was preloaded is now loaded synchronously
                                    // and put on the first texture of ClassCharObj.
                                    Texture classCharTexture = null;
                                    if (isWin == true)
                                    {
                                        classCharTexture = Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(SkinId.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBaseWin, true), true) as Texture;
                                    }
                                    else
                                    {
                                        classCharTexture = Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(SkinId.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBaseLose, true), true) as Texture;
                                    }
                                    ClassCharObj.textures[0].mainTexture = classCharTexture;

                                    _classInfoParts.InitByCharaPrm(dataMgr.GetPlayerCharaData());
                                    ClassLvImg.mainTexture = Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(dataMgr.GetPlayerClassId().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaIconLevel, true), true) as Texture;

                                    // 特別なデッキによるバトル系の取得
                                    if (battleType == DataMgr.BattleType.TWO_PICK)
                                    {
                                        // For two-pick, the class comes from the deck info when it
                                        // exists, otherwise from the battle recovery info;
                                        // GetServerData uses this id to read class experience.
                                        isUsingSpecialDeck = true;
                                        if (Data.TwoPickInfo.deckInfo != null)
                                        {
                                            usingSpecialDeckClassId = Data.TwoPickInfo.deckInfo.classId;
                                        }
                                        else
                                        {
                                            usingSpecialDeckClassId = Data.BattleRecoveryInfo.chara_id;
                                        }
                                    }
                                    else if (battleType == DataMgr.BattleType.STORY)
                                    {
                                        // When no story data is loaded, the last section, story id
                                        // and voice setting are restored from PlayerPrefsWrapper,
                                        // then section data and story info are fetched in
                                        // sequence. The inner callback finishes setup itself, and
                                        // the return below stops ResultSetupEnd from running
                                        // before that data arrives.
                                        if (Data.StoryInfo.DataList.Count <= 0)
                                        {
                                            AreaSelectUI._selectSectionId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_STORY_SECTION_ID);
                                            int selectStoryId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_STORY_ID);
                                            ScenarioUI.IsPlayVoice = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.IS_PLAY_STORY_VOICE);
                                            var sectionTask = new StorySectionTask();
                                            StartCoroutine(Toolbox.NetworkManager.Connect(sectionTask, delegate (NetworkTask.ResultCode sectionResult)
                                            {
                                                var infoTask = new StoryInfoTask();
                                                infoTask.SetParameter(AreaSelectUI._selectSectionId);

                                                StartCoroutine(Toolbox.NetworkManager.Connect(infoTask, delegate (NetworkTask.ResultCode infoResult) {
                                                    // List.Find yields null when no entry has the saved
                                                    // story id.
                                                    AreaSelectUI.SetSelectStoryData(Data.StoryInfo.DataList.Find(delegate (StoryInfoData data) {
                                                        return data.story_id == selectStoryId;
                                                    }));
                                                    AreaSelectUI.CheckAndOverride3dBattleFieldID();
                                                    AreaSelectUI.CheckAndOverrideBgmID();
                                                    SetResultFunc(battleCamera);
                                                    ResultSetupEnd();
                                                }, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode));
                                            }));
                                            return;
                                        }
                                    }
                                    SetResultFunc(battleCamera);
                                }
                                ResultSetupEnd();
                            }
                        );
                    }
                );
            }
        );
    }

    /// <summary>
    /// Replay battles always get the room-match strategies, whatever their battle type. Any battle
    /// type not listed in the switch leaves all three fields unchanged.
    /// </summary>
    private void SetResultFunc(BattleCamera battleCamera)
    {
        if (GameMgr.GetIns().IsReplayBattle)
        {
            nextSceneSelector = new RoomMatchNextSceneSelector(this);
            resultReporter = new RoomMatchResultReporter();
            resultAnimationHandler = new RoomMatchResultAnimationHandler(battleCamera);
            return;
        }

        DataMgr.BattleType battleType = GameMgr.GetIns().GetDataMgr().m_BattleType;
        switch (battleType)
        {
            case DataMgr.BattleType.FREEBATTLE:
                nextSceneSelector = new NetworkMatchNextSceneSelector(this);
                resultReporter = new FreeMatchResultReporter();
                resultAnimationHandler = new FreeMatchResultAnimationHandler(battleCamera);
                break;
            case DataMgr.BattleType.RANKBATTLE:
                nextSceneSelector = new NetworkMatchNextSceneSelector(this);
                resultReporter = new RankMatchResultReporter();
                resultAnimationHandler = new RankMatchResultAnimationHandler(battleCamera);
                break;
            case DataMgr.BattleType.PRACTICE:
                nextSceneSelector = new PracticeNextSceneSelector(this);
                resultReporter = new PracticeResultReporter();
                resultAnimationHandler = new PracticeResultAnimationHandler(battleCamera);
                break;
            case DataMgr.BattleType.COLOSSEUM_NORMAL:
            // All four colosseum variants share the arena scene selector with the colosseum
            // reporter and handler.
            case DataMgr.BattleType.COLOSSEUM_TWOPICK:
            case DataMgr.BattleType.COLOSSEUM_HOF:
            case DataMgr.BattleType.COLOSSEUM_WIND_FALL:
                nextSceneSelector = new ArenaNextSceneSelector(this);
                resultReporter = new ColosseumResultReporter();
                resultAnimationHandler = new ColosseumResultAnimationHandler(battleCamera);
                break;
            case DataMgr.BattleType.TWO_PICK:
            case DataMgr.BattleType.SEALED:
                nextSceneSelector = new ArenaNextSceneSelector(this);
                resultReporter = new ArenaResultReporter();
                resultAnimationHandler = new ArenaResultAnimationHandler(battleCamera);
                break;
            case DataMgr.BattleType.ROOMBATTLE:
            case DataMgr.BattleType.ROOMTWOPICK:
            case DataMgr.BattleType.TWOPICKBACKDRAFT:
                nextSceneSelector = new RoomMatchNextSceneSelector(this);
                resultReporter = new RoomMatchResultReporter();
                resultAnimationHandler = new RoomMatchResultAnimationHandler(battleCamera);
                break;
            case DataMgr.BattleType.STORY:
                nextSceneSelector = new StoryNextSceneSelector(this);
                resultReporter = new StoryResultReporter();
                resultAnimationHandler = new StoryResultAnimationHandler(battleCamera);
                break;
        }
    }

    /// <summary>
    /// Lets the next-scene selector set up its buttons, parks the panels off-screen and hides the
    /// animated labels, fills in static titles, and decides whether the rank gauge is visible. It
    /// then hands off to GetServerData, or straight to RunUI when watching a battle.
    /// </summary>
    private void ResultSetupEnd()
    {
        nextSceneSelector.Setup(isWin, gameObject);
        
        // The offsets must match what the animations expect: character 1200 right, title 500 up,
        // info panels 2000 left, buttons 200 down, promotion title 500 up and panel 600 down.
        // RunMatchUI returns to the same promotion offsets when it exits.
        ClassCharObj.transform.localPosition = DefaultPosDict["ClassCharObj"] + Vector3.right * 1200.0f;
        ResultTitle.transform.localPosition = DefaultPosDict["ResultTitle"] + Vector3.up * 500.0f;
        ClassInfo.transform.localPosition = DefaultPosDict["ClassInfo"] + Vector3.left * 2000.0f;
        RankInfo.transform.localPosition = DefaultPosDict["RankInfo"] + Vector3.left * 2000.0f;
        _totalBpInfo.transform.localPosition = DefaultPosDict["TotalBpInfo"] + Vector3.left * 2000.0f;
        ButtonGrid.transform.localPosition = DefaultPosDict["ButtonGrid"] + Vector3.down * 200.0f;
        PromoTitle.transform.localPosition = DefaultPosDict["PromoTitle"] + Vector3.up * 500.0f;
        PromoPanel.transform.localPosition = DefaultPosDict["PromoPanel"] + Vector3.down * 600.0f;
        for (int i = 0; i < MissionLogList.Count; i++)
        {
            MissionLogList[i].gameObject.SetActive(false);
        }
        ClassCharObj.gameObject.SetActive(true);
        ResultTitle.gameObject.SetActive(true);
        ClassInfo.gameObject.SetActive(true);
        RankInfo.gameObject.SetActive(true);
        _totalBpInfo.gameObject.SetActive(true);
        ButtonGrid.gameObject.SetActive(true);
        BgBtn.gameObject.SetActive(true);
        DivPanel.SetActive(false);
        ArcaneIn.transform.localScale = Vector3.one * 0.01f;
        ArcaneOut.transform.localScale = Vector3.one * 0.01f;
        ArcaneIn.alpha = 0.0f;
        ArcaneOut.alpha = 0.0f;
        ClassExpAddLabel.alpha = 0.0f;
        RankExpAddLabel.alpha = 0.0f;
        RankExpBonusTitle.alpha = 0.0f;
        RankExpBonusLabel.alpha = 0.0f;
        RankExpBonusInfo.alpha = 0.0f;
        _totalBpAddLabel.alpha = 0.0f;
        BlackBg.alpha = 0.0f;
        PromoRankIcon.alpha = 0.0f;
        ResultInfo.labels[0].alpha = 0.0f;
        ResultInfo.sprites[0].alpha = 0.0f;
        WinsObj.labels[0].alpha = 0.0f;
        WinsObj.labels[1].alpha = 0.0f;
        // Asks the button grid to relayout now that it is active again.
        ButtonGrid.repositionNow = true;
        ClassExpNextTitle.text = Data.SystemText.Get("Battle_0205");
        RankExpNextTitle.text = Data.SystemText.Get("Battle_0206");
        RankExpBonusTitle.text = Data.SystemText.Get("Battle_0208");
        WinsObj.labels[1].text = Data.SystemText.Get("Battle_0466");
        RankExpBonusInfo.text = Data.SystemText.Get("Battle_0465");
        // マスター解放されているか
        Format format = Data.CurrentFormat;
        DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
        // ハイランクフォーマットで表示する場合
        if (dataMgr.IsDipslayHighRankFormat())
        {
            format = PlayerStaticData.HighRankFormat();
        }
        // Only master ranks below grand master, with grand master available, get the alternate
        // next-rank title.
        if (UserRank.IsGrandMasterAvailability && PlayerStaticData.IsMasterRank(format) && !PlayerStaticData.IsGrandMasterRank(format))
        {
            RankExpNextTitle.text = Data.SystemText.Get("Profile_0034");
        }
        // Example: a master player sees the gauge when grand master is available but not when it
        // is unavailable; a grand master player never sees it.
        bool showGaugeFlag = !PlayerStaticData.IsGrandMasterRank(format);
        if (!UserRank.IsGrandMasterAvailability)
        {
            showGaugeFlag = !PlayerStaticData.IsMasterRank(format);
        }
        // The points title switches to a second key for master ranks.
        RankExpTitle.text = Data.SystemText.Get(!PlayerStaticData.IsMasterRank(format) ? "Common_0047" : "Common_0048");
        RankGaugeParent.SetActive(showGaugeFlag);
        RankExpNextTitle.gameObject.SetActive(showGaugeFlag);
        RankExpNextLabel.gameObject.SetActive(showGaugeFlag);

        // A watched battle destroys the reporter without calling Report, so the experience values
        // keep their defaults and RunUI starts immediately.
        if (GameMgr.GetIns().IsWatchBattle)
        {
            resultReporter.Destroy();
            StartCoroutine(resultAnimationHandler.m_resultAnimationAgent.RunUI(this, nextSceneSelector, isWin));
        }
        else
        {
            StartCoroutine(GetServerData());
        }
    }

    void CreateRewardWindow()
    {
    }

    /// <summary>
    /// Builds a close-only medium dialog whose scroll view holds a one-column UITable with one
    /// m_MissionBase clone per user mission. Storing the dialog in _missionDialog turns on the
    /// keyboard handling in Update.
    /// </summary>
    public void CreateMissionList()
    {
        var systemText = Data.SystemText;
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
        dialog.SetSize(DialogBase.Size.M);
        dialog.SetTitleLabel(systemText.Get("Mission_0003"));
        dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
        // Existing scroll content is removed before the table is attached, so only the new entries
        // remain.
        NGUITools.DestroyChildren(dialog.ScrollView.transform);
        // Positive left and negative right absolute anchors pull both panel edges inward by
        // MISSION_MARGIN.
        dialog.ScrollView.panel.leftAnchor.absolute = MISSION_MARGIN;
        dialog.ScrollView.panel.rightAnchor.absolute = -MISSION_MARGIN;

        GameObject tableObj = new GameObject("table");
        dialog.ScrollView.contentPivot = UIWidget.Pivot.Top;
        dialog.AttachToScrollView(tableObj.transform);
        UITable table = tableObj.AddComponent<UITable>();
        table.columns = 1;
        table.keepWithinPanel = true;
        table.cellAlignment = UIWidget.Pivot.Center;
        table.pivot = UIWidget.Pivot.Center;

        // AddMissingComponent reuses an existing ResourceHandler, so repeated calls share one
        // handler across all entries.
        var resourceHandler = NGUITools.AddMissingComponent<ResourceHandler>(gameObject);
        var missionNum = Data.MissionInfo.data.user_mission_list.Count;
        for (var i = 0; i < Data.MissionInfo.data.user_mission_list.Count; i++) {
            var mission = Data.MissionInfo.data.user_mission_list[i];
            var missionObj = Instantiate(m_MissionBase);
            missionObj.transform.parent = table.transform;
            missionObj.transform.localPosition = Vector3.zero;
            missionObj.transform.localScale = Vector3.one;
            missionObj.SetActive(true);
            missionObj.GetComponent<UISprite>().width = MISSION_SPRITE_WIDTH;
            var achivementWindowBase = missionObj.GetComponent<AchievementWindowBase>();
            // Example: with 3 missions only i = 2 is last, and that entry alone gets false for the
            // final SetMission argument.
            bool isLastMission = i == missionNum - 1;
            achivementWindowBase.SetMission(mission, resourceHandler, false, !isLastMission);
        }

        _missionDialog = dialog;
        StartCoroutine(ResetMissionScrollPos(dialog.ScrollView));
        UIManager.GetInstance().closeInSceneCenterLoading( true, false );
    }

    IEnumerator ResetMissionScrollPos(UIScrollView scroll)
    {
        // 画面生成時に ScrollView の Init が走ってしまうと位置がずれるので、一拍待つ
        yield return new WaitForSeconds( 0.1f );
        scroll.ResetPosition();
    }

    /// <summary>
    /// Wraps Report in a trace log and polls IsEnd once per frame. If no data came back, it opens
    /// the go-to-title error popup and stops, so RunUI never starts. Otherwise it copies the
    /// reporter's numbers into this class, builds the level tables, draws the starting gauges and
    /// starts RunUI.
    /// </summary>
    IEnumerator GetServerData()
    {
        LocalLog.SendClientInfoTraceLog(() => resultReporter.Report(isWin));
        while (!resultReporter.IsEnd)
        {
            yield return null;
        }

        if (!resultReporter.IsDataExist)
        {
            Cute.Toolbox.NetworkManager.NetworkUI.OpenGoToTitleErrorPopUp(Data.SystemText.Get("ErrorHeader_3502"), Data.SystemText.Get("Error_3502"));
            yield break;
        }

        DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();

        if (dataMgr.m_BattleType == DataMgr.BattleType.RANKBATTLE)
        {
            // The previous rank and promotion state are read before the local user rank is
            // overwritten with the server's value; the comparison below depends on that order.
            RankLvInit = RankLvPrev = PlayerStaticData.UserRankCurrentFormat();
            isPromoPrev = (Data.Load.data.user_rank[(int)Data.CurrentFormat].user_promotion_match.match_count > 0);
            Data.Load.data.user_rank[(int)Data.CurrentFormat].rank = Data.RankMatchFinish.data.user_rank;
            PlayerStaticData.UserPromotionFlag = Data.Load.data.user_rank[(int)Data.CurrentFormat].user_promotion_match.is_promotion;
            isPromoNow = PlayerStaticData.UserPromotionFlag;
            // 階級不明の時に階級が発生した場合 => 昇格
            if (!isPromoPrev && isPromoNow) {
                isRankFix = true;
            }
            // 昇格中は「勝てば昇格」「負けても昇格」なのでランク変動なし
            else if (isPromoPrev && isPromoNow) {
                isRankFix = true;
            }
            // 昇格戦の最終試合で負けたら => 降格
            else if (isPromoPrev && !isPromoNow) {
                // A win in the final promotion match leaves the rank free to move with points, so
                // the gauge can cross into the next rank; a loss keeps it fixed.
                if (isWin) {
                    isRankFix = false;
                }
                else {
                    isRankFix = true;
                }
            }
            else {
                isRankFix = false;
            }
            
            // 昇格した場合はテクスチャを再ロードする
            if( RankLvInit != PlayerStaticData.UserRankCurrentFormat() )
            {
                PlayerStaticData.LoadUserRankTexture( Data.CurrentFormat );
            }
        }

        // Runs only after the server result has arrived and been checked.
        RecoveryRecordManagerBase.DeleteRecoveryFile();

        // Example: RankExp 100 with bonus 30 gives Max(70, 100) = 100 while promoting, so the
        // whole amount is animated in the main gauge; otherwise 70 is animated and the 30 is left
        // for AddRankExpBonus. isPromoNow changes only for rank battles.
        if (isPromoNow)
        {
            RankExpAdd = Mathf.Max(resultReporter.RankExp - resultReporter.RankExpBonus, resultReporter.RankExp);
        }
        else {
            RankExpAdd = resultReporter.RankExp - resultReporter.RankExpBonus;
        }

        ClassExpAdd = resultReporter.ClassExp;
        WinCount = resultReporter.WinCount;
        WinsObj.labels[0].text = WinCount.ToString();
        WinsObj.GetComponent<UITable>().Reposition();
        RankExpBonus = resultReporter.RankExpBonus;
        _totalBpInit = resultReporter.TotalBpBefore;
        // Example: 400 BP before and 450 after gives an add of 50; a maximum of 0 turns the BP
        // display off, and SetTotalBp then returns before it divides by the maximum.
        _totalBpAdd = resultReporter.TotalBpAfter - resultReporter.TotalBpBefore;
        _totalBpMax = resultReporter.TotalBpMax;
        _isDisplayTotalBp = resultReporter.TotalBpMax > 0;

        // The reporter's values have all been copied into fields at this point.
        resultReporter.Destroy();
        
        if (!isResultTutorial)
        {
            if (isUsingSpecialDeck)
            {
                // A special deck with no known class id falls back to the player's own class.
                _selectedClassId = (usingSpecialDeckClassId == 0) ? dataMgr.GetPlayerClassId() : usingSpecialDeckClassId;
            }
            else
            {
                _selectedClassId = dataMgr.GetPlayerClassId();
            }
            // The class's stored experience is the starting value; CompleteClassExp later writes
            // the final level and experience back to the same class.
            ClassExpInit = dataMgr.GetClassPrm(_selectedClassId).GetClassCharaExp();
        }

        // summonerの階級・戦績
        Format format = Data.CurrentFormat;
        if (dataMgr.IsDipslayHighRankFormat())
        {
            format = PlayerStaticData.HighRankFormat();
        }
        // Non-master ranks start from battle points and master ranks start from master points,
        // both taken from the displayed format.
        RankExpInit = !PlayerStaticData.IsMasterRank(format) ? PlayerStaticData.UserBattlePoint(format) : PlayerStaticData.UserMasterPoint(format);

        // マスター戦績時は、マスターレベルから論理ランクで計算
        if (dataMgr.IsFormatEnableBattleType() && UserRank.IsGrandMasterAvailability && PlayerStaticData.IsMasterRank(format) && !PlayerStaticData.IsGrandMasterRank(format) )
        {
            // Starts from the per-rank points minus this battle's gain, so adding the gain back
            // during the tween ends on the current value.
            RankExpInit = PlayerStaticData.UserBattlePointEachRankCurrentFormat() - resultReporter.RankExp;
        }

        // 経験値リストを作成
        ClassExpList.Clear();
        // Each entry is the experience needed for one level; the list's length becomes the level
        // cap.
        for (int i = 0; i < Data.Load.data.class_chara_exp_list.Count; i++)
        {
            ClassExpList.Add(Data.Load.data.class_chara_exp_list[i].necessary_exp);
        }
        RankExpList.Clear();
        // The rank table is built only for battle types that use formats; SetRankExp returns
        // before indexing it otherwise.
        if (dataMgr.IsFormatEnableBattleType())
        {
            for (int i = 0; i < Data.Load.data.rank_info_list.Count; i++)
            {
                // マスターランクの累計欠けゲージ演出修正
                if (i == 24)
                {
                    // Index 24 uses the target master point plus the per-rank battle points
                    // instead of that entry's necessary_point.
                    RankExpList.Add(Data.Load.data.user_rank[(int)Data.CurrentFormat].grandMasterData.targetMasterPoint + PlayerStaticData.UserBattlePointEachRankCurrentFormat());
                }
                else
                {
                    RankExpList.Add(Data.Load.data.rank_info_list[i].necessary_point);
                }
            }
        }
        // Example: 3 entries give a cap of level 3 in GetClassLv.
        ClassLvMax = ClassExpList.Count;
        RankLvMax = RankExpList.Count;

        // 経験値累計にして、ゲージを満タンから開始する対応(マスター戦績のときのみ)
        if (dataMgr.IsFormatEnableBattleType())
        {
            if (PlayerStaticData.IsMasterRankCurrentFormat())
            {
                _cumulativeBattlePointToMaster = 0; //初期化
                // Assumes RankExpList has at least 24 entries; the sum is taken again on every
                // call, since it is reset to zero first.
                for (var i = 0; i < 24; i++)
                {
                    _cumulativeBattlePointToMaster += RankExpList[i];
                }

                RankExp += _cumulativeBattlePointToMaster;
            }
        }

        if (dataMgr.m_BattleType == DataMgr.BattleType.RANKBATTLE)
        {
            // The local master point or battle point is overwritten with the server's after-battle
            // value, and RankIcon shows the pre-battle rank so the rank change animations can swap
            // it later.
            if( PlayerStaticData.IsMasterRankCurrentFormat())
            {
                Data.Load.data.user_rank[(int)Data.CurrentFormat].master_point = Data.RankMatchFinish.data.after_master_point;
            }
            else
            {
                Data.Load.data.user_rank[(int)Data.CurrentFormat].battle_point = Data.RankMatchFinish.data.after_battle_point;
            }

            RankIcon.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>( Cute.Toolbox.ResourcesManager.GetAssetTypePath( RankLvInit.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, true ));
        }

        // Draws the starting gauges with nothing added and no level-up check. ClassLvPrev is set
        // afterwards, so the first tween tick compares against the starting level.
        SetClassExp(0, false);
        SetRankExp(0, false);
        SetTotalBp(0);
        ClassLvPrev = ClassLv;
        StartCoroutine(resultAnimationHandler.m_resultAnimationAgent.RunUI(this, nextSceneSelector, isWin));
    }

    /// <summary>
    /// Skipped when watching a battle. Queues a maintenance notice first when the finish response
    /// has the maintenance_time key, then mission, achievement and total BP reward messages in that
    /// order, and plays them through ShowAchieveLog.
    /// </summary>
    public void PrepareAchievementLog()
    {
        if (GameMgr.GetIns().IsWatchBattle)
        {
            return;
        }
        var paramList = new List<NotificatonAnimation.Param>();
        JsonData finishResponseData = resultReporter.GetFinishResponseData();
        
        if (finishResponseData != null && finishResponseData["data"].Keys.Contains(MAINTENANCE_TIME_KEY)) {
            var maintenanceTimeStr = finishResponseData["data"][MAINTENANCE_TIME_KEY].ToString();
            // DateTime.Parse throws on a string it cannot read, which would stop the queue from
            // being built.
            var maintenanceTime = DateTime.Parse(maintenanceTimeStr);
            paramList.Add(new NotificatonAnimation.Param(NotificatonAnimation.Param.Type.MaintenanceOnResult, Data.SystemText.Get("System_0044", new string[] {maintenanceTime.ToLocal(ConvertTime.FORMAT.TIME_DATE_LONG)})));
        }

        for (var i = 0; i < resultReporter.UserMission.Count; i++) {
            paramList.Add(new NotificatonAnimation.Param(NotificatonAnimation.Param.Type.Result, resultReporter.UserMission[i].achieved_message));
        }
        for (var i = 0; i < resultReporter.UserAchievement.Count; i++) {
            paramList.Add(new NotificatonAnimation.Param(NotificatonAnimation.Param.Type.Result, resultReporter.UserAchievement[i].achieved_message));
        }
        for (var i = 0; i < resultReporter.TotalBpRewardMessages.Count; i++) {
            paramList.Add(
                new NotificatonAnimation.Param(
                    NotificatonAnimation.Param.Type.Result,
                    resultReporter.TotalBpRewardMessages[i]
                )
            );
        }
        StartCoroutine(ShowAchieveLog(paramList));
    }



    /// <summary>
    /// Clears the flag that tells others a reward check is still pending.
    /// </summary>
    public void RewardCheck () {
        isRewardWait = false;
    }

    /// <summary>
    /// Raises OnResultFinish through Cute.EventExtension.Call.
    /// </summary>
    public void FinishResult ()
    {
        Cute.EventExtension.Call(OnResultFinish);
    }

    /// <summary>
    /// Shows the promotion match board: the target rank icon, one orb per match of the current
    /// rank, with past matches drawn from the stored win or loss history. It then reveals this
    /// battle's result on the current orb and slides everything back out, taking about 4 seconds in
    /// all.
    /// </summary>
    public IEnumerator RunMatchUI()
    {
        // マッチビュー用の昇格オーブ表示
        PromoRankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>( Cute.Toolbox.ResourcesManager.GetAssetTypePath( (RankLvInit + 1).ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, true ));

        // rank_info_list is indexed from zero while ranks start at 1, so rank 5 reads entry 4.
        RankInfo matchInfo = Data.Load.data.rank_info_list[RankLvInit - 1];
        int matchCount = matchInfo.match_count;
        for (int i = 0; i < PromoOrbList.Length; i++)
        {
            if (i < matchCount)
            {
                PromoOrbList[i].gameObject.SetActive(true);
                // Orbs before the current match show their stored result. The current match is
                // UserPromotionMatchCount - 1 and starts empty; later orbs are also empty and are
                // narrowed to width 38. Example: 3 matches with count 2 give orb 0 from history,
                // orb 1 empty at full width, orb 2 at width 38, and orb 3 or more hidden.
                if (i < (PlayerStaticData.UserPromotionMatchCount - 1))
                {
                    if (PlayerStaticData.UserPromotionIsWin(i))
                    {
                        PromoOrbList[i].sprites[0].spriteName = "orb_win";
                        PromoOrbList[i].labels[1].gameObject.SetActive(true);
                        PromoOrbList[i].labels[2].gameObject.SetActive(false);
                    }
                    else
                    {
                        PromoOrbList[i].sprites[0].spriteName = "orb_lose";
                        PromoOrbList[i].labels[1].gameObject.SetActive(false);
                        PromoOrbList[i].labels[2].gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (i != (PlayerStaticData.UserPromotionMatchCount - 1))
                    {
                        PromoOrbList[i].sprites[0].width = 38;
                    }
                    PromoOrbList[i].sprites[0].spriteName = "orb_empty";
                    PromoOrbList[i].labels[1].gameObject.SetActive(false);
                    PromoOrbList[i].labels[2].gameObject.SetActive(false);
                }
                PromoOrbList[i].labels[0].text = WizardText.Get("Battle_0209", new string[] { (i + 1).ToString() });
            }
            else
            {
                PromoOrbList[i].gameObject.SetActive(false);
            }
            // Spreads the visible orbs across 500 units, so 3 matches give cells about 166.7 wide.
            PromoOrbGrid.cellWidth = 500.0f / matchCount;
            PromoOrbGrid.Reposition();
        }
        // The connecting line stretches to the last visible orb, so matchCount must be between 1
        // and PromoOrbList.Length.
        PromoOrbLine.rightAnchor.target = PromoOrbList[matchCount - 1].transform;
        PromoOrbLine.ResetAnchors();
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_WINDOW_MOVE);
        // The background dims to half alpha, the title and panel slide in from the offsets set in
        // ResultSetupEnd, and the rank icon rises 40 units.
        TweenAlpha.Begin(BlackBg.gameObject, 0.5f, 0.5f);
        iTween.MoveTo(PromoTitle.gameObject, iTween.Hash(
            "position", DefaultPosDict["PromoTitle"], 
            "time", 0.5f, 
            "islocal", true,
            "easetype", iTween.EaseType.easeOutExpo));
        TweenAlpha.Begin(PromoRankIcon.gameObject, 0.5f, 1.0f);
        PromoRankIcon.transform.localPosition = DefaultPosDict["PromoRankIcon"] + Vector3.down * 40.0f;
        iTween.MoveTo(PromoRankIcon.gameObject, iTween.Hash(
            "position", DefaultPosDict["PromoRankIcon"],
            "time", 0.5f, 
            "islocal", true,
            "easetype", iTween.EaseType.easeOutQuad));
        iTween.MoveTo(PromoPanel, iTween.Hash(
            "position", DefaultPosDict["PromoPanel"], 
            "time", 0.5f, 
            "islocal", true,
            "easetype", iTween.EaseType.easeOutExpo));
        yield return new WaitForSeconds(1.0f);
        // 最終試合中なら結果に応じたエフェクトを表示
        if (isWin)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_WIN);
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_ORB_1, PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].sprites[0].transform.position);
        }
        else
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_LOSE);
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_ORB_2, PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].sprites[0].transform.position);
        }
        yield return new WaitForSeconds(0.5f);
        // 最終試合中なら結果に応じた表示切り替え
        if (isWin)
        {
            // A win raises the win label from 10 units below and a loss drops the loss label from
            // 10 units above; each fades in over 0.5 seconds.
            PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].sprites[0].spriteName = "orb_win";
            PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[1].gameObject.SetActive(true);
            PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[1].alpha = 0.0f;
            iTween.MoveFrom(PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[1].gameObject, iTween.Hash(
                "y", PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[1].transform.localPosition.y - 10.0f, 
                "time", 0.5f, 
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad));
            TweenAlpha.Begin(PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[1].gameObject, 0.5f, 1.0f);
        }
        else
        {
            PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].sprites[0].spriteName = "orb_lose";
            PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[2].gameObject.SetActive(true);
            iTween.MoveFrom(PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[2].gameObject, iTween.Hash(
                "y", PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[2].transform.localPosition.y + 10.0f, 
                "time", 0.5f, 
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad));
            TweenAlpha.Begin(PromoOrbList[PlayerStaticData.UserPromotionMatchCount - 1].labels[2].gameObject, 0.5f, 1.0f);
        }
        yield return new WaitForSeconds(1.5f);
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_WINDOW_MOVE);
        TweenAlpha.Begin(BlackBg.gameObject, 0.5f, 0.0f);
        TweenAlpha.Begin(PromoRankIcon.gameObject, 0.5f, 0.0f);
        // Exits to the same offsets ResultSetupEnd used, so the board can slide in again on a
        // later call.
        iTween.MoveTo(PromoTitle.gameObject, iTween.Hash(
            "position", DefaultPosDict["PromoTitle"] + Vector3.up * 500.0f,
            "time", 0.5f, 
            "islocal", true,
            "easetype", iTween.EaseType.easeInExpo));
        iTween.MoveTo(PromoPanel, iTween.Hash(
            "position", DefaultPosDict["PromoPanel"] + Vector3.down * 600.0f, 
            "time", 0.5f, 
            "islocal", true,
            "easetype", iTween.EaseType.easeInExpo));
        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// Opens the rank change panel by growing its height from 0.01 to 1, raises the old rank icon
    /// from y 60 to 80, plays the effect, then swaps in rank RankLvInit + 1 with the rank-up image.
    /// It finishes in RANK_UP_END and waits; isRunUIStop is cleared only by the End coroutines.
    /// </summary>
    public IEnumerator RunRankUp()
    {
        DivRankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>( Cute.Toolbox.ResourcesManager.GetAssetTypePath( RankLvInit.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, true ));
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_WINDOW_MOVE);
        DivPanel.SetActive(true);
        RankUpImg.alpha = 0.0f;
        RankDownImg.alpha = 0.0f;
        TweenAlpha.Begin(BlackBg.gameObject, 0.5f, 0.5f);
        DivPanelBg.transform.localScale = new Vector3(1.0f, 0.01f, 1.0f);
        iTween.ScaleTo(DivPanelBg.gameObject, iTween.Hash(
            "y", 1.0f, 
            "time", 0.5f, 
            "easetype", iTween.EaseType.easeInOutExpo));
        yield return new WaitForSeconds(0.2f);
        TweenAlpha.Begin(DivRankIcon.gameObject, 0.5f, 1.0f);
        DivRankIcon.transform.localPosition = new Vector3(0.0f, 60.0f, -200.0f);
        iTween.MoveTo(DivRankIcon.gameObject, iTween.Hash(
            "y", 80.0f, 
            "time", 0.5f, 
            "islocal", true,
            "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(0.5f);
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_SUCCESS);
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_RANKUP_1, DivRankIcon.transform.position);
        yield return new WaitForSeconds(0.5f);
        DivRankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>( Cute.Toolbox.ResourcesManager.GetAssetTypePath( (RankLvInit + 1).ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, true ));
        TweenAlpha.Begin(RankUpImg.gameObject, 0.5f, 1.0f);
        RankUpImg.transform.localPosition = new Vector3(0.0f, -140.0f, 0.0f);
        iTween.MoveTo(RankUpImg.gameObject, iTween.Hash(
            "y", -120.0f, 
            "time", 0.5f, 
            "islocal", true,
            "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(0.5f);
        resultState = ResultState.RANK_UP_END;
    }

    /// <summary>
    /// Clearing resultState first means further taps do nothing while the panel closes. The main
    /// RankIcon changes to the new rank only after the panel has collapsed, then pops from scale
    /// 0.5 to 1.
    /// </summary>
    private IEnumerator EndRankUp()
    {
        resultState = ResultState.NONE;
        GameMgr.GetIns().GetEffectMgr().FadeStop(EffectMgr.EffectType.CMN_RESULT_RANKUP_1);
        TweenAlpha.Begin(DivRankIcon.gameObject, 0.5f, 0.0f);
        TweenAlpha.Begin(RankUpImg.gameObject, 0.5f, 0.0f);
        yield return new WaitForSeconds(0.2f);
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_WINDOW_MOVE);
        TweenAlpha.Begin(BlackBg.gameObject, 0.5f, 0.0f);
        iTween.ScaleTo(DivPanelBg.gameObject, iTween.Hash(
            "y", 0.01f, 
            "time", 0.5f, 
            "easetype", iTween.EaseType.easeInOutExpo));
        yield return new WaitForSeconds(0.5f);
        RankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>( Cute.Toolbox.ResourcesManager.GetAssetTypePath( (RankLvInit + 1).ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, true ));
        RankIcon.transform.localScale = Vector3.one * 0.5f;
        iTween.ScaleTo(RankIcon.gameObject, iTween.Hash(
            "scale", Vector3.one,
            "time", 0.5f, 
            "easetype", iTween.EaseType.easeOutBack));
        DivPanel.SetActive(false);
        isRunUIStop = false;
    }

    /// <summary>
    /// Mirrors RunRankUp with the rank-down sound and effect; the new icon is RankLvInit - 1, and
    /// the image drops from y -100 to -120.
    /// </summary>
    public IEnumerator RunRankDown()
    {
        DivRankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>( Cute.Toolbox.ResourcesManager.GetAssetTypePath( RankLvInit.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, true ));
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_WINDOW_MOVE);
        DivPanel.SetActive(true);
        RankUpImg.alpha = 0.0f;
        RankDownImg.alpha = 0.0f;
        TweenAlpha.Begin(BlackBg.gameObject, 0.5f, 0.5f);
        DivPanelBg.transform.localScale = new Vector3(1.0f, 0.01f, 1.0f);
        iTween.ScaleTo(DivPanelBg.gameObject, iTween.Hash(
            "y", 1.0f, 
            "time", 0.5f, 
            "easetype", iTween.EaseType.easeInOutExpo));
        yield return new WaitForSeconds(0.2f);
        TweenAlpha.Begin(DivRankIcon.gameObject, 0.5f, 1.0f);
        DivRankIcon.transform.localPosition = new Vector3(0.0f, 60.0f, -200.0f);
        iTween.MoveTo(DivRankIcon.gameObject, iTween.Hash(
            "y", 80.0f, 
            "time", 0.5f, 
            "islocal", true,
            "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(0.5f);
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_RANK_DOWN);
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_RANKDOWN_1, DivRankIcon.transform.position);
        yield return new WaitForSeconds(0.5f);
        DivRankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>( Cute.Toolbox.ResourcesManager.GetAssetTypePath( (RankLvInit - 1).ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, true ));
        TweenAlpha.Begin(RankDownImg.gameObject, 0.5f, 1.0f);
        RankDownImg.transform.localPosition = new Vector3(0.0f, -100.0f, 0.0f);
        iTween.MoveTo(RankDownImg.gameObject, iTween.Hash(
            "y", -120.0f, 
            "time", 0.5f,
            "islocal", true,
            "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(0.5f);
        resultState = ResultState.RANK_DOWN_END;
    }

    /// <summary>
    /// Same closing sequence as EndRankUp, leaving the main icon on the lower rank.
    /// </summary>
    private IEnumerator EndRankDown()
    {
        resultState = ResultState.NONE;
        GameMgr.GetIns().GetEffectMgr().FadeStop(EffectMgr.EffectType.CMN_RESULT_RANKDOWN_1);
        TweenAlpha.Begin(DivRankIcon.gameObject, 0.5f, 0.0f);
        TweenAlpha.Begin(RankDownImg.gameObject, 0.5f, 0.0f);
        yield return new WaitForSeconds(0.2f);
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_WINDOW_MOVE);
        TweenAlpha.Begin(BlackBg.gameObject, 0.5f, 0.0f);
        iTween.ScaleTo(DivPanelBg.gameObject, iTween.Hash(
            "y", 0.01f, 
            "time", 0.5f, 
            "easetype", iTween.EaseType.easeInOutExpo));
        yield return new WaitForSeconds(0.5f);
        RankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>( Cute.Toolbox.ResourcesManager.GetAssetTypePath( (RankLvInit - 1).ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, true ));
        RankIcon.transform.localScale = Vector3.one * 0.5f;
        iTween.ScaleTo(RankIcon.gameObject, iTween.Hash(
            "scale", Vector3.one, 
            "time", 0.5f, 
            "easetype", iTween.EaseType.easeOutBack));
        DivPanel.SetActive(false);
        isRunUIStop = false;
    }

    /// <summary>
    /// The main RankIcon changes straight to the rank now stored for the player, while TierRankIcon
    /// grows from scale 0.05 and spins once over 1 second on the old rank before switching to
    /// RankLvInit + 1. It finishes in TIER_UP_END and waits for a tap.
    /// </summary>
    public IEnumerator RunTierUp()
    {
        RankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>( Cute.Toolbox.ResourcesManager.GetAssetTypePath(PlayerStaticData.UserRankCurrentFormat().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, true ));
        TierRankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>( Cute.Toolbox.ResourcesManager.GetAssetTypePath( RankLvInit.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, true ));
        // マスターランクの場合ゲージをなくす
        if (RankLvInit == 25)
        {
            RankGaugeParent.SetActive(false);
            RankExpNextTitle.gameObject.SetActive(false);
            RankExpNextLabel.gameObject.SetActive(false);
        }
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_SUCCES_2);
        TweenAlpha.Begin(TierRankIcon.gameObject, 0.5f, 1.0f);
        TierRankIcon.transform.localScale = Vector3.one * 0.05f;
        iTween.ScaleTo(TierRankIcon.gameObject, iTween.Hash(
            "scale", Vector3.one, 
            "time", 1.0f, 
            "easetype", iTween.EaseType.easeInExpo));
        iTween.RotateBy(TierRankIcon.gameObject, iTween.Hash(
            "y", 360.0f,
            "time", 1.0f, 
            "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(1.0f);
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TIERUP_1, Vector3.back);
        TierRankIcon.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>( Cute.Toolbox.ResourcesManager.GetAssetTypePath( (RankLvInit + 1).ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, true ));
        TweenAlpha.Begin(TierUpFrontImg.gameObject, 0.5f, 1.0f);
        TierUpFrontImg.transform.localPosition = DefaultPosDict["TierUpFrontImg"] + Vector3.down * 60.0f;
        iTween.MoveTo(TierUpFrontImg.gameObject, iTween.Hash(
            "position", DefaultPosDict["TierUpFrontImg"], 
            "time", 0.5f, 
            "islocal", true,
            "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(1.0f);
        resultState = ResultState.TIER_UP_END;
    }

    /// <summary>
    /// Only fades the tier widgets; there is no panel to collapse, and the main icon was already
    /// changed in RunTierUp.
    /// </summary>
    private IEnumerator EndTierUp()
    {
        resultState = ResultState.NONE;
        GameMgr.GetIns().GetEffectMgr().FadeStop(EffectMgr.EffectType.CMN_RESULT_TIERUP_1);
        TweenAlpha.Begin(TierRankIcon.gameObject, 0.5f, 0.0f);
        TweenAlpha.Begin(TierUpFrontImg.gameObject, 0.5f, 0.0f);
        yield return new WaitForSeconds(0.5f);
        isRunUIStop = false;
    }

    /// <summary>
    /// The title slams from scale 10 to 0.8 in 0.2 seconds and then grows slowly toward 1.1. After
    /// 2.5 seconds it is cut short by zooming back to 10 while fading over GAUGEUP_LABEL_DURATION,
    /// so the coroutine lasts about 3 seconds.
    /// </summary>
    public IEnumerator RunMatch()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_BEGIN);
        TweenAlpha.Begin(TitleMatch.gameObject, 0.2f, 1.0f);
        TitleMatch.transform.localScale = Vector3.one * 10.0f;
        iTween.ScaleTo(TitleMatch.gameObject, iTween.Hash(
            "scale", Vector3.one * 0.8f, 
            "time", 0.2f, 
            "easetype", iTween.EaseType.easeInQuad));
        yield return new WaitForSeconds(0.2f);
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_MATCH_1, Vector3.back);
        TitleMatch.transform.localScale = Vector3.one;
        iTween.ScaleTo(TitleMatch.gameObject, iTween.Hash(
            "scale", Vector3.one * 1.1f, 
            "time", 3.0f, 
            "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(2.5f);
        TweenAlpha.Begin(TitleMatch.gameObject, GAUGEUP_LABEL_DURATION, 0.0f);
        iTween.ScaleTo(TitleMatch.gameObject, iTween.Hash(
            "scale", Vector3.one * 10.0f,
            "time", GAUGEUP_LABEL_DURATION,
            "easetype", iTween.EaseType.easeInExpo));
        yield return new WaitForSeconds(GAUGEUP_LABEL_DURATION);
    }

    /// <summary>
    /// The title fades in while settling from y 50 to 0 over 3 seconds, starts fading out at 2.5
    /// seconds and is gone at 3.
    /// </summary>
    public IEnumerator RunFailed()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_FAILED);
        TweenAlpha.Begin(TitleFailed.gameObject, 0.5f, 1.0f);
        TitleFailed.transform.localPosition = new Vector3(0.0f, 50.0f, 0.0f);
        iTween.MoveTo(TitleFailed.gameObject, iTween.Hash(
            "y", 0.0f, 
            "time", 3.0f, 
            "islocal", true,
            "easetype", iTween.EaseType.easeOutExpo));
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_FAILED_1, Vector3.back);
        yield return new WaitForSeconds(2.5f);
        TweenAlpha.Begin(TitleFailed.gameObject, 0.5f, 0.0f);
        yield return new WaitForSeconds(0.5f);
    }    

    /// <summary>
    /// Tweens a value from 0 to ClassExpAdd over 0.5 seconds after a 0.5 second delay. iTween calls
    /// StartClassExp, UpdateClassExp and CompleteClassExp on this object by name, so renaming them
    /// stops the gauge without an error. The add label gets a "+" only when the amount is not
    /// negative, and rises 10 units as it fades in.
    /// </summary>
    public void AddClassExp()
    {
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0, 
            "to", ClassExpAdd, 
            "time", 0.5f, "delay", 0.5f, 
            "onstart", "StartClassExp", 
            "onupdate", "UpdateClassExp",
            "oncomplete", "CompleteClassExp",
            "easetype", iTween.EaseType.easeOutQuad));
        bool plusFlag = ClassExpAdd >= 0;
        ClassExpAddLabel.text = ((!plusFlag) ? string.Empty : PLUS_STRING) + ClassExpAdd;
        ClassExpAddLabel.color = ((!plusFlag) ? MINUS_START_COLOR : PLUS_START_COLOR);
        TweenAlpha.Begin(ClassExpAddLabel.gameObject, GAUGEUP_LABEL_DURATION, 1.0f);
        iTween.MoveFrom(ClassExpAddLabel.gameObject, iTween.Hash(
            "y", ClassExpAddLabel.transform.localPosition.y - GAUGEUP_LABEL_MOVE_DISTANCE, 
            "time", GAUGEUP_LABEL_DURATION, 
            "islocal", true,
            "easetype", iTween.EaseType.easeOutExpo));
    }

    /// <summary>
    /// Same as AddClassExp for rank points, using the rank callbacks.
    /// </summary>
    public void AddRankExp()
    {
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0, 
            "to", RankExpAdd, 
            "time", 0.5f, "delay", 0.5f, 
            "onstart", "StartRankExp", 
            "onupdate", "UpdateRankExp", 
            "oncomplete", "CompleteRankExp", 
            "easetype", iTween.EaseType.easeOutQuad));
        bool plusFlag = RankExpAdd >= 0;
        RankExpAddLabel.text = ((!plusFlag) ? string.Empty : PLUS_STRING) + RankExpAdd;
        RankExpAddLabel.color = ((!plusFlag) ? MINUS_START_COLOR : PLUS_START_COLOR);
        TweenAlpha.Begin(RankExpAddLabel.gameObject, GAUGEUP_LABEL_DURATION, 1.0f);
        iTween.MoveFrom(RankExpAddLabel.gameObject, iTween.Hash(
            "y", RankExpAddLabel.transform.localPosition.y - GAUGEUP_LABEL_MOVE_DISTANCE, 
            "time", GAUGEUP_LABEL_DURATION, 
            "islocal", true,
            "easetype", iTween.EaseType.easeOutExpo));
    }

    /// <summary>
    /// Continues the rank gauge from where the main add stopped; see SetRankExpBonus. The title
    /// appears at once and slides in from 50 units left, and the info line follows with a 0.1
    /// second delay.
    /// </summary>
    public void AddRankExpBonus()
    {
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0, 
            "to", RankExpBonus, 
            "time", 0.5f, "delay", 0.5f, 
            "onstart", "StartRankExpBonus", 
            "onupdate", "UpdateRankExpBonus", 
            "oncomplete", "CompleteRankExpBonus", 
            "easetype", iTween.EaseType.easeOutQuad));
        RankExpBonusTitle.alpha = 1.0f;
        RankExpBonusLabel.text = ((RankExpBonus >= 0) ? PLUS_STRING : string.Empty) + RankExpBonus;
        RankExpBonusLabel.color = PLUS_END_COLOR;
        iTween.MoveFrom(RankExpBonusTitle.gameObject, iTween.Hash(
            "x", RankExpBonusTitle.transform.localPosition.x - 50.0f,
            "time", 0.5f, 
            "islocal", true,
            "easetype", iTween.EaseType.easeOutExpo));
        TweenAlpha.Begin(RankExpBonusInfo.gameObject, GAUGEUP_LABEL_DURATION, 1.0f).delay = 0.1f;
        iTween.MoveFrom(RankExpBonusInfo.gameObject, iTween.Hash(
            "x", RankExpBonusInfo.transform.localPosition.x - 50.0f, 
            "time", 0.5f, 
            "delay", 0.1f, 
            "islocal", true,
            "easetype", iTween.EaseType.easeOutExpo));
    }

    /// <summary>
    /// Same pattern as AddClassExp, but its timing comes from the GAUGEUP constants.
    /// </summary>
    public void AddTotalBp()
    {
        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "from", 0,
                "to", _totalBpAdd,
                "time", GAUGEUP_DURATION,
                "delay", GAUGEUP_DELAY,
                "onstart", "StartTotalBp",
                "onupdate", "UpdateTotalBp",
                "oncomplete", "CompleteTotalBp",
                "easetype", iTween.EaseType.easeOutQuad
            )
        );
        bool plusFlag = _totalBpAdd >= 0;
        _totalBpAddLabel.text = (plusFlag ? PLUS_STRING : string.Empty) + _totalBpAdd;
        _totalBpAddLabel.color = plusFlag ? PLUS_START_COLOR : MINUS_START_COLOR;
        TweenAlpha.Begin(_totalBpAddLabel.gameObject, GAUGEUP_LABEL_DURATION, 1.0f);
        iTween.MoveFrom(
            _totalBpAddLabel.gameObject,
            iTween.Hash(
                "y", _totalBpAddLabel.transform.localPosition.y - GAUGEUP_LABEL_MOVE_DISTANCE,
                "time", GAUGEUP_LABEL_DURATION,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutExpo
            )
        );
    }

    /// <summary>
    /// Each Start handler activates and plays the particle that follows its gauge's fill edge; the
    /// bonus tween reuses the rank particle.
    /// </summary>
    void StartClassExp()
    {
        ClassGaugeEfc.gameObject.SetActive(true);
        ClassGaugeEfc.Play();
    }

    void StartRankExp()
    {
        RankGaugeEfc.gameObject.SetActive(true);
        RankGaugeEfc.Play();
    }

    void StartRankExpBonus()
    {
        RankGaugeEfc.gameObject.SetActive(true);
        RankGaugeEfc.Play();
    }

    void StartTotalBp()
    {
        _totalBpGaugeEffect.gameObject.SetActive(true);
        _totalBpGaugeEffect.Play();
    }

    /// <summary>
    /// Update handlers receive the current tweened value and always ask for the level-up check.
    /// </summary>
    void UpdateClassExp(int num)
    {
        SetClassExp(num, true);
    }

    void UpdateRankExp(int num)
    {
        SetRankExp(num, true);
    }

    void UpdateRankExpBonus(int num)
    {
        SetRankExpBonus(num);
    }

    void UpdateTotalBp(int num)
    {
        SetTotalBp(num);
    }

    // numはプラスされている経験値
    public void SetClassExp(int num, bool isLvUpCheck)
    {
        // The level comes from GetClassLv and the in-level progress from GetClassExpNow. Example
        // with needs [100, 200, 300]: 250 passes only the 100 threshold, so the level is 2 and the
        // progress 150. Next is 200 - 150 = 50, and the gauge is 150/200 = 0.75.
        ClassExp = ClassExpInit + num;
        ClassLv = GetClassLv(ClassExp);
        ClassExpNow = GetClassExpNow(ClassExp);
        ClassExpNext = Mathf.Max(0, ClassExpList[ClassLv - 1] - ClassExpNow);
        ClassLvLabel.text = ClassLv.ToString();
        ClassExpNextLabel.text = ClassExpNext.ToString();
        if (ClassExpAdd >= 0)
        {
            // Shows what is still left to add; with 60 to add and 20 already tweened, it reads
            // "+40".
            ClassExpAddLabel.text = ((ClassExpAdd - num < 0) ? string.Empty : PLUS_STRING) + (ClassExpAdd - num);
        }
        else
        {
            ClassExpAddLabel.text = (ClassExpAdd - num) + string.Empty;
        }
        // A negative requirement makes the bar full; otherwise the ratio is capped at 1.
        float classGaugeValue = (ClassExpList[ClassLv - 1] < (float)0) ? 1f : Mathf.Min((float)ClassExpNow / (float)ClassExpList[ClassLv - 1], 1f);
        ClassGaugeBar.fillAmount = classGaugeValue;
        // The particle sits at the fill edge; a 400-wide bar at 0.75 puts it 300 units to the
        // right of the bar's position.
        ClassGaugeEfc.transform.localPosition = ClassGaugeBar.transform.localPosition + Vector3.right * ClassGaugeBar.width * ClassGaugeBar.fillAmount;
        // ランクアップエフェクトを再生
        if (isLvUpCheck && ClassLv > ClassLvPrev)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_LEVELUP);
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_LVUP_1, ClassLvImg.transform.position);
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_GAUGE_1, ClassGaugeBar.transform.position);
            ClassLvPrev = ClassLv;
        }
    }

    // numはプラスされている経験値
    public void SetRankExp(int num, bool isLvUpCheck)
    {
        // Only battle types that use formats have a rank gauge. For a master rank with grand
        // master available, the cumulative offset is added so the level lookup lands past the
        // earlier levels, but the label shows the value without that offset.
        if (!GameMgr.GetIns().GetDataMgr().IsFormatEnableBattleType())
        {
            return;
        }
        
        RankExp = RankExpInit + num;

        if (UserRank.IsGrandMasterAvailability && PlayerStaticData.IsMasterRankCurrentFormat())
        {
            RankExp += _cumulativeBattlePointToMaster;
        }
        
        RankLv = GetRankLv(RankExp);
        RankExpNow = GetRankExpNow(RankExp);
        RankExpNext = Mathf.Max(0, RankExpList[RankLv - 1] - RankExpNow);
        if (PlayerStaticData.IsMasterRankCurrentFormat())
        {
            RankExpLabel.text = (RankExpInit + num).ToString();
        }
        else
        {
            RankExpLabel.text = RankExp.ToString();
        }
        
        // At the highest rank the next-rank field shows "-" instead of a number.
        RankExpNextLabel.text = PlayerStaticData.IsMaxRank( Data.CurrentFormat ) ? "-" : RankExpNext.ToString();
        if (RankExpAdd >= 0)
        {
            RankExpAddLabel.text = ((RankExpAdd - num < 0) ? string.Empty : PLUS_STRING) + (RankExpAdd - num);
        }
        else
        {
            RankExpAddLabel.text = (RankExpAdd - num) + string.Empty;
        }
        // The fill uses the requirement of the current level, so GetRankLv must have set RankLv
        // before this line runs.
        RankGaugeBar.fillAmount = Mathf.Min((float)RankExpNow / (float)RankExpList[RankLv - 1], 1f);
        RankGaugeEfc.transform.localPosition = RankGaugeBar.transform.localPosition + Vector3.right * RankGaugeBar.width * RankGaugeBar.fillAmount;
        // ランクアップエフェクトを再生
        if (isLvUpCheck && RankLv > RankLvPrev)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_LEVELUP);
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_GAUGE_2, RankGaugeBar.transform.position);
            RankLvPrev = RankLv;
        }
    }

    /// <summary>
    /// Starts after the main add and caps at the reporter's after-battle value. Example: init 1000,
    /// add 50, bonus 20 and after 1060 gives min(1070, 1060) = 1060 at the end. The label is set
    /// before the master offset is added, and the level-up check always runs.
    /// </summary>
    private void SetRankExpBonus(int num)
    {
        RankExp = Mathf.Min(RankExpInit + RankExpAdd + num, resultReporter.AfterRankExp);
        RankExpLabel.text = RankExp.ToString();

        if (UserRank.IsGrandMasterAvailability && PlayerStaticData.IsMasterRankCurrentFormat())
        {
            RankExp += _cumulativeBattlePointToMaster;
        }

        RankLv = GetRankLv(RankExp);
        RankExpNow = GetRankExpNow(RankExp);
        RankExpNext = Mathf.Max(0, RankExpList[RankLv - 1] - RankExpNow);
        RankExpNextLabel.text = PlayerStaticData.IsMaxRank( Data.CurrentFormat ) ? "-" : RankExpNext.ToString();
        RankExpBonusLabel.text = ((RankExpBonus - num < 0) ? string.Empty : PLUS_STRING) + (RankExpBonus - num);
        RankGaugeBar.fillAmount = Mathf.Min((float)RankExpNow / (float)RankExpList[RankLv - 1], 1f);
        RankGaugeEfc.transform.localPosition = RankGaugeBar.transform.localPosition + Vector3.right * RankGaugeBar.width * RankGaugeBar.fillAmount;
        // ランクアップエフェクトを再生
        if (RankLv > RankLvPrev)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_LEVELUP);
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_GAUGE_2, RankGaugeBar.transform.position);
            RankLvPrev = RankLv;
        }
    }

    /// <summary>
    /// Returns at once when the BP display is off, which also means a zero maximum is never divided
    /// by. Example: init 400, max 1000, num 50 gives total 450, fill 0.45, and 550 on the remaining
    /// label.
    /// </summary>
    private void SetTotalBp(int num)
    {
        if (!_isDisplayTotalBp)
        {
            return;
        }
        
        int total = _totalBpInit + num;
        int rest = _totalBpAdd - num;

        _totalBpLabel.text = total.ToString();
        // The countdown always gets a "+" prefix, unlike the class and rank labels.
        _totalBpAddLabel.text = PLUS_STRING + rest;
        _totalBpRestLabel.text = (_totalBpMax - total).ToString();
        _totalBpGaugeBar.fillAmount = Mathf.Min(Mathf.Max((float)total / (float)_totalBpMax, 0f), 1f);
        _totalBpGaugeEffect.transform.localPosition = _totalBpGaugeBar.transform.localPosition + Vector3.right * _totalBpGaugeBar.width * _totalBpGaugeBar.fillAmount;

        // The effect fires only when the animated total equals the maximum exactly; num > 0 keeps
        // the initial draw with num 0 from triggering it.
        if (num > 0 && total == _totalBpMax)
        {
            var gameMgr = GameMgr.GetIns();
            var soundMgr = gameMgr.GetSoundMgr();
            var effectMgr = gameMgr.GetEffectMgr();
            soundMgr.PlaySe(Se.TYPE.SYS_RESULT_LEVELUP);
            effectMgr.Start(EffectMgr.EffectType.CMN_RESULT_GAUGE_2, _totalBpGaugeBar.transform.position);
        }
    }

    /// <summary>
    /// Stops the particle and fades the add label after 0.5 seconds. It then replaces the animated
    /// level and experience with the server's finish data for the listed battle types and writes
    /// them to the selected class. Room battles read the free match data; other types store the
    /// animated values.
    /// </summary>
    void CompleteClassExp()
    {
        ClassGaugeEfc.Stop();
        TweenAlpha.Begin(ClassExpAddLabel.gameObject, 0.5f, 0.0f).delay = 0.5f;
        // 内部データクラスキャラ情報にデータ反映
        ClassCharaPrm classCharaData = GameMgr.GetIns().GetDataMgr().GetClassPrm( _selectedClassId );
        
        DataMgr.BattleType battleType = GameMgr.GetIns().GetDataMgr().m_BattleType;
        switch (battleType)
        {
            case DataMgr.BattleType.FREEBATTLE:
                ClassLv = Data.FreeMatchFinish.data.class_chara_level;
                ClassExp = Data.FreeMatchFinish.data.class_chara_experience;
                break;
            case DataMgr.BattleType.RANKBATTLE:
                ClassLv = Data.RankMatchFinish.data.class_chara_level;
                ClassExp = Data.RankMatchFinish.data.class_chara_experience;
                break;
            case DataMgr.BattleType.STORY:
                ClassLv = Data.StoryFinish.data.class_chara_level;
                ClassExp = Data.StoryFinish.data.class_chara_experience;
                break;
            case DataMgr.BattleType.PRACTICE:
                ClassLv = Data.PracticeFinish.data.class_chara_level;
                ClassExp = Data.PracticeFinish.data.class_chara_experience;
                break;
            case DataMgr.BattleType.ROOMBATTLE:
                ClassLv = Data.FreeMatchFinish.data.class_chara_level;
                ClassExp = Data.FreeMatchFinish.data.class_chara_experience;
                break;
        }
        classCharaData.SetClassCharaLv( ClassLv );
        classCharaData.SetClassCharaExp( ClassExp );
    }

    /// <summary>
    /// Both rank completions stop the shared rank particle and fade their labels after 0.5 seconds.
    /// </summary>
    void CompleteRankExp()
    {
        RankGaugeEfc.Stop();
        TweenAlpha.Begin(RankExpAddLabel.gameObject, 0.5f, 0.0f).delay = 0.5f;
    }

    void CompleteRankExpBonus()
    {
        RankGaugeEfc.Stop();
        TweenAlpha.Begin(RankExpBonusTitle.gameObject, 0.5f, 0.0f).delay = 0.5f;
        TweenAlpha.Begin(RankExpBonusLabel.gameObject, 0.5f, 0.0f).delay = 0.5f;
    }

    /// <summary>
    /// Stops the BP particle and fades its add label after 0.5 seconds.
    /// </summary>
    void CompleteTotalBp()
    {
        _totalBpGaugeEffect.Stop();
        TweenAlpha.Begin(_totalBpAddLabel.gameObject, 0.5f, 0.0f).delay = 0.5f;
    }

    /// <summary>
    /// The level is 1 plus the number of cumulative thresholds reached, capped at ClassLvMax.
    /// Example with [100, 200, 300]: 300 reaches 100 and 300 for level 3, and 600 reaches all three
    /// but is capped at 3.
    /// </summary>
    int GetClassLv(int num)
    {
        int lv = 1;
        int nowExp = 0;
        for (int i = 0; i < ClassExpList.Count; i++)
        {
            nowExp += ClassExpList[i];
            if (num >= nowExp)
            {
                lv++;
            }
            else
            {
                break;
            }
        }
        return Mathf.Min(lv, ClassLvMax);
    }

    /// <summary>
    /// While the rank is fixed it returns RankLvPrev, so SetRankExp never sees a higher level and
    /// plays no level-up effect; otherwise it counts cumulative thresholds like GetClassLv.
    /// </summary>
    int GetRankLv(int num)
    {
        int lv = 1;
        int nowExp = 0;
        // ランク維持中は演出を無効化する処理の追加
        if (isRankFix)
        {
            lv = RankLvPrev;
        }
        else
        {
            for (int i = 0; i < RankExpList.Count; i++)
            {
                nowExp += RankExpList[i];
                if (num >= nowExp)
                {
                    lv++;
                }
                else
                {
                    break;
                }
            }
        }
        return Mathf.Min(lv, RankLvMax);
    }

    /// <summary>
    /// Subtracts each requirement in turn while it still fits. Example with [100, 200, 300]: 250
    /// becomes 150 and stops, while 700 passes all three and leaves 100.
    /// </summary>
    int GetClassExpNow(int num)
    {
        int classExpNow = num;
        for (int i = 0; i < ClassExpList.Count; i++)
        {
            if (classExpNow >= ClassExpList[i])
            {
                classExpNow -= ClassExpList[i];
            }
            else
            {
                break;
            }
        }
        return classExpNow;
    }

    /// <summary>
    /// In fixed mode it removes the needs of the levels below RankLv and caps the rest at the
    /// current level's need. It reads the RankLv field, so callers must run GetRankLv first.
    /// Example: RankLv 3 with [100, 200, 300] and 450 gives 450 - 100 - 200 = 150.
    /// </summary>
    int GetRankExpNow(int num)
    {
        int rankExpNow = 0;
        // ランク維持中は演出を無効化する処理の追加
        if (isRankFix)
        {
            rankExpNow = num;
            for (int i = 0; i < RankLv - 1; i++) { 
                rankExpNow -= RankExpList[i];
            }
            rankExpNow = Mathf.Min(rankExpNow, RankExpList[RankLv - 1]);
        }
        else
        {
            rankExpNow = num;
            for (int i = 0; i < RankExpList.Count; i++)
            {
                if (rankExpNow >= RankExpList[i])
                {
                    rankExpNow -= RankExpList[i];
                }
                else
                {
                    break;
                }
            }
        }
        return rankExpNow;
    }

    NotificatonAnimation _notificationAnimation = null;

    /// <summary>
    /// Any earlier notification instance is destroyed first, so only one runs at a time; the
    /// coroutine then waits for the new one's Exec to finish.
    /// </summary>
    private IEnumerator ShowAchieveLog(List<NotificatonAnimation.Param> paramList)
    {
        if (_notificationAnimation != null)
        {
            Destroy(_notificationAnimation.gameObject);
            _notificationAnimation = null;
        }

        _notificationAnimation = NGUITools.AddChild(_notificationAnimationParent, _notificationAnimationPrefab.gameObject).GetComponent<NotificatonAnimation>();
        yield return StartCoroutine(_notificationAnimation.Exec(paramList));
    }
    
    /// <summary>
    /// Only the waiting END states react to a tap, so a tap during an intro animation is ignored.
    /// </summary>
    void OnClickBgBtn()
    {
        switch (resultState)
        {
            case ResultState.RANK_UP_END:
                StartCoroutine(EndRankUp());
                break;
            case ResultState.RANK_DOWN_END:
                StartCoroutine(EndRankDown());
                break;
            case ResultState.TIER_UP_END:
                StartCoroutine(EndTierUp());
                break;
        }
    }

    /// <summary>
    /// Only stores the text and raises the window flag; ShowSpecialResultInfo does the display.
    /// </summary>
    public void SetSpecialResultTypeText(string title, string text)
    {
        resultTypeTitle = title;
        resultTypeMsg = text;
        resultMsgWindowFlag = true;
    }

    /// <summary>
    /// Marks the result as a draw and enables the report button flag.
    /// </summary>
    public void SetBattleFinishConsistency()
    {
        isDraw = true;        
        resultMsgReportBtnFlag = true;
    }

    /// <summary>
    /// The sprite opens from a thin sliver to full width in 0.2 seconds, then to full height with a
    /// back ease, while the label slides in from x 200. After 2 seconds both close, and the label
    /// exits to x -200. The coroutine returns without waiting for the exit tweens.
    /// </summary>
    public IEnumerator ShowSpecialResultInfo()
    {
        ResultInfo.labels[0].text = resultTypeMsg;
        ResultInfo.labels[0].alpha = 0;
        ResultInfo.sprites[0].alpha = 0;
        ResultInfo.labels[0].transform.localPosition = (Vector3.right * 200);
        ResultInfo.sprites[0].transform.localScale = new Vector3(0.01f, 0.1f, 1.0f);
        TweenAlpha.Begin(ResultInfo.sprites[0].gameObject, 0.2f, 1.0f);
        iTween.ScaleTo(ResultInfo.sprites[0].gameObject, iTween.Hash(
        "scale", new Vector3(1.0f, 0.1f, 1.0f)
        , "time", 0.2f
        , "islocal", true
        , "easetype", iTween.EaseType.easeInQuad));
        iTween.ScaleTo(ResultInfo.sprites[0].gameObject, iTween.Hash(
        "scale", Vector3.one
        , "time", 0.5f
        , "delay", 0.2f
        , "islocal", true
        , "easetype", iTween.EaseType.easeOutBack));
        yield return new WaitForSeconds(0.5f);
        TweenAlpha.Begin(ResultInfo.labels[0].gameObject, 0.2f, 1.0f);
        iTween.MoveTo(ResultInfo.labels[0].gameObject, iTween.Hash(
        "position", Vector3.zero
        , "time", GAUGEUP_LABEL_DURATION
        , "islocal", true
        , "easetype", iTween.EaseType.easeOutExpo));
        yield return new WaitForSeconds(2.0f);
        TweenAlpha.Begin(ResultInfo.sprites[0].gameObject, 0.1f, 0.0f).delay = 0.2f;
        TweenAlpha.Begin(ResultInfo.labels[0].gameObject, 0.1f, 0.0f).delay = 0.2f;
        iTween.ScaleTo(ResultInfo.sprites[0].gameObject, iTween.Hash(
        "scale", new Vector3(1.0f, 0.1f, 1.0f)
        , "time", GAUGEUP_LABEL_DURATION
        , "islocal", true
        , "easetype", iTween.EaseType.easeInExpo));
        iTween.MoveTo(ResultInfo.labels[0].gameObject, iTween.Hash(
        "position", Vector3.left * 200
        , "time", GAUGEUP_LABEL_DURATION
        , "islocal", true
        , "easetype", iTween.EaseType.easeInExpo));       
    }

    // 復帰した際に、ClassInfoが見切れたので、対処で一度setActiveする。
    public void Recovery()
    {
        ClassInfo.SetActive(false);
        ClassInfo.SetActive(true);
    }

    /// <summary>
    /// Keyboard handling runs only once CreateMissionList has stored a dialog.
    /// </summary>
    private void Update () {
        if (_missionDialog != null)
        {
            MenuDialogUpdate( _missionDialog );
        }
    }

    /// <summary>
    /// A cancel key closes the dialog at once. Left or right toggles focus between the first button
    /// and the close button and highlights the focused one. Enter closes the dialog only after some
    /// button has focus; both cancel and Enter close it through CloseWithoutSelect.
    /// </summary>
    private void MenuDialogUpdate(DialogBase dialog) {
        InputMgr inputMgr = GameMgr.GetIns().GetInputMgr();
        if (inputMgr.IsKeyboardCancel()) {
            _missionDialog.CloseWithoutSelect();
            _menuDialogSelect = MenuDialogSelect.None;
        }
        bool isNeedKeyboardSelect = false;
        if (inputMgr.IsKeyboardLeftArrow() || inputMgr.IsKeyboardRightArrow()) {
            // From None or the close button focus goes to the first button, and from the first
            // button it goes to the close button.
            _menuDialogSelect = _menuDialogSelect == MenuDialogSelect.Button1 ? MenuDialogSelect.ButtonClose : MenuDialogSelect.Button1;
            isNeedKeyboardSelect = true;
        }
        if (isNeedKeyboardSelect) {
            dialog.KeyboardSelectButton(DialogBase.KeyboardDialogSelect.Button1, _menuDialogSelect == MenuDialogSelect.Button1);
            dialog.KeyboardSelectButton(DialogBase.KeyboardDialogSelect.CloseButton, _menuDialogSelect == MenuDialogSelect.ButtonClose);
        }
        if (inputMgr.IsKeyboardEnter() && _menuDialogSelect != MenuDialogSelect.None) {
            _missionDialog.CloseWithoutSelect();
            _menuDialogSelect = MenuDialogSelect.None;
        }
    }

    /// <summary>
    /// Template cloned once per mission in CreateMissionList; the clone needs both a UISprite and
    /// an AchievementWindowBase.
    /// </summary>
    [SerializeField] GameObject m_MissionBase;
    [SerializeField] public ReportBase m_ReportBase;
    MenuDialogSelect _menuDialogSelect = MenuDialogSelect.None;
    [SerializeField] GameObject _missionSelect;
    [SerializeField] GameObject _retrySelect;
    [SerializeField] GameObject _homeSelect;
    const int MISSION_SELECT = 0;
    const int RETRY_SELECT = 1;
    const int HOME_SELECT = 2;
    DialogBase _missionDialog;
    /// <summary>
    /// Cleared by RewardCheck.
    /// </summary>
    public bool isRewardWait = false;
}
