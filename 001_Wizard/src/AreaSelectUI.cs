/*
 * Runs the chapter-select screen for story sections and for the tutorial and its replay. The Setup
 * coroutine fetches chapter data and loads the assets. It then builds an arc-shaped, scrollable
 * chapter list over a zoomable map background. After the fade-in, onMove drives one of two
 * per-frame state machines: the first-visit camera zoom, or the new-chapter unlock sequence.
 * Tapping the selected chapter opens a summary dialog, then deck selection, then a server start
 * request, then a scene change. Static fields hold the selection, the unlocked-chapter count, the
 * replay index and a reserved character ID, so the battle and scenario scenes can read them and
 * the next visit can detect a newly opened chapter.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard;

/// <summary>
/// The lifecycle runs in this order: onFirstStart sets the display flags and registers the
/// instance, onOpen resets the animations and starts Setup, Setup finishes by requesting the
/// fade-in, OnFadeInEnd picks which sequence to play, onMove runs every frame once both IsSetupEnd
/// and IsFadeInEnd are true, and onClose releases assets and resets both state machines so a later
/// onOpen starts clean.
/// </summary>
public class AreaSelectUI : UIBase
{
    //==============================================
    //	public
    //==============================================

    //--------------------------------
    //================================================================
    // 章 (story)
    //================================================================


    //アンロック済みのチャプター数 -1は未設定

	public static int _currentNumberOfUnlockedChapters = -1;

    /// <summary>
    /// Section whose chapters are listed. TUTORIAL_SECTION_ID (0) marks the tutorial section.
    /// SetupChapterList forces this to 0 in both tutorial modes, and SetRecoveryData restores it
    /// from the value CacheChapterParamForScenario saved in PlayerPrefs.
    /// </summary>
    public static int _selectSectionId = 1;
    /// <summary>
    /// NO_CHARA_ID (0) means no character is chosen. SelectStoryClassId then returns 0, and
    /// LoadAndSetupResourcesAsync labels the class panel with the section name instead of the
    /// character.
    /// </summary>
    public static int _selectCharaId = 0;

	//enemy ClassID
    public static int _selectStoryEnemyClassId = 10;

    /// <summary>
    /// Emotion indexes for the enemy and the player. They are parsed from emote IDs by
    /// SetRecoveryData, or taken from the per-class override tables in
    /// CacheChapterParamForScenario, where a class missing from the table yields 0.
    /// </summary>
    public static int _selectStoryEnemyEmotionType = 0;
    /// <summary>
    /// For a default deck this holds the deck's class ID plus 90, so class 3 gives 93. For any
    /// other deck it holds the deck's own ID (see CacheChapterParamForScenario).
    /// </summary>
    public static int _selectStoryDeckId = 0;
    /// <summary>
    /// Class of the deck chosen for the story battle. CheckAndOverride3dBattleFieldID and
    /// CheckAndOverrideBgmID use it as the key into their override tables, so it must be set before
    /// they run.
    /// </summary>
    public static int _selectClassDeckId = 0;
    public static int _selectStoryEmotionType = 0;
    /// <summary>
    /// Set by OnEndScenarioSummary from GetStoryType just before the scene changes, so the next
    /// scene can read which kind of story segment it is.
    /// </summary>
    public static StoryType _selectStoryType = StoryType.BeforeBattle;

    /// <summary>
    /// True only when the chapter counts as cleared (or the section allows skipping) and the
    /// player's skip preference is on. In that case OnEndScenarioSummary bypasses deck selection
    /// and picks a default deck.
    /// </summary>
    public static bool _isUsingBattleSkip = false;
    /// <summary>
    /// Copied from the selected ChapterData in SelectChapter, so it always describes the chapter
    /// currently selected.
    /// </summary>
    public static bool _isExistStoryBattle = true;

    /// <summary>
    /// Chosen before the screen opens. onFirstStart reads it to set the display flags. Its integer
    /// value (Tutorial 0, Story 1, TutorialReplay 2) indexes CHAPTERLIST_TOUCH_CALLBACK.
    /// </summary>
    public static AreaSelectMode AREASELECT_MODE = AreaSelectMode.Story;

	//BG表示座標 1/4表示
    public static readonly Vector3 BG_SCALE_ZOOMOUT = new Vector3(0.28f, 0.28f, 0.28f);	//背景画像表示スケール
    /// <summary>
    /// SetupBGStartMove places the background root at this start position and scale. On screens
    /// whose SafeAreaRate is below 1, the scale is first multiplied by the aspect ratio relative to
    /// 16:9.
    /// </summary>
    public static readonly Vector3 BG_POS_ZOOMOUT = new Vector3(-70f, -430f, 0f);		//背景画像表示座標
        /// <summary>
        /// Zoomed-in map scale. Centring on a map icon at (100, 200) moves the root to x = 0.6 ×
        /// -100 = -60 and y = 0.6 × -200 + (-400) = -520. Both UpdateBGStartMove and mapMoveTarget
        /// use this formula.
        /// </summary>
        public static readonly Vector3 BG_SCALE_ZOOMIN = new Vector3(0.6f, 0.6f, 0.6f);	//ズームイン時
    /// <summary>
    /// This value is also the base y of the chapter list items: SetupChapterList places item i at
    /// -400 + i × 80.
    /// </summary>
    public const float BG_POS_ZOOMIN_OFFSET_Y = -400f;		//ズームイン時
    /// <summary>
    /// Local x positions RightPartsRoot slides between in _MoveToScreenRightPartsRoot. They are
    /// separate from the CHAPTERLIST_X_* values, which move ChapterListRoot.
    /// </summary>
    private const float CHAPTERLISTROOT_X_OUT = 800f;
    private const float CHAPTERLISTROOT_X_IN = -25f;

    /// <summary>
    /// Serialized, so it can be changed per prefab. The same ease is applied to both the scale
    /// tween and the move tween of the first zoom-in, which keeps them in step.
    /// </summary>
    [SerializeField]
    private iTween.EaseType BG_ZOOMIN_EASETYPE = iTween.EaseType.easeInOutCubic;

	//マップスタートの初回のカメラ移動
    private const float MAPMOVE_TIMER_IDLE = 1.0f; //ズームイン開始まで
    /// <summary>
    /// Durations of the IDLE, ZOOM_IN and TOEND states of the first camera move. Each state counts
    /// mapFirstAnimeTimer up to its own limit and then resets it, so the whole sequence takes about
    /// three seconds.
    /// </summary>
    private const float MAPMOVE_TIMER_ZOOMIN = 1.0f; //ズームイン開始から移動終了へ（移動）
    private const float MAPMOVE_TIMER_TOEND = 1.0f; //ズームイン移動終了
    /// <summary>
    /// Current first-move state. STATE_END means no sequence is running. InitBGStartMove sets it,
    /// and only StartBGStartMove starts the sequence again.
    /// </summary>
    private MAPMOVE_STATE mapFirstAnimeMoveScene;
    private float mapFirstAnimeTimer = 0.0f;

    /// <summary>
    /// Alpha change per second for the "clear" animation panel. It is positive while the label
    /// shrinks in and negative while it grows out.
    /// </summary>
    private const float CLEARSPRITE_FADEIN_SPEED = 1.0f; //1sec
    private const float CLEARSPRITE_FADEOUT_SPEED = -1.0f;

    private const float CLEARSPRITE_SCALEDOWN_SCALE_SEC = 1.0f;
        /// <summary>
        /// The label starts at 5× and tweens down to 1× over 1 s (easeInQuint). The second phase
        /// then restarts from 1× and grows to 5× linearly while fading.
        /// </summary>
        private static readonly Vector3 CLEARSPRITE_SCALEDOWN_SCALE_FROM = new Vector3(5, 5, 1);
        private static readonly Vector3 CLEARSPRITE_SCALEDOWN_SCALE_TO = new Vector3(1, 1, 1);
    private const iTween.EaseType CLEARSPRITE_SCALEDOWN_SCALE_EASETYPE = iTween.EaseType.easeInQuint;
    /// <summary>
    /// Alpha the panel is reset to when the grow-out phase starts. At -1 per second it reaches 0
    /// after about 0.6 s of the 1 s phase.
    /// </summary>
    private const float CLEARSPRITE_SCALEUP_ALPHA_FROM = 0.6f;
    private const float CLEARSPRITE_SCALEUP_SCALE_SEC = 1.0f;
        private static readonly Vector3 CLEARSPRITE_SCALEUP_SCALE_TO = new Vector3(5, 5, 1);
	private const iTween.EaseType CLEARSPRITE_SCALEUP_SCALE_EASETYPE = iTween.EaseType.linear;

    /// <summary>
    /// The camera move toward a new chapter lasts 1 s. The new map icon appears once fewer than
    /// 0.55 s remain, which is about 0.45 s into the move.
    /// </summary>
    private const float NEWCHAPTER_FOCUS_SEC = 1.0f;
    private const float NEWCHAPTER_FOCUS_MAPICON_ENABLE_THRESHOLD = 0.55f;

    /// <summary>
    /// The banner slides in over 0.5 s and out over 0.3 s. UNLOCKLABEL_MOVEWAIT_SEC is also the
    /// follow time mapMoveTarget uses outside the unlock sequence.
    /// </summary>
    private const float MAPICON_EFFECTWAIT_SEC = 0.5f;
    private const float UNLOCKLABEL_MOVEIN_SEC = 0.5f;
    private const iTween.EaseType UNLOCKLABEL_MOVEIN_EASETYPE = iTween.EaseType.easeInOutExpo;
        private static readonly Vector3 UNLOCKLABEL_POS_FRAMEOUT_RIGHT = new Vector3(1500, 0, 0);
        private static readonly Vector3 UNLOCKLABEL_POS_FRAMEOUT_LEFT = new Vector3(-1500, 0, 0);
    private const float UNLOCKLABEL_MOVEOUT_SEC = 0.3f;
    private const iTween.EaseType UNLOCKLABEL_MOVEOUT_EASETYPE = iTween.EaseType.easeInOutExpo;
    private const float UNLOCKLABEL_MOVEWAIT_SEC = 1.5f;

    /// <summary>
    /// Method names bound by string through NGUI EventDelegate, indexed by (int)AREASELECT_MODE.
    /// Story mode uses OnTouchChapterList, and both tutorial modes use OnTouchChapterListTutorial.
    /// Renaming those methods breaks the binding without any compile error.
    /// </summary>
    private static readonly string[] CHAPTERLIST_TOUCH_CALLBACK = { "OnTouchChapterListTutorial", "OnTouchChapterList", "OnTouchChapterListTutorial" };
    /// <summary>
    /// Sound-effect cue sheet loaded in LoadAndSetupResourcesAsync and unloaded in onClose.
    /// </summary>
    public static readonly string CUESHEETNAME_MAP = "se_st_map";

	//新規エリア開放演出関連  演出ステート
	private CHAPTERUNLOCK_STATE StateChapterUnlock = CHAPTERUNLOCK_STATE.STATE_NULL;
    /// <summary>
    /// Inner phase of STATE_ANIM_CLEARLABEL. It only advances inside
    /// StateUnlockChapter_AnimClearLabel_Update.
    /// </summary>
    private SUBSTATE_ANIMCLEARLABEL SubStateAnimClearLabel = SUBSTATE_ANIMCLEARLABEL.SUBSTATE_NULL;


    [SerializeField]
    private UIPanel _panelUnlockChapter;
    [SerializeField]
    private UISprite _spriteUnlockChapter;

	/// <summary>
	/// One countdown shared by every unlock state. Each state's Enter reloads it and its Update
	/// counts it down past zero to move on.
	/// </summary>
	private float NewAreaTimer = 0.0f;					//新規エリア演出にて使用するタイマー
	private Transform ClearSprite = null;					//"STAGE CLEAR!" 演出用のラベル
	private bool IsNewMapIconOpened = false;				//新規エリア演出でマップアイコンを開放したか

	//--------------------------------
    public static bool IsClassTutorial
    {
		// True only for chapter 1 of section 1. In that case OnEndScenarioSummary skips deck
		// selection and uses the class's default deck, and IsEnableSkipSection returns false.
		get {
			return _selectChapter == 1 && _selectSectionId == 1;
		}
	}

    //チャプター1はプロローグ表示
    public static bool IsPrologue
    {
		// Same test as IsClassTutorial. ChangeSceneForScenario uses it to open the prologue scene
		// instead of the scenario scene.
		get {
			return _selectChapter == 1 && _selectSectionId == 1;
		}
	}


	//--------------------------------
	//表示画面定義

	public const int CHAPTERLIST_CAPACITY_DEFAULT = 8;
	/// <summary>
	/// Sorting order given to the top bar's panel in onFirstStart.
	/// </summary>
	private const int SORTINGORDER_EFFECT_OVER = 1; //トップバーのパネル描画順

	//右オーバーレイ
	private const float PLAYERICON_Y = -320;
	/// <summary>
	/// Divisor that turns the list's overscroll distance into degrees of rotation for the round
	/// button (see UpdateChapterList).
	/// </summary>
	private const float TAMASPRITE_ROTATE_REVISION = 7;
	private const float TAMAARROW_ANIM_SPEED = 1.0f;

	[SerializeField] private GameObject PlayerIcon;
	[SerializeField] private AreaSelInfo ClearPresentInfo;

	//右カラムグループ
	private const float CLASSTEXTURE_X_IN = 75.0f;
	private const float CLASSTEXTURE_X_OUT = 1024.0f;

	[SerializeField] private UITexture SelectCharaTexture;
	[SerializeField] private ClassInfoParts SelectClassInfo;

	/// <summary>
	/// ChapterListRoot x when shown or hidden. CHAPTERLIST_X_OUT (400) is also the scroll y of
	/// index 0 in SelectChapter, so index n scrolls to 400 - n × 80.
	/// </summary>
	private const float CHAPTERLIST_X_IN = -200.0f;
	private const float CHAPTERLIST_X_OUT = 400.0f;
	[SerializeField] private GameObject RightPartsRoot;
	[SerializeField] private GameObject ChapterListRoot;

	[SerializeField] private NguiObjs ChapterListObj;
	private const int CHAPTERLISTICON_MAX = 5;
	/// <summary>
	/// Vertical spacing between list items. It equals the 80 divisor in onMove, which turns a
	/// scroll position back into an index.
	/// </summary>
	private const float CHAPTERLISTICON_OFFSET_Y = 80.0f;
	/// <summary>
	/// Overscroll margin for the button rotation. Rotation starts once the adjusted scroll passes
	/// count × 80 - 50 at the top, or -50 at the bottom.
	/// </summary>
	private const int CHAPTERLISTICON_MARGIN = 50;
	[SerializeField] private UIScrollView ChapterListScrollView;
	[SerializeField] private SpringPanel ChapterListSpringPanel;

	/// <summary>
	/// Look of the selected item versus the others. UpdateChapterList eases the scale toward these
	/// targets and sets alpha and depth directly.
	/// </summary>
	private const float CHAPTERLIST_SCALE_ACTIVE = 1.0f;
	private const float CHAPTERLIST_SCALE_NOTACTIVE = 0.75f;
	private const float CHAPTERLIST_ALPHA_ACTIVE = 1.0f;
	private const float CHAPTERLIST_ALPHA_NOTACTIVE = 0.85f;
	private const int CHAPTERLIST_DEPTH_ACTIVE = 4;
	private const int CHAPTERLIST_DEPTH_NOTACTIVE = 3;
	/// <summary>
	/// Arc layout: items within 200 units of the list centre sit on a circle starting at x = 190.
	/// Items farther away are parked at x = 730.
	/// </summary>
	private const float CHAPTERLIST_X_IN_CIRCLE = 190.0f;
	private const float CHAPTERLIST_X_OUT_CIRCLE = 530.0f;
	private const float CHAPTERLIST_SCROLL_RADIUS = 200;
	private const int CHAPTERLISTCLEAR_DEPTH_ACTIVE = 25;
	private const int CHAPTERLISTCLEAR_DEPTH_NOTACTIVE = 24;
	public const float CHAPTERLIST_SWITCH_SEC = 0.5f;

	/// <summary>
	/// Holds one entry per opened chapter only, while ChapterDataList holds every chapter. Both are
	/// indexed with SelectChapterIndex.
	/// </summary>
	private List<NguiObjs> ChapterListObjList;
	public List<ChapterData> ChapterDataList;
	/// <summary>
	/// Last scroll y seen by UpdateChapterList. The button rotation logic runs only on frames where
	/// the scroll has moved.
	/// </summary>
	private float ChapterListScrollYPrev;

	/// <summary>
	/// Slot indexes into each NguiObjs item's sprites, buttons, labels and objs arrays. They must
	/// match the layout of the ChapterListObj template.
	/// </summary>
	private const int CHAPTERLISTSPRITE_FRAME = 0;
	private const int CHAPTERLISTSPRITE_UNSELECT = 1;
	private const int CHAPTERLISTSPRITE_CLEAREDMASK = 2;
	private const int CHAPTERLISTBUTTON_FRAME = 0;

	private const int CHAPTERLISTLABEL_CHAPTERNAME = 0;
	private const int CHAPTERLISTLABEL_CLEAR = 1;
	private const int CHAPTERLISTOBJ_TAPEFFECT_LOCATOR = 0;

	/// <summary>
	/// Value of _currentNumberOfUnlockedChapters that means no count was saved, which disables the
	/// unlock sequence.
	/// </summary>
	private const int CHAPTER_NUM_NULL = -1;

    //COLOR
    private readonly Color32 CLEAR_LABEL_COLOR_CLEARD_GRADIENT_TOP = new Color32(255, 245, 161, 255);
    /// <summary>
    /// Gradient and outline colours for the "clear" label when the chapter is Cleared or
    /// AlreadyRead. A NotCleared chapter keeps the label's current colours.
    /// </summary>
    private readonly Color32 CLEAR_LABEL_COLOR_CLEARD_GRADIENT_BUTTOM = new Color32(255, 209, 71, 255);
    private readonly Color32 CLEAR_LABEL_COLOR_CLEARD_EFFECT_OUTLINE8 = new Color32(94, 67, 31, 255);
    private readonly Color32 CLEAR_LABEL_COLOR_ALREADY_READ_GRADIENT_TOP = new Color32(245, 249, 255, 255);
    private readonly Color32 CLEAR_LABEL_COLOR_ALREADY_READ_GRADIENT_BUTTOM = new Color32(190, 218, 242, 255);
    private readonly Color32 CLEAR_LABEL_COLOR_ALREADY_READ_EFFECT_OUTLINE8 = new Color32(60, 73, 96, 255);

	//チュートリアル用：タップエフェクト
    private GameObject ChapterListTapEffectLocator = null;
    /// <summary>
    /// Tutorial tap hint shown on the last list item. StartEffectTap creates it only once, and
    /// StopEffectTap keys on the locator to end it.
    /// </summary>
    private Effect ChapterListTapEffect = null;

    //章クリア演出オブジェクト
	[SerializeField] private UIPanel ChapterClearAnimObj;
    [SerializeField] private UILabel ChapterClearAnimLabel; //UI側に演出用のラベルを用意する

	//タマアイコン
	[SerializeField] private UISprite TamaSprite;
	[SerializeField] private UISprite TamaArrowUpSprite;
	[SerializeField] private UISprite TamaArrowDownSprite;
	[SerializeField] private UIButton TamaButton;

    /// <summary>
    /// Number of opened chapters that got a list item in SetupChapterList. Index nowAreaAllNum - 1
    /// is the newest chapter.
    /// </summary>
    private int nowAreaAllNum;

	/// <summary>
	/// Alpha of the scroll arrows, moving between 0 and 1 in UpdateTamaArrow. The direction flag
	/// flips whenever a limit is reached.
	/// </summary>
	private float TamaArrowAlpha = 1.0f;
	private bool IsTamaArrowAlphaDown = true;
	/// <summary>
	/// False while the chapter list is swapped out for map dragging. Up and down become false at
	/// the last and first item respectively, or whenever list scrolling is off.
	/// </summary>
	private bool IsChapterSelectEnable = true;
	private bool IsChapterScrollUpEnable = true;
	private bool IsChapterScrollDownEnable = true;

	[SerializeField] private GameObject _chapterListScrollCollision;
	[SerializeField] private GameObject _chapterEffectLocator;

    //背景のマップ移動関連
    private bool IsPlayingUnlockChapter;

    //--------------------------------
	//ゲームステータス
    private int SelectChapterIndex;
    /// <summary>
    /// Data of the selected chapter, refreshed by SelectChapter. The summary dialog and
    /// OnEndScenarioSummary read it.
    /// </summary>
    private ChapterData _selectChapterData;
    /// <summary>
    /// Left at NotLoad, its default, unless the tap effect is used. That way the wait in
    /// LoadAndSetupResourcesAsync only blocks while the effect data is Loading.
    /// </summary>
    private LoadStatusTutorialEffect _loadStatusTutorialEffect;
    /// <summary>
    /// Completion flags polled by Setup and onMove. IsFadeInEnd is set last, in OnFadeInEnd, after
    /// the first sequence has been chosen.
    /// </summary>
    private bool IsConnectStoryMasterEnd;
    private bool IsFadeInEnd;
    private bool IsSetupEnd;
    private TopBar _topBar;
    [SerializeField] private UILabel LabelNewArea;

    //表示設定
    private bool IsUseChapterListScroll;
    /// <summary>
    /// Per-mode display switches, all assigned in onFirstStart before anything else reads them.
    /// </summary>
    private bool IsUseChapterListClearedMask;
    private bool IsUseChapterListTapEffect;
    private bool IsUseClearPresentInfo;
    private bool IsUseChapterListSwitch;
    /// <summary>
    /// Whether the previous frame was wheel-scrolling. When wheel scrolling stops,
    /// UpdateChapterList springs the button back to 0°.
    /// </summary>
    private bool _usedScrollWheel;

    /// <summary>
    /// Set in onFirstStart. GetSelectChapterData falls back to rebuilding chapter data when it is
    /// null.
    /// </summary>
    public static AreaSelectUI AreaSelectUIInstance;

    //--------------------------------
	//BG関連

    //背景切り替え
    [SerializeField] private AreaSelectBG _BG = new AreaSelectBG();

	//--------------------------------
	//マップアイコン
    [SerializeField] private AreaSelectMapIcon _mapIcon = new AreaSelectMapIcon();

	//--------------------------------
	//シナリオチュートリアル用/リプレイ用
    private const int TUTORIAL_BATTLLEFIELD_ID = 1;
    public const int TUTORIAL_SECTION_ID = 0;
    public const int NO_CHARA_ID = 0;
    public const int NO_CLASS_ID = 0;

	//シナリオ開始前
	[SerializeField] private StorySummaryDialog _summaryDialogPrefab;
	//--------------------------------
	//サーバ通信
    public static bool _isReqChapterClearPopup = false;

    //--------------------------------
	//chapterエフェクト
    private AreaSelectChapterEffect _chapterEffect = new AreaSelectChapterEffect();
    //シナリオ分岐用
    public	static int	CHARA_ID_RESERVE = 0;

    //--------------------------------
    private ScenarioSummary m_ScenarioSummary;

    /// <summary>
    /// Setup sets this to false before starting LoadAndSetupResourcesAsync, which sets it back to
    /// true when done.
    /// </summary>
    private bool IsLoadEnd = true;
    private List<string> m_ClassCharPathList = new List<string>();

    private Cute.NetworkManager NetworkManager;



    //==============================================
    //	static methods && fields
    //==============================================

	//--------------------------------
    public static int _selectChapter { get; private set; }		//ステージ番号
    /// <summary>
    /// These read SelectStoryInfoData, so they require SetSelectStoryData or
    /// CacheChapterParamForScenario to have run first.
    /// </summary>
    public static int _selectStoryId { get { return SelectStoryInfoData.story_id; } }
    public static int _selectStoryEnemyCharaId { get { return SelectStoryInfoData._enemyCharaId; } }
	public static int _selectStoryEnemyAIId { get { return SelectStoryInfoData.enemy_ai_id; } }

    public static int SelectStoryClassId
    {
        // Returns 0 when no character is chosen. Otherwise it looks up the character's class
        // through the data manager.
        get { return _selectCharaId == 0 ? 0 : GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(_selectCharaId).class_id; }
    }

    public static bool LastBattleIsPreBuildDeck { get; set; } = false;

    public static int _nextChapter { get; private set; }
	public static string _chapterClearTextID { get { return SelectStoryInfoData.chapter_clear_text_id; } }


    /// <summary>
    /// Story data for the chosen chapter. CacheChapterParamForScenario reloads it, and the override
    /// methods and story properties depend on it.
    /// </summary>
    public static StoryInfoData SelectStoryInfoData { get; private set; }
	//------------------------------------------
	//InstanceManager

    public static AreaSelectUI GetInstance()
    {
        return AreaSelectUIInstance;
    }

	//------------------------------------------
	//初期化

    public static void ResetStoryParameters()
    {
        // Clears only the chapter, deck, character and emotion selections. The section, mode and
        // unlock count are left unchanged.
        _selectChapter = 0;		//ステージ番号
        _selectStoryDeckId = 0;
		_selectCharaId = 0;
		_selectStoryEmotionType = 0;
		_selectStoryEnemyEmotionType = 0;
    }

    public static void SetSelectStoryData( StoryInfoData inStoryData )
    {
        // Besides storing the data, this also copies next chapter, character and chapter into the
        // statics. The tutorial path needs these values because it does not go through chapter
        // selection.
        SelectStoryInfoData = inStoryData;
        _nextChapter = SelectStoryInfoData.next_chapter_id;

        //チュートリアル専用(普通は遷移前に代入)
        _selectCharaId = SelectStoryInfoData.chara_id;
        _selectChapter = SelectStoryInfoData.chapter_id;
    }

	public static void SetRecoveryData(Wizard.Battle.Recovery.SetupConditionInfo setupInfo)
	{
		// An emote ID such as "x_3" is split on '_' and its second piece is parsed, giving 3. IDs
		// without '_' leave the emotion unchanged. A non-numeric second piece makes int.Parse
		// throw.
		if(setupInfo.PlayerInfo.EmoteId.Contains("_"))
			_selectStoryEmotionType = int.Parse( setupInfo.PlayerInfo.EmoteId.Split('_')[1]);

		if(setupInfo.EnemyInfo.EmoteId.Contains("_"))
			_selectStoryEnemyEmotionType = int.Parse( setupInfo.EnemyInfo.EmoteId.Split('_')[1]);

		_selectStoryEnemyClassId = setupInfo.EnemyInfo.ClassId;

		// Restores chapter progress and the unlocked count from the recovery info, so
		// CheckUnlockChapter sees the same state it had before the interruption.
		_selectChapter = setupInfo.ScenarioCurrentChapterNumber;
		_nextChapter = setupInfo.ScenarioNextChapterNumber;

		_currentNumberOfUnlockedChapters = setupInfo.ScenarioNumberOfUnlockedChapters;

		_selectClassDeckId = setupInfo.ScenarioDeckClassId;
		Wizard.Data.StoryInfo.IsPreBuildDeck = setupInfo.ScenarioDeckIsPreBuild;

		// Marked done because the recovery info carries no such value, as the existing note says.
		Wizard.Data.StoryInfo.IsStoryBattleDone = true; // NOTE サーバからの値は不明

		_selectStoryDeckId = setupInfo.ScenarioDeckNo; // NOTE 実装上nullではいけない

		// The section comes from PlayerPrefs, where CacheChapterParamForScenario stored it before
		// the battle started.
		_selectSectionId = PlayerPrefsWrapper.GetValue( PlayerPrefsWrapper.LAST_STORY_SECTION_ID);
	}

    //選択中のチャプター情報
    public static AreaSelectUI.ChapterData GetSelectChapterData()
    {
        // Indexes by _selectChapter - 1, so chapter ID n must be at position n - 1, and
        // _selectChapter must be at least 1. Without an open screen, it builds the list again with
        // ChapterInfoCreater.
        ChapterData selectData = null;

        if( null == GetInstance() ){
            ChapterInfoCreater Creater = new ChapterInfoCreater();
            selectData = Creater.GetChapterData()[_selectChapter - 1];
        }else{
            selectData = GetInstance().GetChapterDataList()[_selectChapter - 1];
        }
        return selectData;
    }

    public static bool CheckValidClearTextID()
    {
		return !System.String.IsNullOrEmpty( _chapterClearTextID);
    }

    //ネットワークマネージャインスタンス
    private void SetNetworkManager()
    {
        // Fetched lazily and only once. ConnectStoryStart repeats the same check because it can
        // run before Setup.
        if (null == NetworkManager){
           NetworkManager = Cute.Toolbox.NetworkManager;
        }
    }

    //チュートリアル用：チャプター選択
    private void OnTouchChapterListTutorial(int chapterindex)
    {
        // Tapping the chapter that is already selected starts it. In Tutorial mode this is allowed
        // only when the chapter is the user's current tutorial step; in replay any chapter is
        // allowed. In Tutorial mode, tapping another chapter does nothing.
        if (chapterindex == SelectChapterIndex)
        {
            if (ChapterDataList[chapterindex].ChapterID == Wizard.Data.Load.data.user_tutorial.tutorial_step ||
                AREASELECT_MODE == AreaSelectMode.TutorialReplay)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                // Tutorial ChapterData stores the tutorial step as ChapterID, so the step is
                // converted to 1, 2 or 3 before the summary data is looked up.
                int chapterId = TutorialStep2ChapterID(ChapterDataList[chapterindex].ChapterID);
                StartScenarioSummary(AreaSelectUI.NO_CHARA_ID, chapterId);
                StopEffectTap();
            }
        }
        else if (AREASELECT_MODE == AreaSelectMode.TutorialReplay)
        {
            SelectChapter(chapterindex, true, true, true);
        }
    }

    //チュート画面遷移用：シナリオへ
    private void ChangeSceneTutorialBattle(int tutorialStep)
    {
        //FMODなどがバトル用の再生情報で固定されないように。バトルスキップしてホームに戻った場合は再生情報が残ります
        DataMgr data_mgr = GameMgr.GetIns().GetDataMgr();
        // Sets the battle type and the sleeves before changing scene. Step values 1 and 11 go to
        // the scenario, and 21 goes to the scenario or a battle. Any other value changes nothing.
        data_mgr.m_BattleType = DataMgr.BattleType.STORY;
        data_mgr.SetPlayerSleeveId(3000011L);
        data_mgr.SetEnemySleeveId(3000011L);

        var param = new UIManager.ChangeViewSceneParam();
        param.IsShow_CardIntroduction = false;
        param.IsDestroy_AllDialog = false;

        switch (tutorialStep)
        {
            case 1:
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Scenario, param);
                break;
            case 11:
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Scenario, param);
                break;
            case 21:
                // Step 21 opens the scenario only when replaying with battle skip. Otherwise it
                // installs the tutorial battle manager with mulligan before switching to the
                // battle scene, and turns on the card introduction.
                if (_isUsingBattleSkip && AREASELECT_MODE == AreaSelectMode.TutorialReplay)
                {
                    //バトルスキップチュートしてストーリー遷移
                    UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Scenario, param);
                }
                else
                {
                    //BattleMgrを差し替えてからシーンチェンジバトル
                    param.IsShow_CardIntroduction = true;
                    GameMgr.GetIns().SetBattleMgr(new Wizard.Battle.Tutorial.Tutorial3BattleMgr(
                        new Wizard.BattleMgr.WithMulliganTutorialBattleMgrContentsCreator(new Wizard.Battle.Recovery.NullRecoveryRecordManager())
                        ));
                    UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Battle, param);
                }
                break;
        }
    }

    /// <summary>
    /// Outside the tutorial section, always BeforeBattle. Inside it, the tutorial step (Tutorial
    /// mode) or the selected chapter (replay) is matched against BattleStep values. StoryType
    /// aliases Tutorial1 to BeforeBattle and Tutorial2 to AfterBattle, so Tutorial3 is the only
    /// distinct result.
    /// </summary>
    private StoryType GetStoryType()
    {
        //本編ストーリー
        if (_selectSectionId != TUTORIAL_SECTION_ID)
            return StoryType.BeforeBattle;

        //チュートリアル（=BattleStep）
        switch ((AREASELECT_MODE == AreaSelectMode.Tutorial) ? Wizard.Data.Load.data.user_tutorial.tutorial_step : AreaSelectUI._selectChapter)
        {
            case (int)BattleStep.Tutorial1:
                return StoryType.BeforeBattle;
            case (int)BattleStep.Tutorial2:
                return StoryType.AfterBattle;
            case (int)BattleStep.Tutorial3:
                return StoryType.Tutorial3;
        }

        return StoryType.BeforeBattle;
    }

    /// <summary>
    /// Turns scrolling on or off at two levels: the scroll view, and each item's drag component.
    /// Touching either one would still move the list. Components already in the requested state are
    /// left untouched.
    /// </summary>
    private void SetChapterScrollEnable(bool isEnable)
    {
        //ScrollViewを含むScrollDragオブジェは一つしかない
        if (null != ChapterListScrollView && ChapterListScrollView.enabled != isEnable)
        {
            ChapterListScrollView.enabled = isEnable;
        }

        //タッチ停止はスクロールとチャプター系UIオブジェのタッチの2つ
        if (null != ChapterListObjList)
        {
            UIDragScrollView DragScrollView = null;
            for (int i = 0; i < ChapterListObjList.Count; ++i)
            {
                DragScrollView = ChapterListObjList[i].GetComponent<UIDragScrollView>();
                if (null == DragScrollView)
                {
                    continue;
                }
                if (DragScrollView.enabled == isEnable)
                {
                    continue;
                }
                DragScrollView.enabled = isEnable;
            }
        }
    }

    //チュート画面遷移用：ステージ選択初期（戦闘、再戦）
    private void OnTouchChapterList(int chapterindex)
    {
        // Taps are ignored while the unlock sequence runs. A tap on a different chapter centres
        // and selects it. A second tap on the selected chapter opens its summary, with the chosen
        // character only in Story mode.
        if ( IsPlayingUnlockChapter) {
            return;
        }

        if (chapterindex == SelectChapterIndex)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            //本編ストーリー
            if ( AREASELECT_MODE == AreaSelectMode.Story) {
                StartScenarioSummary(_selectCharaId, _selectChapter);
            }
            else {
                StartScenarioSummary(AreaSelectUI.NO_CHARA_ID, _selectChapter);
            }
        }
        else
        {
            // 選択したチャプターを中央に据える
            // 中央に据えたチャプターを選択する
            // エフェクトを開始する
            SelectChapter(chapterindex, true, true, true);
        }
    }

    //デッキ選択したらストーリーバトルへ
    private void SetupDeckPlayer(DeckData deck)
    {
        // The skin's character is set first, so the class-based override in
        // CheckAndOverrideCharaID replaces it. dataMgr.Load runs last, after all player values are
        // in place.
        DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
        dataMgr.SetSelectDefDeck(deck.IsDefaultDeck());

        // スキンをユーザデータ取得前に設定する様に処理を差し込んで見る
        dataMgr.SetPlayerCharaIdBySkinId(deck.GetSkinId(isPlayer: true));
        dataMgr.SetCurrentDeckData(deck.GetCardIdList());
        dataMgr.SetPlayerSleeveId(deck.GetDeckSleeveID());

        CheckAndOverrideCharaID(
                isReserve: true,
                classId: deck.GetDeckClassID()
                );
        dataMgr.Load();
    }

    private void SetupDeckEnemy()
    {
        // The enemy uses the chapter's character, class and AI. These come from
        // SelectStoryInfoData and from _selectStoryEnemyClassId, which
        // CacheChapterParamForScenario has just refreshed.
        DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
        dataMgr.SetEnemyCharaId(_selectStoryEnemyCharaId);
        dataMgr.SetStoryAILogicAndDeckData(_selectStoryEnemyClassId, _selectStoryEnemyAIId);
        dataMgr.SetEnemySleeveId(3000011L);
        dataMgr.LoadEnemyClassData();
    }

    //デッキ選択したらストーリーバトルへ
    private void DecideDeckAndStartStory(DeckData deck, bool isBattleEnd)
    {
        // CacheChapterParamForScenario must run first: it reloads SelectStoryInfoData and clears
        // CHARA_ID_RESERVE. Every later step reads that data and uses _selectClassDeckId for the
        // field and BGM overrides.
        CacheChapterParamForScenario(deck);

        SetupDeckPlayer(deck);

        SetupDeckEnemy();

        Wizard.Data.StoryInfo.IsPreBuildDeck = deck.IsPreBuildDeck;

        // 3Dフィールドの準備
        CheckAndOverride3dBattleFieldID();

        // BGMの準備
        CheckAndOverrideBgmID();

        // Replaying an already played chapter records its index, so SetupBGStartMove selects the
        // following chapter on return.
        if (ChapterDataList[SelectChapterIndex].IsPlayedChapter)
        {
            _replayChapterIndex = SelectChapterIndex;
        }

        ConnectStoryStart();
    }

    /// <summary>
    /// 本来のキャラクター ID と差し替えるキャラクター ID を評価し、
    /// 引数によっては本来のキャラクター ID を再び元に戻す手続きも合わせて実施する。
    /// </summary>
    /// <param name="isReserve">本来のキャラクター ID の持ち出しが必要かどうか</param>
    /// <param name="classId"></param>
    public static void CheckAndOverrideCharaID(bool isReserve, int classId)
    {
        //全てのストーリー情報が集約されている StoryInfoData 中から「クラス ID」で選別
        DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
        // If the class maps to a nonzero character, the player character is replaced. For example,
        // class 3 → 200 sets character 200. With isReserve, the previous character is first saved
        // in CHARA_ID_RESERVE, and CheckAndReturnCharaID puts it back after the battle.
        Dictionary<int, int> charaIdOverride = SelectStoryInfoData.chara_id_override;

        //辞書にクラスIDが含まれていて0以外ならば、chara_idを差し替える

        if (charaIdOverride.ContainsKey(classId) && charaIdOverride[classId] != 0)
        {
            //ストーリーバトル終了時は元に戻して取得
            if (isReserve)
            {
                CHARA_ID_RESERVE = dataMgr.GetPlayerCharaId();
            }
            dataMgr.SetPlayerCharaId(charaIdOverride[classId]);
        }
    }

    /// <summary>
    /// Uses the chapter's field, unless the chosen deck's class has a nonzero entry in
    /// battle3dfield_id_override, which takes precedence. CheckAndOverrideBgmID applies the same
    /// rule to the BGM.
    /// </summary>
    public static void CheckAndOverride3dBattleFieldID()
    {
        // デッキ単位で戦場を差し替える可能性を勘案する
        int deckId = _selectClassDeckId;

        DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();

        Dictionary<int, int> battleFieldOverride = SelectStoryInfoData.battle3dfield_id_override;

        if (battleFieldOverride.ContainsKey(deckId) && battleFieldOverride[deckId] != 0)
        {
            dataMgr.SetStory3DFieldID(battleFieldOverride[deckId]);
            return;
        }

        dataMgr.SetStory3DFieldID(SelectStoryInfoData.battle3dfield_id);
    }

    public static void CheckAndOverrideBgmID()
    {
        // デッキ単位でBGMを差し替える可能性を勘案する
        int deckId = _selectClassDeckId;

        DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();

        Dictionary<int, int> bgmIdOverride = SelectStoryInfoData.bgm_id_override;

        if (bgmIdOverride.ContainsKey(deckId) && bgmIdOverride[deckId] != 0)
        {
            dataMgr.SetStoryBgmID(bgmIdOverride[deckId]);
            return;
        }

        dataMgr.SetStoryBgmID(SelectStoryInfoData.bgm_id);
    }

    // バトル後、setupした IDを戻してやらないといけない
    public static void CheckAndReturnCharaID()
    {
        // 0 means nothing was reserved, so nothing is restored. After restoring, the reserve is
        // cleared, so a second call does nothing.
        if (CHARA_ID_RESERVE == 0)
            return;

        //お気に入り切り替わっても元のIDを使うケースがある
        GameMgr.GetIns().GetDataMgr().SetPlayerCharaId(CHARA_ID_RESERVE);
        CHARA_ID_RESERVE = 0;
    }


    //GOボタンで開始するバトルへのシフト
    private void ConnectStoryStart()
    {
        if ( null == NetworkManager) {
            NetworkManager = Cute.Toolbox.NetworkManager;
        }

        // The loading overlay does not close itself. OnStoryBattleRequestFinished closes it after
        // starting the scene change. Failures go to the shared BaseTask handlers.
        Wizard.ToolboxGame.UIManager.createInSceneLoading(pIsNoAutoOff: true);

        Wizard.StoryStartTask task = new Wizard.StoryStartTask();
        task.SetParameter(_selectStoryId);

		StartCoroutine(NetworkManager.Connect(
			task, OnStoryBattleRequestFinished, Wizard.BaseTask.OnRequestFailed, Wizard.BaseTask.OnFailedErrorCode));
    }

    //GOボタンで開始するバトルへのシフト
    private void OnStoryBattleRequestFinished(Cute.NetworkTask.ResultCode successcode)
    {
        ChangeSceneForScenario();
        Wizard.ToolboxGame.UIManager.closeInSceneLoading();
    }

    //会話開始
    private void StartScenarioSummary(int charaID, int chapterID)
    {
        // --------------------
        // 開始ダイアログ生成
        // --------------------
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);

        // The dialog is created before the summary lookup. If there is no summary data, the method
        // returns with that dialog already created but left unconfigured.
        ScenarioSummary.Data summaryData = m_ScenarioSummary.GetData(charaID, chapterID);

        if(summaryData == null)
            return;

        dialog.SetSize(DialogBase.Size.M);
        dialog.SetTitleLabel(Wizard.Data.SystemText.Get("Story_0028"));

        //アドベンチャーダイアログ終了する為のデリゲートをセット
        //本編ストーリー最初：「会話をよむ」ボタン
        if( (_selectSectionId == TUTORIAL_SECTION_ID) &&
            (GetStoryType() == StoryType.BeforeBattle))
        {
            dialog.onPushButton1 = () => {
                ScenarioUI.IsPlayVoice = false;		//誤操作でOFFになることを防ぐ
                OnEndScenarioSummary();
            };
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(Data.SystemText.Get("Dia_ChapterSelect_001_Button"), null, null);
            dialog.ClickSe_Btn1 = Se.TYPE.NONE;
        }
        else
        {
            dialog.SetButtonDelegate(
                () =>
                {
                    ScenarioUI.IsPlayVoice = false;		//誤操作でOFFになることを防ぐ
                    OnEndScenarioSummary();
                },
                () => OnCancelScenarioSummary(),
                () =>
                {
                    ScenarioUI.IsPlayVoice = true;
                    OnEndScenarioSummary();
                }
            );
            dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn_CancelBtn_BlueBtn);
            dialog.SetButtonText(Data.SystemText.Get("Story_0066"), null, Data.SystemText.Get("Story_0067"));
            dialog.ClickSe_Btn1 = Se.TYPE.NONE;
            dialog.ClickSe_Btn3 = Se.TYPE.NONE;
        }

        //メモ表示
        string summaryTxt = summaryData.PastSummary;

        //チュートリアルリプレイ、またはクリア済み（スキップ可能）でバトルのあるチャプターは敵セリフを出す
        bool isAddEnemySummary = false;
        // Enemy lines are added in tutorial replay, or when the chapter has a battle and is either
        // cleared or in a section that allows skipping.
        if( AREASELECT_MODE == AreaSelectMode.TutorialReplay ) {
            isAddEnemySummary = true;
        } else {
            //リプレイ参加
            if( _selectChapterData.IsCleared || IsEnableSkipSection ) {
                //バトルがリプレイ参加では敵セリフ有り
                if( _selectChapterData._isExistStoryBattle ) {
                    isAddEnemySummary = true;
                }
            }
        }

        GameObject summaryDialogObj = GameObject.Instantiate(_summaryDialogPrefab.gameObject);
        StoryInfoData currentStoryInfo = AreaSelectUtility.GetStoryDetailData(charaID, chapterID);
        // The list of allowed deck classes is passed only for chapters with a battle, no fixed
        // character (chara_id 0), and outside tutorial replay.
        if( currentStoryInfo != null && currentStoryInfo._isExistBattle && currentStoryInfo.chara_id == 0 && AREASELECT_MODE != AreaSelectMode.TutorialReplay) {
            summaryDialogObj.GetComponent<StorySummaryDialog>().SetSummary(summaryTxt, isAddEnemySummary, _selectChapterData.ShowSubtitles, currentStoryInfo.AvailableDeckClassList);
        }else{
            summaryDialogObj.GetComponent<StorySummaryDialog>().SetSummary(summaryTxt, isAddEnemySummary, _selectChapterData.ShowSubtitles);
        }

        dialog.SetObj(summaryDialogObj);
    }

    private void CacheChapterParamForScenario(DeckData deck)
    {
        // StoryInfo を一個内包するのではなく、外から読み込んでサフィックスを編集して戻す
        // .. 最終的にあちこちでアクセスするから呼びにいった方が良い

        SelectStoryInfoData =
            AreaSelectUtility.GetStoryDetailData(_selectCharaId, _selectChapter);

        // If the story lookup fails, the method returns right away. The PlayerPrefs, the unlock
        // count and the other statics then keep their earlier values.
        if (null == SelectStoryInfoData)
            return;

        // The section, story and voice choice are saved, so SetRecoveryData and the next visit can
        // read them back.
        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_STORY_SECTION_ID, _selectSectionId);
        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_STORY_ID, _selectStoryId);
        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.IS_PLAY_STORY_VOICE, ScenarioUI.IsPlayVoice);

        //行き先が新規チャプターならすでに開放している
        _currentNumberOfUnlockedChapters = nowAreaAllNum;

        //シナリオ分岐用
        CHARA_ID_RESERVE = 0;

        //デッキのクラスごとに表情差分が設定されている場合は差し替える
        if ((0 < SelectStoryInfoData.player_emotion_override.Count) &&
            (0 < SelectStoryInfoData.enemy_emotion_override.Count))
        {
            // Applied only when both override tables have entries. TryGetValue writes 0 when the
            // deck's class is missing, so a missing class resets the emotion to 0.
            SelectStoryInfoData.player_emotion_override.TryGetValue(deck.GetDeckClassID(), out _selectStoryEmotionType);
            SelectStoryInfoData.enemy_emotion_override.TryGetValue(deck.GetDeckClassID(), out _selectStoryEnemyEmotionType);

        }

        _nextChapter = SelectStoryInfoData.next_chapter_id;
        _selectStoryEnemyClassId = SelectStoryInfoData._enemyClassId;

        _selectStoryDeckId = deck.IsDefaultDeck() ? deck.GetDeckClassID() + 90 : deck.GetDeckID();
    }

    private void ChangeSceneForScenario()
    {
        // IsPrologue (chapter 1 of section 1) opens the prologue scene. Every other case opens the
        // scenario scene.
        GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.STORY;
        var param = new UIManager.ChangeViewSceneParam();
        param.IsDestroy_CurrentView = true;
        if( IsPrologue) {
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Prologue, param);
        } else {
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Scenario, param);
        }
    }

    //デッキ選択を開く
    private void OpenDeckSelect()
    {
        // The dialog lists only the classes allowed for this story. Confirming a deck calls
        // DecideDeckAndStartStory through deckSelectEnd's confirmation step.
        StoryInfoData storyData = AreaSelectUtility.GetStoryDetailData(_selectCharaId, _selectChapter);
        List<int> ableDeckClassIdList = storyData.AvailableDeckClassList;

        System.Action<DeckData> selectDeckAction
            = (DeckData deck) =>
            {
                // 選択したデッキのフォーマットを現在のフォーマットとして保持する

                if (deck.Format != Wizard.Format.Max)
                {
                    Data.CurrentFormat = deck.Format;
                }

                _selectClassDeckId = deck.GetDeckClassID();

                deckSelectEnd.OnSelectDeckWithConfirmAction(
                    deck: deck
                    , onConfirmEvent: DecideDeckAndStartStory
                    );
            };

        CreateDeckSelectForStory(
            onSelectDeck: selectDeckAction
            , storyNo: storyData.story_id
            , ableDeckClassIdList: ableDeckClassIdList
            , isVisibleCreateNewDeckButton: true
            , isActiveIncompleteDeck: true
            );
    }
	/// <summary>
	/// Any nonzero value in the LAST_SELECT_IS_BUILD_DECK preference counts as true.
	/// </summary>
	private static bool LastDeckIsPreBuildDeck
    {
        get
        {
            bool bLastDeckIsPreBuildDeck =
                (0 == PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_SELECT_IS_BUILD_DECK)) ?
                false : // 使用したデッキは、Biginnersデッキではない ＝ Story デッキであった
                true;   // 使用したデッキは、Biginnersデッキである

            return bLastDeckIsPreBuildDeck;
        }
    }

    /// <summary>
    /// デッキ選択 UI の読み込み前の設定。
    /// 前回ストーリー戦闘でプリビルドデッキを使用していた場合はフォーマット表示を隠す。
    /// </summary>
    /// <param name="deckList">デッキ選択インターフェイスへの参照</param>
    /// <param name="dialog">デッキ選択 UI を持つ NGUI ダイアログへの参照</param>
    private static void CustomizeDeckSelectBeforeLoad(
            DeckListMenuUI deckList, DialogBase dialog)
    {
        // Page selection wraps around. When the last deck used was pre-built, the format selector
        // is set up with Max and then hidden.
        deckList.IsEnablePageSelectLoop = true;

        // 前回ストーリー戦闘で Biginners デッキを使用していた時の処理
        //
        // 前回使用した Biginners デッキはスワイプで呼び出せる
        if (LastDeckIsPreBuildDeck)
        {
            deckList.InitializeFormatObj(dialog, Format.Max, Wizard.Data.SystemText.Get("Story_0018"));
            deckList.HideFormatObj();
        }
    }

    ///<summary>
    /// 前回ストーリー戦闘使用したデッキの ID を使って、初期表示するデッキページを
    /// 判断する。このアクションはデッキ選択 UI のインスタンス生成後に動作する。
    ///</summary>
    /// <params name="deckList">デッキ選択インターフェイスへの参照</params>
    private static void CustomizeDeckSelectAfterLoad(DeckListMenuUI deckList)
    {
        // Only when the last deck was pre-built: pages are scanned in order, and the first page
        // holding a pre-built deck with the saved ID is snapped to. If none matches, the default
        // page stays.
        bool bLastDeckIsPreBuildDeck =
            (0 == PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_SELECT_IS_BUILD_DECK)) ?
            false : // 使用したデッキは、Biginnersデッキではない ＝ Story デッキであった
            true;   // 使用したデッキは、Biginnersデッキである

        if (false == bLastDeckIsPreBuildDeck)
        {
            return;
        }

        int lastSelectStoryPreBuildDeckId =
            PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_SELECT_STORY_PRE_BUILD_DECK);

        for (int idxCurrentPage = 0; idxCurrentPage < deckList.PageCount; idxCurrentPage++)
        {
            DeckListMenuUI.PageData pageData = deckList.GetPageData(idxCurrentPage);
            foreach (DeckData deck in pageData.DeckList)
            {
                if (true == deck.IsPreBuildDeck && deck.GetDeckID() == lastSelectStoryPreBuildDeckId)
                {
                    deckList.ChangePage(idxCurrentPage, isSnap: true);
                    return;
                }
            }
        }

        return;
    }

    public static void CreateDeckSelectForStory(
        System.Action<DeckData> onSelectDeck
        , int storyNo
        , List<int> ableDeckClassIdList
        , bool isVisibleCreateNewDeckButton
        , bool isActiveIncompleteDeck
        , bool isVisibleLastDeck = false
        )
    {
        // This method is static, so the request runs on the UIManager's coroutine host and also
        // works from other screens. Pages are passed in rotation, unlimited, pre-built order. The
        // result code is not checked before building the dialog.
        var task = new Wizard.StoryDeckListTask();
        task.SetParameter(storyNo);
        UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, result =>
        {
            var deckList = new List<List<DeckData>>()
            {
                task.RotationDeckList,
                task.UnlimitedDeckList,
                task.BuildDeckList
            };
            //デッキ作成、デッキリスト表示へ
            DialogBase dialog = UIManager.GetInstance().CreateDeckDialogDeckList(
                deckList: deckList
                , isVisibleCreateNew: isVisibleCreateNewDeckButton
                , customDeckHeader: null
                , OnSelectDeck: onSelectDeck
                , isVisibleDefaultDeck: true
                , disableAllEmptyPage: true
                , isDisplayCurrentChara: false
                , activeClassIdList: ableDeckClassIdList
                , customDisplayHandler: null
                , isActiveIncompleteDeck: isActiveIncompleteDeck
                , format: Format.Max
                , needRequestDeckListAPI: false
                , isVisiblePageTitle: true
                , deckHeaderCustomize: StoryDeckSelectHeader
                , enableFormatDisplayChangeDynamic: true
                , CustomizeDeckSelectBeforeLoad
                , CustomizeDeckSelectAfterLoad
                , true
                , isVisibleLastDeck: isVisibleLastDeck
            );

            dialog.SetTitleLabel(Wizard.Data.SystemText.Get("Story_0018"));

            // When the last deck was pre-built, the format selector has already been hidden by
            // CustomizeDeckSelectBeforeLoad, so it is set up only in the other case.
            if (false == LastDeckIsPreBuildDeck)
            {
                UIManager.GetInstance().InitializeDeckSelectFormatObj(task.RotationDeckList, task.UnlimitedDeckList, dialog,
                                                                        Wizard.Data.SystemText.Get("Story_0018"));
            }
        }));
    }

    public static string StoryDeckSelectHeader(Wizard.DeckData deck)
    {
        return deck.IsPreBuildDeck ? Wizard.Data.SystemText.Get("Story_0056") : Wizard.Data.SystemText.Get("Card_0005");
    }

    //会話終了
    private void OnEndScenarioSummary()
    {
        // The cleared state or a skip-enabled section, combined with the skip preference, decides
        // _isUsingBattleSkip. That value is then used to choose between deck selection and a
        // default deck.
        bool isCleared = _selectChapterData.IsCleared || IsEnableSkipSection;
        _isUsingBattleSkip = isCleared && PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.IS_SKIP_CLEARED_STORY_BATTLE);
        _selectStoryType = GetStoryType();


        //本編ストーリー（S）

        var soundMgr = GameMgr.GetIns().GetSoundMgr();

        //クリア前ならバトルへ
        if (_selectSectionId != TUTORIAL_SECTION_ID &&
            IsClassTutorial == false &&
            _isExistStoryBattle &&
            !_isUsingBattleSkip)
        {
            // Only a non-tutorial, non-class-tutorial chapter that has a battle and is not skipped
            // goes to deck selection. Every other case continues below with a default deck or a
            // tutorial transition.
            soundMgr.PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            //デッキ編成画面へ
            OpenDeckSelect();

            return;
        }



        //クリア済み、戦闘無し、ならリプレイしない
        DeckData defaultDeck = null;
        //クリア済み（ストーリー/チュートリアル両方）
        if(AREASELECT_MODE == AreaSelectMode.Story)
        {
            // The class tutorial and battle-less chapters use the selected class, or class 1 when
            // that is 0, with Unlimited format. A skipped battle uses the first allowed class. Any
            // other Story case looks up key 0.
            int chapterClassId = 0;
            if(IsClassTutorial || _isExistStoryBattle == false)
            {
                chapterClassId = SelectStoryClassId == 0 ? 1 : SelectStoryClassId;
                _selectClassDeckId = SelectStoryClassId;
                GameMgr.GetIns().GetDataMgr().SetSelectDeckFormat(Format.Unlimited);
            }
            else if(_isUsingBattleSkip)
            {
                //バトルスキップするなら各クラスデッキから選択する
                List<int> classIdList = AreaSelectUtility.GetStoryDetailData(_selectCharaId, _selectChapter).AvailableDeckClassList;
                chapterClassId = classIdList[0];
                _selectClassDeckId = chapterClassId;
            }

            defaultDeck = GameMgr.GetIns().GetDataMgr().m_DefaultDeckDataDict[chapterClassId];
        }

        // The target scene depends on the mode. Tutorial replay stores the replay step and index
        // first, so returning selects the next chapter.
        System.Action changeScene = () =>
        {
            switch (AREASELECT_MODE)
            {
                case AreaSelectMode.Tutorial:
                    ChangeSceneTutorialBattle(Wizard.Data.Load.data.user_tutorial.tutorial_step);
                    break;
                case AreaSelectMode.Story:
                    DecideDeckAndStartStory( defaultDeck, false );
                    break;
                case AreaSelectMode.TutorialReplay:
                    Wizard.Data.Load.data.user_tutorial.tutorial_replay_step = AreaSelectUI._selectChapter;
                    _replayChapterIndex = SelectChapterIndex;
                    ChangeSceneTutorialBattle(Wizard.Data.Load.data.user_tutorial.tutorial_replay_step);
                    break;
            }
        };

        // The coroutine first builds the voice download list. If nothing needs downloading, the
        // scene changes at once. Otherwise a dialog shows the download size, and its confirm
        // button changes the scene.
        System.Action doTransaction = () =>
        {
            //ここで、再生予定の会話の、全音声をダウンロード編集して、
            //ダウンロードが必要な場合は確認ポップアップ出力
            if (ScenarioUI.IsNeedTemporaryVoiceDownload() == false)
            {
                soundMgr.PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
                changeScene.Invoke();
                return;
            }

            soundMgr.PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            var text = Data.SystemText;
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose( false );
            dialog.SetTitleLabel(text.Get("Story_0069"));
            dialog.SetText(text.Get("Story_0065", new string[] { ScenarioUI.GetTemporaryVoiceDownloadSizeText() }), isschrink: false);
            dialog.SetScrollViewActive( false );
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText( text.Get( "Story_0068"),null,null);
            dialog.onPushButton1 = () => {
                changeScene.Invoke();
            };
            dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;
        };

        StartCoroutine(ScenarioUI.CreateTemporaryVoiceDownloadList(doTransaction));
    }

    private int GetTutorialStepByChapter(int chapter)
    {
        // Reverse of TutorialStep2ChapterID: chapters 1 to 3 map to BattleStep.Tutorial1 to
        // Tutorial3, and any other number maps to Tutorial1.
        int tutorialStep = (int)Wizard.BattleStep.Tutorial1;
        switch (chapter)
        {
            case 1:
                tutorialStep = (int)Wizard.BattleStep.Tutorial1;
                break;
            case 2:
                tutorialStep = (int)Wizard.BattleStep.Tutorial2;
                break;
            case 3:
                tutorialStep = (int)Wizard.BattleStep.Tutorial3;
                break;
        }

        return tutorialStep;
    }

    //会話をキャンセル
    private void OnCancelScenarioSummary() {
        // Restores the tap hint that OnTouchChapterListTutorial stopped when the summary was
        // opened.
        if ( IsUseChapterListTapEffect) {
            StartEffectTap();
        }
    }

    private void StartEffectTap()
    {
        if ( !IsUseChapterListTapEffect) {
            return;
        }

        if ( null != ChapterListTapEffect ) {
            return;
        }

        // The hint is attached to the last list item's locator. The early return above keeps a
        // second effect from starting while one exists.
        ChapterListTapEffectLocator = ChapterListObjList[ChapterListObjList.Count - 1].objs[CHAPTERLISTOBJ_TAPEFFECT_LOCATOR].gameObject;
        ChapterListTapEffect = GameMgr.GetIns().GetEffectMgr().StartBuff( EffectMgr.EffectType.CMN_TUTORIAL_TAP_1, ChapterListTapEffectLocator);
    }

    private void StopEffectTap()
    {
        if ( null == ChapterListTapEffectLocator ) {
            return;
        }

        GameMgr.GetIns().GetEffectMgr().StopBuff( EffectMgr.EffectType.CMN_TUTORIAL_TAP_1, ChapterListTapEffectLocator);
        ChapterListTapEffectLocator = null;
        ChapterListTapEffect = null;
    }

    private void LimitAreaScroll()
    {
        int chapterNum = ChapterListObjList.Count;
        UIPanel ChapterPanel = ChapterListScrollView.transform.GetComponent<UIPanel>();
        ChapterPanel.clipOffset = CHAPTERLIST_PANEL_CLIPOFFSET;
        // The clip height grows with the item count: 80 + count × 2 × 80. For example, 5 items
        // give 880. The clip offset stays fixed at (0, -420).
        ChapterPanel.baseClipRegion = new Vector4(CHAPTERLIST_PANEL_CLIPPOS.x, CHAPTERLIST_PANEL_CLIPPOS.y, CHAPTERLIST_PANEL_CLIPSIZE.x, CHAPTERLIST_PANEL_CLIPSIZE.y + chapterNum * 2 * CHAPTERLISTICON_OFFSET_Y);
    }

    private void OnSwitchChapterSelect()
    {
        // Ignored during the unlock sequence and the first camera move, because both control the
        // list and camera themselves.
        if ( IsPlayingUnlockChapter) {
            return;
        }

        if ( _IsPlayingBGStartMove()) {
            return;
        }

        // Order matters: SetChapterSelectEnable sets map dragging to the opposite of list
        // visibility, and the line below then narrows it to chapters that allow dragging.
        IsChapterSelectEnable = !IsChapterSelectEnable;
        SetChapterSelectEnable(IsChapterSelectEnable, true);
        SetChapterScrollEnable(IsChapterSelectEnable);

        SetPlayerIconVisible(IsChapterSelectEnable && ChapterDataList[SelectChapterIndex].IsVisibleMapIcon);

		_BG.SetBGDragEnable(!IsChapterSelectEnable && ChapterDataList[SelectChapterIndex].IsEnableDragMapBG);

        if (IsChapterSelectEnable && ChapterDataList[SelectChapterIndex].IsVisibleMapIcon)
        {
            _mapIcon.StartMapIconEffect(ChapterDataList[SelectChapterIndex].ClearState, SelectChapterIndex);
        }
        else
        {
            _mapIcon.StopMapIconEffect();
        }
    }

    public static void MoveToScreenObj(
        GameObject target
        , float localPosX
        , float time
    )
    {
        // A time of about 0 jumps to the x position at once, which is needed for initial
        // placement. Any other time starts an iTween on local x, leaving y and z alone.
        if (Mathf.Approximately(time, 0))
        {
            Vector3 worldPos = target.transform.localPosition;
            worldPos.x = localPosX;
            target.transform.localPosition = worldPos;
        }
        else
        {
            iTween.MoveTo(
                target
                , iTween.Hash(
                    "islocal", true,
                    "x", localPosX,
                    "time", time
                )
            );
        }
    }

    private void _MoveToScreenRightPartsRoot(bool isIn, bool isImmediate)
    {
        MoveToScreenObj(
            RightPartsRoot
            , isIn ? CHAPTERLISTROOT_X_IN : CHAPTERLISTROOT_X_OUT
            , isImmediate ? 0.0f : CHAPTERLIST_SWITCH_SEC
        );
    }

    private void _MoveToScreenChapterList(bool isIn, bool isImmediate)
    {
        MoveToScreenObj(
            ChapterListRoot
            , isIn ? CHAPTERLIST_X_IN : CHAPTERLIST_X_OUT
            , isImmediate ? 0.0f : CHAPTERLIST_SWITCH_SEC
        );
    }

    private void _MoveToScreenSelectChara(bool isIn, bool isImmediate)
    {
        MoveToScreenObj(
            SelectCharaTexture.gameObject
            , isIn ? CLASSTEXTURE_X_IN : CLASSTEXTURE_X_OUT
            , isImmediate ? 0.0f : CHAPTERLIST_SWITCH_SEC
        );
    }

    private void SetChapterSelectEnable(bool enable, bool isplayse)
    {
        // Updates the button and arrow sprites, slides the list, character and reward panel in or
        // out, and turns on the scroll collision only while the list is shown. When the list is
        // hidden, the arrows sit at full alpha.
        IsChapterSelectEnable = enable;

        TamaSprite.spriteName = GetTamaSpriteName(IsChapterSelectEnable, IsUseChapterListSwitch);
        TamaArrowUpSprite.spriteName = GetTamaArrowSpriteName(IsChapterSelectEnable, IsChapterScrollUpEnable);
        TamaArrowDownSprite.spriteName = GetTamaArrowSpriteName(IsChapterSelectEnable, IsChapterScrollDownEnable);
        TamaArrowUpSprite.alpha = (enable && IsChapterScrollUpEnable) ? TamaArrowAlpha : 1.0f;
        TamaArrowDownSprite.alpha = (enable && IsChapterScrollDownEnable) ? TamaArrowAlpha : 1.0f;

        _MoveToScreenChapterList(enable, false);
        _MoveToScreenSelectChara(enable, false);
        ClearPresentInfo.MoveToScreen(enable, false);

        _chapterListScrollCollision.SetActive(enable);

        _BG.SetBGDragEnable(!enable);

        // Plays the close sound when the list is shown and the open sound when the map takes over.
        if (isplayse)
            GameMgr.GetIns().GetSoundMgr().PlaySe(enable ? Se.TYPE.SYS_MAP_CLOSE : Se.TYPE.SYS_MAP_OPEN);
    }

    protected override void onOpen()
    {
        base.onOpen();

        //チュートリアル終了済みの場合はマイページへ戻る
        if(( AREASELECT_MODE == AreaSelectMode.Tutorial ) &&
            ( Wizard.Data.Load.data.user_tutorial.tutorial_step == 100 )) {
            // If the tutorial step is already 100, the user goes back to MyPage instead of opening
            // the tutorial selection.
            var param = new UIManager.ChangeViewSceneParam();
            param.IsDestroy_CurrentView = true;
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
            return;
        }

        // Touch stays blocked until OnFadeInEnd calls offNotTouch, so taps cannot reach a list
        // that is still loading.
        UIManager.GetInstance().OpenNotTouch();

        //章メニュー背景最初の状態
        InitBGStartMove();

        //章選択アンロック演出最初の状態
        InitUnlockChapter();


        // Both animation states are reset above before the list is shown. Setup then runs as a
        // coroutine, and onMove does nothing until it finishes.
        SetChapterSelectEnable(true, isplayse: false);

        SetChapterScrollEnable(isEnable: IsUseChapterListScroll);

        _mapIcon.Init();

		//マップUIカメラ制御
		_BG.Init( this);

        _chapterEffect.Init( this, this.transform );

        SetPlayerIconVisible(false);

        PlayerIcon.transform.localPosition = new Vector3(0.0f, PLAYERICON_Y, 0.0f);

        StartCoroutine( Setup());
    }

    private System.Collections.IEnumerator Setup()
    {
        IsSetupEnd = false;

        SetNetworkManager();

        if ( (AREASELECT_MODE == AreaSelectMode.Tutorial) ||
             (AREASELECT_MODE == AreaSelectMode.TutorialReplay) ) {
            SetupChapterDataListTutorial(); //ユーザーデータを優先
            // Both tutorial modes build chapters from the tutorial master and the user's step, and
            // use a fixed character.
            _selectCharaId = 500008;	//チュートリアル用の固定キャラ
        } else {
            //リザルト時点ではなく、ここで接続します
            IsConnectStoryMasterEnd = false;
            // Story mode requests the section's story data and waits for OnRequestFinished1. It
            // then queues one AI data load per story, and once those are loaded, marks chapters
            // whose AI deck has cards under maintenance.
            StoryInfoTask task = new StoryInfoTask();
            task.SetParameter(_selectSectionId, _selectCharaId);
			StartCoroutine( NetworkManager.Connect( task, OnRequestFinished1, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode));
            while( IsConnectStoryMasterEnd == false ) {
                yield return null;
            }

            bool isAIMasterDataLoaded = false;

            var ailoadinginfos = new List<AICsvLoadingInfo>() ;

            for (int i = 0; i < Wizard.Data.StoryInfo.DataList.Count; i++)
            {
                var storyInfoData = Wizard.Data.StoryInfo.DataList[i];
                var storyAISettingData = Wizard.Data.Master.StoryAISettingList.GetSettingData(storyInfoData.enemy_ai_id) ;
                ailoadinginfos.Add(new AICsvLoadingInfo(storyAISettingData.DeckId, storyAISettingData.StyleId, storyAISettingData.EmoteId));                
            }

            // An empty story list skips the AI load and moves straight on to building the chapter
            // data.
            if (ailoadinginfos.Count > 0)
            {
                Wizard.Data.Master.LoadAICsvList(ailoadinginfos, () =>
                {
                    for (int i = 0; i < Wizard.Data.StoryInfo.DataList.Count; i++)
                    {
                        var storyInfoData = Wizard.Data.StoryInfo.DataList[i];
                        CheckStoryMaintenanceCard(storyInfoData);
                    }
                    isAIMasterDataLoaded = true;
                });
            }
            else
            {
                isAIMasterDataLoaded = true ;
            }
            while ( false == isAIMasterDataLoaded ) {
                yield return null;
            }

            SetupChapterDataList();
        }

        StartCoroutine( assetSetting() );
        // IsLoadEnd is cleared only here, so the wait below holds until LoadAndSetupResourcesAsync
        // finishes.
        IsLoadEnd = false;
        StartCoroutine( LoadAndSetupResourcesAsync(null) );

        _BG.LoadBG(Wizard.Data.StorySection.GetSectionData(_selectSectionId));

        _chapterEffect.LoadEffect( ChapterDataList );

        if( IsUseClearPresentInfo)
        {
            ClearPresentInfo.LoadClearPresent(ChapterDataList);
        }

        //BG以外の非同期処理待ち
        while( IsLoadEnd == false ||
            ClearPresentInfo.GetLoadEnd() == false ||
            _BG.GetLoadEnd() == false ||
            _chapterEffect.GetLoadEnd() == false
            ) {
            // Waits until resources, reward info, background and chapter effects have all finished
            // loading, because building the list and map icons needs every one of them.
            yield return null;
        }


        // The list must exist before the unlock check, because nowAreaAllNum is counted while the
        // items are built.
        SetupChapterList();

		_mapIcon.SetupMapIcon( ChapterDataList );

        // Sets the pose where the chosen sequence starts. The sequence itself starts in
        // OnFadeInEnd, after the fade.
        if ( CheckUnlockChapter()) {
            SetupUnlockChapter();
        } else {
            SetupBGStartMove();
        }


        ClearPresentInfo.SetClearPresent( ChapterDataList[SelectChapterIndex]);

        _BG.SetActiveBGEffect(true);

        IsFadeInEnd = false;

        UIManager.GetInstance().OnReadyViewScene( true, null, OnFadeInEnd);

        //カメラType,背景のフルスクリーン表示用UIを再調整する
        _BG.SetupEnd();

        IsSetupEnd = true;
    }
    //UnityCoroutine:Classを非同期処理で読み込んで用意
    private System.Collections.IEnumerator LoadAndSetupResourcesAsync(System.Action callback)
    {
        // Builds the asset path for the character's story image. The optional tap effect and the
        // sound cues are requested, and the scenario summary is created. Once the asset group has
        // loaded and the summary and effect are ready, the texture and class panel are filled in.
        string strCharaID = _selectCharaId.ToString();
        m_ClassCharPathList.Clear();
        m_ClassCharPathList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(strCharaID, Cute.ResourcesManager.AssetLoadPathType.ClassCharaStory, false));
        if ( IsUseChapterListTapEffect) {
            _loadStatusTutorialEffect = LoadStatusTutorialEffect.Loading;

            GameMgr.GetIns().GetEffectMgr().InitCommonEffect("Json/EffectTutorialData", false, false, false, () =>
            {
                _loadStatusTutorialEffect = LoadStatusTutorialEffect.Loaded;
            });
        }
        GameMgr.GetIns().GetSoundMgr().LoadSe(CUESHEETNAME_MAP);
        m_ScenarioSummary = new ScenarioSummary(_selectSectionId);
        yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(m_ClassCharPathList, null, true));

        // ScenarioSummary loads itself, so its IsValid flag is polled together with the tap effect
        // status.
        while ( m_ScenarioSummary.IsValid == false || _loadStatusTutorialEffect == LoadStatusTutorialEffect.Loading)
        {
            yield return null;
        }

        Texture TextureChara = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(strCharaID, Cute.ResourcesManager.AssetLoadPathType.ClassCharaStory, true), true, false);
        SelectCharaTexture.mainTexture = TextureChara;

        if( _selectCharaId != NO_CHARA_ID )
        {
            SelectClassInfo.InitByCharaId(_selectCharaId);
        }
        else
        {
            StorySectionData sectionData = Wizard.Data.StorySection.DataList.Find( data => data.Id == _selectSectionId);
            string sectionName = sectionData == null ? string.Empty : sectionData.Name;
            SelectClassInfo.InitBySectionName(sectionName);
        }
        IsLoadEnd = true;
        if ( null != callback) {
            callback();
        }
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override void onMove()
    {
        // Nothing runs until both setup and fade-in are done. During the unlock sequence, only
        // that sequence and the list layout update.
        if (!IsSetupEnd || !IsFadeInEnd)
        {
            return;
        }

        //章アンロック演出中
        if (IsPlayingUnlockChapter)
        {
            UpdateUnlockChapter();
            UpdateChapterList(true);
            return;
        }

        UpdateChapterList(true);

        //初回のカメラ移動が終わるまで待つ
        if (!UpdateBGStartMove())
        {
            return;
        }

        UpdateTamaArrow();

        // When map dragging is off, the camera keeps easing toward the selected chapter's map
        // icon.
        if (_BG.IsBGDragEnable())
        {
            _BG.UpdateBGDrag();
        }
        else
        {
            mapMoveTarget(UNLOCKLABEL_MOVEWAIT_SEC);
        }

        _mapIcon.UpdateMapIconEffectPos(SelectChapterIndex);

        //スクロール位置から選択チャプターを決める
        float scrollY = ChapterListScrollView.transform.localPosition.y;
        // Converts the scroll position to an index using 80-unit spacing. For example, scroll y
        // 240 gives (450 - 240) / 80 = 2. The result is clamped to the item range, and a changed
        // index selects that chapter without recalculating the scroll.
        int index = (450 - (int)scrollY) / 80;
        if (index < 0)
        {
            index = 0;
        }
        else if (index >= ChapterListObjList.Count)
        {
            index = ChapterListObjList.Count - 1;
        }

        if (index != SelectChapterIndex)
        {
            SelectChapter(index, true, false, true);
        }

        base.onMove();
    }

    private void SelectChapter(int newIndex, bool isplayse = false, bool iscalcscroll = false, bool ismapiconeffectenable = true)
    {
        // Out-of-range indexes reset to 0 rather than to the nearest end. Changing the selection
        // updates the statics, background, map icon effect, beacon, chapter effect and reward
        // panel together.
        SelectChapterIndex = newIndex;
        if (SelectChapterIndex < 0 || SelectChapterIndex >= ChapterDataList.Count)
        {
            SelectChapterIndex = 0;
        }

        _selectChapterData = ChapterDataList[SelectChapterIndex];
        _selectChapter = _selectChapterData.ChapterID;
        _isExistStoryBattle = _selectChapterData._isExistStoryBattle;

        _BG.OnChangeSelectChapter(_selectChapterData);

        _mapIcon.StopMapIconEffect();
        if (ismapiconeffectenable && ChapterDataList[SelectChapterIndex].IsVisibleMapIcon)
        {
            _mapIcon.StartMapIconEffect(ChapterDataList[SelectChapterIndex].ClearState, SelectChapterIndex);
        }

        SetPlayerIconVisible(ChapterDataList[SelectChapterIndex].IsVisibleMapIcon);
        SwitchChapterEffectVisible();
        ClearPresentInfo.SetClearPresent(ChapterDataList[SelectChapterIndex]);

        if (isplayse)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SCROLL);
        }

        //選択チャプターが中央に来るようスクロール位置を合わせる
        if (iscalcscroll)
        {
            // Scrolls so the item sits centred: index 2 gives y = 400 - 2 × 80 = 240. The clip
            // offset is set to the negated value, and any running SpringPanel is stopped so it
            // cannot pull the list back.
            float scrollY = CHAPTERLIST_X_OUT - SelectChapterIndex * CHAPTERLISTICON_OFFSET_Y;
            Vector3 pos = ChapterListScrollView.transform.position;
            pos.y = scrollY;
            ChapterListScrollView.transform.localPosition = pos;
            UIPanel panel = ChapterListScrollView.GetComponent<UIPanel>();
            panel.clipOffset = new Vector2(0.0f, -scrollY);

            if (null == ChapterListSpringPanel)
            {
                ChapterListSpringPanel = ChapterListScrollView.GetComponent<SpringPanel>();
            }
            if (null != ChapterListSpringPanel)
            {
                ChapterListSpringPanel.target = Vector3.zero;
                ChapterListSpringPanel.strength = 0.0f;
                ChapterListSpringPanel.onFinished = null;
                ChapterListSpringPanel.enabled = false;
            }
        }

        // Scrolling up is possible below the last item and scrolling down above the first. For
        // example, with 4 items at index 3, up is false and down is true. Both are false when
        // there is one item or scrolling is off.
        IsChapterScrollUpEnable = IsUseChapterListScroll && ChapterListObjList.Count > 1 && SelectChapterIndex < ChapterListObjList.Count - 1;
        IsChapterScrollDownEnable = IsUseChapterListScroll && ChapterListObjList.Count > 1 && SelectChapterIndex > 0;
        TamaArrowUpSprite.spriteName = GetTamaArrowSpriteName(IsChapterSelectEnable, IsChapterScrollUpEnable);
        TamaArrowDownSprite.spriteName = GetTamaArrowSpriteName(IsChapterSelectEnable, IsChapterScrollDownEnable);
        TamaArrowUpSprite.alpha = IsChapterScrollUpEnable ? TamaArrowAlpha : 1.0f;
        TamaArrowDownSprite.alpha = IsChapterScrollDownEnable ? TamaArrowAlpha : 1.0f;
    }

    private string GetTamaArrowSpriteName(bool isChapterSelectEnable, bool isscrollenable)
    {
        // Sprite 01 when that direction can scroll, 02 when it cannot, and 03 whenever the list is
        // hidden.
        if (isChapterSelectEnable)
        {
            return isscrollenable ? "arrow_jog_01" : "arrow_jog_02";
        }
        return "arrow_jog_03";
    }

    private string GetTamaSpriteName(bool isChapterSelectEnable, bool isChapterListSwitchEnable)
    {
        // Core sprite 01 is shown only when list switching is allowed and the list is visible.
        // Sprite 03 is shown otherwise.
        if (isChapterListSwitchEnable)
        {
            return isChapterSelectEnable ? "btn_jog_01_core" : "btn_jog_03_core";
        }
        return "btn_jog_03_core";
    }





    //==============================================
    //	private
    //==============================================

     private bool IsEnableSkipSection
    {
        get
        {
            // どのチャプターをクリアしていても、
            // そのセクションではバトルスキップ可能。

            if (_selectSectionId == TUTORIAL_SECTION_ID
                || IsClassTutorial)
            {
                return false;
            }

            // Skipping is decided per section. The tutorial section and the class tutorial never
            // allow it. Other sections use their IsEnableSkip flag, whichever chapter was cleared.
            return Data.StorySection.DataList.Find(data => data.Id == _selectSectionId).IsEnableSkip;
        }
    }
	public override void onFirstStart()
	{
        // Display flags per mode: Tutorial has no scrolling, no reward panel and no switching, but
        // has the cleared mask and the tap hint. Story and TutorialReplay both allow scrolling and
        // switching, and only Story shows rewards.
        bool isInitChapterIndex = false;

		// ステージセレクトの表示設定を初期化
		// 各部分に過度な負担が掛かるため、一番最初に初期化しとく

		switch (AREASELECT_MODE) {
			case AreaSelectMode.Tutorial:
				IsUseChapterListScroll = false;
				IsUseChapterListClearedMask = true;
				IsUseChapterListTapEffect = true;
				IsUseClearPresentInfo = false;
				IsUseChapterListSwitch = false;
                isInitChapterIndex = false;
				break;
			case AreaSelectMode.Story:
				IsUseChapterListScroll = true;
				IsUseChapterListClearedMask = false;
				IsUseChapterListTapEffect = false;
				IsUseClearPresentInfo = true;
				IsUseChapterListSwitch = true;
                isInitChapterIndex = true;
				break;
			case AreaSelectMode.TutorialReplay:
				IsUseChapterListScroll = true;
				IsUseChapterListClearedMask = false;
				IsUseChapterListTapEffect = false;
				IsUseClearPresentInfo = false;
				IsUseChapterListSwitch = true;
                isInitChapterIndex = true;
				break;
		}

        UIManager.GetInstance().createInSceneLoading(false, false, true);

		//リソース解決
        AreaSelectUIInstance = this;

		//プロローグ　選択画面
        var txt = Wizard.Data.SystemText;
		LabelNewArea.text			= txt.Get("Story_0015");
		ChapterClearAnimLabel.text 	= txt.Get("Common_0138");

		//ヘッダー作成
		if( isInitChapterIndex) {
			// The top bar exists only in Story and TutorialReplay. Story with a chosen character
			// passes the class selection scene. Other cases pass the story select scene.
			UIManager.ViewScene viewSceneType = AreaSelectUI.AREASELECT_MODE == AreaSelectMode.Tutorial ? UIManager.ViewScene.None : UIManager.ViewScene.StorySelectPage;

            if ( AreaSelectUI.AREASELECT_MODE == AreaSelectMode.Story){
                if(_selectCharaId != AreaSelectUI.NO_CHARA_ID) {
                    viewSceneType = UIManager.ViewScene.ClassSelectionPage;
                }
            }

            _topBar = UIManager.GetInstance().CreateTopBar(this.gameObject, txt.Get("Story_0002"), viewSceneType, false, null);
            UIPanel panel = _topBar.GetComponent<UIPanel>();
            if( null != panel)
            {
                panel.sortingOrder = SORTINGORDER_EFFECT_OVER;
            }
		}

		ClearPresentInfo.gameObject.SetActive(IsUseClearPresentInfo);

		if(IsUseChapterListSwitch)
        {
			// The round button toggles list and map only in modes that allow switching. Its click
			// list is cleared first, so it never holds two handlers.
			TamaButton.onClick.Clear();
			TamaButton.onClick.Add(new EventDelegate(OnSwitchChapterSelect));
		}

        // ストーリー戦闘時の前回戦闘結果持ち越し防止
        Wizard.Data.StoryInfo.IsStoryBattleDone = false;

        //親クラスの初回生成
		base.onFirstStart();
	}

	/// <summary>
	/// Releases references and loaded assets, then resets both state machines. Because of that
	/// reset, reopening the screen replays its opening sequence.
	/// </summary>
	protected override void onClose()
	{
		//生成物の参照を破棄する

		//テクスチャ参照切り
		SelectCharaTexture.material = null;

		//ステージリスト背面テクスチャ切り
		for (int i = 0; null != ChapterListObjList && i < ChapterListObjList.Count; ++i)
		{
            // Clearing each item's atlas and sprite name drops their references to the chapter
            // frame atlas.
            ChapterListObjList[i].sprites[CHAPTERLISTSPRITE_FRAME].atlas = null;
            ChapterListObjList[i].sprites[CHAPTERLISTSPRITE_FRAME].spriteName = string.Empty;
		}

		//プレイヤービーコンをクリア
		GameMgr.GetIns().GetEffectMgr().StopBuff( EffectMgr.EffectType.CMN_MAP_PLAYERICON, PlayerIcon);

		_mapIcon.Term();

		_chapterEffect.UnLoadEffect();
		_chapterEffect.Term();

		//チュートリアルタップ停止
		StopEffectTap();

		//--------------------------------
		//リソース解放

        if ( _loadStatusTutorialEffect == LoadStatusTutorialEffect.Loaded) {
            // The tutorial effect data is disposed only when it has finished loading, and the flag
            // then goes back to NotLoad.
            GameMgr.GetIns().GetEffectMgr().DisposeLatestMadeEffects();
            _loadStatusTutorialEffect = LoadStatusTutorialEffect.NotLoad;
        }

        Cute.Toolbox.ResourcesManager.RemoveAssetGroup(m_ClassCharPathList);
        m_ClassCharPathList.Clear();

        GameMgr.GetIns().GetSoundMgr().UnloadSe(CUESHEETNAME_MAP);

		//BG最終化
		_BG.UnLoadBG();
		_BG.Term();

        if (null != m_ScenarioSummary){
            m_ScenarioSummary.Dispose();
        }

		ClearPresentInfo.ReleaseClearPresent();

        //カードイラストリストを削除
        Cute.Toolbox.ResourcesManager.RemoveAssetGroup(Cute.Toolbox.ResourcesManager.CardListAssetPathList);
        Cute.Toolbox.ResourcesManager.CardListAssetPathList.Clear();

        //スライドや状態は初回のみ（onOpen用の初期化保存）
        InitBGStartMove();

        //章アンロック演出も再度呼ぶ必要のある演出を終了させる
        InitUnlockChapter();

        //親クラスの
        base.onClose();
	}

	//--------------------------------
	//ステート遷移：章アンロック後は呼ばれない
	//画面表示後にひとまず元画面を足止めし、
	//次の本題である下記演出が終わった後に
	//章アンロック演出を開始する

    private void InitBGStartMove()
    {
        // STATE_END keeps UpdateBGStartMove idle until StartBGStartMove. Running tweens on the
        // background root are stopped here.
        mapFirstAnimeMoveScene = MAPMOVE_STATE.STATE_END;
        mapFirstAnimeTimer = 0f;
        iTween.Stop(_BG.GetBGRoot());
    }
    
    private void SetupBGStartMove()
    {
        //初回は最新チャプター、一つ前からの移動は遷移先を選択
        if ( (_replayChapterIndex <= -1) || (_replayChapterIndex >= (this.nowAreaAllNum - 1))) {
            // On return, the chapter after the replayed one is selected, if one exists. Otherwise
            // the newest chapter is selected. For example, replay index 1 of 4 selects index 2,
            // and index 3 of 4 selects 3. The replay index is then consumed.
            SelectChapter( nowAreaAllNum - 1, false, true, false );
        } else {
            SelectChapter( _replayChapterIndex + 1, false, true, false );
        }
        _replayChapterIndex = -1;

        _MoveToScreenRightPartsRoot(false, true);
        ClearPresentInfo.MoveToScreen(false, true);

        //背景初期配置
        if( AspectCamera.SafeAreaRate < 1.0f){
            // With a safe area, the start scale follows the aspect ratio relative to 16:9. For
            // example, 2436×1125 gives about 1.218, so the scale is about 0.341.
            float f = (float)Screen.width / (float)Screen.height;
            //16:9基準の比率
            float rate = f / (1.777777f);
            _BG.GetBGRoot().transform.localScale = (BG_SCALE_ZOOMOUT * rate);
        }else{
            _BG.GetBGRoot().transform.localScale = BG_SCALE_ZOOMOUT;
        }
        _BG.GetBGRoot().transform.localPosition = BG_POS_ZOOMOUT;

        //ビーコン演出を初期OFF状態に
        SetPlayerIconVisible(false);
    }

    private void StartBGStartMove()
    {
        // Called from OnFadeInEnd when no unlock is pending. Starting at IDLE makes the camera
        // wait 1 s before zooming.
        mapFirstAnimeMoveScene = MAPMOVE_STATE.STATE_IDLE;
        mapFirstAnimeTimer = 0f;
    }
    private bool UpdateBGStartMove()
    {
        // Each call advances by one frame. It returns true only at STATE_END, which onMove treats
        // as permission for normal input handling.
        switch( mapFirstAnimeMoveScene) {
            case MAPMOVE_STATE.STATE_IDLE:
                mapFirstAnimeTimer += UnityEngine.Time.deltaTime;
                if ( mapFirstAnimeTimer >= MAPMOVE_TIMER_IDLE) {
                    mapFirstAnimeTimer = 0.0f;
                    mapFirstAnimeMoveScene = MAPMOVE_STATE.STATE_ZOOM_IN;

                    //地図拡大
                    iTween.ScaleTo(_BG.GetBGRoot(),
                        iTween.Hash(
                        "scale", BG_SCALE_ZOOMIN,
                        "islocal", true,
                        "time", MAPMOVE_TIMER_ZOOMIN,
                        "easetype", BG_ZOOMIN_EASETYPE
                        )
                    );
                    // Scale and position tween together over the same 1 s with the same ease,
                    // centring the map icon of the selected chapter.
                    Vector3 v = _mapIcon.GetMapIconPos( SelectChapterIndex, true);
                    iTween.MoveTo(_BG.GetBGRoot(),
                        iTween.Hash(
                        "islocal", true,
                        "x", BG_SCALE_ZOOMIN.x * (v.x * -1.0f),
                        "y", BG_SCALE_ZOOMIN.y * (v.y * -1.0f) + BG_POS_ZOOMIN_OFFSET_Y,
                        "time", MAPMOVE_TIMER_ZOOMIN,
                        "easetype", BG_ZOOMIN_EASETYPE
                        )
                    );
                }
                break;
            case MAPMOVE_STATE.STATE_ZOOM_IN:
                mapFirstAnimeTimer += UnityEngine.Time.deltaTime;
                // When the zoom finishes, the beacon and icon effect appear, and the right-side
                // panels and character slide in.
                if ( mapFirstAnimeTimer >= MAPMOVE_TIMER_ZOOMIN) {
                    mapFirstAnimeTimer = 0.0f;
                    mapFirstAnimeMoveScene = MAPMOVE_STATE.STATE_TOEND;
                    SetPlayerIconVisible( ChapterDataList[SelectChapterIndex].IsVisibleMapIcon);
                    if ( ChapterDataList[SelectChapterIndex].IsVisibleMapIcon) {
                        _mapIcon.StartMapIconEffect( ChapterDataList[SelectChapterIndex].ClearState, SelectChapterIndex );
                    }

                    //カメラType,背景のフルスクリーン表示用UIを再調整する
                    StartCoroutine(assetSetting() );

                    //Class画像などを表示
                    _MoveToScreenRightPartsRoot(true, false);
                    _MoveToScreenSelectChara(true, false);
                    ClearPresentInfo.MoveToScreen(true, false);
                }
                break;
            case MAPMOVE_STATE.STATE_TOEND:
                mapFirstAnimeTimer += UnityEngine.Time.deltaTime;
				//移動時以外は常にマップ座標への再スクロールを補正
				mapMoveTarget( UNLOCKLABEL_MOVEWAIT_SEC);
                // For 1 s the camera keeps following the icon. At the end, the tutorial tap hint
                // starts and the state becomes STATE_END.
                if ( mapFirstAnimeTimer >= MAPMOVE_TIMER_TOEND) {
                    StartEffectTap();
                    mapFirstAnimeTimer = 0.0f;
                    mapFirstAnimeMoveScene = MAPMOVE_STATE.STATE_END;
                }
                break;
            case MAPMOVE_STATE.STATE_END:
                return true;
        }
        return false;
    }
    private bool _IsPlayingBGStartMove()
    {
        return ( mapFirstAnimeMoveScene != MAPMOVE_STATE.STATE_END);
    }




	//--------------------------------
	//ステート遷移：章アンロック

	//新規チャプターで始める
	
	private void InitUnlockChapter()
    {
		// Moving to STATE_NULL runs the exit of the current state. If the banner state is active,
		// that exit calls OnUnlockChapterEnd. Tweens on the clear panel, banner and banner sprite
		// are stopped, and input is unlocked.
		ChangeStateUnlockChapter( CHAPTERUNLOCK_STATE.STATE_NULL );

		ChapterClearAnimObj.gameObject.SetActive( false );
		_panelUnlockChapter.gameObject.SetActive( false );

        NewAreaTimer = 0.0f;

        SetPlayerIconVisible(false);

		iTween.Stop( ChapterClearAnimObj.gameObject);
		iTween.Stop( _panelUnlockChapter.gameObject);
		iTween.Stop( _spriteUnlockChapter.gameObject);

        IsPlayingUnlockChapter = false;
    }
    private void UpdateUnlockChapter()
    {
        // STATE_MOVE_UNLOCKLABEL has nothing to do per frame, because the PlayUnlockLabelAnimation
        // coroutine drives it and ends it.
        switch( StateChapterUnlock) {
            case CHAPTERUNLOCK_STATE.STATE_ANIM_CLEARLABEL:
                StateUnlockChapter_AnimClearLabel_Update();
                break;
            case CHAPTERUNLOCK_STATE.STATE_FOCUS_NEWCHAPTER:
                StateUnlockChapter_FocusNewChapter_Update();
                break;
            case CHAPTERUNLOCK_STATE.STATE_DISP_MAPICON:
                StateUnlockChapter_DispMapIcon_Update();
                break;
            case CHAPTERUNLOCK_STATE.STATE_MOVE_UNLOCKLABEL:
                break;
        }
    }
    private bool CheckUnlockChapter()
    {
        // -1 means no count was saved. No unlock plays if the next chapter was already played.
        // Otherwise it plays when more chapters are open now than were saved. For example, a saved
        // 3 with 4 open now gives true.
        if ( _currentNumberOfUnlockedChapters == CHAPTER_NUM_NULL ) {
            return false;
        }

        //次のチャプターがプレイ済みならアンロック演出しない
        ChapterData nextChapterData = ChapterDataList.Find(data => data.ChapterID == _nextChapter);
        if (nextChapterData != null && nextChapterData.IsPlayedChapter)
        {
            return false;
        }

        {
            int nowChapter = _currentNumberOfUnlockedChapters;		// .. 今いる値
            int unlockChapter = nowAreaAllNum;       // .. きめてるデータ
            return unlockChapter > nowChapter;
        }
    }
    private void SetupUnlockChapter()
    {
        //演出前のチャプターを選択
        SelectChapter(_currentNumberOfUnlockedChapters - 1, false, true, false);

        // Selects the newest chapter from before the unlock (saved count - 1), places the list and
        // panels at once, and applies the list layout without easing.
        _MoveToScreenChapterList(true, true);

		//MEMO
		//位置補正の後にステージタグ点滅アニメ
        UpdateChapterList(false);

        _MoveToScreenSelectChara(true, true);
		ClearPresentInfo.MoveToScreen(true, true);

        //背景初期配置
        _BG.GetBGRoot().transform.localScale = BG_SCALE_ZOOMIN;
		// The zoom scale and an immediate move centre the previous chapter before the clear
		// animation starts.
		mapMoveTarget( 0.0f);

		//ビーコン演出を初期OFF状態に
        SetPlayerIconVisible( false);

        //クリア文字演出を見せて状態リセット
		ChapterListObjList[SelectChapterIndex].labels[CHAPTERLISTLABEL_CLEAR].gameObject.SetActive(false);

        // Back is disabled during the sequence and turned back on in OnUnlockChapterEnd. In
        // Tutorial mode no top bar is created.
        _topBar.SetBackButtonEnable(false);

        //演出前なので旧表示で
        _mapIcon.SetActiveMapIcon(nowAreaAllNum - 1, false);
    }
    private void StartUnlockChapter()
    {
		//次ステージのアンロックようの演出開始
        ChangeStateUnlockChapter( CHAPTERUNLOCK_STATE.STATE_ANIM_CLEARLABEL);

        // Scrolling stays off for the whole sequence, and onMove routes input to
        // UpdateUnlockChapter until IsPlayingUnlockChapter becomes false.
        SetChapterScrollEnable(false);
        IsPlayingUnlockChapter = true;
    }
    private void OnUnlockChapterEnd()
    {
        // Restores the beacon, scrolling and back button. It then offers the pre-built deck
        // purchase, which OnFadeInEnd skips when an unlock is playing.
        SetPlayerIconVisible(ChapterDataList[SelectChapterIndex].IsVisibleMapIcon);

        _panelUnlockChapter.gameObject.SetActive(false);

        SetChapterScrollEnable(true);

		//プリビルドデッキ購入確認
		CheckPreBuildDeckConfirmDialog();

        _topBar.SetBackButtonEnable(true);

        IsPlayingUnlockChapter = false;
    }

    //章アンロック演出のステート遷移
    private void ChangeStateUnlockChapter(CHAPTERUNLOCK_STATE newstate)
    { if (StateChapterUnlock == newstate)
        {
            //遷移なし
            return;
        }
        // Transitions to the same state are ignored. Otherwise the old state's Exit runs before
        // the new state's Enter, and the field is assigned last.
        switch( StateChapterUnlock) {
            case CHAPTERUNLOCK_STATE.STATE_ANIM_CLEARLABEL:
                StateUnlockChapter_AnimClearLabel_Exit();
                break;
            case CHAPTERUNLOCK_STATE.STATE_FOCUS_NEWCHAPTER:
                StateUnlockChapter_FocusNewChapter_Exit();
                break;
            case CHAPTERUNLOCK_STATE.STATE_DISP_MAPICON:
                StateUnlockChapter_DispMapIcon_Exit();
                break;
            case CHAPTERUNLOCK_STATE.STATE_MOVE_UNLOCKLABEL:
                StateUnlockChapter_AnimUnlockLabel_Exit();
                break;
        }
        switch( newstate) {
            case CHAPTERUNLOCK_STATE.STATE_ANIM_CLEARLABEL:
                StateUnlockChapter_AnimClearLabel_Enter();
                break;
            case CHAPTERUNLOCK_STATE.STATE_FOCUS_NEWCHAPTER:
                StateUnlockChapter_FocusNewChapter_Enter();
                break;
            case CHAPTERUNLOCK_STATE.STATE_DISP_MAPICON:
                StateUnlockChapter_DispMapIcon_Enter();
                break;
            case CHAPTERUNLOCK_STATE.STATE_MOVE_UNLOCKLABEL:
                StartCoroutine( PlayUnlockLabelAnimation() );
                break;
        }
        StateChapterUnlock = newstate;
    }

	//クリア演出
    private void StateUnlockChapter_AnimClearLabel_Update()
    {
        // Shrink-in phase: fades in and counts down 1 s. It then shows the real label, resets the
        // panel to alpha 0.6 and scale 1, and starts the 1 s grow-out. When that runs out, the
        // focus state starts.
        switch( SubStateAnimClearLabel) {
            case SUBSTATE_ANIMCLEARLABEL.SUBSTATE_SCALEDOWN_FRONT:
                ChapterClearAnimObj.alpha += CLEARSPRITE_FADEIN_SPEED * UnityEngine.Time.deltaTime;
                NewAreaTimer -= Time.deltaTime;
                if ( NewAreaTimer < 0.0f) {
                    ClearSprite.gameObject.SetActive(true);
                    SubStateAnimClearLabel = SUBSTATE_ANIMCLEARLABEL.SUBSTATE_SCALEUP_BACK;
                    NewAreaTimer = CLEARSPRITE_SCALEUP_SCALE_SEC;
                    ChapterClearAnimObj.alpha = CLEARSPRITE_SCALEUP_ALPHA_FROM;
                    ChapterClearAnimObj.transform.localScale = CLEARSPRITE_SCALEDOWN_SCALE_TO;
                    iTween.ScaleTo(ChapterClearAnimObj.gameObject,
                        iTween.Hash(
                        "islocal", true,
                        "scale", CLEARSPRITE_SCALEUP_SCALE_TO,
                        "time", CLEARSPRITE_SCALEUP_SCALE_SEC,
                        "easetype", CLEARSPRITE_SCALEUP_SCALE_EASETYPE
                        )
                    );
                }
                break;
            case SUBSTATE_ANIMCLEARLABEL.SUBSTATE_SCALEUP_BACK:
                ChapterClearAnimObj.alpha += CLEARSPRITE_FADEOUT_SPEED * Time.deltaTime;
                NewAreaTimer -= Time.deltaTime;
                if ( NewAreaTimer < 0.0f) {
                    ChangeStateUnlockChapter( CHAPTERUNLOCK_STATE.STATE_FOCUS_NEWCHAPTER);
                }
                break;
        }
    }

    private void StateUnlockChapter_AnimClearLabel_Enter()
    {
        // Uses the clear label of the selected list item as the anchor and colours both labels by
        // clear state. If the index has no item, ClearSprite stays null and the method returns
        // before setting the timer.
        ClearSprite = null;
        if(SelectChapterIndex >= 0 && SelectChapterIndex < ChapterListObjList.Count)
        {
            UILabel clearLabel = ChapterListObjList[SelectChapterIndex].labels[CHAPTERLISTLABEL_CLEAR];
            SetClearLabelColor(clearLabel, ChapterDataList[SelectChapterIndex].ClearState);
            ClearSprite = clearLabel.transform;
        }
        if ( null == ClearSprite) {
            return;
        }
        ClearSprite.gameObject.SetActive(false);

        SetClearLabelColor(ChapterClearAnimLabel, ChapterDataList[SelectChapterIndex].ClearState);
        ChapterClearAnimObj.gameObject.SetActive(true);
        // The animation panel is placed at the real label's world position, so the shrinking copy
        // lands exactly on it.
        ChapterClearAnimObj.transform.position = ClearSprite.position;
        ChapterClearAnimObj.transform.localScale = CLEARSPRITE_SCALEDOWN_SCALE_FROM;
        ChapterClearAnimObj.alpha = 0;
        iTween.ScaleTo(ChapterClearAnimObj.gameObject,
            iTween.Hash(
            "islocal", true,
            "scale", CLEARSPRITE_SCALEDOWN_SCALE_TO,
            "time", CLEARSPRITE_SCALEDOWN_SCALE_SEC,
            "easetype", CLEARSPRITE_SCALEDOWN_SCALE_EASETYPE
            )
        );

        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_MAP_CLEAR);

        NewAreaTimer = CLEARSPRITE_SCALEDOWN_SCALE_SEC;
        SubStateAnimClearLabel = SUBSTATE_ANIMCLEARLABEL.SUBSTATE_SCALEDOWN_FRONT;
    }
    private void StateUnlockChapter_AnimClearLabel_Exit()
    {
        ClearSprite = null;
        ChapterClearAnimObj.gameObject.SetActive( false );
    }

	//新エリアにカメラ移動
    private void StateUnlockChapter_FocusNewChapter_Update()
    {
		// The camera is re-targeted each frame with a 1 s follow, and the new chapter's icon is
		// switched on once the timer drops below 0.55.
		mapMoveTarget( NEWCHAPTER_FOCUS_SEC);

		//残り時間が閾値を下回ったらマップアイコンの表示を変える

		if ( !IsNewMapIconOpened && (NewAreaTimer < NEWCHAPTER_FOCUS_MAPICON_ENABLE_THRESHOLD)) {
            // Chapters without a visible map icon are only marked inactive. Visible ones are
            // activated with an opening effect at the icon position and a release sound. The flag
            // makes this run once.
            if ( !ChapterDataList[SelectChapterIndex].IsVisibleMapIcon) {
                _mapIcon.SetActiveMapIcon( SelectChapterIndex, false);
            } else {
                _mapIcon.SetActiveMapIcon( SelectChapterIndex, true);
                Vector3 v = _mapIcon.GetMapIconPos( SelectChapterIndex, false);
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_MAP_CHAPTER_1, v.x, v.y);
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_MAP_NEW_AREA_RELEASE);
            }
			IsNewMapIconOpened = true;
		}

        NewAreaTimer -= Time.deltaTime;
        if ( NewAreaTimer < 0.0f) {
            ChangeStateUnlockChapter( CHAPTERUNLOCK_STATE.STATE_DISP_MAPICON);
        }
    }
    private void StateUnlockChapter_FocusNewChapter_Enter()
    {
        // Enter selects the newest chapter without playing a sound or starting the icon effect,
        // then loads the 1 s timer.
        SelectChapter( nowAreaAllNum - 1, false, true, false );
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_MAP_CAMERA_MOVE);
        NewAreaTimer = NEWCHAPTER_FOCUS_SEC;
        IsNewMapIconOpened = false;
    }
    private void StateUnlockChapter_FocusNewChapter_Exit()
    {
    }

	//マップアイコンを出し、バナー演出を開始する
    private void StateUnlockChapter_DispMapIcon_Update()
    {
        // After a 0.5 s wait, the icon effect starts in its not-cleared form, and the banner state
        // begins.
        NewAreaTimer -= Time.deltaTime;
        if ( NewAreaTimer < 0.0f) {
			if(ChapterDataList[SelectChapterIndex].IsVisibleMapIcon) {
				_mapIcon.StartMapIconEffect( ChapterClearStatus.NotCleared, SelectChapterIndex);
			}
			ChangeStateUnlockChapter( CHAPTERUNLOCK_STATE.STATE_MOVE_UNLOCKLABEL);
        }
    }
    private void StateUnlockChapter_DispMapIcon_Enter()
    {
        NewAreaTimer = MAPICON_EFFECTWAIT_SEC;
    }
    private void StateUnlockChapter_DispMapIcon_Exit()
    {
    }

    //NGUI tweenで横からバナーを流す
    //-> iTween move,alpha
    public System.Collections.IEnumerator PlayUnlockLabelAnimation()
    {
        // The banner starts off-screen right at alpha 0 and slides to x = 0 while fading in over
        // 0.5 s. At the same time its sprite grows from 1% height. It holds about 2 s, then slides
        // left and collapses over 0.3 s. Moving to STATE_NULL at the end runs OnUnlockChapterEnd.
        _panelUnlockChapter.gameObject.SetActive( true);

        _panelUnlockChapter.transform.localPosition = UNLOCKLABEL_POS_FRAMEOUT_RIGHT;
        _panelUnlockChapter.alpha = 0.0f;
        TweenAlpha.Begin(_panelUnlockChapter.gameObject, UNLOCKLABEL_MOVEIN_SEC, 1.0f);
        iTween.Stop(_panelUnlockChapter.gameObject);
        iTween.MoveTo(_panelUnlockChapter.gameObject,
            iTween.Hash(
                "islocal", true,
                "x", 0.0f,
                "time", UNLOCKLABEL_MOVEIN_SEC,
                "easetype", UNLOCKLABEL_MOVEIN_EASETYPE
            )
        );

        _spriteUnlockChapter.transform.localScale = new Vector3(1.0f, 0.01f, 1.0f);
        iTween.Stop(_spriteUnlockChapter.gameObject);
        iTween.ScaleTo(_spriteUnlockChapter.gameObject,
            iTween.Hash(
                "y", 1.0f,
                "time", UNLOCKLABEL_MOVEIN_SEC,
                "easetype", UNLOCKLABEL_MOVEIN_EASETYPE
            )
        );

        yield return new WaitForSeconds(0.1f);

        var soundMgr = GameMgr.GetIns().GetSoundMgr();
        soundMgr.PlaySe(Se.TYPE.SYS_MAP_CUTIN_TEXT);

        yield return new WaitForSeconds( 2.0f);

        TweenAlpha.Begin(_panelUnlockChapter.gameObject, UNLOCKLABEL_MOVEOUT_SEC, 0.0f);
        iTween.Stop(_panelUnlockChapter.gameObject);
        iTween.MoveTo(_panelUnlockChapter.gameObject,
            iTween.Hash(
                "islocal", true,
                "x", UNLOCKLABEL_POS_FRAMEOUT_LEFT.x,
                "time", UNLOCKLABEL_MOVEOUT_SEC,
                "easetype", UNLOCKLABEL_MOVEOUT_EASETYPE
            )
        );

        _spriteUnlockChapter.transform.localScale = Vector3.one;
        iTween.Stop(_spriteUnlockChapter.gameObject);
        iTween.ScaleTo(_spriteUnlockChapter.gameObject,
            iTween.Hash(
                "y", 0.01f,
                "time", UNLOCKLABEL_MOVEOUT_SEC,
                "easetype", UNLOCKLABEL_MOVEOUT_EASETYPE
            )
        );

        soundMgr.PlaySe(Se.TYPE.SYS_MAP_CUTIN_TEXT);

        yield return new WaitForSeconds( UNLOCKLABEL_MOVEOUT_SEC);

        _panelUnlockChapter.gameObject.SetActive( false );

        ChangeStateUnlockChapter( CHAPTERUNLOCK_STATE.STATE_NULL);
    }
    private void StateUnlockChapter_AnimUnlockLabel_Exit()
    {
        OnUnlockChapterEnd();
    }


	//タマ矢印アニメ
	private void UpdateTamaArrow()
    {
		// Runs only while the list is visible. The alpha moves between 0 and 1 at 1 per second,
		// reversing at each limit, so a full cycle takes 2 s. The value is applied only to arrows
		// that can scroll.
		if ( !IsChapterSelectEnable) {
			return;	//チャプターリストが非表示ならば矢印は表示されない
		}

		if (UpdatePingPongByDeltaTime(
                ref TamaArrowAlpha,
			    0.0f,
			    1.0f,
			    TAMAARROW_ANIM_SPEED,
			    IsTamaArrowAlphaDown)) {
			//一定アルファに到達した場合、方向切り替え
			IsTamaArrowAlphaDown = !IsTamaArrowAlphaDown;
		}

		if ( IsChapterScrollUpEnable) {
			TamaArrowUpSprite.alpha = TamaArrowAlpha;
		}
		if ( IsChapterScrollDownEnable) {
			TamaArrowDownSprite.alpha = TamaArrowAlpha;
		}
	}

	//各チャプターのONOFF状態チェック、エフェクトアニメ再生
    private void UpdateChapterList(bool isinterpscale = true)
    {
		//リストUIの正常化
        NguiObjs tmp = null;
        // Every frame, this sets each item's active or inactive look, cleared mask, eased scale,
        // arc x and depth, then drives the round button's rotation from scrolling.
        Color col = new Color(1,1,1,1);
        Vector3 scale = Vector3.one;
        Vector3 pos = Vector3.zero;
        int depth = 0;
        bool IsFrameActive = false;
        bool IsMaskEnable = false;
        for (int i = 0; i < ChapterListObjList.Count; ++i)
        {
            tmp = ChapterListObjList[i];
            if ( null == tmp) {
                continue;
            }

			int diffCount = 0;
			if (i == SelectChapterIndex) {
				diffCount = 0;
			} else if (i < SelectChapterIndex) {
				diffCount = (SelectChapterIndex - i);
			} else {
				diffCount = (i - SelectChapterIndex);
			}

			//縦揃え中央
			float alpha = 0.0f;
			float scaling = 0.0f;
			if (diffCount == 0) {
	            IsFrameActive = true;
	            depth = CHAPTERLIST_DEPTH_ACTIVE;
				alpha = CHAPTERLIST_ALPHA_ACTIVE;
				scaling = CHAPTERLIST_SCALE_ACTIVE;
			} else {
	            IsFrameActive = false;
	            depth = CHAPTERLIST_DEPTH_NOTACTIVE;
				alpha = CHAPTERLIST_ALPHA_NOTACTIVE;
				scaling = CHAPTERLIST_SCALE_NOTACTIVE;
			}

			//未解放・選択画面のクリア表示
            IsMaskEnable = IsUseChapterListClearedMask && ChapterDataList[i].IsCleared;
			// Items under maintenance keep the grey colours set in SetupChapterList, so only other
			// items get the alpha applied.
			if (!ChapterDataList[i].IsUnderMaintenance) {
				col.a = alpha;
	            tmp.sprites[CHAPTERLISTSPRITE_FRAME].color = col;
	            tmp.sprites[CHAPTERLISTSPRITE_UNSELECT].color = col;
	            tmp.labels[CHAPTERLISTLABEL_CHAPTERNAME].color = col;
	            tmp.labels[CHAPTERLISTLABEL_CLEAR].color = col;
			}
            // Visibility is changed only when it differs, so SetActive is not called every frame.
            if (tmp.sprites[CHAPTERLISTSPRITE_FRAME].gameObject.activeSelf != IsFrameActive)
            {
                tmp.sprites[CHAPTERLISTSPRITE_FRAME].gameObject.SetActive(IsFrameActive);
            }
            if (tmp.sprites[CHAPTERLISTSPRITE_UNSELECT].gameObject.activeSelf == IsFrameActive)
            {
                tmp.sprites[CHAPTERLISTSPRITE_UNSELECT].gameObject.SetActive(!IsFrameActive);
            }

            if (tmp.sprites[CHAPTERLISTSPRITE_CLEAREDMASK].gameObject.activeSelf != IsMaskEnable)
            {
                tmp.sprites[CHAPTERLISTSPRITE_CLEAREDMASK].gameObject.SetActive(IsMaskEnable);
            }

            // Scale moves toward its target by deltaTime per frame. Going from 0.75 to 1.0 takes
            // 0.25 s. Without easing, the target is set directly.
            if ( isinterpscale) {
                scale = tmp.transform.localScale;
                if (scale.x < scaling)
                {
                    scale.x = scale.x + Time.deltaTime;
                    if (scale.x >= scaling)
                    {
                        scale.x = scaling;
                    }
                }
                else if (scale.x > scaling)
                {
                    scale.x = scale.x - Time.deltaTime;
                    if (scale.x <= scaling)
                    {
                        scale.x = scaling;
                    }
                }
                scale.y = scale.x;
                tmp.transform.localScale = scale;
            } else {
                scale = tmp.transform.localScale;
                scale.x = scaling;
                scale.y = scaling;
                tmp.transform.localScale = scale;
            }

            pos = tmp.transform.localPosition;

            // The distance from the list centre is the item y plus the scroll y. At d = 120: 200 -
            // √(200² - 120²) = 40, and 40 × 2.5 = 100, so x = 190 + 100 = 290.
            float absLocalY = pos.y + ChapterListScrollView.transform.localPosition.y;
            float absLocalY2 = Mathf.Abs(absLocalY);
            if (absLocalY2 < CHAPTERLIST_SCROLL_RADIUS)
            {
                float cutScaleX = (CHAPTERLIST_SCROLL_RADIUS - Mathf.Sqrt((CHAPTERLIST_SCROLL_RADIUS * CHAPTERLIST_SCROLL_RADIUS) - (absLocalY2 * absLocalY2)));
                cutScaleX *= 2.5f;
                pos.x = CHAPTERLIST_X_IN_CIRCLE + cutScaleX;
            }
            else
            {
                // Items outside the 200-unit radius are parked at x = 730.
                pos.x = 730.0f;
            }
            tmp.transform.localPosition = pos;

            tmp.sprites[CHAPTERLISTSPRITE_FRAME].depth = depth;
            tmp.sprites[CHAPTERLISTSPRITE_UNSELECT].depth = depth;
        }

		//初回のカメラ移動が終わるまではタマ回転を動かさない
		if ( (int)mapFirstAnimeMoveScene < (int)MAPMOVE_STATE.STATE_END ) {
			return;
		}

        //タマ回転演出処理
        //スクロール終了を検知する方法が見つからないので、
        //スクロール状態の前後で処理を調整する
        bool IsScrollNow = false;
        // Runs only on frames where the scroll moved. While the mouse is held, or the wheel
        // scrolls downward, the overscroll past either end rotates the button.
        float scrollY = ChapterListScrollView.transform.localPosition.y;
        if( ChapterListScrollYPrev != scrollY ) {
            ChapterListScrollYPrev = scrollY;
            scrollY = 450 - (int)scrollY;

            //マウスボタン非押下時のスクロールホイール操作を判定
            IsScrollNow = !Input.GetMouseButton(0) && Input.mouseScrollDelta.y < 0.0f;
            if( Input.GetMouseButton(0) || IsScrollNow) {
                iTween.Stop(TamaSprite.gameObject);
                float rotateZ = 0;
                float rotateUpMax = ChapterListObjList.Count * CHAPTERLISTICON_OFFSET_Y - CHAPTERLISTICON_MARGIN;
                
                // With 5 items the top limit is 5 × 80 - 50 = 350. An adjusted scroll of 420 gives
                // -(350 - 420) / 7 = 10°. At the bottom, -64 gives -64 / 7 ≈ -9.1°.
                if( scrollY >= rotateUpMax) {
                    //リストの上端に到達した後はリストの中央を回転基準とする
                    rotateZ = rotateUpMax - scrollY;
                    rotateZ /= TAMASPRITE_ROTATE_REVISION;
                    rotateZ *= -1;
                } else if( scrollY <= -CHAPTERLISTICON_MARGIN ) {
                    //リストの下端に到達した後は、リストの中央を回転基準とする
                    rotateZ = scrollY;
                    rotateZ /= TAMASPRITE_ROTATE_REVISION;
                }

                iTween.RotateUpdate(TamaSprite.gameObject, new Vector3(0, 0, rotateZ), 0.2f);
            }
        }
        // On mouse release, or when wheel scrolling stops, the rotation is reset and springs back
        // to 0° with an elastic ease over 1.35 s.
        if( Input.GetMouseButtonUp(0) || (!IsScrollNow && _usedScrollWheel) ) {
            iTween.Init(TamaSprite.gameObject);
            iTween.RotateTo(TamaSprite.gameObject, iTween.Hash("z", 0, "time", 1.35f, "easetype", iTween.EaseType.easeOutElastic));
        }
        _usedScrollWheel = IsScrollNow;
    }

    private void OnRequestFinished1(Cute.NetworkTask.ResultCode successcode)
    {
        IsConnectStoryMasterEnd = true;
    }

    private void OnFadeInEnd()
    {
        // Chooses between the unlock sequence and the normal zoom using CheckUnlockChapter. The
        // saved count is then cleared, so the unlock plays only once.
        UIManager.GetInstance().offNotTouch();
		
		//BGスライド演出待ち再開
        if ( CheckUnlockChapter()) {
            //新規チャプター開放なら演出開始（アンロック演出）
            StartUnlockChapter();
        } else {
            //演出無し
            StartBGStartMove();

            //プリビルドデッキ使用時は購入確認
            CheckPreBuildDeckConfirmDialog();
        }

        ClearClassChapterNum();

        IsFadeInEnd = true;
    }

	public static void CheckPreBuildDeckConfirmDialog()
    {
		// Only after a battle with a pre-built deck: the purchase count for the last deck is
		// fetched. The flag is cleared when the reply arrives, so the offer appears once per
		// battle.
		if ( Wizard.Data.StoryInfo.IsPreBuildDeck == false) {
			return;
		}
        var buildDeckGetPurchaseCountTask = new Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase.BuildDeckGetPurchaseCountTask();
        int productId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_ID);
        buildDeckGetPurchaseCountTask.SetParameter(productId);
        UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(buildDeckGetPurchaseCountTask, code =>
        {
            Data.StoryInfo.IsPreBuildDeck = false;
            var count = buildDeckGetPurchaseCountTask.CountStatus;
            ShowBuildDeckBuyConfirmDialog(count.CurrentCount, count.MaxCount);
        }));
	}

    /// <summary>
    /// 使用したプリビルドデッキの購入確認ダイアログを表示する
    /// </summary>
    /// <param name="currentCount"></param>
    /// <param name="maxCount"></param>
    private static void ShowBuildDeckBuyConfirmDialog(int currentCount, int maxCount)
    {
        // No dialog when the purchase limit is reached. The message changes once at least one copy
        // has been bought. Confirming opens the purchase page for that deck.
        int productId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_ID);
        if (currentCount >= maxCount) { return; }

        var text = Data.SystemText;
        string message = text.Get("Story_0057");
        if (currentCount > 0)
        {
            message = text.Get("Story_0058");
        }

        DialogBase dialog = UIManager.GetInstance().CreateConfirmationDialog(message);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        dialog.SetTitleLabel(text.Get("Story_0056"));
        dialog.SetButtonText(text.Get("Shop_0095"), text.Get("Common_0005"), null);

        dialog.onPushButton1 = () =>
        {
            Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase.BuildDeckPurchasePage.BuildDeckConfirmDialogShow(productId);
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.BuildDeckPurchasePage);
            UIManager.GetInstance()._Footer.UpdateCurrentIndex(MyPageMenu.SHOP_INDEX);
        };
    }
    public static void ClearClassChapterNum()
    {
        _currentNumberOfUnlockedChapters = -1;
    }

	//--------------------------------
	//チャプター選択関連
    private void SetupChapterDataList()
    {
        // Chapter data comes from ChapterInfoCreater, which is also the fallback used in
        // GetSelectChapterData.
        ChapterInfoCreater Creater = new ChapterInfoCreater();
        ChapterDataList = Creater.GetChapterData();	//登録時点での仮の順序
    }
    private int TutorialStep2ChapterID(int tutorialStep)
    {
        // Maps BattleStep.Tutorial1 to Tutorial3 onto chapters 1 to 3. Any other value gives 1.
        int chapterid = 1;
        switch(tutorialStep)
        {
            case (int)Wizard.BattleStep.Tutorial1:
                chapterid = 1;
                break;
            case (int)Wizard.BattleStep.Tutorial2:
                chapterid = 2;
                break;
            case (int)Wizard.BattleStep.Tutorial3:
                chapterid = 3;
                break;
        }

        return chapterid;
    }
    private void SetupChapterDataListTutorial()
    {
        // One entry per tutorial master row, using the tutorial step as ChapterID. A row is open
        // when the user's step is at or past it, and cleared when the step is past it. At the
        // Tutorial2 step, row 1 is cleared, row 2 is open, and row 3 is locked.
        ChapterDataList = new List<ChapterData>(CHAPTERLIST_CAPACITY_DEFAULT);
        ChapterData tmp = null;

        TutorialAreaSelect info = null;

        for (int i = 0; i < Wizard.Data.Master.TutorialAreaSelectList.Count; ++i)
        {
            info = Wizard.Data.Master.TutorialAreaSelectList[i];
            tmp = new ChapterData();
            tmp.ChapterID = info._tutorialStep;
            tmp.ChapterBGID = int.Parse(info._bg_file_name);
            tmp.MapIconPos.x = info._x_coordinate;
            tmp.MapIconPos.y = info._y_coordinate;
            tmp.ShowSubtitles = info._show_subtitles == 1 ? true : false;
            tmp.ChapterEffectPath = string.Empty;
            tmp.Reward = null;
            tmp.IsUnderMaintenance = false;
            tmp.IsOpen = Wizard.Data.Load.data.user_tutorial.tutorial_step >= info._tutorialStep;

            //各章の一周目クリア状態
            if (Wizard.Data.Load.data.user_tutorial.tutorial_step > info._tutorialStep) {
                tmp.ClearState = ChapterClearStatus.Cleared;
            } else {
                tmp.ClearState = ChapterClearStatus.NotCleared;
            }

            ChapterDataList.Add(tmp);
        }
    }

    private void CheckStoryMaintenanceCard(StoryInfoData storyInfoData)
    {
        // The AI deck file is found through the story's AI setting. The first card under
        // maintenance marks the whole chapter as under maintenance.
        int storyAIDeckFileID = Wizard.Data.Master.StoryAISettingList.GetSettingData(storyInfoData.enemy_ai_id).DeckId;
        AIDeckData aIDeckData = GameMgr.GetIns().GetDataMgr().m_AIDataLibrary.SearchDeckData("ai/"+ Wizard.Data.Master.AIDeckFileNameList.GetFileName(storyAIDeckFileID));

        foreach (var kvPair in aIDeckData.CardDic)
        {
            int aiCardId = kvPair.Key;

            if (GameMgr.GetIns().GetDataMgr().IsMaintenanceCard(aiCardId))
            {
                // メンテナンス中のカードを含むチャプターはメンテナンス扱い
                storyInfoData.IsMaintenanceChapter = true;
                break;
            }
        }
    }

    private void SetupChapterList()
    {
        // Destroys any earlier items and rebuilds one item per opened chapter, counting them in
        // nowAreaAllNum.
        if (null == ChapterDataList) {
            return;
        }

        //生成しているUIゲームオブジェクトを全て消去
        if (null != ChapterListObjList) {
            for (int i = 0; i < ChapterListObjList.Count; i++) {
                Destroy(ChapterListObjList[i].gameObject);
            }
        }

        //生成しているUIゲームオブジェクトの情報参照を再生成
        int count = ChapterDataList.Count;
        ChapterListObjList = new List<NguiObjs>(CHAPTERLIST_CAPACITY_DEFAULT);
        nowAreaAllNum = 0;

        //リストUIオブジェクトを生成
        NguiObjs tmp = null;
        for (int i = 0; i < count; ++i) {
            if ( !ChapterDataList[i].IsOpen) {
                //未開放のチャプターは無効（NEWで開放するまで登録しない）
                continue;
            }

            tmp = Instantiate(ChapterListObj);
            tmp.gameObject.SetActive(true);
            tmp.transform.parent = ChapterListScrollView.transform;
            // Position and name use i, the chapter's index in ChapterDataList, while the item goes
            // at the next slot in ChapterListObjList.
            tmp.transform.localPosition = new Vector3(0, BG_POS_ZOOMIN_OFFSET_Y + (i * CHAPTERLISTICON_OFFSET_Y), 0);
            tmp.transform.localScale = Vector3.one;
            tmp.name = "chapterlist_" + i.ToString("00");

            tmp.labels[CHAPTERLISTLABEL_CLEAR].text = Wizard.Data.SystemText.Get("Common_0138");
            SetClearLabelColor(tmp.labels[CHAPTERLISTLABEL_CLEAR], ChapterDataList[i].ClearState);
            // The clear label is shown for chapters that were read or cleared.
            tmp.labels[CHAPTERLISTLABEL_CLEAR].gameObject.SetActive(ChapterDataList[i].IsPlayedChapter);

            tmp.sprites[CHAPTERLISTSPRITE_FRAME].spriteName = "ch_bg_" + ChapterDataList[i].ChapterBGID.ToString("00");
            tmp.sprites[CHAPTERLISTSPRITE_FRAME].gameObject.SetActive(true);    //後処理で変わる
            tmp.sprites[CHAPTERLISTSPRITE_UNSELECT].spriteName = "ch_bg_unselected";
            tmp.sprites[CHAPTERLISTSPRITE_UNSELECT].gameObject.SetActive(false);    //同上

            // Chapters under maintenance are greyed, but the name label keeps its original colour
            // and shows the maintenance text. Tutorial modes use tutorial titles, and Story uses
            // the selected class's titles.
            if (ChapterDataList[i].IsUnderMaintenance)
            {
                {
                    UILabel name = tmp.labels[CHAPTERLISTLABEL_CHAPTERNAME];
                    Color col = name.color;
                    UIManager.SetObjectToGrey(tmp.gameObject, true);
                    name.color = col;
                    name.text = Wizard.Data.SystemText.Get("System_0022");
                }

            }
            else if((AREASELECT_MODE == AreaSelectMode.Tutorial) || (AREASELECT_MODE == AreaSelectMode.TutorialReplay))
            {
                _selectSectionId = 0;

                tmp.labels[CHAPTERLISTLABEL_CHAPTERNAME].text = GetChapterTitleTutorial(ChapterDataList[i].ChapterID);
            }
            else
            {
                tmp.labels[CHAPTERLISTLABEL_CHAPTERNAME].text = GetChapterTitleStory(SelectStoryClassId, ChapterDataList[i].ChapterID);
            }

            //ボタンにタッチイベントを割り当て
            EventDelegate tmpChapterListTouchCallback = new EventDelegate(this, CHAPTERLIST_TOUCH_CALLBACK[(int)AREASELECT_MODE]);
            // The callback's single parameter carries i, which the touch handlers compare with
            // SelectChapterIndex.
            EventDelegate.Parameter tmpChapterListTouchParam = tmpChapterListTouchCallback.parameters[0];
            tmpChapterListTouchParam.value = i;

            UIButton btn = tmp.buttons[CHAPTERLISTBUTTON_FRAME];
            btn.onClick.Clear();
            btn.onClick.Add(tmpChapterListTouchCallback);

            //リストUIスワイプでスクロール
            UIDragScrollView dragScrollView = tmp.GetComponent<UIDragScrollView>();
            dragScrollView.scrollView = ChapterListScrollView;

            ChapterListObjList.Add(tmp);

            nowAreaAllNum++;
        }

        //テンプレートは消す
        ChapterListObj.gameObject.SetActive(false);

        // The clip region and scroll position are sized only after all items exist, because the
        // clip height depends on the item count.
        LimitAreaScroll();
        ChapterListScrollView.ResetPosition();
    }

    //ゲッター
    public List<ChapterData> GetChapterDataList()
    {
        return ChapterDataList;
    }


    private void SetClearLabelColor(UILabel clearLabel, ChapterClearStatus clearState)
    {
        // Only Cleared and AlreadyRead set colours. Any other status leaves the label's previous
        // colours unchanged.
        if (clearState == ChapterClearStatus.Cleared)
        {
            clearLabel.gradientTop = CLEAR_LABEL_COLOR_CLEARD_GRADIENT_TOP;
            clearLabel.gradientBottom = CLEAR_LABEL_COLOR_CLEARD_GRADIENT_BUTTOM;
            clearLabel.effectColor = CLEAR_LABEL_COLOR_CLEARD_EFFECT_OUTLINE8;
        }
        else if (clearState == ChapterClearStatus.AlreadyRead)
        {
            clearLabel.gradientTop = CLEAR_LABEL_COLOR_ALREADY_READ_GRADIENT_TOP;
            clearLabel.gradientBottom = CLEAR_LABEL_COLOR_ALREADY_READ_GRADIENT_BUTTOM;
            clearLabel.effectColor = CLEAR_LABEL_COLOR_ALREADY_READ_EFFECT_OUTLINE8;
        }
    }





    //--------------------------------
    //ストーリービュー切り替え
    private void storyGo()
    {
        // Chapter 1 of any section opens the prologue, unlike ChangeSceneForScenario, which also
        // requires section 1.
        var param = new UIManager.ChangeViewSceneParam();
        param.IsDestroy_CurrentView = true;
        //stage01：プロローグ
        if (_selectChapter == 1){
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Prologue, param);
        } else {
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Scenario, param);
        }
    }


    //--------------------------------
    //バナー関連

    /// <summary>
    /// 選択チャプターのマップアイコンへのカメラ移動
    /// </summary>
    /// <param name="time"></param>
    private void mapMoveTarget(float time)
    {
		// iTween.MoveUpdate eases toward the target on each call, so calling this every frame
		// follows the selected icon. A time of 0 in SetupUnlockChapter places it at once.
		Vector3 v = _mapIcon.GetMapIconPos( SelectChapterIndex, true);

        iTween.MoveUpdate(_BG.GetBGRoot(),
            iTween.Hash(
            "islocal", true,
            "x", BG_SCALE_ZOOMIN.x * (v.x * -1.0f),
            "y", BG_SCALE_ZOOMIN.y * (v.y * -1.0f) + BG_POS_ZOOMIN_OFFSET_Y,
            "time", time,
            "easetype", iTween.EaseType.easeOutExpo
            )
        );
    }


    //--------------------------------
    //アイコン演出関連

    //プレイヤービーコンをON/OFF
    private void SetPlayerIconVisible( bool isvisible ) {
        // The beacon effect is attached to PlayerIcon, started or stopped through the effect
        // manager.
        if ( isvisible) {
            GameMgr.GetIns().GetEffectMgr().StartBuff( EffectMgr.EffectType.CMN_MAP_PLAYERICON, PlayerIcon);
        } else {
            GameMgr.GetIns().GetEffectMgr().StopBuff( EffectMgr.EffectType.CMN_MAP_PLAYERICON, PlayerIcon);
        }
    }

    //チャプターエフェクト切り替え
    private void SwitchChapterEffectVisible()
    {
        // The effect is restarted only when the selected chapter uses a different effect path than
        // the one playing.
        if ( _chapterEffect.GetPlayingEffect() == ChapterDataList[SelectChapterIndex].ChapterEffectPath) {
            return;
        }
        _chapterEffect.StopEffect();
        _chapterEffect.PlayEffect( ChapterDataList[SelectChapterIndex].ChapterEffectPath, _chapterEffectLocator.transform.localPosition);
    }



    //章タイトル表示用：シナリオ開始確認ダイアログ用
    public string GetChapterTitleStory(int classID, int chapterID){

        // Returns an empty string when the summary is not loaded yet or has no entry for that
        // class and chapter.
        if(m_ScenarioSummary == null)
            return string.Empty;

        ScenarioSummary.Data summaryData = m_ScenarioSummary.GetData(classID, chapterID);
        if(summaryData == null)
            return string.Empty;

        return summaryData.Title;
    }

    //章タイトル表示用：ビジュアルデータ
    public string GetChapterTitleTutorial(int tutorialStep) {
        // Tutorial titles are looked up with class 0 and the chapter converted from the tutorial
        // step.
        int chapterid = TutorialStep2ChapterID( tutorialStep);
        return GetChapterTitleStory(0, chapterid);
    }



    /// <summary>
    /// 変数をデルタ時間で増減し、上下限に達したら止める
    /// </summary>
    /// <param name="val"></param>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <param name="speed"></param>
    /// <param name="isdown"></param>
    /// <returns>上下限に達したらtrue</returns>
    private static bool UpdatePingPongByDeltaTime( ref float val, float min, float max, float speed, bool isdown)
    {
        // Moves val by speed × deltaTime and clamps it. For example, 0.02 going down with speed 1
        // and deltaTime 0.033 becomes 0 and returns true. The caller uses the true result to
        // reverse direction.
        bool bEndDelta = false;

        if ( isdown) {
            val -= speed * Time.deltaTime;

            if (val < min)
            {
                val = min;
                bEndDelta = true;
            }
        } else {
            val += speed * Time.deltaTime;

            if (val > max)
            {
                val = max;
                bEndDelta = true;
            }
        }

        return bEndDelta;
    }

    //--------------------------------
    //チャプターリストのクリップ領域

    private static readonly Vector2 CHAPTERLIST_PANEL_CLIPOFFSET =
        new Vector2( 0, -420.0f);
    /// <summary>
    /// The clip starts 80 units tall and 1200 wide. LimitAreaScroll adds 160 per item to the
    /// height.
    /// </summary>
    private static readonly Vector2 CHAPTERLIST_PANEL_CLIPPOS =
        new Vector2( 0, 0);
    private static readonly Vector2 CHAPTERLIST_PANEL_CLIPSIZE =
        new Vector2( 1200.0f, CHAPTERLISTICON_OFFSET_Y);




    //==============================================
    //	global
    //==============================================

    public enum AreaSelectMode
    {
        /// <summary>
        /// The integer values index CHAPTERLIST_TOUCH_CALLBACK, so this order must match that
        /// array.
        /// </summary>
        Tutorial = 0,
        Story,
        TutorialReplay,
    }

    public enum StoryType
	{
		/// <summary>
		/// Tutorial1 and Tutorial2 share values with BeforeBattle and AfterBattle, so they compare
		/// as equal to them.
		/// </summary>
		BeforeBattle = 1,
        AfterBattle = 2,
		Tutorial1 = 1,
		Tutorial2 = 2,
		Tutorial3 = 3,
	}

	public enum ChapterClearStatus
	{
		NotCleared = 0,
		AlreadyRead,
		Cleared,
	}

	public class ChapterData
	{
		/// <summary>
		/// Drives the clear label colour, the cleared mask and the IsCleared, IsAlreadyRead and
		/// IsPlayedChapter checks.
		/// </summary>
		public ChapterClearStatus ClearState { get; set; }

        public int				ChapterID;
		public Vector2			MapIconPos;
        public int				ChapterBGID = 0;
        public string			ChapterEffectPath = null;
        public bool				IsVisibleMapIcon = true;
        public bool				IsEnableDragMapBG = true;
        /// <summary>
        /// Only chapters with IsOpen get a list item.
        /// </summary>
        public bool				IsOpen = false;
		public StoryInfoData.StoryReward[]	Reward = null;

        public bool				IsUnderMaintenance = false;
		public bool				IsAlreadyRead { get { return ClearState == ChapterClearStatus.AlreadyRead; } }
		public bool				IsCleared { get { return ClearState == ChapterClearStatus.Cleared; } }
		public bool				IsPlayedChapter { get { return IsAlreadyRead || IsCleared; } }
        public bool             _isExistStoryBattle = false;

        public bool             ShowSubtitles = false;
	}

	//--------------------------------
	//状態

	//演出ステート
	private enum CHAPTERUNLOCK_STATE
	{
		/// <summary>
		/// Order of the unlock sequence: clear label, camera focus, map icon, banner, then back to
		/// NULL.
		/// </summary>
		STATE_NULL = 0,
		STATE_ANIM_CLEARLABEL,
		STATE_FOCUS_NEWCHAPTER,
		STATE_DISP_MAPICON,
		STATE_MOVE_UNLOCKLABEL,
	}
	private enum MAPMOVE_STATE{
		/// <summary>
		/// The enum order matters: UpdateChapterList compares the value numerically with STATE_END
		/// to hold the button rotation during the first move.
		/// </summary>
		STATE_IDLE = 0,
		STATE_ZOOM_IN,
		STATE_TOEND,
		STATE_END,
	}
	private enum SUBSTATE_ANIMCLEARLABEL
	{
		SUBSTATE_NULL = 0,
		SUBSTATE_SCALEDOWN_FRONT,
		SUBSTATE_SCALEUP_BACK,
	}
	private enum SUBSTATE_MOVEUNLOCKLABEL
	{
		SUBSTATE_NULL = 0,
		SUBSTATE_MOVEIN,
		SUBSTATE_WAIT,
		SUBSTATE_MOVEOUT,
	}
    private enum LoadStatusTutorialEffect
    {
        NotLoad,
        Loading,
        Loaded
    }

	//--------------------------------
	//リプレイ用

	private	const	int	REPLAY_CHAPTER_INDEX_DEFAULT = -1;
    /// <summary>
    /// Static so it survives the scene change to the battle and back. -1 means none, and
    /// SetupBGStartMove consumes and resets it.
    /// </summary>
    private static int _replayChapterIndex = -1;	//リプレイしたチャプター。戻った時にその次のチャプターを選択する
}
