/*
 * Shows a card's detail popup during a battle and hides it again. Show and ShowList start the
 * StartShow coroutine. It binds the card and its managers, waits for the header texture, fills the
 * labels and the evolve controls, and builds the list of buff-source log items. It then positions
 * the panel and animates it in. Hide restores the size, clears that state and parks the panel
 * off-screen. Panels can form a chain through _nextPanel, with each one anchored under its
 * parent's lowest visible widget, and ShowList, StartHide, SetSize and SetKeyBtnActive each
 * recurse down it. The static header loaders share one per-asset-path queue of pending callbacks.
 */
using Wizard.Battle.Model;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using Wizard;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.UI;
using Wizard.Battle.View;
using System.Collections;
using Cute;
using Wizard.Dialog.Setting;

public class DetailPanelControl : CardDetailBase
{
    /// <summary>
    /// When true, pressing the evolve button always opens the confirmation dialog, even if the
    /// CONFIRM_EVOLVE player preference is off.
    /// </summary>
    public bool forceEvolutionConfirm;

    /// <summary>
    /// Scrollbar placement for the non-follower panel, applied once in Start.
    /// </summary>
    private readonly Vector3 NONFOLOWER_SCROLLBAR_POSTION = new Vector3(190f, -215f);
    private readonly Vector3 NONFOLOWER_SCROLLBAR_SCALE = new Vector3(1f, 1.757f, 1f);
    private readonly float NONFOLOWER_SCROLLVIEW_POS_Y = -143.7f;
    private readonly float NONFOLOWER_DETAILLABEL_POS_Y = 37.7f;
    /// <summary>
    /// Offsets that GetShowPos adds to DefaultPanelPos for each show request; the two buff-log
    /// offsets are picked by which side the main panel is anchored to.
    /// </summary>
    private readonly Vector3 BATTLELOG_DETAIL = new Vector3(675f, -150f);
    private readonly Vector3 MULLIGAN_DETAIL = new Vector3(0f, 0f, -350f);
    private readonly Vector3 BUFF_LOG_DETAIL_LEFT = new Vector3(204f, -106f, 0);
    private readonly Vector3 BUFF_LOG_DETAIL_RIGHT = new Vector3(434f, -106f, 0);

    //Prefab
	[SerializeField]
	private Wizard.BattleButtonControl battleButtonControl;

    //change image
    [SerializeField]
    private UIPanel MainPanel;
	[SerializeField]
	private UIScrollView _mainPanelScrollView;
	[SerializeField]
	private UILabel NameLabel;
	[SerializeField]
	private UILabel TribeLabel;

	[SerializeField]
	private GameObject Window;

    [SerializeField]
	private CardDetailBase subDetailPanelControl;

	[SerializeField]
	private GameObject FollowerPanel;
	[SerializeField]
	private UILabel FollowerAtkLabel;
	[SerializeField]
	private UILabel FollowerLifeLabel;
	[SerializeField]
	private UILabel FollowerCostLabel;

	[SerializeField]
	private GameObject EvoPanel;
	[SerializeField]
	private UILabel EvoTitleLabel;
	[SerializeField]
	private UILabel EvoAtkLabel;
	[SerializeField]
	private UILabel EvoLifeLabel;

	[SerializeField] private UISprite Underline;
	[SerializeField] private UIButton EvolutionButton;
	[SerializeField] private UILabel EvolutionComment;

	[SerializeField]
	private GameObject _buffRoot;
	[SerializeField]
	private UISprite _buffPanelSprite;
	[SerializeField]
	private UITable BuffTable;
	[SerializeField]
	private DetailPanelBuffInfo BuffInfo;

	[SerializeField]
	private UIPanel _buffWindow;
	[SerializeField]
	private UIWidget _buffTopAnchor;
	[SerializeField]
	private UIScrollBar _buffScrollBar;

	[SerializeField]
	private GameObject SubPanel;

	[SerializeField]
	private GameObject SubPage;
	[SerializeField]
	private UIScrollView SubPageScrView;
	[SerializeField]
	private UITable SubPageTable;

	//change position
	[SerializeField]
	private NguiObjs BufPanel;
	[SerializeField]
	private UITexture CardNameBg;
	[SerializeField]
	private UISprite ParameterBg;
	[SerializeField]
	public GameObject EvoTargetPanel;
	[SerializeField]
	private GameObject EvoKeyboardSelectFrame;

	//light frame
	private GameObject _normalLightFrame;
	private GameObject _evoLightFrame;

	/// <summary>
	/// Set true at the start of the first show and false in StartHide; StartShow uses it to skip
	/// the entry animation and buff rebuild when a panel is already open.
	/// </summary>
	public bool IsShow { get; private set; }

	public UIButton EvolveButton
	{
		get { return EvolutionButton; }
	}

	private BattleMgrBase _battleMgr;
	private OperateMgr _operateMgr;
	private SystemText _text;

	/// <summary>
	/// The card currently shown; null after StartHide, and the evolve handlers, Update and buff
	/// code read it.
	/// </summary>
	public BattleCardBase _card { get; private set; }
    /// <summary>
    /// Next panel in the chain; ShowList, SetSize, SetKeyBtnActive and StartHide forward the rest
    /// of their work to it.
    /// </summary>
    private DetailPanelControl _nextPanel;
    /// <summary>
    /// Set by SetParent; when present, this panel's AnchorL hangs below the parent's lowest visible
    /// widget instead of using a screen anchor.
    /// </summary>
    private DetailPanelControl _parentPanel;

    /// <summary>
    /// MainPanel's layout position captured in Start; the show position is this plus a request
    /// offset, and hiding moves it HIDE_DISTANCE to the left.
    /// </summary>
    private Vector3 DefaultPanelPos;
    private Vector3 DefaultNorPanelPos;
    private Vector3 DefaultEvoPanelPos;

	private List<DetailPanelBuffInfo> buffPanelList = new List<DetailPanelBuffInfo>();

	//ロングプレス
	private const float LONG_PRESS_TIME = 0.2f;
	/// <summary>
	/// Real time at which the evolve button was pressed, or null when no long press is pending;
	/// Update turns it into an evolve prediction.
	/// </summary>
	private float? _predictionWaitTime;
    /// <summary>
    /// Callbacks fired once on the next hide; StartHide invokes the event and then clears it, so
    /// subscribers must re-register for each show.
    /// </summary>
    public event Action OnHideOneTime;

    /// <summary>
    /// Created in Start with this transform; the evolve button click opens it when confirmation is
    /// required.
    /// </summary>
    public Wizard.Battle.UI.EvolutionConfirmation _evolutionConfirmation { get; private set; }

    /// <summary> BoxCollider / 進化ボタンパネル用のコライダー </summary>
    private BoxCollider _evolutionPanelColider;
	/// <summary> BoxCollider / バフパネル用のコライダー </summary>
	[SerializeField]
	private BoxCollider _buffPanelColider;

	//Buffスクロールバー用変数
	//Buffのスクロール可能な高さ
	private const float BUFF_Y_SIZE = 140;
	private const int LabelTextMinLine = 0;
	private const int LabelTextMaxLine = 4;
	private const int LabelTextWidth = 370;
	private const int LabelTextHeight = 116;
	/// <summary>
	/// Used as the collider depth for the evolve panel and as the width of the buff window clip
	/// region.
	/// </summary>
	private const float LabelColliderSizeZ = 500;
	//クラスのカードID
	private const int CARD_ID_CLASS = 0;
	//スクロールバーの閾値
	private const int ClassIdUpperLimit = 10;

	/// <summary>
	/// Gap in pixels between the non-follower background and the buff section, applied through
	/// anchor absolute offsets.
	/// </summary>
	private const int DETAIL_PANEL_INTERVAL = 8;

	// フォロワーのバフ欄の背景の高さ
	private const int FOLLOWER_BUFF_BG_HEIGHT = 122;

	// クラスのバフ欄の背景の高さ
	private const int CLASS_BUFF_BG_HEIGHT = 300;
	
	// クラスのバフ欄のヘッダーのオフセット
	private const int CLASS_BUFF_HEADER_OFFSET = 8;


	private const int CLASS_BUFF_COLIDER_CENTER = -167;
	private const int CLASS_BUFF_COLIDER_HEIGHT = 250;

	// フォロワーの
	private const int FOLLOWER_BUFF_COLIDER_CENTER = -61;
	private const int FOLLOWER_BUFF_COLIDER_HEIGHT = 122;

	// フォロワーのバフ欄スクロールビューのPosY
	private const int FOLLOWER_BUFF_SV_POSY = -34;

	// フォロワーのバフ欄スクロールビューの高さ
	private const int FOLLOWER_BUFF_SV_HEIGHT = 65;

	// クラスのバフ欄の最大高さ
	private const int CLASS_BUFF_MAX_HEIGHT = 440;


	// バフ欄の表示限界
	private const int CLASS_BUFF_BOUNDARY_POSY = -398;

	// クラスのカードログか出るのでそれをずらす用
	private const int CLASS_BUFF_CORRECTION_COEFFICIENT = 58;

	/// <summary>
	/// Vertical space reserved for the robbed-skill label before the robbed log items are placed.
	/// </summary>
	private const int CLASS_BUFF_ROBBED_INFO_COEFFICIENT = 38;

