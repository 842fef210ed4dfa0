/*
 * Runs the room-match rule and format settings dialog. Create builds a DialogBase host,
 * instantiates this component's prefab inside it and calls Initialize. Initialize corrects the
 * incoming RoomRuleSetting against the server's enabled rules and maintenance codes before Start
 * wires the buttons and toggles. Each change button stores the setting in static fields, closes
 * this dialog and opens a drum-roll picker. When the picker is decided or cancelled, static
 * callbacks copy the edited values back and rebuild a fresh dialog through Create, because the old
 * instance is already closed.
 */
using System.Collections.Generic;
using UnityEngine;
using static Cute.Toolbox;

namespace Wizard.RoomMatch
{
    public class RoomRuleSelectDialog : MonoBehaviour
    {
        /// <summary>
        /// Resources path of the prefab that Create loads and instantiates each time the dialog is
        /// built or rebuilt.
        /// </summary>
        public const string ROOM_PREFAB_PATH_BASE_RULE = "UI/layoutParts/RoomRuleSelectWindow";

        /*--------------private param ----------------*/
        [SerializeField]
        GameObject _roomDialogPrefab = null;
        [SerializeField]
        UIGrid _gridRuleCategory = null;

        [SerializeField]
        GameObject _baseRuleRoot;
        [SerializeField]
        UIButton _baseRuluChangeButton;
        [SerializeField]
        UILabel _baseRuluLabel;
        [SerializeField]
        UIButton _twoPickRuleChangeButton;
        [SerializeField]
        UIButton _normalRuleChangeButton;
        [SerializeField]
        GameObject _twoPickRoot;
        [SerializeField]
        GameObject _normalRuleRoot;
        [SerializeField]
        UILabel _normalRuleLabel;
        [SerializeField]
        UILabel _twoPickLabel;
        [SerializeField]
        GameObject _formatRoot;
        [SerializeField]
        UILabel _formatLabel;
        [SerializeField]
        UIButton _formatChangeButton;

        [SerializeField]
        UIToggle _friendWatchToggle;
        [SerializeField]
        UIToggle _guildWatchToggle;

        /// <summary>
        /// The setting this instance edits and displays. Initialize and the change handlers replace
        /// its Format and Rule in place, so the caller's object sees the corrections.
        /// </summary>
        private RoomRuleSetting _setting;
        /// <summary>
        /// Reference to the setting that was being edited when this dialog closed for a picker. It
        /// is static so it outlives the closed instance; decide callbacks copy into it and
        /// ReCreateDialog passes it back to Create.
        /// </summary>
        private static RoomRuleSetting _settingSave;
        /// <summary>
        /// Working copy that the drum-roll selections write into. On decide it is copied into
        /// _settingSave; on cancel it is ignored, so the selection is dropped.
        /// </summary>
        private static RoomRuleSetting _settingTemp;
        /// <summary>
        /// Kept static so ReCreateDialog can rebuild with the same base-rule row visibility that
        /// the first Create call requested.
        /// </summary>
        private static bool _isSelectBaseRule = false;
        private static GameObject _roomDialogPrefabSave;
        /*--------------------------------------------*/
        private DialogBase _dialogSelf;
        /// <summary>
        /// Set only by Set2PickMode. It decides which half of ROOM_RULE_DATA counts as valid in
        /// CheckDefaultSetting and which rows Start shows.
        /// </summary>
        private bool _is2pick;

        /// <summary>
        /// One row of the rule table: the rule, the maintenance code that disables it, and whether
        /// it belongs to the two-pick category.
        /// </summary>
        private struct RoomRuleData
        {
            public RoomConnectController.eRule _rule;
            public NetworkDefine.MAINTENANCE_TYPE _maintenanceType;
            public bool _isTwoPick;

            public RoomRuleData(RoomConnectController.eRule rule, NetworkDefine.MAINTENANCE_TYPE maintenanceType, bool isTwoPick)
            {
                _rule = rule;
                _maintenanceType = maintenanceType;
                _isTwoPick = isTwoPick;
            }
        }

