/*
 * Builds a settings dialog as a scrolling list of NGUI items (toggles, sliders, selects, labels
 * and button grids) made from prefabs, choosing which items to add from the Type passed to Create
 * and, for the normal type, from the current scene and feature flags. Most items take their start
 * value from PlayerPrefsWrapper, user_config or a manager, and most change callbacks write the new
 * value back and apply it at once. Items are kept in m_dicItems by ID so that callbacks can find
 * related items and grey them out or correct them, as the mouse shortcut selects do to avoid
 * sharing a button. Invite flags are recorded at the end of Create and compared again in
 * OnDestroy, which sends an update task only when one of them changed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard.Dialog.Setting
{
	public class SettingBase : MonoBehaviour
	{
		/// <summary>
		/// Keys for m_dicItems, and also the GameObject name of each created item (id.ToString());
		/// SetShortcut compares item.name against these names to tell which select it is
		/// refreshing. Because items are added with Dictionary.Add, each ID can be created at most
		/// once per dialog instance.
		/// </summary>
		public enum ID
		{
			SOUND,
			BGM,
			SE,
			VOICE,
			MOVIE_SUBTITLES,	// ムービー字幕
			BATTLE_EFFECT_DISPLAY,
			LEADER_ANIMATION_DISPLAY,
			PREDICTION_ICONS_DISPLAY,
			TURN_END_CONFIRM,
			EVOLVE_CONFIRM,
			FIXEDUSE_COST_INFO,
			OPPONENT_MESSAGE_DISPLAY,
			OPPONENT_SHOW_DEFAULT_SKIN,
			SHOW_FOIL_CARD_ANIMATION,
			SELECT_WSS,
			PURCHASE_ALERT,
			SCREEN_FIX,
			INVITATION_FRIEND_ROOM,
			INVITATION_IN_BATTLE,
			INVITATION_IN_OFFLINE,
			SHOW_PANEL_ALWAYS,
			SHOW_SIDE_LOG,
			AUTO_MESSAGE,
			SIMPLE_STAGE,
			ENEMYNAME_DISPLAY,
			// VideoHosting（共通）
			RECORD_MODE,
			RECORD_UPLOAD,
			RECORD_WATCH,
			// VideoHosting（録画メニュー）
			RECORD_PAUSE,
			RECORD_RESUME,
			RECORD_STOP,
			RECORD_FACECAMERA,
			RECORD_MICROPHONE,
			RECORD_MICROPHONE_GAIN,
			RECORD_PAUSE_IN_MENU,
			RECORD_BUTTON_GRID,
			// VideoHosting（投稿メニュー）
			PUBLISH_MODE,

			PLAY_SOUND_IN_BG,
			FULLSCREEN,
			RESOLUTION,
			FPS,
			MOUSE_CONTROL,
			MOUSE_SHORTCUT_PLAY,
			MOUSE_SHORTCUT_EVOLUTION,
			MOUSE_SHORTCUT_DETAIL,
			BATTLE_DETAIL_PANEL_SIZE,
			KEYBOARD_CONTROL,
			KEYBOARD_SHORTCUT_EVOLUTION,
			KEYBOARD_SHORTCUT_SPACE
		}

		/// <summary>
		/// The order matches _mouseShortcuts, so an enum value doubles as the index into the
		/// select's option list and as the int stored in PlayerPrefsWrapper. Example: MiddleClick
		/// is 3, which is the fourth option key.
		/// </summary>
		public enum Shortcut
		{
			Off = 0,
			RightClick,
			DoubleClick,
			MiddleClick
		}
		/// <summary>
		/// The first four values match the four keys in _mouseShortcutsDetail by index, so Auto (3)
		/// is the last option; SetShortcutDetail relies on this when it picks PossibleValues.Count
		/// - 1 as the fallback.
		/// </summary>
		public enum ShortcutDetail
		{
			RightClick = 0,
			MiddleClick,
			LongPress,
			Auto,
			DoubleClick
		}

		/// <summary>
		/// Lazily loaded: the first read casts the stored int to Shortcut and caches it in the
		/// static nullable field, and later reads return the cache without reading prefs again. The
		/// private setter persists first and then updates the cache, so only this class changes the
		/// value and both copies stay equal.
		/// </summary>
		public static Shortcut ShortcutPlay
		{
			get
			{
				if (!_shortcutPlay.HasValue)
				{
					_shortcutPlay = (Shortcut)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.MOUSE_SHORTCUT_PLAY);
				}
				return _shortcutPlay.Value;
			}
			private set
			{
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.MOUSE_SHORTCUT_PLAY, (int)value);
				_shortcutPlay = value;
			}
		}
		/// <summary>
		/// Same lazy-load and write-through pattern as ShortcutPlay, backed by _shortcutEvolution
		/// and MOUSE_SHORTCUT_EVOLUTION.
		/// </summary>
		public static Shortcut ShortcutEvolution
		{
			get
			{
				if (!_shortcutEvolution.HasValue)
				{
					_shortcutEvolution = (Shortcut)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.MOUSE_SHORTCUT_EVOLUTION);
				}
				return _shortcutEvolution.Value;
			}
			private set
			{
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.MOUSE_SHORTCUT_EVOLUTION, (int)value);
				_shortcutEvolution = value;
			}
		}
		/// <summary>
		/// Same lazy-load and write-through pattern, but cast to ShortcutDetail and backed by
		/// _shortcutDetail and MOUSE_SHORTCUT_DETAIL.
		/// </summary>
		public static ShortcutDetail ShortcutDetailPanel
		{
			get
			{
				if (!_shortcutDetail.HasValue)
				{
					_shortcutDetail = (ShortcutDetail)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.MOUSE_SHORTCUT_DETAIL);
				}
				return _shortcutDetail.Value;
			}
			private set
			{
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.MOUSE_SHORTCUT_DETAIL, (int)value);
				_shortcutDetail = value;
			}
		}

		/// <summary>
		/// Voice clip loaded in Start, played when the voice slider drag ends, and unloaded in
		/// OnDestroy; the three uses must keep the same name.
		/// </summary>
		private const string VOICE_NAME = "vo_test_01";

		private const int RES_MAX_WIDTH = 1920;

		/// <summary>
		/// Candidate window sizes as "width×height" strings; CreateSelectResolution and its
		/// callback split them on the '×' character and parse both halves as ints, so every entry
		/// must keep exactly that shape.
		/// </summary>
		private readonly List<string> _resolutions = new List<string>()
		{ "1024×768", "1280×720", "1280×800", "1280×960", "1360×768", "1600×900", "1600×1200", "1680×1050", "1920×1080", "1920×1200" };
		/// <summary>
		/// Size that the fullscreen toggle passes to ChangeResolution; the resolution select
		/// overwrites it on each change so that switching fullscreen keeps the chosen size.
		/// </summary>
		private float _wantedScreenWidth = Screen.width;
		private float _wantedScreenHeight = Screen.height;
		/// <summary>
		/// SystemText keys for the frame rate select; the stored FRAMERATE pref is an index into
		/// this list, and index 0 is applied as 30 fps while any other index is applied as 60.
		/// </summary>
		private List<string> _fpsOptions = new List<string>() { "OtherConfig_0046", "OtherConfig_0047" };

		/// <summary>
		/// SystemText keys for the play and evolution shortcut selects, in Shortcut enum order.
		/// </summary>
		private List<string> _mouseShortcuts = new List<string>()
		{ "OtherConfig_0042", "OtherConfig_0043", "OtherConfig_0044", "OtherConfig_0052" };
		/// <summary>
		/// SystemText keys for the detail panel shortcut select, in ShortcutDetail order for the
		/// first four enum values.
		/// </summary>
		private List<string> _mouseShortcutsDetail = new List<string>()
		{ "OtherConfig_0043", "OtherConfig_0052", "OtherConfig_0053", "OtherConfig_0054" };
		/// <summary>
		/// Title offset for items shown as children of another setting (invite sub-options, mouse
		/// shortcuts, keyboard shortcuts and recording options).
		/// </summary>
		private static readonly Vector3 CHILD_STATE_LABEL_POS = new Vector3(-297.0f, 0.0f, 0.0f);
		/// <summary>
		/// Static so that the static GetBattleDetailPanelSizePercent can read it; the pref
		/// BATTLE_DETAIL_PANEL_SIZE stores an index into this list, and every entry must end in a
		/// single '%' for the parse there to work.
		/// </summary>
		private static List<string> _battleDetailSizes = new List<string>() { "100%", "90%", "80%", "70%", "60%", "50%" };

		private static readonly Vector3 PUBLISHMODE_STATELABEL_POS = new Vector3(80.0f, 0.0f, 0.0f);	// 状態ラベルのローカル座標
		private static readonly Vector3 PUBLISHMODE_TOGGLE_POS = new Vector3(275.0f, 0.0f, 0.0f);		// トグルのローカル座標
		private static readonly Vector3 RECORDMODE_STATELABEL_POS = new Vector3(80.0f, 0.0f, 0.0f);		// 状態ラベルのローカル座標
		private static readonly Vector3 RECORDMODE_TOGGLE_POS = new Vector3(275.0f, 0.0f, 0.0f);		// トグルのローカル座標
		/// <summary>
		/// Offsets for the icon sprite and label inside the record pause/resume and stop buttons.
		/// </summary>
		private static readonly Vector3 SPRITE_POS_RECORD_PLAYPAUSE = new Vector3(-93, 0f, 0f);
		private static readonly Vector3 SPRITE_POS_RECORD_STOP = new Vector3(-93, 0f, 0f);
		private static readonly Vector3 LABEL_POS_RECORD_PLAYPAUSE = new Vector3(20, 0f, 0f);
		private static readonly Vector3 LABEL_POS_RECORD_STOP = new Vector3(20, 0f, 0f);

		/// <summary>
		/// Prefabs assigned in the inspector; m_scrollView is the parent for most items, while grid
		/// buttons are parented under a grid instead.
		/// </summary>
		[SerializeField] private GameObject m_scrollView = null;
		[SerializeField] private GameObject m_itemToggle = null;
		[SerializeField] private GameObject m_itemSlider = null;
		[SerializeField] private GameObject m_itemGrid = null;
		[SerializeField] private GameObject m_itemLabel = null;
		[SerializeField] private GameObject m_itemButton = null;
        [SerializeField] private GameObject _itemSelect = null;
        /// <summary>
        /// Set by Create; it selects which group of items is built.
        /// </summary>
        private Type m_type = Type.NORMAL;

		/// <summary>
		/// Invite flags as they were when Create finished; OnDestroy compares them with user_config
		/// to decide whether the server needs an update.
		/// </summary>
		private bool _startInvitationFriendRoom = false;
		private bool _startInvitationInBattle = false;
		private bool _startInvitationInOffline = false;

		/// <summary>
		/// Every created item by ID; FindItem returns null for IDs that were not created for this
		/// Type or scene.
		/// </summary>
		private Dictionary<ID, Item> m_dicItems = new Dictionary<ID, Item>();
		/// <summary>
		/// Static, so the cached shortcut values are shared by all instances of the dialog and
		/// survive between dialog openings.
		/// </summary>
		private static Shortcut? _shortcutPlay;
		private static Shortcut? _shortcutEvolution;
		private static ShortcutDetail? _shortcutDetail;

		/// <summary>
		/// Passed to Create to choose which group of items the dialog builds.
		/// </summary>
		public enum Type
		{
			NORMAL,
			SCENARIO,
			VIDEOHOSTING_SETTING_RECORD,
			VIDEOHOSTING_SETTING_PUBLISH,
			VIDEOHOSTING_MENU_RECORD,
			VIDEOHOSTING_MENU_PUBLISH,
		};

		/// <summary>
		/// Loads the preview voice so the voice slider can play it when a drag ends.
		/// </summary>
		private void Start()
		{
			GameMgr.GetIns().GetSoundMgr().LoadVoice(VOICE_NAME);
		}

		/// <summary>
		/// 生成
		/// </summary>
		/// <param name="type"></param>
		public void Create(Type type)
		{
			// The type is stored first; then one branch adds items, and the order of the Create*
			// calls is the order in which children are added to the scroll view.
			this.m_type = type;

			/////////////////////////////////////////////
			//	ノーマルタイプ
			/////////////////////////////////////////////
			if (m_type == Type.NORMAL)
			{
				// Some items are hidden while the battle scene is open, such as foil animation,
				// the opponent default skin option and the invite toggles.
				bool dispGimmick = UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.Battle;

				// The display settings come first; the separator flag passed to each Create* call
				// only controls whether that item shows its separator line.
				CreateSelectResolution(true);
				CreateToggle_Fullscreen(true);
				CreateSelect_Fps(true);
				CreateBattleDetailPanelSize(true);
				CreateToggle_BattleEffectDisplay(true);
				if (dispGimmick)
				{
					CreateToggle_FoilCardAnimation(true);
				}
				CreateToggle_LeaderAnimation(true);
				CreateToggle_TurnEndConfirm(true);
				CreateToggle_EvolveConfirm(true);
				CreateToggle_FixedUseCostInfo(true);
				CreateToggle_ShowSideLog(true);
				CreateToggle_OpponentMessageDisplay(true);
				if (dispGimmick)
				{
					CreateToggle_OpponentShowDefaultSkin(true);
				}
				// The prediction icon option is only built while the prediction feature flag is
				// on, so FindItem(PREDICTION_ICONS_DISPLAY) returns null otherwise.
				if (Prediction._isFeatureEnabled)
				{
					CreateToggle_PredictionIconDisplay(true);
				}

				// The WSS and purchase alert options are only offered when the dialog is opened
				// from MyPage.
				if (ToolboxGame.UIManager.IsCurrentScene(UIManager.ViewScene.MyPage))
				{
					CreateToggle_Wss(true);
					CreateToggle_PurchaseAlert(true);
				}

				// The mouse control toggle is created before the three shortcut selects, but its
				// callback only looks them up when it fires, by which time all of them exist; the
				// play and evolution selects are created before the detail select because their
				// setup reads ShortcutDetailPanel through SetShortcut.
				CreateMouseControl(true);
				CreateMouseShortcutPlay(false);
				CreateMouseShortcutEvolution(false);
				CreateMouseShortcutDetail(true);

				// The invite sub-option toggle is created after the friend room toggle, so the
				// friend room callback can adjust its looks later through FindItem.
				if (dispGimmick)
				{
					CreateToggle_InvitationFriendRoom(true);
					CreateToggle_InvitationInBattle(true);
				}

				// CreateSoundItem adds the mute toggle and the three volume sliders and links them
				// together.
				CreateToggle_PlayMusicInBackground(true);
				CreateToggle_MovieSubtitles(true);
				CreateSoundItem();
			}
			/// <summary>
			/// シナリオタイプ
			/// </summary>
			else if (m_type == Type.SCENARIO)
			{
				// The scenario dialog shows only auto message, movie subtitles and the sound
				// group.
				CreateToggle_AutoMessage(true);
				CreateToggle_MovieSubtitles(true);
				CreateSoundItem();
			}
			/// <summary>
			/// VideoHosting（録画設定）
			/// </summary>
			else if (m_type == Type.VIDEOHOSTING_SETTING_RECORD)
			{
				// VideoHosting dialogs get their items only from the four type-specific methods.
				CreateVideoHostingSettingRecord();
			}
			/// <summary>
			/// VideoHosting（投稿設定）
			/// </summary>
			else if (m_type == Type.VIDEOHOSTING_SETTING_PUBLISH)
			{
				CreateVideoHostingSettingPublish();
			}
			/// <summary>
			/// VideoHosting（録画メニュー）
			/// </summary>
			else if (m_type == Type.VIDEOHOSTING_MENU_RECORD)
			{
				CreateVideoHostingMenuRecord();
			}
			/// <summary>
			/// VideoHosting（投稿メニュー）
			/// </summary>
			else if (m_type == Type.VIDEOHOSTING_MENU_PUBLISH)
			{
				CreateVideoHostingMenuPublish();
			}
			// Taken after the items are built and for every Type, so OnDestroy only sees changes
			// the user made while the dialog was open.
			_startInvitationFriendRoom = Data.Load.data.user_config.ReceivedInvite;
			_startInvitationInBattle = Data.Load.data.user_config.ReceivedInviteInBattle;
			_startInvitationInOffline = Data.Load.data.user_config.ReceivedInviteInOffline;
		}

		/// <summary>
		/// Frees the preview voice and then, if any invite flag differs from its snapshot, sends
		/// the current values to the server.
		/// </summary>
		void OnDestroy()
		{
			GameMgr.GetIns().GetSoundMgr().UnloadVoice(VOICE_NAME);

			// The user_config fields are changed directly by the invite toggle callbacks, so
			// comparing them here detects any change made while the dialog was open; if nothing
			// changed, no request is sent.
			if (_startInvitationFriendRoom != Data.Load.data.user_config.ReceivedInvite ||
				_startInvitationInBattle != Data.Load.data.user_config.ReceivedInviteInBattle ||
				_startInvitationInOffline != Data.Load.data.user_config.ReceivedInviteInOffline
			)
			{
				// The task carries all three current flags, not only the one that changed.
				InviteConfigUpdateTask task = new InviteConfigUpdateTask();
				task.SetParameter(
					Data.Load.data.user_config.ReceivedInvite,
					Data.Load.data.user_config.ReceivedInviteInBattle,
					Data.Load.data.user_config.ReceivedInviteInOffline);

				// The coroutine runs on the UIManager instead of this component, because Unity
				// stops coroutines owned by a behaviour that is being destroyed.
				UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task));
			}
		}

		/// <summary>
		/// Builds the mute toggle followed by BGM, SE and voice sliders, then links them so that
		/// the sliders' looks follow the toggle.
		/// </summary>
		private void CreateSoundItem()
		{
			ItemToggle soundToggle = CreateToggle_Sound(true);
			ItemSlider bgmSlider = AddSlider_BGM(false);
			ItemSlider seSlider = AddSlider_SE(false);
			ItemSlider voiceSlider = AddSlider_Voice(false);

			// The toggle value is true when sound is on (it is the inverse of SOUND_MUTE), so the
			// sliders look normal when sound is on and are drawn in their other look when it is
			// muted.
			soundToggle.AddChangeCallback(() => {
				bool toggleValue = soundToggle.GetValue();
				bgmSlider.SetLooks(toggleValue);
				seSlider.SetLooks(toggleValue);
				voiceSlider.SetLooks(toggleValue);
			});
		}
		
		/// <summary>
		/// Returns null instead of throwing for IDs that were not built; callers that cast and use
		/// the result directly need the item to exist for the current Type.
		/// </summary>
		public Item FindItem(ID id)
		{
			if (!m_dicItems.ContainsKey(id))
			{
				return null;
			}
			return m_dicItems[id];
		}

		/// <summary>
		/// Instantiates the toggle prefab under the scroll view, links it to the UIScrollView and
		/// registers it under its ID.
		/// </summary>
		private ItemToggle CreateToggle(ID id, bool isDispSeparatorLine)
		{
			ItemToggle item = NGUITools.AddChild(m_scrollView, m_itemToggle).GetComponent<ItemToggle>(); ;
            item.SetScrollView(m_scrollView.GetComponent<UIScrollView>());
			// The name is id.ToString(), which SetShortcut later compares to find out which select
			// it is handling.
			item.name = id.ToString();
			item.SetActive_SeparatorLine(isDispSeparatorLine);
			// Dictionary.Add throws if the ID is already present, so building the same item twice
			// in one dialog fails here.
			m_dicItems.Add(id, item);
			return item;
		}

		/// <summary>
		/// Same steps as CreateToggle but with the slider prefab.
		/// </summary>
		private ItemSlider CreateSlider(ID id, bool isDispSeparatorLine)
		{
            ItemSlider item = NGUITools.AddChild(m_scrollView, m_itemSlider).GetComponent<ItemSlider>(); ;
            item.SetScrollView(m_scrollView.GetComponent<UIScrollView>());
			item.name = id.ToString();
			item.SetActive_SeparatorLine(isDispSeparatorLine);
			m_dicItems.Add(id, item);
			return item;
		}

		/// <summary>
		/// Takes an explicit parent and does not link a scroll view, unlike the toggle, slider and
		/// select factories.
		/// </summary>
		private ItemGrid CreateGrid(ID id, bool isDispSeparatorLine, GameObject parent)
		{
			ItemGrid item = NGUITools.AddChild(parent, m_itemGrid).GetComponent<ItemGrid>();
			item.name = id.ToString();
			item.SetActive_SeparatorLine(isDispSeparatorLine);
			m_dicItems.Add(id, item);
			return item;
		}

		/// <summary>
		/// Used for buttons placed inside a grid, so the parent is the grid's UIGrid object rather
		/// than the scroll view.
		/// </summary>
		private ItemButton CreateButton(ID id, bool isDispSeparatorLine, GameObject parent)
		{
			ItemButton item = NGUITools.AddChild(parent, m_itemButton).GetComponent<ItemButton>();
			item.name = id.ToString();
			item.SetActive_SeparatorLine(isDispSeparatorLine);
			m_dicItems.Add(id, item);
			return item;
		}

		/// <summary>
		/// Label items are parented to the scroll view and, unlike the toggle, slider and select
		/// factories, are not linked to the UIScrollView.
		/// </summary>
		private ItemLabel CreateLabel(ID id, bool isDispSeparatorLine)
		{
			ItemLabel item = NGUITools.AddChild(m_scrollView, m_itemLabel).GetComponent<ItemLabel>();
			item.name = id.ToString();
			item.SetActive_SeparatorLine(isDispSeparatorLine);
			m_dicItems.Add(id, item);
			return item;
		}

		/// <summary>
		/// Uses the _itemSelect prefab; select items get their option lists from the caller after
		/// creation.
		/// </summary>
		private ItemSelect CreateSelect(ID id, bool isDispSeparatorLine)
		{
			ItemSelect item = NGUITools.AddChild(m_scrollView, _itemSelect).GetComponent<ItemSelect>();
            item.SetScrollView(m_scrollView.GetComponent<UIScrollView>());
            item.name = id.ToString();
			item.SetActive_SeparatorLine(isDispSeparatorLine);
			m_dicItems.Add(id, item);
			return item;
		}

		/// <summary>
		/// Typical toggle pattern: title from SystemText, start value from a PlayerPrefsWrapper
		/// bool, and a change callback that writes the new state back to the same key.
		/// </summary>
		private ItemToggle CreateToggle_BattleEffectDisplay(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.BATTLE_EFFECT_DISPLAY, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0010"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_BATTLE_EFFECT), true);
			item.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_BATTLE_EFFECT, item.GetValue());
			});
			return item;
		}

		/// <summary>
		/// Built only outside battle; stores the foil card animation flag.
		/// </summary>
		private ItemToggle CreateToggle_FoilCardAnimation(bool isDispSeparatorLine)
		{
			var systemText = Data.SystemText;
			var item = CreateToggle(ID.SHOW_FOIL_CARD_ANIMATION, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0067"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_FOIL_CARD_ANIMATION), true);
			item.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_FOIL_CARD_ANIMATION, item.GetValue());
			});
			return item;
		}

		/// <summary>
		/// Besides storing the flag, this toggle also applies it at once to both leader characters
		/// when changed during a battle.
		/// </summary>
		private ItemToggle CreateToggle_LeaderAnimation(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.LEADER_ANIMATION_DISPLAY, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0031"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION), true);

			item.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION, item.GetValue());
				// Outside battle only the pref changes, and the battle presumably reads it when it
				// starts.
				if (ToolboxGame.UIManager.IsCurrentScene(UIManager.ViewScene.Battle))
				{
					// The value is read into a local now, so the queued effect applies the state
					// that was chosen at the moment of the change, even if it runs later.
					bool isAnimation = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION);
					// Queued as a sequential effect so that the animation switch happens in order
					// with other battle effects rather than in the middle of one; the Class casts
					// assume both sides use ClassBattleCardBase.
					BattleMgrBase.GetIns().VfxMgr.RegisterSequentialVfx(Wizard.Battle.View.Vfx.InstantVfx.Create(() =>
					{
						var playerClass = (Wizard.Battle.Model.ClassBattleCardBase)BattleMgrBase.GetIns().BattlePlayer.Class;
						playerClass.ClassBattleCardView.ClassCharacter.SetAnimationEnable(isAnimation);
						var enemyClass = (Wizard.Battle.Model.ClassBattleCardBase)BattleMgrBase.GetIns().BattleEnemy.Class;
						enemyClass.ClassBattleCardView.ClassCharacter.SetAnimationEnable(isAnimation);
					}));
				}
			});
			return item;
		}

		private ItemToggle CreateToggle_TurnEndConfirm(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.TURN_END_CONFIRM, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0004"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.CONFIRM_TURN_END), true);
			item.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.CONFIRM_TURN_END, item.GetValue());
			});
			return item;
		}

		private ItemToggle CreateToggle_EvolveConfirm(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.EVOLVE_CONFIRM, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0025"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.CONFIRM_EVOLVE), true);
			item.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.CONFIRM_EVOLVE, item.GetValue());
			});
			return item;
		}

		/// <summary>
		/// Switches the hand cost display; a change during battle re-lays out both hands at once.
		/// </summary>
		private ItemToggle CreateToggle_FixedUseCostInfo(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.FIXEDUSE_COST_INFO, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0059"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.FIXEDUSE_COST_INFO), true);
			item.AddChangeCallback(() =>
			{
				// Returns early when the toggle already matches the stored value, so repeated
				// change events cause no re-layout.
				if (item.GetValue() == PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.FIXEDUSE_COST_INFO))
				{
					return;
				}
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.FIXEDUSE_COST_INFO, item.GetValue());
				// Only applied when a battle manager exists; outside battle storing the flag is
				// enough.
				if (BattleMgrBase.GetIns() != null)
				{
					ApplyFixedUseCostInfo(BattleMgrBase.GetIns().BattlePlayer);
					ApplyFixedUseCostInfo(BattleMgrBase.GetIns().BattleEnemy);
				}
			});
			return item;
		}

		/// <summary>
		/// Re-applies the stored cost display mode to one side's hand, returning early for a null
		/// side.
		/// </summary>
		private void ApplyFixedUseCostInfo(BattlePlayerBase battlePlayer)
		{
			if (battlePlayer == null)
			{
				return;
			}
			Wizard.Battle.View.HandParameter.IconLayout iconLayout = Wizard.Battle.View.BattleCardView.GetCurrentIconLayout();
			// On selects USE_COST arrangement and off selects PRODUCT_CODE; the pref is read again
			// here, so it must be written before this method is called.
			HandControl.ArrangeType arrangeType = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.FIXEDUSE_COST_INFO) ? HandControl.ArrangeType.USE_COST : HandControl.ArrangeType.PRODUCT_CODE;
			// Order matters: the cost view strategy and icon positions are refreshed before the
			// hand is re-arranged, and the card cost update runs last as an immediate effect.
			battlePlayer.UpdateHandCostViewStrategy();
			battlePlayer.InitHandParameterIconPos(iconLayout);
			battlePlayer.BattleView.HandView.ChangeArrangeType(arrangeType);
			battlePlayer.BattleMgr.VfxMgr.RegisterImmediateVfx(battlePlayer.UpdateHandCardsCost(false));
		}

		/// <summary>
		/// Stores the flag under SHOW_OPPONENT_EMOTE.
		/// </summary>
		private ItemToggle CreateToggle_OpponentMessageDisplay(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.OPPONENT_MESSAGE_DISPLAY, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0005"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_OPPONENT_EMOTE), true);
			item.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_OPPONENT_EMOTE, item.GetValue());
			});
			return item;
		}

		/// <summary>
		/// Built only outside battle.
		/// </summary>
		private ItemToggle CreateToggle_OpponentShowDefaultSkin(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.OPPONENT_SHOW_DEFAULT_SKIN, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0066"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_OPPONENT_DEFAULT_SKIN), true);
			item.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_OPPONENT_DEFAULT_SKIN, item.GetValue());
			});
			return item;
		}

		/// <summary>
		/// When changed during battle, refreshes the status panels of both sides straight away.
		/// </summary>
		private ItemToggle CreateToggle_ShowPanelAlways(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.SHOW_PANEL_ALWAYS, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0061"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_PANEL_ALWAYS), true);

			item.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_PANEL_ALWAYS, item.GetValue());
				// The player side is refreshed with true and the enemy side with false in
				// UpdateStatusPanelOnBattle.
				if (BattleMgrBase.GetIns() != null)
				{
					BattleMgrBase.GetIns().BattlePlayer.StatusPanelControl.ShowStatusPanelOnBattle();
					BattleMgrBase.GetIns().BattleEnemy.StatusPanelControl.ShowStatusPanelOnBattle();

					(BattleMgrBase.GetIns().BattlePlayer._classInfomationUI as Wizard.Battle.UI.ClassInfomationUIBase).UpdateStatusPanelOnBattle(true);
					(BattleMgrBase.GetIns().BattleEnemy._classInfomationUI as Wizard.Battle.UI.ClassInfomationUIBase).UpdateStatusPanelOnBattle(false);
				}
			});
			return item;
		}

		/// <summary>
		/// Stores the side log flag; no immediate effect is applied.
		/// </summary>
		private ItemToggle CreateToggle_ShowSideLog(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.SHOW_SIDE_LOG, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0062"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_SIDE_LOG), true);

			item.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_SIDE_LOG, item.GetValue());
			});
			return item;
		}

		/// <summary>
		/// Built only from MyPage; after saving it calls CustomPreference.SetOptionalNodeSceme so
		/// that the change takes effect.
		/// </summary>
		private ItemToggle CreateToggle_Wss(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.SELECT_WSS, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0060"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.IS_SELECT_WSS), true);
			item.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.IS_SELECT_WSS, item.GetValue());
				// Called after the pref is written, so it sees the new value.
				Cute.CustomPreference.SetOptionalNodeSceme();
			});
			return item;
		}

		/// <summary>
		/// Built only from MyPage; stores the purchase alert flag.
		/// </summary>
		private ItemToggle CreateToggle_PurchaseAlert(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.PURCHASE_ALERT, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0065"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.PURCHASE_ALERT), true);
			item.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.PURCHASE_ALERT, item.GetValue());
			});
			return item;
		}

		/// <summary>
		/// Stores the prediction icon flag.
		/// </summary>
		private ItemToggle CreateToggle_PredictionIconDisplay(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.PREDICTION_ICONS_DISPLAY, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0028"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_PREDICTION_ICONS), true);
			item.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_PREDICTION_ICONS, item.GetValue());
			});
			return item;
		}

		/// <summary>
		/// Saves the orientation flag and then asks UIManager to apply it.
		/// </summary>
		private ItemToggle CreateToggle_ScreenFix(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.SCREEN_FIX, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0011"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.DEVICE_ORIENTATION), true);
			item.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.DEVICE_ORIENTATION, item.GetValue());
				UIManager.GetInstance().SetDeviceOrientation();
			});
			return item;
		}

		/// <summary>
		/// Parent invite toggle: its value lives in user_config, not in prefs, and its state
		/// controls the look of the in-battle and offline sub-options.
		/// </summary>
		private ItemToggle CreateToggle_InvitationFriendRoom(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.INVITATION_FRIEND_ROOM, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0037"));
			item.SetValue(Data.Load.data.user_config.ReceivedInvite, true);
			item.AddChangeCallback(() =>
			{
				// Writes to the loaded user config only; the server is updated later by OnDestroy.
				Data.Load.data.user_config.ReceivedInvite = item.GetValue();
				SetRelationFriendRoomToggleLook(item);
			});
			// Called once at creation too, so the sub-options start with looks that match the
			// saved value if they already exist.
			SetRelationFriendRoomToggleLook(item);
			return item;
		}

		/// <summary>
		/// Both sub-options follow the parent toggle; _SetItemToggleLooks skips any ID that was not
		/// created.
		/// </summary>
		private void SetRelationFriendRoomToggleLook(ItemToggle friendRoomToggle)
		{
			_SetItemToggleLooks(ID.INVITATION_IN_BATTLE, friendRoomToggle.GetValue());
			_SetItemToggleLooks(ID.INVITATION_IN_OFFLINE, friendRoomToggle.GetValue());
		}

		/// <summary>
		/// Child of the friend room toggle: its title is shifted and its button is disabled, and
		/// its value is stored in user_config.
		/// </summary>
		private ItemToggle CreateToggle_InvitationInBattle(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.INVITATION_IN_BATTLE, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0038"));
			item.SetValue(Data.Load.data.user_config.ReceivedInviteInBattle, true);
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			item.SetButtonEnable(false);
			item.AddChangeCallback(() =>
			{
				Data.Load.data.user_config.ReceivedInviteInBattle = item.GetValue();
			});

			return item;
		}

		/// <summary>
		/// Same child pattern as the in-battle option, backed by ReceivedInviteInOffline.
		/// </summary>
		private ItemToggle CreateToggle_InvitationInOffline(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.INVITATION_IN_OFFLINE, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0039"));
			item.SetValue(Data.Load.data.user_config.ReceivedInviteInOffline, true);
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			item.SetButtonEnable(false);
			item.AddChangeCallback(() =>
			{
				Data.Load.data.user_config.ReceivedInviteInOffline = item.GetValue();
			});

			return item;
		}
		
		/// <summary>
		/// Built for both the normal and scenario dialogs.
		/// </summary>
		private ItemToggle CreateToggle_MovieSubtitles(bool isDispSeparatorLine)
		{
			ItemToggle item = CreateToggle(ID.MOVIE_SUBTITLES, isDispSeparatorLine);
			item.SetTitleLabel(Data.SystemText.Get("OtherConfig_0063"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.MOVIE_SUBTITLES), true);
			item.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.MOVIE_SUBTITLES, item.GetValue());
			});
			return item;
		}

		/// <summary>
		/// Shown as "sound on", so its value is the inverse of the stored SOUND_MUTE flag.
		/// </summary>
		private ItemToggle CreateToggle_Sound(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.SOUND, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0017"));
			item.SetValue(!PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SOUND_MUTE), true);
			item.AddChangeCallback(() =>
			{
				// Inverted again before saving; for example, turning the toggle off stores
				// SOUND_MUTE = true and mutes all sound.
				bool isMute = !item.GetValue();
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SOUND_MUTE, isMute);
				GameMgr.GetIns().GetSoundMgr().AllMute(isMute);
			});
			return item;
		}

		/// <summary>
		/// BGMスライダーを追加
		/// </summary>
		/// <returns></returns>
		private ItemSlider AddSlider_BGM(bool isDispSeparatorLine)
		{
			// The slider starts from the SoundMgr's current volume, not from prefs.
			SystemText systemText = Data.SystemText;
			SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
			ItemSlider item = CreateSlider(ID.BGM, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0001"));
			item.SetValue(soundMgr.GetBgmVolume());
			// Each change both persists the volume and applies it to the SoundMgr immediately.
			item.AddChangeCallback(() =>
			{
				float value = item.GetValue();
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.BGM_VOLUME, value);
				soundMgr.SetBgmVolume(value);
			});
			return item;
		}

		/// <summary>
		/// SEスライダーを追加
		/// </summary>
		/// <returns></returns>
		private ItemSlider AddSlider_SE(bool isDispSeparatorLine)
		{
			// Same pattern as the BGM slider, for SE volume.
			SystemText systemText = Data.SystemText;
			SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
			ItemSlider item = CreateSlider(ID.SE, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0002"));
			item.SetValue(soundMgr.GetSeVolume());
			item.AddChangeCallback(() =>
			{
				float value = item.GetValue();
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.SE_VOLUME, value);
				soundMgr.SetSeVolume(value);
			});
			return item;
		}

		/// <summary>
		/// Voiceスライダーを追加
		/// </summary>
		/// <returns></returns>
		private ItemSlider AddSlider_Voice(bool isDispSeparatorLine)
		{
			// Same pattern as the BGM slider, for voice volume, plus a preview.
			SystemText systemText = Data.SystemText;
			SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
			ItemSlider item = CreateSlider(ID.VOICE, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0003"));
			item.SetValue(soundMgr.GetVoiceVolume());
			item.AddChangeCallback(() =>
			{
				float value = item.GetValue();
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.VOICE_VOLUME, value);
				soundMgr.SetVoiceVolume(value);
			});

			// Plays the preloaded sample voice when dragging ends, so the user hears the new
			// volume once per drag rather than on every change.
			item.AddDragFinishedCallback(() =>
			{
				soundMgr.PlayVoiceScenario(VOICE_NAME, 0.5f);
			});
			return item;
		}

		/// <summary>
		/// 自動進行を追加
		/// </summary>
		/// <returns></returns>
		private ItemToggle CreateToggle_AutoMessage(bool isDispSeparatorLine)
		{
			// Scenario-only option; stores the auto message flag.
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.AUTO_MESSAGE, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0014"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.AUTO_MESSAGE), true);
			item.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.AUTO_MESSAGE, item.GetValue());
			});
			return item;
		}

		/// <summary>
		/// Stores whether sound keeps playing in the background.
		/// </summary>
		private ItemToggle CreateToggle_PlayMusicInBackground(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.PLAY_SOUND_IN_BG, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0036"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.PLAY_SOUND_IN_BACKGROUND), true); ;
			item.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.PLAY_SOUND_IN_BACKGROUND, item.GetValue());
			});
			return item;
		}

		/// <summary>
		/// The frame rate select shows localized texts but stores an index.
		/// </summary>
		private ItemSelect CreateSelect_Fps(bool isDispSeparatorLine)
		{
			SystemText text = Data.SystemText;
			ItemSelect item = CreateSelect(ID.FPS, isDispSeparatorLine);
			item.SetTitleLabel(text.Get("OtherConfig_0045"));
			// Option keys are passed as IDs; the current value is set from the localized text
			// below, so the option list and the value are compared as localized strings.
			item.SetPossibleIdValues(this._fpsOptions);
			// The FRAMERATE pref must hold a valid index, 0 or 1, or this lookup throws.
			item.SetValue(text.Get(this._fpsOptions[PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.FRAMERATE)]));
			item.AddChangeCallback(
				() =>
				{
					// Maps the selected text back to an index by comparing it with each localized
					// option; if nothing matches, the loop ends with index equal to Count.
					string valueString = item.GetValue();
					int index = 0;
					for (index = 0; index < this._fpsOptions.Count; ++index)
					{
						if (valueString == text.Get(this._fpsOptions[index]))
						{
							break;
						}
					}
					// Index 0 gives 30 fps and every other index gives 60; for example, choosing
					// the second option gives index 1 and a target of 60.
					int fpsValue = index == 0 ? 30 : 60;
					// Both Unity's target frame rate and the QualityManager are set, and the index
					// is stored for the next launch.
					Application.targetFrameRate = fpsValue;
					Cute.Toolbox.QualityManager.SetFrameRate(fpsValue);
					PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.FRAMERATE, index);
				});
			return item;
		}

		/// <summary>
		/// Starts from Unity's current fullscreen state rather than a pref.
		/// </summary>
		private ItemToggle CreateToggle_Fullscreen(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.FULLSCREEN, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0035"));
			item.SetValue(Screen.fullScreen, true);
			item.AddChangeCallback(() =>
			{
				// Re-applies the last wanted size with the new fullscreen flag, so a resolution
				// chosen earlier in this dialog is kept.
				bool isFullscreen = item.GetValue();
				Cute.Toolbox.QualityManager.ChangeResolution(_wantedScreenWidth, _wantedScreenHeight, isFullscreen);
			});
			return item;
		}

		/// <summary>
		/// Offers the listed resolutions that fit within the largest connected display and resizes
		/// the window when one is chosen.
		/// </summary>
		private ItemSelect CreateSelectResolution(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemSelect item = CreateSelect(ID.RESOLUTION, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0034"));

			// The first list entry sets the lower bound, so at least 1024×768 is always offered
			// even if no display is larger.
			string[] first = _resolutions[0].Split('×');
			int firstWidth = int.Parse(first[0]);
			int firstHeight = int.Parse(first[1]);

			int screenWidth = firstWidth;
			int screenHeight = firstHeight;
			// Takes the largest width and height over all displays; for example, a single
			// 1920×1080 display leaves 8 of the 10 entries, dropping 1600×1200 and 1920×1200.
			foreach (Display display in Display.displays)
			{
				// A landscape display contributes its own width and height.
				if (display.systemWidth > display.systemHeight)
				{
					screenWidth = Mathf.Max(screenWidth, display.systemWidth);
					screenHeight = Mathf.Max(screenHeight, display.systemHeight);
				}
				else
				{
					//縦型ディスプレイに対応
					screenWidth = Mathf.Max(screenWidth, display.systemWidth);
					// For a portrait display the width is used for the height limit as well; for
					// example, 1080×1920 gives limits of 1080×1080, so only 1024×768 fits.
					screenHeight = Mathf.Max(screenHeight, display.systemWidth);
				}
			}

			{
				// An entry is kept only when both its width and height fit within the limits.
				List<string> validResolutions = new List<string>();
				foreach (string resolutionStr in _resolutions)
				{
					string[] s = resolutionStr.Split('×');
					int w = int.Parse(s[0]);
					int h = int.Parse(s[1]);
					if (w <= screenWidth && h <= screenHeight)
					{
						validResolutions.Add(resolutionStr);
					}
				}

				// The valid list is set before the current value, so the current size can be
				// matched against these options.
				item.SetPossibleResolutionValues(validResolutions);

				// The current window size is built in the same "width×height" form as the list
				// entries so that it can match one of them.
				string screenResolution = Screen.width + "×" + Screen.height;
				item.SetResolutionValue(screenResolution);
				// Resets the wanted size to the actual window size, which the fullscreen toggle
				// uses until the user picks a resolution.
				_wantedScreenWidth = Screen.width;
				_wantedScreenHeight = Screen.height;
				// Parses the chosen entry, remembers it for the fullscreen toggle and resizes the
				// window; nothing is written to prefs here.
				item.AddChangeCallback(() =>
				{
					string valueString = item.GetValue();
					string[] s = valueString.Split('×');
					// Parsed as int and stored as float, because the wanted-size fields are
					// floats.
					float width = int.Parse(s[0]);
					float height = int.Parse(s[1]);
					_wantedScreenWidth = width;
					_wantedScreenHeight = height;

					// The fullscreen state is not passed here; WindowResize only takes the width
					// and height.
					WindowResize.SetResolution((int)width, (int)height);
				});
			}
			return item;
		}

		/// <summary>
		/// Master switch for mouse input; its callback also greys out the three shortcut selects
		/// when it is off.
		/// </summary>
		private ItemToggle CreateMouseControl(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.MOUSE_CONTROL, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0040"));
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.MOUSE_CONTROL), true);
			item.AddChangeCallback(() =>
			{
				bool isChecked = item.GetValue();
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.MOUSE_CONTROL, isChecked);
				// Applied to InputMgr at once, as well as being saved.
				InputMgr.MouseControl = isChecked;
				// The casts and calls assume the three shortcut selects exist, which is true only
				// for the normal dialog where they are created together with this toggle.
				ItemSelect shortcutPlay = (ItemSelect)FindItem(ID.MOUSE_SHORTCUT_PLAY);
				shortcutPlay.SetToGrey(!isChecked);
				ItemSelect shortcutEvolution = (ItemSelect)FindItem(ID.MOUSE_SHORTCUT_EVOLUTION);
				shortcutEvolution.SetToGrey(!isChecked);
				ItemSelect shortcutDetail = (ItemSelect)FindItem(ID.MOUSE_SHORTCUT_DETAIL);
				shortcutDetail.SetToGrey(!isChecked);
			});
			return item;
		}
		/// <summary>
		/// Select for the play shortcut, shown as a child item with an offset title and no
		/// separator line when called from Create.
		/// </summary>
		private ItemSelect CreateMouseShortcutPlay(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemSelect item = CreateSelect(ID.MOUSE_SHORTCUT_PLAY, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0049"));
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			// SetShortcut fills the options and, if the saved play button clashes with the detail
			// panel button, resets it to Off before the value is shown.
			SetShortcut(item);
			// The current shortcut's enum value is used as an index into the option list.
			item.SetValue(item.PossibleValues[(int)ShortcutPlay]);

			// Reverse lookup: the position of the selected text in PossibleValues is cast to
			// Shortcut, so option order must match the enum.
			item.AddChangeCallback(() =>
			{
				string valueString = item.GetValue();
				int index = 0;
				for (index = 0; index < item.PossibleValues.Count; ++index)
				{
					if (valueString == item.PossibleValues[index]) { break; }
				}
				// The setter saves to prefs and updates the cache.
				ShortcutPlay = (Shortcut)index;
				// The detail select is refreshed afterwards, so if it was using the button just
				// chosen here it falls back to Auto.
				ItemSelect shortcutDetailPanel = (ItemSelect)FindItem(ID.MOUSE_SHORTCUT_DETAIL);
				SetShortcutDetail(shortcutDetailPanel);
			});
			return item;
		}

		/// <summary>
		/// Same pattern as the play shortcut select, for evolution.
		/// </summary>
		private ItemSelect CreateMouseShortcutEvolution(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemSelect item = CreateSelect(ID.MOUSE_SHORTCUT_EVOLUTION, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0050"));
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			SetShortcut(item);
			item.SetValue(item.PossibleValues[(int)ShortcutEvolution]);

			item.AddChangeCallback(() =>
			{
				string valueString = item.GetValue();
				int index = 0;
				for (index = 0; index < item.PossibleValues.Count; ++index)
				{
					if (valueString == item.PossibleValues[index]) { break; }
				}
				ShortcutEvolution = (Shortcut)index;
				ItemSelect shortcutDetailPanel = (ItemSelect)FindItem(ID.MOUSE_SHORTCUT_DETAIL);
				SetShortcutDetail(shortcutDetailPanel);
			});
			return item;
		}

		/// <summary>
		/// Select for the battle card detail panel size in percent; the selected index is stored.
		/// </summary>
		private ItemSelect CreateBattleDetailPanelSize(bool isDispSeparatorLine)
		{
			var systemText = Data.SystemText;
			var item = CreateSelect(ID.BATTLE_DETAIL_PANEL_SIZE, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0055"));
			// Unlike the other selects, the percentage strings are shown as they are and not
			// looked up in SystemText.
			item.SetPossibleValues(_battleDetailSizes);
			// The stored value is an index from 0 to 5 into _battleDetailSizes.
			item.SetValue(_battleDetailSizes[PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.BATTLE_DETAIL_PANEL_SIZE)]);

			item.AddChangeCallback(() =>
			{
				var value = item.GetValue();
				var index = 0;
				// index is updated before the match test, so if no entry matches it ends at the
				// last index (5, that is "50%").
				for (var i = 0; i < _battleDetailSizes.Count; ++i)
				{
					index = i;
					if (value == _battleDetailSizes[i]) break;
				}
				// Saved before the live resize below, because GetBattleDetailPanelSizePercent
				// reads the value back from prefs.
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.BATTLE_DETAIL_PANEL_SIZE, index);

				// バトルに突入している場合、即座にサイズを反映する
				var uiManager = UIManager.GetInstance();
				// Only applied live when the battle scene is open and a battle manager exists;
				// otherwise the stored index takes effect later.
				if (uiManager != null && uiManager.GetCurrentScene() == UIManager.ViewScene.Battle && BattleMgrBase.GetIns() != null)
				{
					var detailMgr = BattleMgrBase.GetIns().DetailMgr;
					detailMgr.DetailPanelControl.SetSize(GetBattleDetailPanelSizePercent());
					detailMgr.SubDetailPanelControl.SetSize(GetBattleDetailPanelSizePercent());
				}
			});

			return item;
		}
		/// <summary>
		/// Select for the button that opens the detail panel; changing it can reset a clashing play
		/// or evolution shortcut.
		/// </summary>
		private ItemSelect CreateMouseShortcutDetail(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemSelect item = CreateSelect(ID.MOUSE_SHORTCUT_DETAIL, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0051"));
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			// Fills the options and, if the saved detail button clashes with play or evolution,
			// switches it to Auto first.
			SetShortcutDetail(item);
			// Indexed by the ShortcutDetail value, which works for values 0 to 3 because the list
			// has four options.
			item.SetValue(item.PossibleValues[(int)ShortcutDetailPanel]);

			item.AddChangeCallback(() =>
			{
				string valueString = item.GetValue();
				int index = 0;
				for (index = 0; index < item.PossibleValues.Count; ++index)
				{
					if (valueString == item.PossibleValues[index]) { break; }
				}
				// The index of the selected text is cast to ShortcutDetail: 0 RightClick, 1
				// MiddleClick, 2 LongPress, 3 Auto.
				ShortcutDetailPanel = (ShortcutDetail)index;
				// Both other selects are rebuilt so that any of them using the newly chosen detail
				// button is reset to Off.
				ItemSelect shortcutPlay = (ItemSelect)FindItem(ID.MOUSE_SHORTCUT_PLAY);
				SetShortcut(shortcutPlay);
				ItemSelect shortcutEvolution = (ItemSelect)FindItem(ID.MOUSE_SHORTCUT_EVOLUTION);
				SetShortcut(shortcutEvolution);
			});
			return item;
		}
		
		/// <summary>
		/// Rebuilds a play or evolution select's options and clears its shortcut when it uses the
		/// same mouse button as the detail panel.
		/// </summary>
		private void SetShortcut(ItemSelect item)
		{
			// Options are the four keys passed through SystemText, so PossibleValues holds
			// localized texts, and index 0 is the Off option.
			item.SetPossibleValues(_mouseShortcuts, true, (string t) => Data.SystemText.Get(t));
			// For each button the detail panel can use, the matching shortcut on this item is set
			// to Off and the select shows option 0; for example, a detail of RightClick together
			// with a play shortcut of RightClick leaves play set to Off.
			if (ShortcutDetailPanel == ShortcutDetail.RightClick)
			{
				// item.name tells which of the two selects this is, because the factory names
				// items after their ID.
				if (item.name == ID.MOUSE_SHORTCUT_PLAY.ToString() && ShortcutPlay == Shortcut.RightClick)
				{
					ShortcutPlay = Shortcut.Off;
					item.SetValue(item.PossibleValues[0]);
				}
				if (item.name == ID.MOUSE_SHORTCUT_EVOLUTION.ToString() && ShortcutEvolution == Shortcut.RightClick)
				{
					ShortcutEvolution = Shortcut.Off;
					item.SetValue(item.PossibleValues[0]);
				}
			}
			// Same clash check for the middle button.
			if (ShortcutDetailPanel == ShortcutDetail.MiddleClick)
			{
				if (item.name == ID.MOUSE_SHORTCUT_PLAY.ToString() && ShortcutPlay == Shortcut.MiddleClick)
				{
					ShortcutPlay = Shortcut.Off;
					item.SetValue(item.PossibleValues[0]);
				}
				if (item.name == ID.MOUSE_SHORTCUT_EVOLUTION.ToString() && ShortcutEvolution == Shortcut.MiddleClick)
				{
					ShortcutEvolution = Shortcut.Off;
					item.SetValue(item.PossibleValues[0]);
				}
			}
			// Same clash check for double click.
			if (ShortcutDetailPanel == ShortcutDetail.DoubleClick)
			{
				if (item.name == ID.MOUSE_SHORTCUT_PLAY.ToString() && ShortcutPlay == Shortcut.DoubleClick)
				{
					ShortcutPlay = Shortcut.Off;
					item.SetValue(item.PossibleValues[0]);
				}
				if (item.name == ID.MOUSE_SHORTCUT_EVOLUTION.ToString() && ShortcutEvolution == Shortcut.DoubleClick)
				{
					ShortcutEvolution = Shortcut.Off;
					item.SetValue(item.PossibleValues[0]);
				}
			}
		}
		/// <summary>
		/// Rebuilds the detail panel options and moves the detail button to Auto if play or
		/// evolution already uses it.
		/// </summary>
		private void SetShortcutDetail(ItemSelect item)
		{
			item.SetPossibleValues(_mouseShortcutsDetail, true, (string t) => Data.SystemText.Get(t));
			// The last option (index 3) is Auto, and ShortcutDetail.Auto is also 3, so the shown
			// value and the stored enum agree.
			int index = item.PossibleValues.Count - 1;
			// A right click used by either the play or the evolution shortcut forces the detail
			// panel off RightClick.
			if (ShortcutPlay == Shortcut.RightClick || ShortcutEvolution == Shortcut.RightClick)
			{
				if (ShortcutDetailPanel == ShortcutDetail.RightClick)
				{
					ShortcutDetailPanel = ShortcutDetail.Auto;
					item.SetValue(item.PossibleValues[index]);
				}
			}
			// Same rule for the middle button; the LongPress and Auto detail choices never clash
			// with a shortcut here.
			if (ShortcutPlay == Shortcut.MiddleClick || ShortcutEvolution == Shortcut.MiddleClick)
			{
				if (ShortcutDetailPanel == ShortcutDetail.MiddleClick)
				{
					ShortcutDetailPanel = ShortcutDetail.Auto;
					item.SetValue(item.PossibleValues[index]);
				}
			}
		}

		/// <summary>
		/// Master switch for keyboard input; its callback enables or disables both keyboard
		/// shortcut toggles together.
		/// </summary>
		private ItemToggle CreateKeyboardControl(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.KEYBOARD_CONTROL, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0056"));
			// The saved value is read now but applied only a frame later by
			// InitializeKeyboardControlToggle, and until then the toggle shows on.
			bool savedValue = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.KEYBOARD_CONTROL);
			item.SetValue(true, true);
			item.AddChangeCallback(() =>
			{
				// isNormal is always true here, so each comparison below is simply isChecked.
				bool isNormal = true;
				bool isChecked = item.GetValue();
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.KEYBOARD_CONTROL, isChecked);
				// Both child toggles must have been created, or the cast result is null and the
				// calls throw.
				ItemToggle target = (ItemToggle)FindItem(ID.KEYBOARD_SHORTCUT_EVOLUTION);
				target.SetLabelLooks(isChecked == isNormal);
				target.SetToggleLooks(isChecked == isNormal);
				target.SetButtonEnable(isChecked == isNormal);
				target.SetToggleEnable(isChecked == isNormal);
				target = (ItemToggle)FindItem(ID.KEYBOARD_SHORTCUT_SPACE);
				target.SetToggleLooks(isChecked == isNormal);
				target.SetLabelLooks(isChecked == isNormal);
				target.SetButtonEnable(isChecked == isNormal);
				target.SetToggleEnable(isChecked == isNormal);

				// Applied to InputMgr after the children are updated.
				InputMgr.KeyboardControl = isChecked;
			});
			// Runs on this dialog, so if the dialog is destroyed within a frame the saved value is
			// never applied.
			StartCoroutine(InitializeKeyboardControlToggle(item, savedValue));
			return item;
		}

		/// <summary>
		/// Waits one frame and then sets the toggle to the given value with the same second
		/// argument used at creation.
		/// </summary>
		private System.Collections.IEnumerator InitializeKeyboardControlToggle(ItemToggle item, bool value)
		{
			yield return null;
			item.SetValue(value, true);
		}

		/// <summary>
		/// Child of keyboard control: saves the flag and applies it to
		/// InputMgr.KeyboardControlEvolution.
		/// </summary>
		private ItemToggle CreateKeyboardShortcutEvolution(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.KEYBOARD_SHORTCUT_EVOLUTION, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0057"));
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.KEYBOARD_SHORTCUT_EVOLUTION), true);
			item.AddChangeCallback(() =>
			{
				bool isChecked = item.GetValue();
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.KEYBOARD_SHORTCUT_EVOLUTION, isChecked);
				InputMgr.KeyboardControlEvolution = isChecked;
			});
			return item;
		}

		/// <summary>
		/// Child of keyboard control: saves the flag and applies it to
		/// InputMgr.KeyboardControlSpace.
		/// </summary>
		private ItemToggle CreateKeyboardShortcutSpace(bool isDispSeparatorLine)
		{
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.KEYBOARD_SHORTCUT_SPACE, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("OtherConfig_0058"));
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.KEYBOARD_SHORTCUT_SPACE), true);
			item.AddChangeCallback(() =>
			{
				bool isChecked = item.GetValue();
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.KEYBOARD_SHORTCUT_SPACE, isChecked);
				InputMgr.KeyboardControlSpace = isChecked;
			});
			return item;
		}

		/// <summary>
		/// Returns the chosen panel size as an int by dropping the trailing '%'; for example,
		/// stored index 2 gives "80%", then "80", then 80.
		/// </summary>
		public static int GetBattleDetailPanelSizePercent()
		{
			// Throws if the stored index is outside 0 to 5.
			var sizeStr = _battleDetailSizes[PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.BATTLE_DETAIL_PANEL_SIZE)];
			sizeStr = sizeStr.Remove(sizeStr.Length - 1);
			return int.Parse(sizeStr);
		}

		/////////////////////////////////////////////
		//	VideoHosting（録画設定）
		/////////////////////////////////////////////
		private void CreateVideoHostingSettingRecord()
		{
		}

		/////////////////////////////////////////////
		//	VideoHosting（投稿設定）
		/////////////////////////////////////////////
		private void CreateVideoHostingSettingPublish()
		{
		}

		/////////////////////////////////////////////
		//	VideoHosting（録画メニュー）
		/////////////////////////////////////////////
		private void CreateVideoHostingMenuRecord()
		{
		}

		/////////////////////////////////////////////
		//	VideoHosting（投稿メニュー）
		/////////////////////////////////////////////
		private void CreateVideoHostingMenuPublish()
		{
		}

		/////////////////////////////////////////////
		//	VideoHosting（Publish設定：ニコニコ動画）
		/////////////////////////////////////////////
		private void CreateSetting_Publish_NicoNico()
		{
			// Item set for the NicoNico publish settings, made of the publish mode switch and the
			// enemy name option.
			CreateToggle_PublishMode(true);	// 投稿モード
			CreateToggle_EnemyNameDisplay(true);	// 相手名表示設定項目追加
		}
		/////////////////////////////////////////////
		//	VideoHosting（Record設定：ニコニコ動画）
		/////////////////////////////////////////////
		private void CreateSetting_Record_NicoNico()
		{
			// Item set for the NicoNico record settings: the record mode switch followed by its
			// dependent options, whose looks it controls.
			CreateToggle_RecordMode(true);	// 録画モード
			CreateToggle_RecordFaceCamera(true);	// フェイスカメラ録画
			CreateToggle_RecordMicrophone(true);	// マイク音声録画
			CreateToggle_RecordPauseInMenu(true);	// メニュー表示中に録画を一時停止
			CreateToggle_EnemyNameDisplay(true);	// 相手名表示設定項目追加
		}
		/////////////////////////////////////////////
		//	VideoHosting（録画メニュー：ニコニコ動画 iOS）
		/////////////////////////////////////////////
		private void CreateMenu_Record_NicoNico_iOS()
		{
			// The grid is added to the scroll view first and both buttons are parented to its
			// UIGrid, so they are laid out side by side.
			ItemGrid parentGrid = CreateGrid_RecordButton(true);	// 録画メニュー：GridContainer
			CreateButton_RecordPlayPause(false, parentGrid.GetUIGrid().gameObject);
			CreateButton_RecordStop(false, parentGrid.GetUIGrid().gameObject);
			CreateToggle_RecordPauseInMenu(true);	// メニュー表示中に録画を一時停止
			CreateToggle_EnemyNameDisplay(true);	// 相手名表示設定項目追加
			CreateSlider_RecordMicrophoneGain(false);	// マイクゲイン
		}
		/////////////////////////////////////////////
		//	VideoHosting（Record設定：EveryPlay iOS）
		/////////////////////////////////////////////
		private void CreateSetting_Record_EveryPlay_iOS()
		{
			// Same item set as the NicoNico record settings.
			CreateToggle_RecordMode(true);	// 録画モード
			CreateToggle_RecordFaceCamera(true);	// フェイスカメラ録画
			CreateToggle_RecordMicrophone(true);	// マイク音声録画
			CreateToggle_RecordPauseInMenu(true);	// メニュー表示中に録画を一時停止
			CreateToggle_EnemyNameDisplay(true);	// 相手名表示設定項目追加
		}
		/////////////////////////////////////////////
		//	VideoHosting（Record設定：EveryPlay Android）
		/////////////////////////////////////////////
		private void CreateSetting_Record_EveryPlay_Android()
		{
			// Same as the iOS variant but without the face camera and microphone options.
			CreateToggle_RecordMode(true);	// 録画モード
			CreateToggle_RecordPauseInMenu(true);	// メニュー表示中に録画を一時停止
			CreateToggle_EnemyNameDisplay(true);	// 相手名表示設定項目追加
		}
		/////////////////////////////////////////////
		//	VideoHosting（録画メニュー：EveryPlay iOS）
		/////////////////////////////////////////////
		private void CreateMenu_Record_EveryPlay_iOS()
		{
			// Record menu with pause/resume and stop buttons in a grid, plus two options; unlike
			// the NicoNico menu there is no microphone gain slider.
			ItemGrid parentGrid = CreateGrid_RecordButton(true);	// 録画メニュー：GridContainer
			CreateButton_RecordPlayPause(false, parentGrid.GetUIGrid().gameObject);
			CreateButton_RecordStop(false, parentGrid.GetUIGrid().gameObject);
			CreateToggle_RecordPauseInMenu(true);	// メニュー表示中に録画を一時停止
			CreateToggle_EnemyNameDisplay(true);	// 相手名表示設定項目追加
		}
		/////////////////////////////////////////////
		//	VideoHosting（録画メニュー：EveryPlay Android）
		/////////////////////////////////////////////
		private void CreateMenu_Record_EveryPlay_Android()
		{
			// Same item set as the EveryPlay iOS record menu.
			ItemGrid parentGrid = CreateGrid_RecordButton(true);	// 録画メニュー：GridContainer
			CreateButton_RecordPlayPause(false, parentGrid.GetUIGrid().gameObject);
			CreateButton_RecordStop(false, parentGrid.GetUIGrid().gameObject);
			CreateToggle_RecordPauseInMenu(true);	// メニュー表示中に録画を一時停止
			CreateToggle_EnemyNameDisplay(true);	// 相手名表示設定項目追加
		}
		/////////////////////////////////////////////
		//	相手名表示
		/////////////////////////////////////////////
		private ItemToggle CreateToggle_EnemyNameDisplay(bool isDispSeparatorLine)
		{
			// Child option for record and publish mode, stored through VideoHostingUtil rather
			// than directly in PlayerPrefsWrapper.
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.ENEMYNAME_DISPLAY, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("VideoHosting_0013"));
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			// The button is disabled; the record and publish mode callbacks change only its looks
			// through _SetItemToggleLooks.
			item.SetButtonEnable(false);
			item.SetValue(VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.EnemyNameDisplay), true);	// PlayerPrefから読み込み
			item.AddChangeCallback(() =>
			{
				VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.EnemyNameDisplay, item.GetValue());	// PlayerPrefへ保存
			});
			return item;
		}
		/////////////////////////////////////////////
		//	録画モード
		/////////////////////////////////////////////
		private ItemToggle CreateToggle_RecordMode(bool isDispSeparatorLine)
		{
			// Main record switch with ON/OFF state text and its own check sprites; it turns
			// publish mode off and updates the dependent options.
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.RECORD_MODE, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("VideoHosting_0006"));
			item.SetStateText(systemText.Get("VideoHosting_0010"), systemText.Get("VideoHosting_0011"));	// ON/OFF
			item.SetActive_StateText(true);
			// The toggle is set to its ON/OFF layout below: the toggle and state text are moved to
			// the record mode positions and the sprite names are replaced.
			item.SetButtonEnable(false);
			item.SetToggleLocalPos(RECORDMODE_TOGGLE_POS);
			item.SetStateTextLocalPos(RECORDMODE_STATELABEL_POS);
			item.SetSpriteONName("btn_check_03_on");
			item.SetSpriteOFFName("btn_check_03_off");
			// Starts from VideoHostingUtil's stored record mode flag.
			item.SetValue(VideoHostingUtil.GetRecordModeEnable(), true);	// PlayerPrefから読み込み
			item.AddChangeCallback(() =>
			{
				bool isChecked = item.GetValue();
				// The new state is saved before publish mode is cleared and before the HUD check,
				// so both see it.
				VideoHostingUtil.SetRecordModeEnable(isChecked);	// PlayerPrefへ保存

				// 録画モードを有効化するときは投稿モードを排他的にOFFにする
				if (isChecked)
				{
					// Only the stored publish flag is cleared; a publish mode toggle shown in the
					// same dialog is not updated here.
					VideoHostingUtil.SetPublishModeEnable(false);
				}
				// The dependent options look normal only while recording is on; IDs not built for
				// this dialog are skipped.
				_SetItemToggleLooks(ID.RECORD_FACECAMERA, isChecked);
				_SetItemToggleLooks(ID.RECORD_MICROPHONE, isChecked);
				_SetItemToggleLooks(ID.ENEMYNAME_DISPLAY, isChecked);
				_SetItemToggleLooks(ID.RECORD_PAUSE_IN_MENU, isChecked);

				// Re-evaluates the Home HUD for the new mode, then pushes the camera and
				// microphone state to the manager.
				VideoHostingUtil.CheckAndCreateHUD(VideoHostingUtil.HUDScene.Home);
				UpdateRecordingFaceCameraStatus();
			});
			return item;
		}
		/// <summary>
		/// Single button that pauses an active recording or resumes it, and whose label and icon
		/// show the action a press will take.
		/// </summary>
		private ItemButton CreateButton_RecordPlayPause(bool isDispSeparatorLine, GameObject parent)
		{
			ItemButton item = CreateButton(ID.RECORD_PAUSE, isDispSeparatorLine, parent);
			// The base and pressed sprites are set first, and ChangeSpriteNameRecordPlayPause then
			// sets the label and icon from the current recording state.
			item.SetSpriteName("btn_common_04_m_off", true, true);
			item.SetSpriteNameOnPress("btn_common_04_m_on");
			item.SetActive_SpriteOnButton(true);
			ChangeSpriteNameRecordPlayPause(item);
			item.SetLabelPos(LABEL_POS_RECORD_PLAYPAUSE);
			item.SetSpriteOnButtonPos(SPRITE_POS_RECORD_PLAYPAUSE);
			item.AddChangeCallback(() =>
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				// isPause is true while recording and not paused, so that press pauses; any other
				// state resumes and also closes the latest dialog.
				bool isPause = (VideoHostingManager.instance.IsRecording() && !VideoHostingManager.instance.IsRecordingPause());
				if (isPause)
				{
					VideoHostingManager.instance.PauseRecording();
				}
				else
				{
					VideoHostingManager.instance.ResumeRecording();
					UIManager.GetInstance().CloseLatestDialog();
				}
				// Refreshed after the state change so that the button shows the next action.
				ChangeSpriteNameRecordPlayPause(item);
			});
			return item;
		}
		/// <summary>
		/// Sets the button text and icon from the recording state: actively recording selects
		/// VideoHosting_0030 with the stop icon, otherwise VideoHosting_0031 with the resume icon.
		/// </summary>
		private void ChangeSpriteNameRecordPlayPause(ItemButton item)
		{
			bool isPause = (VideoHostingManager.instance.IsRecording() && !VideoHostingManager.instance.IsRecordingPause());
			if (isPause)
			{
				item.SetValue(Data.SystemText.Get("VideoHosting_0030"));
				item.SetSpriteOnButtonName("icon_button_rec_stop");
			}
			else
			{
				item.SetValue(Data.SystemText.Get("VideoHosting_0031"));
				item.SetSpriteOnButtonName("icon_button_rec_resume");
			}
		}
		/// <summary>
		/// Stop button; it acts only while a recording is in progress, and a press at other times
		/// does nothing, not even the sound.
		/// </summary>
		private ItemButton CreateButton_RecordStop(bool isDispSeparatorLine, GameObject parent)
		{
			SystemText systemText = Data.SystemText;
			ItemButton item = CreateButton(ID.RECORD_STOP, isDispSeparatorLine, parent);
			item.SetValue(systemText.Get("VideoHosting_0020"));
			item.SetSpriteName("btn_common_02_m_off", true, true);
			item.SetSpriteNameOnPress("btn_common_02_m_on");
			item.SetSpriteOnButtonName("icon_button_rec_end");
			item.SetActive_SpriteOnButton(true);
			item.SetLabelPos(LABEL_POS_RECORD_STOP);
			item.SetSpriteOnButtonPos(SPRITE_POS_RECORD_STOP);
			item.AddChangeCallback(() =>
			{
				// Order: decide sound, stop the recording, open the stop dialog, then close the
				// settings menu.
				bool isRecording = VideoHostingManager.instance.IsRecording();
				if (isRecording)
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

					VideoHostingManager.instance.StopRecording();
					// Whether the stop dialog offers upload depends on the HUD scene that is
					// current at that moment.
					bool isUploadEnable = VideoHostingUtil.CheckHUDSceneUploadEnable(VideoHostingUtil.GetHUDScene());
					VideoHostingUtil.CreateDialogStopRecording(isUploadEnable, false);
					// The menu is closed through the VideoHosting HUD instead of closing this
					// dialog directly.
					UIManager.GetInstance().GetVideoHostingHUD().CloseSettingMenuDialog();
				}
			});
			return item;
		}
		/////////////////////////////////////////////
		//	フェイスカメラ録画
		/////////////////////////////////////////////
		private ItemToggle CreateToggle_RecordFaceCamera(bool isDispSeparatorLine)
		{
			// Child of record mode: stores the face camera option flag and pushes the combined
			// state to the manager.
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.RECORD_FACECAMERA, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("VideoHosting_0015"));
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			item.SetButtonEnable(false);
			item.SetValue(VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.UseRecordingFaceCamera), true);	// PlayerPrefから読み込み
			item.AddChangeCallback(() =>
			{
				VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.UseRecordingFaceCamera, item.GetValue());	// PlayerPrefへ保存
				UpdateRecordingFaceCameraStatus();
			});
			return item;
		}
		/////////////////////////////////////////////
		//	マイク録音
		/////////////////////////////////////////////
		private ItemToggle CreateToggle_RecordMicrophone(bool isDispSeparatorLine)
		{
			// Child of record mode: stores the microphone option flag and pushes the combined
			// state.
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.RECORD_MICROPHONE, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("VideoHosting_0016"));
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			item.SetButtonEnable(false);
			item.SetValue(VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.UseRecordingMicrophone), true);	// PlayerPrefから読み込み
			item.AddChangeCallback(() =>
			{
				VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.UseRecordingMicrophone, item.GetValue());	// PlayerPrefへ保存
				// Calls the same helper as the face camera toggle, because that helper sets camera
				// and microphone together.
				UpdateRecordingFaceCameraStatus();
			});
			return item;
		}
		/////////////////////////////////////////////
		//	フェイスカメラ録画の状態
		/////////////////////////////////////////////
		private void UpdateRecordingFaceCameraStatus()
		{
			// Each device is used only when record mode is on and its own option is on; for
			// example, with record mode off both are false whatever the options say.
			bool useCamera = (VideoHostingUtil.GetRecordModeEnable() && VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.UseRecordingFaceCamera));
			bool useMicrophone = (VideoHostingUtil.GetRecordModeEnable() && VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.UseRecordingMicrophone));
			VideoHostingManager.instance.SetRecordingFaceCameraMicrophoneStatus(useCamera, useMicrophone);
			// The face camera window is hidden each time the state is pushed.
			VideoHostingManager.instance.SetFaceCameraWindowVisible(false /*isShow*/);
		}
		/////////////////////////////////////////////
		//	マイクゲイン
		/////////////////////////////////////////////
		private ItemSlider CreateSlider_RecordMicrophoneGain(bool isDispSeparatorLine)
		{
			// Microphone gain slider; its start value comes from prefs, and each change is saved
			// and sent to the VideoHosting manager.
			SystemText systemText = Data.SystemText;
			ItemSlider item = CreateSlider(ID.RECORD_MICROPHONE_GAIN, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("VideoHosting_0033"));
			// Set to its normal look explicitly, since it has no parent toggle to drive its look.
			item.SetLooks(true);
			item.SetValue(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.VIDEOHOSTING_MICROPHONE_GAIN));
			item.AddChangeCallback(() =>
			{
				float value = item.GetValue();
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.VIDEOHOSTING_MICROPHONE_GAIN, value);
				VideoHostingManager.instance.SetRecordingMicrophoneGain(value);
			});
			return item;
		}
		/////////////////////////////////////////////
		//	メニュー表示中に録画を一時停止
		/////////////////////////////////////////////
		private ItemToggle CreateToggle_RecordPauseInMenu(bool isDispSeparatorLine)
		{
			// Child option stored as the RecordPauseInMenu flag; it has no immediate effect beyond
			// saving.
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.RECORD_PAUSE_IN_MENU, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("VideoHosting_0017"));
			item.SetTitleTextLocalPos(CHILD_STATE_LABEL_POS);
			item.SetButtonEnable(false);
			item.SetValue(VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.RecordPauseInMenu), true);	// PlayerPrefから読み込み
			item.AddChangeCallback(() =>
			{
				VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.RecordPauseInMenu, item.GetValue());	// PlayerPrefへ保存
			});
			return item;
		}
		/////////////////////////////////////////////
		//	Grid
		/////////////////////////////////////////////
		private ItemGrid CreateGrid_RecordButton(bool isDispSeparatorLine)
		{
			// Horizontal grid parented to the scroll view; each cell is 300 units wide, so the two
			// record buttons sit side by side.
			ItemGrid item = CreateGrid(ID.RECORD_BUTTON_GRID, isDispSeparatorLine, m_scrollView);
			item.SetArangement(UIGrid.Arrangement.Horizontal);
			item.SetCellWidth(300f);
			return item;
		}
		/////////////////////////////////////////////
		//	投稿モード
		/////////////////////////////////////////////
		private ItemToggle CreateToggle_PublishMode(bool isDispSeparatorLine)
		{
			// Main publish switch, laid out like the record mode switch; turning it on turns
			// record mode off.
			SystemText systemText = Data.SystemText;
			ItemToggle item = CreateToggle(ID.PUBLISH_MODE, isDispSeparatorLine);
			item.SetTitleLabel(systemText.Get("VideoHosting_0009"));
			item.SetStateText(systemText.Get("VideoHosting_0010"), systemText.Get("VideoHosting_0011"));	// ON/OFF
			item.SetActive_StateText(true);
			item.SetButtonEnable(false);
			item.SetToggleLocalPos(PUBLISHMODE_TOGGLE_POS);
			item.SetStateTextLocalPos(PUBLISHMODE_STATELABEL_POS);
			item.SetSpriteONName("btn_check_03_on");
			item.SetSpriteOFFName("btn_check_03_off");
			item.SetValue(VideoHostingUtil.GetPublishModeEnable(), true);	// PlayerPrefから読み込み
			item.AddChangeCallback(() =>
			{
				bool isChecked = item.GetValue();
				VideoHostingUtil.SetPublishModeEnable(isChecked);	// PlayerPrefへ保存

				// 投稿モードを有効化するときは録画モードを排他的にOFFにする
				if (isChecked)
				{
					// Record mode is cleared first so that the camera and microphone state pushed
					// next is computed as off.
					VideoHostingUtil.SetRecordModeEnable(false);
					UpdateRecordingFaceCameraStatus();
				}
				// Only the enemy name option depends on publish mode.
				_SetItemToggleLooks(ID.ENEMYNAME_DISPLAY, isChecked);

				// Re-evaluates the Home HUD after the mode change, as record mode does.
				VideoHostingUtil.CheckAndCreateHUD(VideoHostingUtil.HUDScene.Home);
			});
			return item;
		}
		/// <summary>
		/// Sets the toggle and label looks of one item; it is safe to call for IDs that were not
		/// created, because it returns when FindItem gives null.
		/// </summary>
		private void _SetItemToggleLooks(ID id, bool isNormal)
		{
			ItemToggle target = (ItemToggle)FindItem(id);
			// The cast expects a toggle; a non-toggle item under this ID would throw before this
			// check.
			if (null == target)
			{
				return;
			}
			target.SetToggleLooks(isNormal);
			target.SetLabelLooks(isNormal);
		}
	}
}