	// クラスのバフ欄の余白
	private const int CLASS_BUFF_HEIGHT_OFFSET = 44;

	/// <summary>
	/// Added to the scrollbar widgets' Y so they line up with the clip region.
	/// </summary>
	private const int CLASS_BUFF_SB_OFFSET = 4;


	/// <summary>
	/// Static, so every panel instance and every battle-log header request shares it; the key is
	/// the card asset bundle path and the value is the running load plus the callbacks to run when
	/// it finishes.
	/// </summary>
	private static Dictionary<string, CoroutineActions> loadHeaderCoroutine = new Dictionary<string, CoroutineActions>();
	/// <summary>
	/// One in-flight asset load and the ordered list of callbacks to run when it completes.
	/// </summary>
	private class CoroutineActions
	{
		public Coroutine _coroutine;
		public List<Action> _actions;

		public CoroutineActions(Action a)
		{
			_coroutine = null;
			_actions = new List<Action>() { a };
		}
	}

	//バフ欄ログ描画のCacheの最大数
	private const int CACHE_BUFF_LOG_MAX = 50;
	//バフ履歴ログの表示位置
	private const float BUFF_WINDOW_LOG_OFFSET_X = 60f;
	private const float BUFF_WINDOW_LOG_OFFSET_Y = -84.5f;
    /// <summary>
    /// Right-anchor relative X offset at full scale; RIGHT_REL_OFFSET_MIN is the value at
    /// MIN_SCALE, and SetSize and SetScreenPosition interpolate linearly between them.
    /// </summary>
    private const float RIGHT_REL_OFFSET = -0.440f;
	private const float RIGHT_REL_OFFSET_MIN = -0.222f;
    /// <summary>
    /// Top pixel offset at full scale (34) and at MIN_SCALE (-30), interpolated the same way by
    /// SetSize.
    /// </summary>
    private const float TOP_PIXEL_OFFSET = 107f - 73f;
	private const float TOP_PIXEL_OFFSET_MIN = -30f;
	private const float MIN_SCALE = 0.4f;

	/// <summary>
	/// Pool of buff-source log items reused across shows; an item is free when its GameObject is
	/// inactive.
	/// </summary>
	private List<BattleLogItem> _cacheLogList = new List<BattleLogItem>();
	/// <summary>
	/// Items placed during the last buff build; SetupBuffContent deactivates them all before laying
	/// out new ones, which returns them to the pool.
	/// </summary>
	private List<BattleLogItem> _drawLogList = new List<BattleLogItem>();
	/// <summary>
	/// Created lazily on the first robbed buff and then reused.
	/// </summary>
	private BattleLogItem _robbedLabel;

	//詳細パネルを放置した際の位置
	private const float HIDE_DISTANCE = 10000;
   
	// バフの最大高さ
	private const float BUFF_WINDOW_MAX_HEIGHT = 550;

	/// <summary>
	/// Set per panel by SetKeyBtnActive and read by SetupPanelTouchEvent to decide whether to
	/// register the keyword tap handler.
	/// </summary>
	private bool _hasKeyword;

	public const string PREFAB_PATH = "Prefab/UI/DetailPanel";

	/// <summary>
	/// Tells StartShow where to place the panel and which parts to show, such as evolve controls,
	/// light frames and the buff section.
	/// </summary>
	public enum ShowRequest
	{
		NORMAL,
		MULLIGAN,
		EVOLUTION_SELECT,
		BATTLELOG,
		DESTROYLOG,
		CHOICE,
		BUFF_DETAIL,

		/// <summary>
		/// デッキの召喚可能カードを表示させる場合に使用
		/// </summary>
		DECK_SUMMON_CARD_LIST,
	}
	/// <summary>
	/// Both requests show the card in its base form, turn off the light frames, hide the evolve
	/// controls and skip the buff section.
	/// </summary>
	public static bool IsDestroyOrDeckCardList(ShowRequest showRequest) { return showRequest == ShowRequest.DESTROYLOG || ShowRequest.DECK_SUMMON_CARD_LIST == showRequest; }


	/// <summary>
	/// Wires the evolve button, hides the panel off-screen, and records the default positions that
	/// later shows and ResetDetailPosition rely on.
	/// </summary>
	void Start ()
    {
		buffPanelList.Add(BuffInfo);

		_evolutionConfirmation = new Wizard.Battle.UI.EvolutionConfirmation(transform);

		EvolutionButton.transform.Find("Label").GetComponent<UILabel>().text = Wizard.Data.SystemText.Get("Battle_0117");
		EvolutionButton.onClick.Clear();
		EvolutionButton.onClick.Add(new EventDelegate(() =>
		{
			// Spectators can never evolve, so the click is ignored.
			if (GameMgr.GetIns().IsWatchBattle)
			{
				return;
			}

			if (_battleMgr != null && _operateMgr != null && _card != null)
			{
				if (_card != null)
				{
					// The card is copied so that the dialog callback evolves the card seen at
					// click time, even if Hide later sets _card to null.
					var card = _card;
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

					// The dialog's first button runs the same path as a direct press, so
					// confirmation only adds a step in front of OnTouchEvolutionButton.
					if (PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.CONFIRM_EVOLVE) || forceEvolutionConfirm)
					{
						//進化確認Panel表示時は、クリックイベント発生するようにしておく
						_battleMgr.BattlePlayer.PlayerBattleView.CallOnOpenEvolveDialoguePanel();

						var dialog = _evolutionConfirmation.Show(_battleMgr.BattlePlayer);

						dialog.onPushButton1 = () => OnTouchEvolutionButton(card);
					}
					else
					{
						OnTouchEvolutionButton(card);
					}
				}
			}
		}));

		// Long press: onPress records the press time and Update fires the prediction once after
		// LONG_PRESS_TIME; releasing or dragging off the button clears the pending time and any
		// prediction shown.
		_predictionWaitTime = null;
		//長押し進化先予測
		UIEventListener.Get(EvolutionButton.gameObject).onPress = (GameObject obj, bool isPress) =>
		{
			if (isPress)
			{
				_predictionWaitTime = Time.realtimeSinceStartup;
			}
			else
			{
				_predictionWaitTime = null;
				_battleMgr.Prediction.Clear();
			}
		};
		UIEventListener.Get(EvolutionButton.gameObject).onDragOut = (GameObject obj) =>
		{
			_predictionWaitTime = null;
			_battleMgr.Prediction.Clear();
		};


        // Both light frames must exist under their panels, because Find returns null and
        // .gameObject would then throw.
        _normalLightFrame = FollowerPanel.transform.Find("LightFrame").gameObject;
        _evoLightFrame = EvoPanel.transform.Find("LightFrame").gameObject;

		// The layout position must be captured before the panel is moved away, because every later
		// show and hide is computed from it.
		DefaultPanelPos = MainPanel.transform.localPosition;
		MainPanel.transform.localPosition = DefaultPanelPos + Vector3.left * HIDE_DISTANCE;
		MainPanel.alpha = 0;
		IsShow = false;

        // Captured so that ResetDetailPosition can undo position changes before each show.
        DefaultNorPanelPos = FollowerPanel.transform.localPosition;
        DefaultEvoPanelPos = EvoPanel.transform.localPosition;

		SystemText text = Wizard.Data.SystemText;

		//進化詳細Paelの親設定
		_evolutionPanelColider = EvoPanel.GetComponent<BoxCollider>();

		EvoTargetPanel.transform.Find("Label").GetComponent<UILabel>().text = text.Get("Battle_0117");

		// Atlases are attached to the panel and to each sub-root that holds sprites, including the
		// evolve target panel that ShowEvolutionButton reparents onto a card view.
		List<GameObject> atlasRootList = new List<GameObject>();
		atlasRootList.Add(gameObject);
		atlasRootList.Add(FollowerPanel);
		atlasRootList.Add(EvoPanel);
		atlasRootList.Add(_buffPanelSprite.gameObject);
		atlasRootList.Add(EvoTargetPanel);

		UIManager.GetInstance().AttachAtlas(atlasRootList);
		// Applies the battle size setting, which also sets the anchor offsets and the scale of any
		// chained panels.
		SetSize(Wizard.Dialog.Setting.SettingBase.GetBattleDetailPanelSizePercent());
		_followerPanel.Initialize();
		_followerEvoPanel.Initialize();
		_nonFollowerPanel.Initialize();