        /// <summary>
        /// Table order matters. Awake keeps this order in the drum-roll lists, and
        /// CheckDefaultSetting falls back to the first enabled or non-maintenance row of the right
        /// category.
        /// </summary>
        private static readonly RoomRuleData[] ROOM_RULE_DATA = new RoomRuleData[] 
        {
                new RoomRuleData(RoomConnectController.eRule.Normal, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_BO1, false),
                new RoomRuleData(RoomConnectController.eRule.NormalBO3, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_BO3, false),
                new RoomRuleData(RoomConnectController.eRule.NormalBO5, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_BO5, false),
                new RoomRuleData(RoomConnectController.eRule.TwoPick, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_TWO_PICK, true),
                new RoomRuleData(RoomConnectController.eRule.TwoPickBackDraft, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_TWO_PICK_BACKDRAFT, true),
                new RoomRuleData(RoomConnectController.eRule.TwoPickQube, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_TWO_PICK_QUBE, true)
            };

        /// <summary>
        /// The int values are used directly as drum-roll indices and are stored in player prefs, so
        /// the order of NORMAL and TWO_PICK must stay fixed. MAX bounds the loop in
        /// OnPushBaseRuluButton.
        /// </summary>
        public enum eRoomBaseRule
        {
            NORMAL,
            TWO_PICK,
            MAX,
        }

        /// <summary>
        /// Enabled non-two-pick rows, filled in Awake. A drum index selected in
        /// OnChangeNormalRuleButton indexes straight into this list.
        /// </summary>
        private List<RoomRuleData> _normalRuleList = new List<RoomRuleData>();
        /// <summary>
        /// Enabled two-pick rows, filled in Awake and indexed by the picker in
        /// OnPushBattleTypeButton.
        /// </summary>
        private List<RoomRuleData> _twoPickRuleList = new List<RoomRuleData>();

        //外部参照
        //ルーム入室で有効なルールか
        public static bool IsEnableRule(RoomConnectController.eRule rule)
        {
            // Linear scan of the rules the server lists for My Page. A rule counts as enabled only
            // if it appears there, so an empty list disables every rule.
            foreach (var _rule in Data.MyPage.data.RoomRule)
            {
                if (_rule.Rule == rule)
                {
                    return true;
                }
            }
            return false;
        }

        //ルール・フォーマット設定ダイヤログ
        public static DialogBase Create(RoomRuleSetting ruleSetting, out RoomRuleSelectDialog roomDialog, bool isTwoPick, bool isSelectBaseRule = false)
        {
            // Builds the host dialog first. The rule panel is then attached as its content, and
            // button 1 triggers OnPushCreateButton.
            DialogBase _dialog = UIManager.GetInstance().CreateDialogClose(false);
            _dialog.SetSize(DialogBase.Size.M);
            _dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            _dialog.SetButtonText(Data.SystemText.Get("RoomBattle_0074"));
            // Stored in the static before the instance exists so that a later ReCreateDialog
            // reuses the same value.
            _isSelectBaseRule = isSelectBaseRule;
            RoomRuleSelectDialog _roomSelectDialog = Instantiate(ResourcesManager.LoadObject<RoomRuleSelectDialog>(ROOM_PREFAB_PATH_BASE_RULE, false, false));

            _dialog.SetObj(_roomSelectDialog.gameObject);
            _dialog.onPushButton1 = _roomSelectDialog.OnPushCreateButton;

            // Instantiate has already run Awake on an active prefab, so the rule lists are filled
            // before Initialize checks and displays the setting. Start runs later and applies the
            // mode chosen here.
            _roomSelectDialog.Initialize(ruleSetting, _dialog, isTwoPick, isSelectBaseRule);
            roomDialog = _roomSelectDialog;

            return _dialog;
        }

        void Awake()
        {
            for (int i = 0; i < ROOM_RULE_DATA.Length; i++)
            {
                if (!IsEnableRule(ROOM_RULE_DATA[i]._rule))
                {
                    continue;
                }

                if (ROOM_RULE_DATA[i]._isTwoPick)
                {
                    _twoPickRuleList.Add(ROOM_RULE_DATA[i]);
                    continue;
                }

                _normalRuleList.Add(ROOM_RULE_DATA[i]);
            }
        }

        void OnClickBackSprite(GameObject obj)
        {
            _dialogSelf.Close();
        }

        //外部参照
        public void Initialize(RoomRuleSetting setting, DialogBase dialog, bool isTwoPick, bool isSelectBaseRule)
        {
            // Records the category the dialog opens with. OnPushBaseRuluButton overwrites this
            // value when the user switches category.
            eRoomBaseRule _setRule = isTwoPick ? eRoomBaseRule.TWO_PICK : eRoomBaseRule.NORMAL;
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_ROOM_MATCH_BASE_RULE, (int)_setRule);
            _baseRuleRoot.gameObject.SetActive(isSelectBaseRule);
            _dialogSelf = dialog;
            _setting = setting;

            // Must run before CheckDefaultSetting. The check reads _is2pick and Set2PickMode sets
            // Format to Max, which keeps the format fixes below from touching two-pick settings.
            if (isTwoPick)
            {
                Set2PickMode();
            }

            CheckDefaultSetting();

            RefreshSetting();
        }

        void CheckDefaultSetting()
        {
            // Despite the name, this holds the first row of the current category (normal or
            // two-pick) that is not under maintenance. It is used only if the chosen rule turns
            // out to be under maintenance.
            RoomConnectController.eRule _twoPickMatchRule = RoomConnectController.eRule.None;
            bool _isMaintenanceRuleSetted = false;
            //存在しないフォーマットを選択していたら通常ローテ
            if (Data.MyPage.data != null)
            {
                // A Hall of Fame or pre-rotation format that is disabled or under maintenance
                // falls back to Rotation.
                if ((_setting.Format == Format.HoFOnlyMenu))
                {
                    if (!IsEnableRule(RoomConnectController.eRule.HofMyPageSettingOnly) ||
                        Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_FORMAT_HOF))
                    {
                        _setting.Format = Format.Rotation;
                    }
                }
                if (_setting.Format == Format.PreRotation)
                {
                    if (!IsEnablePreRotationFormat() ||
                        Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_PRE_ROTATION))
                    {
                        _setting.Format = Format.Rotation;
                    }
                }
            }
            //HoFで2PickはNG
            if (!_is2pick && _setting.Format == Format.HoFOnlyMenu)
            {
                _setting.Rule = RoomConnectController.eRule.Normal;
            }
            bool _isOK = false;
            // The rule is accepted if it exists in the table and the server enables it. Otherwise
            // the next loop picks the first enabled row of the current category.
            for (int i = 0; i < ROOM_RULE_DATA.Length; i++)
            {
                if (ROOM_RULE_DATA[i]._rule == _setting.Rule && IsEnableRule(ROOM_RULE_DATA[i]._rule))
                {
                    _isOK = true;
                    break;
                }
            }

            //ルール保存値が2ピと非2ピで食い違っていたら調整
            if (!_isOK)
            {
                for (int i = 0; i < ROOM_RULE_DATA.Length; i++)
                {
                    if (ROOM_RULE_DATA[i]._isTwoPick != _is2pick)
                    {
                        continue;
                    }
                    if (!IsEnableRule(ROOM_RULE_DATA[i]._rule))
                    {
                        continue;
                    }

                    _setting.Rule = ROOM_RULE_DATA[i]._rule;
                    break;
                }
            }

            //メンテナンス中じゃないルールを探す
            for (int i = 0; i < ROOM_RULE_DATA.Length; i++)
            {
                if (ROOM_RULE_DATA[i]._isTwoPick != _is2pick)
                {
                    continue;
                }
                if (Data.MyPage.data != null && Data.MyPage.data.maintenance_code_list.Contains(ROOM_RULE_DATA[i]._maintenanceType))
                {
                    if (ROOM_RULE_DATA[i]._rule == _setting.Rule)
                    {
                        _isMaintenanceRuleSetted = true;
                    }
                }
                else if (_twoPickMatchRule == RoomConnectController.eRule.None)
                {
                    _twoPickMatchRule = ROOM_RULE_DATA[i]._rule;
                }
            }

            if (_isMaintenanceRuleSetted)
            {
                _setting.Rule = _twoPickMatchRule;
            }
        }

        void RefreshSetting()
        {
            // Shows the category name. RefreshSetting is called from both Initialize and Start, so
            // the labels reflect the setting after any correction.
            _baseRuluLabel.text = _is2pick ? Data.SystemText.Get("RoomBattle_0057") : Data.SystemText.Get("RoomBattle_0056");
            _normalRuleLabel.text = RoomRuleSetting.GetWinTypeString(_setting.Rule);
            _twoPickLabel.text = RoomRuleSetting.GetBattleTypeString(_setting.Rule);
            _formatLabel.text = FormatBehaviorManager.GetFormatName(_setting.Format);
            // The win-type button is greyed out for Hall of Fame because that format fixes the
            // rule to Normal.
            UIManager.SetObjectToGrey(_normalRuleChangeButton.gameObject, _setting.Format == Format.HoFOnlyMenu);
			// Re-lays out the category grid after rows have been shown or hidden by Set2PickMode
			// and Start.
			_gridRuleCategory.Reposition();
		}

        void Start()
        {
            // The two-pick rule row and the format row are hidden or shown by mode. Two-pick has
            // no format choice; Set2PickMode has already set its Format to Max.
            if (!_is2pick)
            {
                _twoPickRoot.SetActive(false);
                _dialogSelf.SetTitleLabel(Data.SystemText.Get("RoomBattle_0071"));
            }
            else
            {
                _dialogSelf.SetTitleLabel(Data.SystemText.Get("RoomBattle_0090"));
            }

            _formatRoot.SetActive(!_is2pick);

            // Listeners are added here rather than in Initialize. Each dialog instance is new, so
            // every rebuild registers them once.
            _baseRuluChangeButton.onClick.Add(new EventDelegate(() => { OnPushBaseRuluButton(); }));
            _normalRuleChangeButton.onClick.Add(new EventDelegate(() => { OnChangeNormalRuleButton(); }));
            _twoPickRuleChangeButton.onClick.Add(new EventDelegate(() => { OnPushBattleTypeButton(); }));
            _formatChangeButton.onClick.Add(new EventDelegate(() => { OnClickFormatChangeButton(); }));

            // The listener is added before the saved value is assigned. If the toggle reports that
            // assignment, the handler copies the flag into _setting and prefs. The handler's
            // WAIT-scene check decides whether a sound plays.
            _friendWatchToggle.onChange.Add(new EventDelegate(() =>
            {
                OnClickFriendWatchButton();
            }));
            _friendWatchToggle.value = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.ROOM_MATCH_FRIEND_WATCH_PERMIT);
            _guildWatchToggle.onChange.Add(new EventDelegate(() =>
            {
                OnClickGuildWatchButton();
            }));
            _guildWatchToggle.value = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.ROOM_MATCH_GUILD_WATCH_PERMIT);

            if (_setting == null) _setting = new RoomRuleSetting();
            RefreshSetting();
        }

        void Set2PickMode()
        {
            _twoPickRoot.SetActive(true);
            _normalRuleRoot.SetActive(false);

            _is2pick = true;
            _setting.Format = Format.Max;
        }

        void OnClickFriendWatchButton()
        {
            // Keeps the setting and player prefs in step with the toggle, so the choice survives
            // later dialogs and sessions.
            _setting.EnableFriendWatch = _friendWatchToggle.value;
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.ROOM_MATCH_FRIEND_WATCH_PERMIT, _friendWatchToggle.value);
            if (_dialogSelf.GetNowScene() == DialogBase.DialogScene.WAIT)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(_friendWatchToggle.value ? Se.TYPE.SYS_COMMON_ON : Se.TYPE.SYS_COMMON_OFF);
            }
        }

        void OnClickGuildWatchButton()
        {
            // Same pattern as the friend toggle, for the guild spectating permission.
            _setting.EnableGuildWatch = _guildWatchToggle.value;
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.ROOM_MATCH_GUILD_WATCH_PERMIT, _guildWatchToggle.value);
            if (_dialogSelf.GetNowScene() == DialogBase.DialogScene.WAIT)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(_guildWatchToggle.value ? Se.TYPE.SYS_COMMON_ON : Se.TYPE.SYS_COMMON_OFF);
            }
        }

        /*--------------列挙変更 ----------------*/
        void OnChangeNormalRuleButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            // Drum indices map one-to-one onto _normalRuleList because CreateDrumUI builds its
            // entries from that same list in the same order.
            System.Action<int> _OnSet = (selectIdx) =>
            {
                _settingTemp.Rule = _normalRuleList[selectIdx]._rule;
            };
            CreateDrumUI(Data.SystemText.Get("RoomBattle_0095"), _OnSet, OnRuleChangeDecideBOAny, OnRuleChangeCancel, _normalRuleList);
            // Snapshots the setting into the statics and closes this dialog. From here the
            // picker's callbacks, not this instance, carry the flow.
            SaveCurrentSetting();
        }

        void CreateDrumUI(string title, System.Action<int> onSelected, System.Action onDecide, System.Action onCancel, List<RoomRuleData> roomList)
        {
            DialogBase _ruleChangeDrumDialog = null;
            // Parallel to roomList. Selecting an entry under maintenance greys out the picker's
            // decide button.
            List<bool> _isMaintenanceList = new List<bool>();
            System.Action<int>_OnSelected = (selectIdx) =>
            {
                onSelected(selectIdx);
                // Each time the selection changes, the decide button's grey state follows the
                // selected entry.
                UIManager.SetObjectToGrey(_ruleChangeDrumDialog.button1.gameObject, _isMaintenanceList[selectIdx]);
            };
            List<string> _ruleNameList = new List<string>();
            // Starts on the entry that matches the current rule, or on index 0 if the rule is not
            // in the list.
            int _normalSelectRuleIdx = 0;
            int _prevMaintenanceRuleIdx = -1;
            for (int i = 0; i < roomList.Count; i++)
            {
                RoomRuleData _data = roomList[i];
                string _winRuleStr = RoomRuleSetting.GetWinTypeString(_data._rule);
                // Entries under maintenance stay in the list but get the extra label text
                // appended.
                if (Data.MyPage.data != null && Data.MyPage.data.maintenance_code_list.Contains(roomList[i]._maintenanceType))
                {
                    _winRuleStr += Data.SystemText.Get("RoomBattle_0099"); //（準備中）
                    _isMaintenanceList.Add(true);
                }
                else
                {
                    _isMaintenanceList.Add(false);
                    if (_prevMaintenanceRuleIdx < 0)
                    {
                        _prevMaintenanceRuleIdx = i;
                    }
                }
     
                _ruleNameList.Add(_winRuleStr);
                if (_setting.Rule == roomList[i]._rule)
                {
                    _normalSelectRuleIdx = i;
                }
            }

            // The closures capture _ruleChangeDrumDialog while it is still null. They only run
            // after the assignment below, when the picker already exists.
            System.Action _OnDecide = () =>
            {
                onDecide();
                _ruleChangeDrumDialog.SetDisp(false);
            };
            System.Action _OnCancel = () =>
            {
                onCancel();
                _ruleChangeDrumDialog.SetDisp(false);
            };
            _ruleChangeDrumDialog = UIManager.GetInstance().CreateDrumrollDialogClose(_ruleNameList, _normalSelectRuleIdx, _OnSelected);
            SetDrumUICommon(title, _ruleChangeDrumDialog, _OnDecide, _OnCancel);
            _dialogSelf.SetDisp(false);
        }

        void CreateFormatDrumUI(System.Action<Format> onDecide, System.Action onCancel)
        {
            string _title = Data.SystemText.Get("RoomBattle_0107");
            DialogBase _ruleChangeDrumDialog = null;
            // formatList and maintenanceCodeList are parallel lists, so each format added below
            // must be added together with its own maintenance code.
            List<Format> formatList = new List<Format> { Format.Rotation, Format.Unlimited };
            List<NetworkDefine.MAINTENANCE_TYPE> maintenanceCodeList = new List<NetworkDefine.MAINTENANCE_TYPE> 
                { NetworkDefine.MAINTENANCE_TYPE.ROOM_ROTATION, NetworkDefine.MAINTENANCE_TYPE.ROOM_UNLIMITED };
            List<bool> isMaintenanceList = new List<bool>();

            if (IsEnableRule(RoomConnectController.eRule.HofMyPageSettingOnly))
            {
                formatList.Add(Format.HoFOnlyMenu);
                maintenanceCodeList.Add(NetworkDefine.MAINTENANCE_TYPE.ROOM_FORMAT_HOF);
            }

            if (IsEnablePreRotationFormat())
            {
                formatList.Add(Format.PreRotation);
                maintenanceCodeList.Add(NetworkDefine.MAINTENANCE_TYPE.ROOM_PRE_ROTATION);
            }

            List<string> formatNameList = new List<string>();
            int _selectIdx = -1;
            int _firstNotMaintenaceIdx = -1;
            for (int i = 0; i < formatList.Count; i++)
            {
                string _format = FormatBehaviorManager.GetFormatName(formatList[i]);
                if (Data.MyPage.data != null && Data.MyPage.data.maintenance_code_list.Contains(maintenanceCodeList[i]))
                {
                    _format += Data.SystemText.Get("RoomBattle_0099");  //（準備中）
                    isMaintenanceList.Add(true);
                }
                else
                {
                    if (_firstNotMaintenaceIdx < 0)
                    {
                        _firstNotMaintenaceIdx = i;
                    }

                    isMaintenanceList.Add(false);
                }

                formatNameList.Add(_format);
                // A format under maintenance is never preselected, even if it is the current one.
                // Example: the setting is Rotation and Rotation is under maintenance, so
                // _selectIdx stays -1 and the first free entry, such as Unlimited at index 1, is
                // used.
                if (Data.MyPage.data != null)
                {
                    if (Data.MyPage.data.maintenance_code_list.Contains(maintenanceCodeList[i]))
                    {
                        continue;
                    }
                }
                if (_setting.Format == formatList[i])
                {
                    _selectIdx = i;
                }
            }

            if(_selectIdx < 0)
            {
                _selectIdx = _firstNotMaintenaceIdx;
            }

            // Starts from the preselected format. The value changes only through the selection
            // callback and is handed to onDecide.
            Format _selectRule = formatList[_selectIdx];
            System.Action<int> _OnSelected = (selectIdx) =>
            {
                _selectRule = formatList[selectIdx];
                UIManager.SetObjectToGrey(_ruleChangeDrumDialog.button1.gameObject, isMaintenanceList[selectIdx]);
            };

            System.Action _OnDecide = () =>
            {
                onDecide(_selectRule);
                _ruleChangeDrumDialog.SetDisp(false);
            };

            System.Action _OnCancel = () =>
            {
                onCancel();
                _ruleChangeDrumDialog.SetDisp(false);
            };
            _ruleChangeDrumDialog = UIManager.GetInstance().CreateDrumrollDialogClose(formatNameList, _selectIdx, _OnSelected);
            SetDrumUICommon(_title, _ruleChangeDrumDialog, _OnDecide, _OnCancel);
            _dialogSelf.SetDisp(false);
        }

        void SetDrumUICommon(string title, DialogBase ruleChangeDrumDialog, System.Action decideAction, System.Action cancelAction)
        {
            // Shared picker setup: a single decide button, and closing without choosing is treated
            // as cancel.
            ruleChangeDrumDialog.SetTitleLabel(title);
            ruleChangeDrumDialog.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);
            ruleChangeDrumDialog.onPushButton1 = decideAction;
            ruleChangeDrumDialog.onCloseWithoutSelect = cancelAction;
            ruleChangeDrumDialog.ResetBackViewAlpha();
        }

        void SaveCurrentSetting()
        {
            if (_settingTemp == null)
            {
                _settingTemp = new RoomRuleSetting();
            }
            // The temp setting gets a value copy for the picker to edit. The save setting keeps a
            // reference to the same object this dialog used, which is what the rebuild receives.
            _settingTemp.CopyFrom(_setting);
            _settingSave = _setting;
            _dialogSelf.Close();
        }

        void OnPushBattleTypeButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            System.Action<int> _OnSet = (selectIdx) =>
            {
                // Indices map onto _twoPickRuleList, the enabled two-pick rows in table order.
                _settingTemp.Rule = _twoPickRuleList[selectIdx]._rule;
            };
            CreateDrumUI(Data.SystemText.Get("RoomBattle_0094"), _OnSet, OnRuleChangeDecide2Pick, OnRuleChangeCancel, _twoPickRuleList);
            SaveCurrentSetting();
        }

        void OnPushBaseRuluButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            List<bool> _isMaintenanceList = new List<bool>();
            DialogBase _ruleChangeDrumDialog = null;
            List<string> ruleChangeList = new List<string>();
            // Builds one drum entry per eRoomBaseRule value, so an entry's index equals its enum
            // value. Each entry is marked if that whole category is under maintenance.
            for (int i = 0; i < (int)eRoomBaseRule.MAX; i++)
            {
                eRoomBaseRule _rankBaseRule = (eRoomBaseRule)i;
                switch (_rankBaseRule)
                {

                    case eRoomBaseRule.NORMAL:
                        string str = Data.SystemText.Get("RoomBattle_0056");
                        if (Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_BATTLE_MAINTENANCE))
                        {
                            _isMaintenanceList.Add(true);
                            str += Data.SystemText.Get("RoomBattle_0099");
                        }
                        else
                        {
                            _isMaintenanceList.Add(false);
                        }
                        ruleChangeList.Add(str);
                        break;

                    case eRoomBaseRule.TWO_PICK:
                        str = Data.SystemText.Get("RoomBattle_0057");
                        if (Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_TWOPICK_MAINTENANCE))
                        {
                            _isMaintenanceList.Add(true);
                            str += Data.SystemText.Get("RoomBattle_0099");
                        }
                        else
                        {
                            _isMaintenanceList.Add(false);
                        }
                        ruleChangeList.Add(str);
                        break;
                }
            }

            eRoomBaseRule selectBaseRule = _is2pick ? eRoomBaseRule.TWO_PICK : eRoomBaseRule.NORMAL;
            // Opens on the category currently in use, using its enum value as the drum index.
            int _normalSelectRuleIdx = (int)selectBaseRule;
            System.Action<int> _OnSelected = (selectIdx) =>
            {
                selectBaseRule = (eRoomBaseRule)selectIdx;
                UIManager.SetObjectToGrey(_ruleChangeDrumDialog.button1.gameObject, _isMaintenanceList[selectIdx]);
            };

            _ruleChangeDrumDialog = UIManager.GetInstance().CreateDrumrollDialogClose(ruleChangeList, _normalSelectRuleIdx, _OnSelected);

            System.Action _OnDecide = () =>
            {
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_ROOM_MATCH_BASE_RULE, (int)selectBaseRule);

                // Switching category restores the last rule saved for that category, and for
                // normal play also the saved format. Two-pick keeps the format from temp;
                // Set2PickMode sets it to Max again on rebuild.
                switch (selectBaseRule)
                {
                    case eRoomBaseRule.NORMAL:
                        _settingTemp.Rule = GetLastRule(PlayerPrefsWrapper.LAST_ROOM_MATCH_RULE, RoomConnectController.eRule.Normal);
                        _settingTemp.Format = (Format)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_FORMAT);
                        break;
                    case eRoomBaseRule.TWO_PICK:
                        _settingTemp.Rule = GetLastRule(PlayerPrefsWrapper.LAST_ROOM_MATCH_RULE_2PICK, RoomConnectController.eRule.TwoPick);
                        break;
                }

                _ruleChangeDrumDialog.SetDisp(false);
                // Copies temp into save and rebuilds. The new dialog opens in two-pick mode or not
                // according to the rebuilt setting's Is2Pick.
                OnRuleChangeDecideCommon();
            };

            System.Action _OnCancel = () =>
            {
                _ruleChangeDrumDialog.SetDisp(false);
                OnRuleChangeCancel();
            };

            string title = Data.SystemText.Get("Guild_Chat_0029");
            SetDrumUICommon(title, _ruleChangeDrumDialog, _OnDecide, _OnCancel);
            _dialogSelf.SetDisp(false);

            SaveCurrentSetting();
        }

        // Dictionnaryでキーを設定した場合にValue値がInt型になる場合がある。Enum型に型変換するための回避策
        public static RoomConnectController.eRule GetLastRule(KeyValuePair<string, int> key, RoomConnectController.eRule defaultRule)
        {
            // The stored int is cast back to the enum. A stored None is treated as unset. Example:
            // no two-pick rule saved returns None, so TwoPick is returned.
            var rule = (RoomConnectController.eRule)PlayerPrefsWrapper.GetValue(key);
            return rule == RoomConnectController.eRule.None ? defaultRule : rule;
        }


        void OnPushCreateButton()
        {
            // Button 1 of the host dialog, wired in Create. The caller's decide callback runs
            // before the dialog closes.
            if (_setting.OnDecide != null)
            {
                _setting.OnDecide();
            }
            _dialogSelf.Close();
        }


        void OnPushCancelButton()
        {
            // Runs the caller's cancel callback if one is set, then closes.
            if (_setting.OnCancel != null)
            {
                _setting.OnCancel();
            }
            _dialogSelf.Close();
        }

        void OnClickFormatChangeButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            System.Action<Format> _OnDecide = (format) =>
            {
                _settingTemp.Format = format;
                // Choosing Hall of Fame forces the Normal rule, matching the fix-up in
                // CheckDefaultSetting.
                if (format == Format.HoFOnlyMenu)
                {
                    _settingTemp.Rule = RoomConnectController.eRule.Normal;
                }
                _settingSave.CopyFrom(_settingTemp);
                // Persists the format so that switching back to the normal category later restores
                // it.
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_FORMAT, (int)format);
                ReCreateDialog(_settingSave);
            };
            System.Action _OnCancel = () =>
            {
                ReCreateDialog(_settingSave);
            };

            // Here the snapshot is taken before the picker opens, so _settingTemp is ready when
            // _OnDecide writes into it.
            SaveCurrentSetting();
            CreateFormatDrumUI(_OnDecide, _OnCancel);
        }

        static void OnRuleChangeDecideBOAny()
        {
            // Remembers the last normal rule. OnPushBaseRuluButton restores it with GetLastRule
            // when switching back to normal.
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_ROOM_MATCH_RULE, (int)_settingTemp.Rule);
            OnRuleChangeDecideCommon();
        }

        static void OnRuleChangeDecide2Pick()
        {
            // Remembers the last two-pick rule for the same restore path, under its own key.
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_ROOM_MATCH_RULE_2PICK, (int)_settingTemp.Rule);
            OnRuleChangeDecideCommon();
        }

        static void OnRuleChangeDecideCommon()
        {
            // Moves the picker's edits into the object passed to the rebuilt dialog.
            // CheckDefaultSetting then corrects it again during Initialize.
            _settingSave.CopyFrom(_settingTemp);
            ReCreateDialog(_settingSave);
        }

        static void OnRuleChangeCancel()
        {
            // Rebuilds from the unchanged save setting, so any edits left in temp are discarded.
            ReCreateDialog(_settingSave);
        }

        static void ReCreateDialog(RoomRuleSetting setting)
        {
            RoomRuleSelectDialog dialog;
            // Creates a brand-new instance. Its Awake refills the rule lists from the server's
            // current enabled rules.
            DialogBase _dialog = Create(setting, out dialog, setting.Is2Pick, _isSelectBaseRule);
            _dialog.ResetBackViewAlpha();
        }

        bool IsEnablePreRotationFormat()
        {
            // The pre-rotation format is offered only while the prerelease status is PRE_ROTATION.
            // Both the format fix-up and the format picker depend on this check.
            return Prerelease.Status == Prerelease.eStatus.PRE_ROTATION;
        }
    }
}