		// The non-follower scroll view's scrollbar is moved and stretched once here; StartShow
		// only resets the scroll view and label Y values for non-follower cards.
		GameObject scrollBar = _nonFollowerPanel._root.transform.Find("ScrollBar").gameObject;
		scrollBar.transform.localPosition = NONFOLOWER_SCROLLBAR_POSTION;
		scrollBar.transform.localScale = NONFOLOWER_SCROLLBAR_SCALE;
	}

	/// <summary>
	/// Fires the evolve prediction once per long press: after 0.2 s of continuous press the time is
	/// cleared, so the prediction is not sent again until the next press.
	/// </summary>
	void Update()
	{
		if (EvolutionButton.state == UIButtonColor.State.Pressed)
		{
			// Example: pressed at 10.00 s, it fires on the first frame after 10.20 s; if the
			// button leaves the Pressed state first, the else branch clears the timer.
			if (_predictionWaitTime != null && (float)_predictionWaitTime + LONG_PRESS_TIME < Time.realtimeSinceStartup)
			{
				_battleMgr.Prediction.Evolve(_card);
				_predictionWaitTime = null;
			}
		}
		else
		{
			_predictionWaitTime = null;
		}
	}

	/// <summary>
	/// Runs after the button press or the dialog's confirm button, and hides the panel before
	/// anything else.
	/// </summary>
	private void OnTouchEvolutionButton(BattleCardBase card)
	{
		Hide();

		// A confirmation could be answered after the turn has passed, so the turn is checked here
		// and the call is logged and dropped.
		if (!_battleMgr.BattlePlayer.IsSelfTurn)
		{
			LocalLog.AccumulateLastTraceLog("OnTouchEvolutionButton selfTurn");
			return;
		}

		var battleLogMgr = BattleLogManager.GetInstance();
		// Any highlighted sub log item is closed so it does not stay selected while a target is
		// chosen.
		if (battleLogMgr._clickSubLogItem != null)
		{
			battleLogMgr._clickSubLogItem.OnUnClickLog();
		}

		_battleMgr.BattlePlayer.PlayerBattleView._isEvolutionSkillSelect = true;
		TouchControl touch = _battleMgr.TouchControl;
		// From here the touch system takes over: the registered processor handles the player's
		// next touch for this card's evolution, and the battle menu stays disabled meanwhile.
		touch.RegisterTouchProcessor(touch.CreateEvolutionSimpleProcessor(card));
		_battleMgr.BattleUIContainer.DisableMenu();
	}

    /// <summary>
    /// Runs StartShow on the shared battle coroutine runner, which keeps running when this panel's
    /// GameObject is deactivated.
    /// </summary>
    public void Show(BattleMgrBase battleMgrBase, OperateMgr operateMgr, BattleCardBase card, ShowRequest showRequest)
    {
        BattleCoroutine.GetInstance().StartCoroutine(StartShow(battleMgrBase, operateMgr, card, showRequest));
    }

    /// <summary>
    /// Shows cards[0] here and passes the remaining cards down the chain, one panel per card; an
    /// empty list throws on the index, and cards beyond the chain's length are not shown.
    /// </summary>
    public void ShowList(BattleMgrBase battleMgrBase, OperateMgr operateMgr, List<BattleCardBase> cards, ShowRequest showRequest)
    {
        BattleCoroutine.GetInstance().StartCoroutine(StartShow(battleMgrBase, operateMgr, cards[0], showRequest));

        if(_nextPanel && cards.Count > 1)
        {
            _nextPanel.SetParent(this);
            // 先頭を省いたList
            List<BattleCardBase> nextCards = new List<BattleCardBase>(cards.GetRange(1, cards.Count - 1));
            // Example: three cards and a chain of two panels; this panel shows card 0, the next
            // panel shows card 1, and card 2 is dropped because the next panel has no _nextPanel.
            _nextPanel.ShowList(battleMgrBase, operateMgr, nextCards, showRequest);
        }
    }

    /// <summary>
    /// Creates the next chained panel from the same prefab under the battle UI container and
    /// anchors it below this one through SetParent.
    /// </summary>
    public void CreateNextPanel()
    {
        var gameMgr = GameMgr.GetIns();
        var battleMgr = BattleMgrBase.GetIns();

        GameObject obj = gameMgr.GetGameObjMgr().AddUIContainerChildPrefab(DetailPanelControl.PREFAB_PATH);
        obj.transform.parent = battleMgr.BtlUIContainer.transform;
        _nextPanel = obj.GetComponent<DetailPanelControl>();
        _nextPanel.SetParent(this);
    }

    /// <summary>
    /// The steps run in order because each one reads what the earlier steps set: card and managers,
    /// then the header texture (waited on), labels and evolve controls, anchors, names, the
    /// optional first-show animation with buffs, touch events, position, and the parent anchor.
    /// </summary>
    private IEnumerator StartShow(BattleMgrBase battleMgrBase, OperateMgr operateMgr, BattleCardBase card, ShowRequest showRequest)
    {
        gameObject.SetActive(true);
		// Unsubscribing first means re-showing the same card does not add its destroy handlers
		// twice when AddCardEvent runs below.
		RemoveCardEvent(card);
		_card = card;
		_battleMgr = battleMgrBase;
		_operateMgr = operateMgr;
		_text = Wizard.Data.SystemText;

        var gameMgr = GameMgr.GetIns();

        DataMgr dataMgr = gameMgr.GetDataMgr();
		CardParameter baseParameter = card.BaseParameter;

		// Follower cards use _followerPanel; spells, amulets and class cards use
		// _nonFollowerPanel.
		CardDetailBase.DetailPanelInfo targetInfo = _followerPanel;
		
		if (!card.IsUnit)
		{
			targetInfo = _nonFollowerPanel;
		}

        // Every branch below assigns clanId. Non-class cards always use their own clan; class
        // cards use the character's class_id, except the enemy class in story battles, which takes
        // the class id DataMgr gives for the enemy.
        int clanId = 1;

        // Battle and destroy logs request skill text with the skip-option flag set.
        bool isSkipOption = showRequest == ShowRequest.BATTLELOG || showRequest == ShowRequest.DESTROYLOG;

		// ストーリーの場合プレイヤー
	    if (dataMgr.m_BattleType == DataMgr.BattleType.STORY)
        {
            if (card.IsPlayer)
            {
                if (!card.IsClass)
                {
                    clanId = (int)card.BaseParameter.Clan;
                }
                else
                {
                    clanId = dataMgr.GetCharaPrmByCharaId(((ClassBattleCardBase)card).CharaId).class_id;
                }
            }
            else
            {
                if (!card.IsClass)
                {
                    clanId = (int)card.BaseParameter.Clan;
                }
                else
                {
                    clanId = dataMgr.GetEnemyClassId();
                }
            }
        }
        else
        {
            if (!card.IsClass)
            {
                clanId = (int)card.BaseParameter.Clan;
            }
            else
            {
                clanId = dataMgr.GetCharaPrmByCharaId(((ClassBattleCardBase)card).CharaId).class_id;
            }
        }

        // Example: clanId 3 formats to battle_card_info_03; the sprite is only reassigned when the
        // name changes.
        string clanBgPath = string.Format("battle_card_info_{0}", clanId.ToString("00"));
        if (targetInfo._classBG.spriteName != clanBgPath)
        {
            targetInfo._classBG.spriteName = clanBgPath;
        }

        // The loaders call finishLoading synchronously when the asset is already loaded, or later
        // from their coroutine, and the loop below waits frame by frame until then.
        bool loaded = false;
        Action<Texture> finishLoading = (Texture t) => { loaded = true; };

        if (card.IsClass)
        {
            LoadClassHeaderTexture(((ClassBattleCardBase)card).CharaId, targetInfo._logImage, finishLoading);
        }
        else
        {
			// Destroy logs and deck lists always request the base header, even for an evolved
			// card.
			if (IsDestroyOrDeckCardList(showRequest))
			{
				LoadCardHeaderTexture(card.BaseParameter.NormalCardId, card.IsUnit, targetInfo._logImage, false, false, finishLoading);
			}
			else
			{
				LoadCardHeaderTexture(card.BaseParameter.NormalCardId, card.IsUnit, targetInfo._logImage, card.IsEvolution, false, finishLoading);
			}
		}

		while (!loaded)
        {
            yield return null;
        }

        //1フレームかけて描画するので、その間位置を直す
        ResetDetailPosition();

        // The non-follower layout still turns FollowerPanel on while only the non-follower root
        // inside it is active; class cards also hide cost and description.
        if (!card.IsUnit)
        {
			//ここでtargetInfoの中のrootのactiveを切らないとだめ。
			FollowerPanel.SetActive(true);
			EvoPanel.SetActive(false);

			if (card.IsClass)
			{
				_nonFollowerPanel._costSprite.gameObject.SetActive(false);
				_nonFollowerPanel._costLabel.gameObject.SetActive(false);
				_nonFollowerPanel._detailLabel.gameObject.SetActive(false);
			}
			else
			{
				_nonFollowerPanel._costSprite.gameObject.SetActive(true);
				_nonFollowerPanel._costLabel.gameObject.SetActive(true);
				_nonFollowerPanel._costLabel.text = baseParameter.Cost.ToString();
				_nonFollowerPanel._detailLabel.gameObject.SetActive(true);
			}

			_normalLightFrame.SetActive(true);
			_nonFollowerPanel._root.SetActive(true);
    		_followerPanel._root.SetActive(false);
			_followerEvoPanel._root.SetActive(false);
			
			// Non-follower text goes into _nonFollowerPanel; follower text is set later through
			// SetFollowerDetailLabel.
			SetDescLabelText(_nonFollowerPanel, card.SkillDescription(false, isSkipOption));
		}
        else
        {

			FollowerPanel.SetActive(true);
			_followerPanel._costLabel.text = baseParameter.Cost.ToString();


			FollowerAtkLabel.text = baseParameter.Atk.ToString();
            FollowerLifeLabel.text = baseParameter.Life.ToString();

            EvoPanel.SetActive(true);
            EvoTitleLabel.text = _text.Get("Card_0038");
            EvoAtkLabel.text = baseParameter.EvoAtk.ToString();
            EvoLifeLabel.text = baseParameter.EvoLife.ToString();

			// Light frames mark the active form: normal frame for an unevolved card, evolve frame
			// for an evolved one, and neither in destroy logs or deck lists.
			if (IsDestroyOrDeckCardList(showRequest))
			{
				_normalLightFrame.SetActive(false);
				_evoLightFrame.SetActive(false);
			}
			else
			{
				_normalLightFrame.SetActive(!card.IsEvolution);
                _evoLightFrame.SetActive(card.IsEvolution);
			}

			//自分のターン中に開いた場合の：まだ攻撃していない男 アイコン
			if (card.SelfBattlePlayer.IsSelfTurn && card.IsPlayer && card.IsInplay && card.AttackableCount <= 0)
			{
				// Shown only for the player's own in-play follower during its own turn once it has
				// no attacks left.
				_battleMgr.VfxMgr.RegisterImmediateVfx(card.BattleCardView.ShowAttackFinished());
			}
        }

		//Add card event
		AddCardEvent(card);

		//Evolutionの詳細
		EvolutionConfigSetup(card, _text, showRequest);

		//フォロワーの詳細を設定
		if (card.IsUnit)
		{
			// Relies on EvolutionConfigSetup having run above, because the Underline's active
			// state it reads is set there.
			SetFollowerDetailLabel(card.SkillDescription(false, isSkipOption), card.EvoSkillDescription(false, isSkipOption), Underline.gameObject.activeSelf);
		}

		// The buff section's top anchor follows the lowest detail background: the evolve panel for
		// followers and the non-follower background otherwise.
		if (card.IsUnit)
		{
			_buffTopAnchor.topAnchor.target = _followerEvoPanel._bg.transform;
		}
		else
		{
			if(card.IsClass)
			{
				// For class cards the background's bottom edge is anchored with relative 1 and
				// absolute 8, and the buff top is pulled up by 8; other non-followers pin the
				// bottom with relative 0 and absolute -8.
				_nonFollowerPanel._bg.bottomAnchor.relative = 1;
				_nonFollowerPanel._bg.bottomAnchor.absolute = DETAIL_PANEL_INTERVAL;
				_buffTopAnchor.topAnchor.target = _nonFollowerPanel._bg.transform;
				_buffTopAnchor.topAnchor.relative = 0;
				_buffTopAnchor.topAnchor.absolute = -DETAIL_PANEL_INTERVAL;
			}
			else 
			{
				_nonFollowerPanel._bg.bottomAnchor.relative = 0;
				_nonFollowerPanel._bg.bottomAnchor.absolute = -DETAIL_PANEL_INTERVAL;
				_buffTopAnchor.topAnchor.target = _nonFollowerPanel._bg.transform;
			}
		}

		// Reset and update apply the new anchor targets immediately, so positions are correct
		// within this frame.
		_buffTopAnchor.ResetAnchors();
		_buffTopAnchor.UpdateAnchors();

		//ノンフォロワー位置調整
		if (!card.IsUnit)
		{
			// Non-follower scroll view and description label are put back to fixed Y values each
			// time, undoing any offset left by an earlier show.
			_nonFollowerPanel._scrollView.transform.localPosition = new Vector3(_nonFollowerPanel._scrollView.transform.localPosition.x, NONFOLOWER_SCROLLVIEW_POS_Y, _nonFollowerPanel._scrollView.transform.localPosition.z);
			_nonFollowerPanel._detailLabel.transform.localPosition = new Vector3(_nonFollowerPanel._detailLabel.transform.localPosition.x, NONFOLOWER_DETAILLABEL_POS_Y, _nonFollowerPanel._detailLabel.transform.localPosition.z);
		}

        if (card.IsClass)
        {
            ClassCharacterMasterData characterMaster = dataMgr.GetCharaPrmByCharaId(((ClassBattleCardBase)card).CharaId);

            targetInfo._nameLabel.text = characterMaster.chara_name;
            // The class label is left empty when the character master sets hide_class_name.
            targetInfo._classLabel.text = characterMaster.hide_class_name ? string.Empty : dataMgr.GetClanNameByKey((int)characterMaster.clan);
        }
        else
        {
            targetInfo._nameLabel.text = baseParameter.CardName;

            int clan = (int)baseParameter.Clan;
            string t = baseParameter.TribeName;
            // A tribe name of exactly "ALL" shows only the clan; any other tribe is appended after
            // " / ".
            if (t == "ALL")
            {
                targetInfo._classLabel.text = dataMgr.GetClanNameByKey(clan);
            }
            else
            {
                targetInfo._classLabel.text = dataMgr.GetClanNameByKey(clan) + " / " + baseParameter.TribeName;
            }
        }

        gameMgr.GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_INFO_SMALL);

	    // Captured before IsShow changes, so only a panel that was hidden gets the fade and
	    // slide-in.
	    bool isShowAnimation = !IsShow;		//詳細を開いている状態では、アニメーションを行わない
		if (!IsShow)
        {
            IsShow = true;
            // A running iTween on MainPanel is stopped, then one frame passes; IsShow is checked
            // again because a Hide in that frame sets it false, and the fade and buff build are
            // then skipped.
            iTween.Stop(MainPanel.gameObject);
            yield return null;
            if (IsShow)
            {
                MainPanel.alpha = 0f;
                TweenAlpha.Begin(MainPanel.gameObject, 0.1f, 1);
                // Buffs are built only on the first show and only when the card has any, and never
                // for evolve selection, deck lists, destroy logs or buff detail; battle logs show
                // them only for class cards.
                if (card.BuffInfoList.Count > 0 &&
                    showRequest != ShowRequest.EVOLUTION_SELECT &&
                    (showRequest != ShowRequest.BATTLELOG || card.IsClass) &&
                    !IsDestroyOrDeckCardList(showRequest) &&
                    showRequest != ShowRequest.BUFF_DETAIL)
                {
					_buffRoot.gameObject.SetActive(true);
                    AddBuffInfo(card.BuffInfoList);
                }
                else
                {
					_buffRoot.gameObject.SetActive(false);
				}
            }
        }
        else
        {
            // While already open the existing buff content stays and UpdateBuffInfo refreshes it;
            // the section is only hidden when the new card has no buffs.
            if (card.BuffInfoList.Count <= 0)
            {
				_buffRoot.gameObject.SetActive(false);
            }
        }

		// Touch events are set after the buff section exists, because SetupPanelTouchEvent clears
		// the buff collider's click handler.
		SetupPanelTouchEvent(showRequest);

		//窓を表示する->以前非表示にすると何故かUIScrollViewの位置がずれたままになるので見えなくして誤魔化す。
		Window.SetActive(false);
		Window.SetActive(true);

		//スクロールをリセットする
		_mainPanelScrollView.RestrictWithinBounds(true);
		// The scroll view is clamped and reset so each card opens scrolled to the top.
		_mainPanelScrollView.ResetPosition();

		//Rootの座標を変更する
		Vector3 showPos = GetShowPos(showRequest);
		// Position is set after the Window toggle so the final place comes from GetShowPos.
		MainPanel.transform.localPosition = showPos;
		
		//詳細表示時のアニメーション
		if (isShowAnimation)
		{
			const float MOVE_TIME = 0.1f;
			const int OFFSET_Y = 5;

			// MoveFrom starts the panel 5 units below showPos and eases it up to showPos over 0.1
			// s.
			iTween.MoveFrom(
				MainPanel.gameObject,
				iTween.Hash(
					"x", showPos.x,
					"y", showPos.y - OFFSET_Y,
					"z", showPos.z,
					"islocal", true,
					"time", MOVE_TIME,
					"easetype", iTween.EaseType.easeOutCubic));
		}

		// The parent's lowest visible widget may have changed during this show, so the chain
		// anchor is refreshed last.
		UpdateParentAnchor();
	}

	/// <summary>
	/// 表示位置を取得する
	/// </summary>
	/// <param name="showRequest"></param>
	/// <returns></returns>
	private Vector3 GetShowPos(ShowRequest showRequest)
	{
		// Requests without a case, such as NORMAL, EVOLUTION_SELECT and CHOICE, use
		// DefaultPanelPos unchanged.
		Vector3 offsetPos = Vector3.zero;

		switch (showRequest)
		{
			case ShowRequest.MULLIGAN:
				offsetPos = MULLIGAN_DETAIL;
				break;
			case ShowRequest.BATTLELOG:
			case ShowRequest.DESTROYLOG:
			case ShowRequest.DECK_SUMMON_CARD_LIST:
				offsetPos = BATTLELOG_DETAIL;
				break;
			case ShowRequest.BUFF_DETAIL:
				// BUFF_DETAIL reads the main detail panel's anchor side: when it is anchored
				// top-right this panel takes the left offset, otherwise the right one. If AnchorL
				// lacks a UIAnchor the offset stays zero.
				UIAnchor anchor = BattleMgrBase.GetIns().DetailMgr.DetailPanelControl.transform.Find("AnchorL").GetComponent<UIAnchor>();
				if (anchor != null)
				{
					offsetPos = (anchor.side == UIAnchor.Side.TopRight) ? BUFF_LOG_DETAIL_LEFT : BUFF_LOG_DETAIL_RIGHT;
				}
				break;
		}

		return DefaultPanelPos + offsetPos;
	}

	/// <summary>
	/// パネルのタッチイベントを登録する
	/// </summary>
	/// <param name="showRequest"></param>
	private void SetupPanelTouchEvent(ShowRequest showRequest)
	{
		// 常駐キーワードのタッチイベント解除
		SetDetailKeywordEvent(null, _card);

		//BuffPanelのイベント解除
		UIEventListener.Get(_buffPanelColider.gameObject).onClick = null;

		// Both handlers are always cleared first, so a panel reused for evolve selection never
		// keeps a keyword handler from an earlier show.
		if (showRequest != ShowRequest.EVOLUTION_SELECT)
		{
			//常駐キーワードのタッチイベント登録
			if (_hasKeyword)
			{
				SetDetailKeywordEvent(battleButtonControl.OnPressKeyBtn, _card);
			}
		}
	}

    /// <summary>
    /// Returns a Vfx so the button appears in order with other battle effects; nothing moves until
    /// the Vfx runs.
    /// </summary>
    public VfxBase ShowEvolutionButton(BattleCardBase card)
    {
        return InstantVfx.Create(() => {
            // The evolve target panel is reparented under the card's view, so it moves with the
            // card until StartHide deactivates it.
            EvoTargetPanel.transform.parent = card.BattleCardView.Transform;
            EvoTargetPanel.transform.localPosition = new Vector3(0f, 18.5f, -1f);
            EvoTargetPanel.SetActive(true);
			GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.CMN_FRAME_BTN_2, EvoTargetPanel);

            // The collider covers the whole evolve background: size equals the widget size, and
            // the center (w/2, -h/2) places the box down and right from the widget's top-left
            // pivot.
            _evolutionPanelColider.size = new Vector3(_followerEvoPanel._bg.localSize.x, _followerEvoPanel._bg.localSize.y, LabelColliderSizeZ);
            _evolutionPanelColider.center = new Vector3(_followerEvoPanel._bg.localSize.x / 2, _followerEvoPanel._bg.localSize.y / 2 * -1, 0);

			EvoTargetPanel.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
            EvoTargetPanel.transform.localEulerAngles = new Vector3(0, 0, 0);
        });
    }

	/// <summary>
	/// Decides between no evolve controls, a disabled button, a wait-turn message, or an enabled
	/// button, and always sets the Underline that SetFollowerDetailLabel reads afterwards.
	/// </summary>
	private void EvolutionConfigSetup(BattleCardBase targetCard, SystemText text, ShowRequest showRequest)
	{
		//進化可能な場合のみボタンを押せるように。
		//自分のターンの場合のみ進化パネルを表示する。
		if (
			showRequest == ShowRequest.EVOLUTION_SELECT ||
			showRequest == ShowRequest.BATTLELOG ||
			IsDestroyOrDeckCardList(showRequest) ||
			showRequest == ShowRequest.BUFF_DETAIL ||
			targetCard.IsEvolution||
			!targetCard.IsUnit ||
			!targetCard.IsInplay ||
			!targetCard.SelfBattlePlayer.IsSelfTurn ||
			!targetCard.IsPlayer ||
			GameMgr.GetIns().IsWatchBattle
		)
		{
			// Any of the listed conditions hides all three controls, such as log or selection
			// views, cards already evolved, non-followers, cards off the field, the opponent's
			// cards, other turns, or spectating.
			Underline.gameObject.SetActive(false);
			EvolutionButton.gameObject.SetActive(false);
            EvolutionComment.gameObject.SetActive(false);
        }
		else
		{
			// When NowTurnEvol is false the button is shown but disabled, and UpdateColor applies
			// the disabled tint at once.
			if (!targetCard.SelfBattlePlayer.NowTurnEvol)
			{
				//「このターンは既に進化を啓使用しています」
				Underline.gameObject.SetActive(true);
				EvolutionButton.isEnabled = false;
				EvolutionButton.UpdateColor(true);
				EvolutionButton.gameObject.SetActive(true);
				EvolutionComment.gameObject.SetActive(false);
			}
			else if (targetCard.SelfBattlePlayer.EvolveWaitTurnCount > 0)
			{
				//「進化は○の間、一度のみ使用可能です。」
				Underline.gameObject.SetActive(true);
				// Example: an EvolveWaitTurnCount of 2 passes "2" as the text's argument, and the
				// button is hidden while the comment shows.
				EvolutionComment.text = text.Get("Battle_0114", new string[] { targetCard.SelfBattlePlayer.EvolveWaitTurnCount.ToString() });
				EvolutionComment.gameObject.SetActive(true);
				EvolutionButton.gameObject.SetActive(false);
			}
			else if (targetCard.SelfBattlePlayer.CanEvolution(targetCard, false) && targetCard.IsInplay && !_battleMgr.IsStopOperate)
			{
				//進化可能に立っている場合
				Underline.gameObject.SetActive(true);
				// Even when evolution is allowed, the button is enabled only if the card's own
				// evolve conditions are met.
				EvolutionButton.isEnabled = targetCard.AreCanEvolveConditionsFulfilled;
				EvolutionButton.UpdateColor(true);
				EvolutionButton.gameObject.SetActive(true);
				EvolutionComment.gameObject.SetActive(false);
			}
			else
			{
				//「このターンは既に進化を啓使用しています」	
				Underline.gameObject.SetActive(true);
				// Fallback for every other case: the button is shown but disabled.
				EvolutionButton.isEnabled = false;
				EvolutionButton.UpdateColor(true);
				EvolutionButton.gameObject.SetActive(true);
				EvolutionComment.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Hiding runs immediately; it is not a coroutine, unlike showing.
	/// </summary>
	public void Hide()
    {
        StartHide();
    }

    private void StartHide()
    {
		//再度表示した時用に、大きさ復元
		SetSize(Wizard.Dialog.Setting.SettingBase.GetBattleDetailPanelSizePercent());

		// IsShow is cleared before the one-shot callbacks run, so they see the panel as hidden.
		IsShow = false;
		// Subscribers are dropped right after the call, which makes each subscription fire at most
		// once.
		OnHideOneTime.Call();
		OnHideOneTime = null;
		RemoveCardEvent(_card);

		EvoTargetPanel.SetActive(false);
		GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_FRAME_BTN_2);

		MainPanel.alpha = 0f;
		// The panel is parked 10000 units left with alpha 0, then the GameObject is deactivated;
		// StartShow reactivates it.
		MainPanel.transform.localPosition = DefaultPanelPos + Vector3.left * HIDE_DISTANCE;
		iTween.Stop(MainPanel.gameObject);

		_mainPanelScrollView.currentMomentum = Vector3.zero;
		_card = null;
		gameObject.SetActive(false);

        _nonFollowerPanel._scrollView.currentMomentum = new Vector3(0f, 0f, 0f);
        _nonFollowerPanel._scrollView.DisableSpring();
        _followerEvoPanel._root.SetActive(false);

        _nonFollowerPanel._root.SetActive(false);
        _followerEvoPanel._root.SetActive(false);

        // The whole chain hides with its head, one panel at a time down the chain.
        if (_nextPanel)
        {
            _nextPanel.StartHide();
        }

        BattleMgrBase battleMgr = BattleMgrBase.GetIns();
        // The shared sub detail panel and keyword dialog are closed so they do not outlive this
        // panel.
        battleMgr.DetailMgr.SubDetailPanel.gameObject.SetActive(false);

		battleButtonControl.HideKeyWordDialog();
	}

    /// <summary>
    /// Undoes position changes to the follower and evolve panels, using the values saved in Start.
    /// </summary>
    private void ResetDetailPosition()
    {
        FollowerPanel.transform.localPosition = DefaultNorPanelPos;
        EvoPanel.transform.localPosition = DefaultEvoPanelPos;
    }

	/// <summary>
	/// Builds the buff section for the first show: content, table layout now and again next frame,
	/// then the window height and a scroll reset.
	/// </summary>
	private void AddBuffInfo(List<BuffInfo> buff)
	{
		if(_card == null)
		{
			return;
		}
		
		// The height returned covers only the card log items and the robbed label; table label and
		// sprite heights are added in SetupPanelWithVariableHeight.
		float scrollHeight = SetupBuffContent(buff);

		BuffTable.Reposition();
		// The second reposition runs next frame on this component, after NGUI has measured the new
		// content; it stops if this GameObject is deactivated first.
		StartCoroutine(RepositionBuffTable());

		// _card is checked again because the height step and the title below dereference it.
		if (_card == null)
		{
			return;
		}
		
		SetupPanelWithVariableHeight(scrollHeight);

		_mainPanelScrollView.UpdateScrollbars();
		_mainPanelScrollView.RestrictWithinBounds(true);
		_mainPanelScrollView.ResetPosition();
		
		//バフのタイトル文字
		_buffPanelSprite.transform.Find("TitleLabel").GetComponent<UILabel>().text = !_card.IsClass ? Wizard.Data.SystemText.Get("Battle_0443") : Wizard.Data.SystemText.Get("Battle_0495");
	}

	/// <summary>
	/// Refreshes buffs on an open panel; a hidden panel ignores the call and an empty list hides
	/// the section.
	/// </summary>
	public void UpdateBuffInfo(List<BuffInfo> buff)
	{
		if(!IsShow)
		{
			return;
		}
		else if(buff.Count == 0)
		{
			_buffRoot.gameObject.SetActive(false);
			return;
		}
		else if(!_buffRoot.gameObject.activeSelf)
		{
			_buffRoot.gameObject.SetActive(true);
		}
		
		// Unlike AddBuffInfo, the table reposition and scroll reset wait one frame on the battle
		// coroutine runner, which runs even if this panel is deactivated.
		float scrollHeight = SetupBuffContent(buff);

		SetupPanelWithVariableHeight(scrollHeight);

		_mainPanelScrollView.RestrictWithinBounds(true);


		BattleCoroutine.GetInstance().StartCoroutine(RepositionBuffContent());
		
		//バフのタイトル文字
		_buffPanelSprite.transform.Find("TitleLabel").GetComponent<UILabel>().text = !_card.IsClass ? Wizard.Data.SystemText.Get("Battle_0443") : Wizard.Data.SystemText.Get("Battle_0495");
	}

	/// <summary>
	/// Places one source-card log item at the running Y offset and adds
	/// CLASS_BUFF_CORRECTION_COEFFICIENT (58) to it, reusing an inactive pooled item when one
	/// matches.
	/// </summary>
	private void MakeCardLogItem (BuffInfo buff, ref float drawOffset)
	{
		BattleCardBase card = buff.SkillFrom.SkillPrm.ownerCard;

		// A pooled item matches only when it is inactive and shows the same source: the same owner
		// card and side for normal buffs, or, for robbed buffs, the previous owner's base card id
		// on the opposite side.
		BattleLogItem item = _cacheLogList.FirstOrDefault(cache => {
			BattleCardBase cacheCard = cache.GetCard();

			bool isTarget = !buff.IsRobbed && (cacheCard == buff.SkillFrom.SkillPrm.ownerCard && cacheCard.IsPlayer == cache.IsPlayer);
			//試製闇キャラクターのカードがクラスの場合はfalseになるので、略奪カードの所持者を比較対象に使う
			bool isTargetRobbed = buff.IsRobbed && (buff.PreviousOwnerId == cacheCard.BaseParameter.BaseCardId && _card.IsPlayer != cache.IsPlayer);

			return !(cache.gameObject.activeSelf) && (isTarget || isTargetRobbed);
		});

		if (item == null)
		{
            // When more than 50 items are pooled, every inactive item is destroyed; active ones
            // are kept, so the pool can still hold more than 50.
            if (_cacheLogList.Count > CACHE_BUFF_LOG_MAX)
            {
                for (int i = _cacheLogList.Count - 1; i >= 0; --i)
                {
                    BattleLogItem cacheItem = _cacheLogList[i];
                    if (!cacheItem.gameObject.activeSelf)
                    {
                        Destroy(cacheItem.gameObject);
                        _cacheLogList.RemoveAt(i);
                    }
                }
            }

			// Robbed buffs are drawn on the side opposite the shown card; a null side lets the log
			// item decide.
			bool? isPlayerSide = null;
            if (buff.IsRobbed)
            {
                isPlayerSide = !_card.IsPlayer;
            }
			// A PreviousOwnerId other than -1 replaces the source with a transformed card for that
			// id, created through the battle manager on the opposite side.
			if (buff.PreviousOwnerId != -1)
			{
				card = card.SelfBattlePlayer.BattleMgr.CreateTransformCardRegisterVfx(card, buff.PreviousOwnerId, !_card.IsPlayer, null);
			}
			item = BattleLogManager.CreateBuffLogItem(card, card, isPlayerSide);

			_cacheLogList.Add(item);
		}
		item.transform.SetParent(BuffTable.transform.parent);
		item.transform.localScale = Vector3.one;
		// Items are placed by hand rather than by the table: X is 60 and Y is -84.5 minus the
		// offset, so the first item sits at -84.5 and the next at -142.5.
		item.transform.localPosition = new Vector3(BUFF_WINDOW_LOG_OFFSET_X, BUFF_WINDOW_LOG_OFFSET_Y - drawOffset, 0);
		drawOffset += CLASS_BUFF_CORRECTION_COEFFICIENT;
		item.gameObject.SetActive(true);

		_drawLogList.Add(item);
	}
	
	/// <summary>
	/// Returns the height used by the drawn log items. Example: two normal sources and one robbed
	/// source give 58 + 58, then 38 for the robbed label, then 58, for 212.
	/// </summary>
	private float SetupBuffContent(List<BuffInfo> buffInfoList)
	{
		List<BuffInfo> remakeBuffList = new List<BuffInfo>();

		for (int i = 0; i < buffInfoList.Count; i++)
		{
			// Buffs are merged by source: only the first buff per owner card and PreviousOwnerId
			// pair gets a log item, so many buffs from one card show one entry.
			if (!remakeBuffList.Any(b => b.SkillFrom.SkillPrm.ownerCard == buffInfoList[i].SkillFrom.SkillPrm.ownerCard && b.PreviousOwnerId == buffInfoList[i].PreviousOwnerId))
			{
				remakeBuffList.Add(buffInfoList[i]);
			}
		}

		// 前のログの非表示
		for (int i = 0; i < _drawLogList.Count; ++i)
		{
			// Deactivating the previous items returns them to the pool before new ones are
			// matched.
			_drawLogList[i].gameObject.SetActive(false);
		}
		_drawLogList.Clear();

		BuffTable.Reposition();

		float currentHeight = 0f;

		//略奪を表示しないリスト
		List<BuffInfo> simpleList = remakeBuffList.Where(b => !b.IsRobbed).ToList();

		//略奪を表示しない分
		for (int i = 0; i < simpleList.Count; i++)
		{
			// Normal sources come first; robbed sources follow under their label, so the label's Y
			// is the total height of the normal items.
			MakeCardLogItem(simpleList[i], ref currentHeight);
		}

		//略奪を表示する分
		List<BuffInfo> robbedList = remakeBuffList.Where(b => b.IsRobbed).ToList();

		// The robbed label and its items are only laid out when at least one robbed source exists;
		// otherwise the label stays inactive from the loop above.
		if (robbedList.Count > 0)
		{
			//カードログと略奪ラベル表示の間の余白
			if (_robbedLabel == null)
			{
				// The label prefab must carry a BattleLogItem and a child UILabel, since both are
				// read without a null check.
				_robbedLabel = (Instantiate(Resources.Load("Prefab/UI/Log/RobbedSkillLabel")) as GameObject).GetComponent<BattleLogItem>();
				_robbedLabel.GetComponentInChildren<UILabel>().text = Wizard.Data.SystemText.Get("BattleLog_0266");
			}
			_robbedLabel.gameObject.SetActive(true);
			_robbedLabel.transform.SetParent(BuffTable.transform.parent);
			_robbedLabel.transform.localScale = Vector3.one;
			_robbedLabel.transform.localPosition = new Vector3(BUFF_WINDOW_LOG_OFFSET_X, BUFF_WINDOW_LOG_OFFSET_Y - currentHeight, 0);
			currentHeight += CLASS_BUFF_ROBBED_INFO_COEFFICIENT;

			_drawLogList.Add(_robbedLabel);

			for (int i = 0; i < robbedList.Count; i++)
			{
				MakeCardLogItem(robbedList[i], ref currentHeight);
			}
		}

		// Returns 0 when no sources were drawn.
		return currentHeight;
	}

	/// <summary>
	/// Sizes the buff window, background, collider and scrollbar to one height: the summed table
	/// content plus the log height, capped per card type.
	/// </summary>
	private void SetupPanelWithVariableHeight(float scrollHeight)
	{
		float maxHeight = 0;
		
		//スクロールする高さ
		UILabel[] labelList = BuffTable.GetComponentsInChildren<UILabel>();
		// The content height is the plain sum of every label and sprite height in the table,
		// including nested ones.
		foreach (UILabel label in labelList)
		{
			maxHeight += label.height;
		}

		UISprite[] spriteList = BuffTable.GetComponentsInChildren<UISprite>();
		foreach (UISprite sprite in spriteList)
		{
			maxHeight += sprite.height;
		}

		//カードログ表示分の高さを加算する
		maxHeight += scrollHeight;
		
		//テキストの高さをスクロールできる最大量とする
		if (_card.IsClass)
		{
			// Class cards cap at 440. Other cards cap at 550 minus the detail backgrounds above
			// the section, and that cap is truncated to an int before the minimum.
			const float MAX_PANEL_HEIGHT = CLASS_BUFF_MAX_HEIGHT;
			maxHeight = Mathf.Min(MAX_PANEL_HEIGHT, maxHeight);
		}
		else 
		{
			// Example: a follower with backgrounds of 150 and 120 gets a cap of 550 - 150 - 120 =
			// 280.
			float MAX_PANEL_HEIGHT = (!_card.IsUnit) ? BUFF_WINDOW_MAX_HEIGHT - _nonFollowerPanel._bg.localSize.y : BUFF_WINDOW_MAX_HEIGHT - _followerEvoPanel._bg.localSize.y - _followerPanel._bg.localSize.y;
			maxHeight = Mathf.Min((int)MAX_PANEL_HEIGHT, maxHeight);
		}

		//ウィンドウの縦幅を調整する
		const float CLASS_BUFF_INTERVAL = 7;
		// The clip region's top edge is fixed near Y -398 and it grows downward. Example:
		// maxHeight 200 gives center Y -398 - 100 - 7 = -505 and height 202; the width reuses
		// LabelColliderSizeZ (500).
		_buffWindow.baseClipRegion = new Vector4(0, CLASS_BUFF_BOUNDARY_POSY - maxHeight / 2 - CLASS_BUFF_INTERVAL, LabelColliderSizeZ, maxHeight + 2);

		//下部背景画像の縦幅を調整する
		_buffPanelSprite.height = (int)maxHeight + CLASS_BUFF_HEIGHT_OFFSET;
		
		//下部背景画像のBoxColliderの縦幅を調整する
		_buffPanelColider.center = new Vector3(_buffPanelColider.center.x, -(maxHeight + CLASS_BUFF_HEIGHT_OFFSET) / 2);
		// With maxHeight 200 the background is 244 high, and the collider matches it: center Y
		// -122, height 244.
		_buffPanelColider.size = new Vector3(_buffPanelColider.size.x, CLASS_BUFF_HEIGHT_OFFSET + maxHeight);

		//スクロールバーのPosYを調整する
		_buffScrollBar.foregroundWidget.height = (int)maxHeight;
		// Scrollbar widgets get the same height and center on -maxHeight / 2 + 4, so 200 gives
		// -96.
		_buffScrollBar.foregroundWidget.transform.localPosition = new Vector3(_buffScrollBar.foregroundWidget.transform.localPosition.x, -maxHeight / 2 + CLASS_BUFF_SB_OFFSET);
		_buffScrollBar.backgroundWidget.height = (int)maxHeight;
		_buffScrollBar.backgroundWidget.transform.localPosition = new Vector3(_buffScrollBar.foregroundWidget.transform.localPosition.x, -maxHeight / 2 + CLASS_BUFF_SB_OFFSET);
	}

	/// <summary>
	/// Repositions the table one frame later, after NGUI has laid out the new children.
	/// </summary>
	private IEnumerator RepositionBuffTable ()
	{
		yield return null;

		BuffTable.Reposition();
	}

	/// <summary>
	/// Same as RepositionBuffTable but also resets the scroll position and scrollbars after the
	/// delay.
	/// </summary>
	private IEnumerator RepositionBuffContent()
	{
		yield return null;

		BuffTable.Reposition();
		_mainPanelScrollView.ResetPosition();
		_mainPanelScrollView.UpdateScrollbars();
	}

	/// <summary>
	/// Id 0 maps to a fixed system text; any other id looks up the card's name in the battle card
	/// master.
	/// </summary>
	private string GetBuffFromName(int baseCardID)
	{
		if (baseCardID == 0)
		{
			return Wizard.Data.SystemText.Get("BattleLog_0097");
		}

        return CardMaster.GetInstanceForBattle().GetCardParameterFromId(baseCardID).CardName;
	}

	//カードがDestroyされた時のイベント
	private void AddCardEvent (BattleCardBase card)
	{
		// The same handler covers every way a card leaves play (destroy, banish, return,
		// metamorphose, and retire for class cards), so the panel closes when its card goes away.
		if (card != null)
		{
			card.OnDestroy += OnDestroyCard;
			card.OnBanish += OnDestroyCard;
			card.OnReturnCard += OnDestroyCard;
			card.OnMetamorphose += OnDestroyCard;

			if (card.IsClass)
			{
				((ClassBattleCardBase)card).OnRetire += OnDestroyCard;
			}
		}
	}

	/// <summary>
	/// Mirrors AddCardEvent event for event; it must stay in step with it so no handler is left
	/// subscribed.
	/// </summary>
	private void RemoveCardEvent (BattleCardBase card)
	{
		if (card != null)
		{
			card.OnDestroy -= OnDestroyCard;
			card.OnBanish -= OnDestroyCard;
			card.OnReturnCard -= OnDestroyCard;
			card.OnMetamorphose -= OnDestroyCard;

			if (card.IsClass)
			{
				((ClassBattleCardBase)card).OnRetire -= OnDestroyCard;
			}
		}
	}

    //なんか余計なアニメーションと共に、詳細が表示されるので、やっとく。
    private VfxBase OnDestroyCard(BattleCardBase card, SkillProcessor skill)
    {
        // Events fire for whichever card raised them, so the panel hides only when it is the card
        // now shown; the hide runs as a Vfx, in order with the other effects.
        if (_card == card)
        {
            return InstantVfx.Create(() => Hide());
        }

        return NullVfx.GetInstance();
    }

	/// <summary>
	/// Only plays the common button sound.
	/// </summary>
	public void ShowKeySubPanel(int page)
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
	}

	public void HideKeySubPanel()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
	}

	/// <summary>
	/// A background tap clears the player's battle view only while a mulligan manager exists and
	/// the panel is shown.
	/// </summary>
	public void OnClickBg()
	{
		if (BattleMgrBase.GetIns().MulliganMgr != null && IsShow)
		{
			BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.AllClear(false);
		}
	}

	/// <summary>
	/// Consumes the first flag for this panel and passes the rest down the chain, in the same order
	/// as ShowList; an empty list leaves every panel unchanged.
	/// </summary>
	public void SetKeyBtnActive(List<bool> hasKeyword)
	{
		if(hasKeyword.Count == 0)
		{
			return;
		}
		_hasKeyword = hasKeyword[0];

		if (hasKeyword.Count > 1 && _nextPanel)
		{
			List<bool> nextList = new List<bool>(hasKeyword.GetRange(1, hasKeyword.Count - 1));
			_nextPanel.SetKeyBtnActive(nextList);
		}
	}

	/// <summary>
	/// Loads a card's header texture into headerUITexture. If the bundle is already loaded it is
	/// applied and the callback runs synchronously; otherwise the work is queued on a shared load
	/// for that asset path.
	/// </summary>
	public static void LoadCardHeaderTexture(int cardId, bool isUnit, UITexture headerUITexture, bool isEvolution = false, bool isBattleLogHeader = false, Action<Texture> cbOnLoaded = null)
	{
        CardMaster cardMaster = CardMaster.GetInstanceForBattle();
        CardParameter cardParameter = cardMaster.GetCardParameterFromId(cardId);

		ResourcesManager resMgr = Toolbox.ResourcesManager;
		// Example: ResourceCardId 123 gives header name 1231 for an evolved follower and 1230
		// otherwise; non-followers always use the 0 suffix.
		string cardNameBgPath = cardParameter.ResourceCardId.ToString();
		ResourcesManager.AssetLoadPathType resourceType = ResourcesManager.AssetLoadPathType.UnitHeader;
		ResourcesManager.AssetLoadPathType cardResourceType = ResourcesManager.AssetLoadPathType.UnitCardMaterial;

		// Cards whose base id passes the mutation check use the follower header and material paths
		// even when they are not units.
		if (isUnit || CardMaster.IsMutationCardCheck(cardMaster.GetCardParameterFromId(cardId).BaseCardId))
		{
			resourceType = ResourcesManager.AssetLoadPathType.UnitHeader;
			cardNameBgPath += isEvolution ? "1" : "0";

			cardResourceType = ResourcesManager.AssetLoadPathType.UnitCardMaterial;
		}
		else
		{
			resourceType = ResourcesManager.AssetLoadPathType.OtherHeader;
			cardNameBgPath += "0";

			cardResourceType = ResourcesManager.AssetLoadPathType.SpellCardMaterial;
		}

        // The bundle path is built from the resource id without the suffix, so base and evolved
        // headers of one card share a single load and queue entry.
        string cardAssetPath = resMgr.GetAssetTypePath(cardParameter.ResourceCardId.ToString(), cardResourceType, false);

        if (resMgr.IsLoadedAssetBundle(cardAssetPath))
        {
            Texture cardTexture = resMgr.LoadObject<Texture>(resMgr.GetAssetTypePath(cardNameBgPath, resourceType, true), true, false);
            headerUITexture.mainTexture = cardTexture;
            cbOnLoaded.Call(cardTexture);
        }
        else
        {
            // A new non-log request for the same asset stops the in-flight load and restarts it,
            // keeping its queued callbacks ahead of the new one, so the latest requester's header
            // is applied last; battle-log headers skip this and join the existing queue instead.
            List<Action> pendingActions = null;
            if (!isBattleLogHeader && loadHeaderCoroutine.ContainsKey(cardAssetPath))
            {
                pendingActions = loadHeaderCoroutine[cardAssetPath]._actions;
                Coroutine stopCoroutine = loadHeaderCoroutine[cardAssetPath]._coroutine;
                BattleCoroutine.GetInstance().StopCoroutine(stopCoroutine);
                loadHeaderCoroutine.Remove(cardAssetPath);
            }

            Action onLoadHeader = () =>
            {
                Texture cardTexture = resMgr.LoadObject<Texture>(resMgr.GetAssetTypePath(cardNameBgPath, resourceType, true), true, false);
                headerUITexture.mainTexture = cardTexture;
                cbOnLoaded.Call(cardTexture);
            };

            // An entry can only still exist here for a battle-log request, because non-log
            // requests removed it above; the callback then just joins the running load.
            if (loadHeaderCoroutine.ContainsKey(cardAssetPath))
            {
                loadHeaderCoroutine[cardAssetPath]._actions.Add(onLoadHeader);
            }
            else
            {
                // The new entry's list is any earlier callbacks followed by this one, and all of
                // them run in that order once the restarted load finishes.
                CoroutineActions coroutineActions = new CoroutineActions(onLoadHeader);
                if (pendingActions != null)
                {
                    coroutineActions._actions.InsertRange(0, pendingActions);
                }
                coroutineActions._coroutine = BattleCoroutine.GetInstance().StartCoroutine(resMgr.LoadAssetAsync(cardAssetPath, () =>
                {
                    foreach (Action action in coroutineActions._actions)
                    {
                        action();
                    }
                    // The entry is removed after its callbacks run, so a later request for the
                    // same path starts fresh or finds the bundle already loaded.
                    loadHeaderCoroutine.Remove(cardAssetPath);
                }));

                // The path is recorded in BattleListAssetPathList on every new load, including
                // restarts.
                Toolbox.ResourcesManager.BattleListAssetPathList.Add(cardAssetPath);

                loadHeaderCoroutine.Add(cardAssetPath, coroutineActions);
            }
        }
    }

	/// <summary>
	/// Loads a class character header by skin id. Unlike LoadCardHeaderTexture there is no
	/// loaded-bundle shortcut and no queue, so each call starts its own load and the callback
	/// always runs later.
	/// </summary>
	public static void LoadClassHeaderTexture(int cardId, UITexture headerUITexture, Action<Texture> cbOnLoaded = null)
	{
        ResourcesManager resMgr = Toolbox.ResourcesManager;
        ResourcesManager.AssetLoadPathType resourceType = ResourcesManager.AssetLoadPathType.UnitHeader;
		
		resourceType = ResourcesManager.AssetLoadPathType.ClassCharaHeader;

        int skinId = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(cardId).skin_id;
        // Skin ids below 10 get a leading zero: 7 gives log_class_07 and 12 gives log_class_12.
        string cardNameBgPath = skinId >= ClassIdUpperLimit ? "log_class_" + skinId : "log_class_0" + skinId;

		string cardAssetName = resMgr.GetAssetTypePath(cardNameBgPath, resourceType, false);
        BattleCoroutine.GetInstance().StartCoroutine(resMgr.LoadAssetAsync(cardAssetName, () =>
        {
            Texture cardTexture = resMgr.LoadObject<Texture>(resMgr.GetAssetTypePath(cardNameBgPath, resourceType, true), true, false);
            headerUITexture.mainTexture = cardTexture;
            cbOnLoaded.Call(cardTexture);

            Toolbox.ResourcesManager.BattleListAssetPathList.Add(cardAssetName);
        }));
	}

	/// <summary>
	/// Anchors the panel to the right or left screen edge; a panel without a UIAnchor on AnchorL,
	/// such as a chained one, is left alone.
	/// </summary>
	public void SetScreenPosition(bool right)
	{
		UIAnchor anchor = transform.Find("AnchorL").GetComponent<UIAnchor>();
		if (!anchor)
		{
			return;
		}

		if (right)
		{
			// The formula interpolates between the two right offsets by scale: scale is -0.3633
			// and offset is -0.0767, so a local scale of 1 gives -0.44 and 0.4 gives -0.222.
			float scale = (RIGHT_REL_OFFSET - RIGHT_REL_OFFSET_MIN) / (1 - MIN_SCALE);
			float offset = RIGHT_REL_OFFSET_MIN - scale * MIN_SCALE;
			anchor.relativeOffset.x = scale * transform.localScale.x + offset;
		}
		else
		{
			anchor.relativeOffset.x = 0;
		}

		anchor.side = right ? UIAnchor.Side.TopRight : UIAnchor.Side.TopLeft;
		anchor.enabled = true;
	}

	/// <summary>
	/// Replaces the screen anchor with a 1x1 widget whose top hangs 1 pixel below the parent's
	/// lowest visible widget, so chained panels stack downward.
	/// </summary>
	private void SetParent(DetailPanelControl parent)
	{
		_parentPanel = parent;

		GameObject anchorObj = transform.Find("AnchorL").gameObject;
		
		UIAnchor anchor = anchorObj.GetComponent<UIAnchor>();
		if (anchor)
		{
			// The UIAnchor is removed so it stops placing AnchorL; after this only the widget
			// anchor positions it.
			Destroy(anchor);
		}
		UIWidget widget = NGUITools.AddMissingComponent<UIWidget>(anchorObj);

		widget.height = 1;
		widget.width = 1;

		UIWidget parentWidget = _parentPanel.GetLastBottomWidget();
        widget.topAnchor.target = parentWidget.transform;
        widget.topAnchor.absolute = 1;
    }

	/// <summary>
	/// The lowest visible part, checked in order: the buff background, then the non-follower
	/// background, then the evolve background, else the normal follower background.
	/// </summary>
	private UIWidget GetLastBottomWidget()
	{
		if (_buffPanelSprite.gameObject.activeInHierarchy)
		{
			return _buffPanelSprite;
		}
		
		if (_nonFollowerPanel._bg.gameObject.activeInHierarchy)
		{
            return _nonFollowerPanel._bg;
        }

        if (_followerEvoPanel._bg.gameObject.activeInHierarchy)
        {
            return _followerEvoPanel._bg;
        }

        return _followerPanel._bg;
    }

	/// <summary>
	/// Re-targets the chain anchor only when the parent's lowest widget has changed, since
	/// reassigning would reset the anchor's position.
	/// </summary>
	private void UpdateParentAnchor()
	{
		if(_parentPanel)
		{
			GameObject anchorObj = transform.Find("AnchorL").gameObject;
			UIWidget widget = NGUITools.AddMissingComponent<UIWidget>(anchorObj);

			UIWidget bottomWidget = _parentPanel.GetLastBottomWidget();
			if (bottomWidget != widget.topAnchor.target)
			{
				widget.height = 1;
				widget.width = 1;
				widget.topAnchor.target = bottomWidget.transform;
				widget.ResetAndUpdateAnchors();
				widget.topAnchor.absolute = 0;
				widget.topAnchor.relative = 0;

				Vector3 pos = anchorObj.transform.localPosition;
				// After the anchor update, X is copied from the parent's AnchorL so the chained
				// panel stays aligned with its parent horizontally.
				pos.x = _parentPanel.transform.Find("AnchorL").localPosition.x;

				anchorObj.transform.localPosition = pos;
			}
		}
	}

	/// <summary>
	/// Scales the panel by percent / 100 and moves its screen anchor with the scale; chained panels
	/// get the same percent.
	/// </summary>
	public void SetSize(float percent)
	{
		float scale = percent / 100;
		transform.localScale = new Vector3(scale, scale, scale);

		UIAnchor anchor = transform.Find("AnchorL").GetComponent<UIAnchor>();
		if (anchor)
		{
			float calcedScale;
			float offset;
			// The right-side relative X is only set for a top-right anchor, using the same
			// interpolation as SetScreenPosition.
			if (anchor.side == UIAnchor.Side.TopRight)
			{
				calcedScale = (RIGHT_REL_OFFSET - RIGHT_REL_OFFSET_MIN) / (1 - MIN_SCALE);
				offset = RIGHT_REL_OFFSET_MIN - calcedScale * MIN_SCALE;
				anchor.relativeOffset.x = calcedScale * transform.localScale.x + offset;
			}

			anchor.relativeOffset.y = 0;

			// The top pixel offset is linear in scale: calcedScale is about 106.67 and offset
			// about -72.67, so scale 1 gives 34, 0.7 gives 2 and 0.4 gives -30.
			calcedScale = (TOP_PIXEL_OFFSET - TOP_PIXEL_OFFSET_MIN) / (1 - MIN_SCALE);
			offset = TOP_PIXEL_OFFSET_MIN - calcedScale * MIN_SCALE;
			anchor.pixelOffset.y = calcedScale * scale + offset;
			anchor.enabled = true;
		}

		if (_nextPanel)
		{
			_nextPanel.SetSize(percent);
		}
	}

	/// <summary>
	/// Shows the evolve keyboard-selection frame; when no frame is assigned this and
	/// HideKeyboardSelectEvolveFrame do nothing.
	/// </summary>
	public void ShowKeyboardSelectEvolveFrame()
	{
		if(EvoKeyboardSelectFrame!=null)
			EvoKeyboardSelectFrame.SetActive(true);
	}
	public void HideKeyboardSelectEvolveFrame()
	{
		if (EvoKeyboardSelectFrame != null)
			EvoKeyboardSelectFrame.SetActive(false);
	}
}
