/*
 * Drives the battle tab of the my-page menu, with three cards for free match, rank match and room
 * match. Show resets the tab to the three cards; tapping a card slides it left, fades the others
 * and opens a sub-menu. For free and rank match the sub-menu offers Rotation or Unlimited and then
 * opens deck selection; for room match it offers create, join (optionally through invites) and
 * watch. Each screen first reads the maintenance code list from the my-page data to put plates
 * over unavailable buttons. Room creation, room ID entry and invite acceptance all end in the
 * JoinRoom coroutine, which switches to the room scene on success.
 */
using System.Collections;
using System.Collections.Generic;
using static Cute.Toolbox;
using UnityEngine;
using Wizard;
using RoomMatch = Wizard.RoomMatch;

public class MyPageItemBattle : MyPageItem
{
    /// <summary>
    /// Card indices passed to CardAnimation.OnClicked, so that the card animation knows which card
    /// was tapped.
    /// </summary>
    const int CARD_INDEX_FREE_MATCH = 0;
    const int CARD_INDEX_RANK_MATCH = 1;
    const int CARD_INDEX_ROOM_MATCH = 2;

    [SerializeField]
    UIButton _freeMatchButton;
    [SerializeField]
    UIButton _rankMatchButton;
    [SerializeField]
    MyPageCardPanel _freeMatchCardPanel;
    [SerializeField]
    MyPageCardPanel _rankMatchCardPanel;
    [SerializeField]
    MyPageBattleCampaign _battleCampaignClass;
    [SerializeField]
    MyPageCardPanel _roomMatchCardPanel;
    [SerializeField]
    UIButton _roomMatchButton;
    [SerializeField]
    UITexture _rankIcon;
    [SerializeField]
    GameObject _inviteIconCardPanel;

    [SerializeField]
    UIButton _roomCreateButton;
    [SerializeField]
    UIButton _roomJoinButton;
    [SerializeField]
    UIButton _roomWatchButton;
    [SerializeField]
    GameObject _roomInviteIconOnJoinButton;
    [SerializeField]
    UILabel _roomWatchLabel;

    [SerializeField]
    UIButton _roomCreateNormalBattleButton;
    [SerializeField]
    UIButton _roomCreate2PickBattleButton;
    [SerializeField]
    UILabel _roomCreateNormalLabel;

    [SerializeField]
    GameObject _roomActionRoot;
    [SerializeField]
    GameObject _roomCreateTypeRoot;

    [SerializeField]
    GameObject _cardPanelRoomMatch;

    [SerializeField]
    GameObject _roomInviteMenuRoot;
    [SerializeField]
    UIButton _roomIdInputButtonInInvite;
    [SerializeField]
    UIButton _roomInviteReceiveButton;
    [SerializeField]
    GameObject _inviteReceveDialog;

    [SerializeField]
    GameObject _formatSelectRootRankMatch;
    [SerializeField]
    UIButton _rotationButtonRankMatch;
    [SerializeField]
    UILabel _rotationButtonRankMatchLabel;
    [SerializeField]
    UIButton _unlimitedButtonRankMatch;
    [SerializeField]
    UILabel _unlimitedButtonRankMatchLabel;
    [SerializeField]
    GameObject _formatSelectRootFreeMatch;
    [SerializeField]
    UIButton _rotationButtonFreeMatch;
    [SerializeField]
    UILabel _rotationButtonFreeMatchLabel;
    [SerializeField]
    UIButton _unlimitedButtonFreeMatch;
    [SerializeField]
    UILabel _unlimitedButtonFreeMatchLabel;

    [SerializeField]
    UITexture _rotationRankIcon;
    [SerializeField]
    UITexture _unlimitedRankIcon;

    [SerializeField]
    GameObject _roomCampaignRoot;
    [SerializeField]
    GameObject _roomCampaignTimeRoot;
    [SerializeField]
    UILabel _roomCampaignEndTime;
    [SerializeField]
    UILabel _roomCampaignTitle;

    /// <summary>
    /// Maintenance plates are passed into SetMaintenanceVisible and its return value is stored back
    /// here, so each button keeps reusing the same plate instance on later refreshes.
    /// </summary>
    CardPanelMaintenancePlate _roomWatchMaintenancePlate;

    CardPanelMaintenancePlate _roomCreateMaintenancePlate;

    CardPanelMaintenancePlate _roomJoinMaintenancePlate;

    CardPanelMaintenancePlate _roomCreateNormalMaintenancePlate;

    CardPanelMaintenancePlate _roomCreate2PickMaintenancePlate;

    CardPanelMaintenancePlate _freeRotationMaintenancePlate;

    CardPanelMaintenancePlate _freeUnlimitedMaintenancePlate;

    CardPanelMaintenancePlate _rankRotationMaintenancePlate;

    CardPanelMaintenancePlate _rankUnlimitedMaintenancePlate;

    /// <summary>
    /// Rebuilt on every room-create press and read back when the rule dialog decides, one setting
    /// for the normal rule and one for 2Pick.
    /// </summary>
    Wizard.RoomMatch.RoomRuleSetting _roomCreateSetting;
    Wizard.RoomMatch.RoomRuleSetting _roomCreateSetting2Pick;

    /// <summary>
    /// Set by StartRoomIDInput and read only inside that dialog's decide callback, which runs after
    /// it has been assigned.
    /// </summary>
    IDInput _roomInput;
    /// <summary>
    /// Paths of the rank icon asset group that is currently loaded; empty until the first load and
    /// again after OnClose.
    /// </summary>
    List<string> _rankIconPathList = new List<string>();

    public override void OnMyPageInfoReceive()
    {
        base.OnMyPageInfoReceive();
        Wizard.Format format;
        // The single large icon shows whichever format has the higher rank; on a tie, for example
        // 12 and 12, Unlimited is chosen.
        if (PlayerStaticData.UserRank(Format.Rotation) > PlayerStaticData.UserRank(Format.Unlimited))
        {
            format = Format.Rotation;
        }
        else
        {
            format = Format.Unlimited;
        }
        PlayerStaticData.LoadUserRankTexture(format);
        PlayerStaticData.AttachUserRankTexture(_rankIcon, PlayerStaticData.RankTexSize.L);
        // Besides the single icon above, this loads separate Rotation and Unlimited icons for the
        // format select buttons.
        InitializeRankIcon();
        _inviteIconCardPanel.SetActive(Parent.IsEnableRoomInvite);
    }

    public override void Initialize(MyPageMenu parent)
    {
        // The base initializer must run before SetDefaultPosition calls below, because those act
        // on the base item's state.
        base.Initialize(parent);

        //←ボタンで戻る時とミッション画面へ行く時に移動させる可能性のあるオブジェクトの位置とアニメーションのポジションを初期化する為に必要
        //忘れずに初期化すること
        GameObject[] objects = new GameObject[]
        {
            _roomCreateButton.gameObject,
            _roomJoinButton.gameObject,
            _roomWatchButton.gameObject,
            _roomCreateNormalBattleButton.gameObject,
            _roomCreate2PickBattleButton.gameObject,
            _roomCreateTypeRoot,
            _roomInviteMenuRoot,
            _formatSelectRootRankMatch,
            _formatSelectRootFreeMatch,
            _roomActionRoot
        };
        foreach (GameObject obj in objects)
        {
            SaveDefaultPosition(obj);
        }
    }

    void InitializeRankIcon()
    {
        List<string> filePath = new List<string>();
        // Ranks are zero padded to two digits to form the asset name, so rank 7 becomes "07".
        filePath.Add(ResourcesManager.GetAssetTypePath(PlayerStaticData.UserRank(Format.Rotation).ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, false));
        filePath.Add(ResourcesManager.GetAssetTypePath(PlayerStaticData.UserRank(Format.Unlimited).ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, false));
        // Reloads only when the path list changed; on the first call the cached list is empty, so
        // the count check always triggers a load.
        if (LoadCheckRankIcon(filePath))
        {
            // The old group is captured before the field is replaced, so it can be released after
            // the new icons are in place.
            List<string> oldFilePath = _rankIconPathList;
            _rankIconPathList = filePath;
            ResourcesManager.StartCoroutine_LoadAssetGroupSync(_rankIconPathList, () =>
            {
                UpdateRankIcon();
                // Releasing only after the new group finishes loading keeps the old textures valid
                // until UpdateRankIcon has switched to the new ones; on the first load the old
                // list is empty and nothing is removed.
                if (oldFilePath.Count > 0)
                {
                    ResourcesManager.RemoveAssetGroup(oldFilePath);
                }
            });
        }
        else
        {
            UpdateRankIcon();
        }
    }

    /// <summary>
    /// Assigns both format rank textures to the format buttons' icons, looking each up again from
    /// the current user ranks.
    /// </summary>
    void UpdateRankIcon()
    {
        var num = PlayerStaticData.UserRank(Format.Rotation);
        var rotationIconName = num.ToString("00");
        var unlimitedIconName = PlayerStaticData.UserRank(Format.Unlimited).ToString("00");
        _rotationRankIcon.mainTexture = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(rotationIconName, Cute.ResourcesManager.AssetLoadPathType.RankIcon_L), true) as Texture;
        _unlimitedRankIcon.mainTexture = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(unlimitedIconName, Cute.ResourcesManager.AssetLoadPathType.RankIcon_L), true) as Texture;
    }

    public override void OnClose()
    {
        base.OnClose();
        // Clearing the list after release makes the next InitializeRankIcon see a count mismatch
        // and load the group again.
        ResourcesManager.RemoveAssetGroup(_rankIconPathList);
        _rankIconPathList.Clear();
    }

    /// <summary>
    /// Returns true when the new list differs from the cached one in length or in any element at
    /// the same index. For example, cached ["05","10"] against new ["05","11"] differs at index 1
    /// and returns true.
    /// </summary>
    bool LoadCheckRankIcon(List<string> newList)
    {
        if (_rankIconPathList.Count != newList.Count)
        {
            return true;
        }

        for (int i = 0; i < newList.Count; i++)
        {
            if (_rankIconPathList[i] != newList[i])
            {
                return true;
            }
        }
        return false;
    }

    public override void Show(bool skipCardAnimation = false)
    {
        // Positions are restored before the base Show, so sub-menu objects moved by an earlier
        // visit start from their saved places.
        RestoreCardPanelPosition();
        RestoreDefaultPosition(_roomCreateNormalBattleButton.gameObject);
        RestoreDefaultPosition(_roomCreate2PickBattleButton.gameObject);
        RestoreDefaultPosition(_roomCreateTypeRoot);
        UpdateCampaignInfo();
        base.Show(skipCardAnimation);
        // If the general battle tip is still pending it is shown and the format tip is marked
        // finished at the same time, so only one of the two tips ever appears on a single Show.
        if (FirstTips.IsFirstTipsOpen(FirstTips.TipsType.Battle))
        {
            UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.Battle);
            FirstTips.SaveFinishFirstTips(FirstTips.TipsType.BattleBeforeFormatUser);
        }
        else if (FirstTips.IsFirstTipsOpen(FirstTips.TipsType.BattleBeforeFormatUser))
        {
            UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.BattleBeforeFormatUser);
        }

        ShowCardPanelMenu(skipCardAnimation);
    }

    void UpdateCampaignInfo()
    {
        // While the lottery campaign runs the root is shown without the end time row; the title
        // text is only set in the other branch.
        if (Data.MyPage.data._lotteryData.IsCampaignTimeNow())
        {
            _roomCampaignRoot.gameObject.SetActive(true);
            _roomCampaignTimeRoot.SetActive(false);
        }
        else
        {
            _roomCampaignTitle.text = Data.SystemText.Get("MyPage_0049");
            _roomCampaignTimeRoot.SetActive(true);
            // Outside the lottery campaign the banner depends on a room rule of type
            // HofMyPageSettingOnly; with none in the list the whole campaign root is hidden.
            RoomRuleInfo roomRuleInfo = Data.MyPage.data.RoomRule.Find((RoomRuleInfo info) => info.Rule == RoomMatch.RoomConnectController.eRule.HofMyPageSettingOnly);
            if (roomRuleInfo != null)
            {
                _roomCampaignRoot.gameObject.SetActive(true);
                _roomCampaignEndTime.text = Data.SystemText.Get("MyPage_0048", new string[] { roomRuleInfo.EndTime });
            }
            else
            {
                _roomCampaignRoot.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the tab to its top-level state: free and rank cards visible, every sub-menu root
    /// hidden, and card handlers reattached.
    /// </summary>
    void ShowCardPanelMenu(bool skipCardAnimation = false)
    {
        if (!skipCardAnimation)
        {
            StartCardPanelAppearAnimation();//カード登場アニメーションスタート
        }

        //自由マッチ、ランクマッチを表示
        SetNotRoomCardPanelVisible(true);
        _roomActionRoot.SetActive(false);
        _roomCreateTypeRoot.SetActive(false);
        _roomInviteMenuRoot.SetActive(false);
        _formatSelectRootRankMatch.SetActive(false);
        _formatSelectRootFreeMatch.SetActive(false);

        // Each handler is cleared before being added, so repeated Show calls never stack duplicate
        // click handlers.
        _freeMatchButton.onClick.Clear();
        _freeMatchButton.onClick.Add(new EventDelegate(() =>
        {
            OnPushFreeMatch();
        }));

        _rankMatchButton.onClick.Clear();
        _rankMatchButton.onClick.Add(new EventDelegate(() =>
        {
            OnPushRankMatch();
        }));

        //ルームマッチのクリックは遷移先で判定することにしました
        _roomMatchButton.onClick.Clear();
        _roomMatchButton.onClick.Add(new EventDelegate(() =>
        {
            OnPushRoomMatch();
        }));

        _inviteIconCardPanel.SetActive(Parent.IsEnableRoomInvite);

        // Runs the campaign panel's setup as a coroutine on this component, so it stops if this
        // object is deactivated.
        StartCoroutine(_battleCampaignClass.Init());
    }

    //-----------------------
    //自由マッチのカードをクリックした時の処理
    //-----------------------
    void OnPushFreeMatch()
    {
        // Taps are ignored while a card is still animating, which avoids starting a second
        // transition on top of the first.
        if (IsCardMoving) { return; }
        ShowFreeMatchFormatSelect(true);
    }
	
    /// <summary>
    /// Public and given isPlaySe so other screens can jump straight into free match format
    /// selection without the tap sound.
    /// </summary>
    public void ShowFreeMatchFormatSelect(bool isPlaySe)
    {
        //カードアニメーション
        FormatSelectCommon(Data.SystemText.Get("MyPage_0010"), CARD_INDEX_FREE_MATCH, _freeMatchButton, true, isPlaySe);

        // These handlers must be added after FormatSelectCommon, because that method clears the
        // format buttons' click lists.
        _rotationButtonFreeMatch.onClick.Add(new EventDelegate(() =>
        {
            OnClickFormatFreeMatch(Format.Rotation);
        }));

        _unlimitedButtonFreeMatch.onClick.Add(new EventDelegate(() =>
        {
            OnClickFormatFreeMatch(Format.Unlimited);
        }));
		
        // The chosen card moves left and the other two cards fade out and deactivate.
        MoveCardPanelLeftPosition(_freeMatchCardPanel.gameObject);
        FadeOutCardPanelAndNonActive(_roomMatchCardPanel);
        FadeOutCardPanelAndNonActive(_rankMatchCardPanel);
    }

    void OnClickFormatFreeMatch(Format type)
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        ShowFreeMatchDeckSelect(type);
    }

    public void ShowFreeMatchDeckSelect(Format type)
    {
        // The current format and battle type are set before the deck dialog opens, so the deck
        // select callback sees the chosen mode.
        Data.CurrentFormat = type;
        GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.FREEBATTLE;
        //デッキ選択
        UIManager.GetInstance().CreateDeckDialogSingleFormat(null, true, null, deckSelectEnd.OnSelectDeck, true, null, true, null, type, null, false);
    }

    //-----------------------
    //ランクマッチのカードをクリックした時の処理
    //-----------------------
    void OnPushRankMatch()
    {
        if (IsCardMoving) { return; }
        ShowRankMatchFormatSelect(true);
    }
    /// <summary>
    /// Rank match counterpart of ShowFreeMatchFormatSelect, with the same call order requirement
    /// for the handlers below.
    /// </summary>
    public void ShowRankMatchFormatSelect(bool isPlaySe)
    {
        //カードアニメーション

        FormatSelectCommon(Data.SystemText.Get("MyPage_0011"), CARD_INDEX_RANK_MATCH, _rankMatchButton, false, isPlaySe);

        _rotationButtonRankMatch.onClick.Add(new EventDelegate(() =>
        {
            OnClickFormatRankMatch(Format.Rotation);
        }));

        _unlimitedButtonRankMatch.onClick.Add(new EventDelegate(() =>
        {
            OnClickFormatRankMatch(Format.Unlimited);
        }));


        MoveCardPanelLeftPosition(_rankMatchCardPanel.gameObject);
        FadeOutCardPanelAndNonActive(_freeMatchCardPanel);
        FadeOutCardPanelAndNonActive(_roomMatchCardPanel);
    }
	
    /// <summary>
    /// Shared setup for both format select menus: sets maintenance plates, shows the right root,
    /// clears handlers and updates the top bar.
    /// </summary>
    void FormatSelectCommon(string topBarTitle, int cardIndex, UIButton cardButton, bool isFreeMatch, bool isPlaySe)
    {
        CardAnimation.OnClicked(cardIndex, isPlaySe);

        GameObject targetForamtSelectRoot = (isFreeMatch) ? _formatSelectRootFreeMatch : _formatSelectRootRankMatch;

        // Only the pair of flags for the chosen match kind can become true; the other pair stays
        // false, so the other menu's plates are hidden. With no my-page data all four stay false.
        bool isRotationFreeMatchMaintenance = false;
        bool isUnlimitedFreeMatchMaintenance = false;
        bool isRotationRankMatchMaintenance = false;
        bool isUnlimitedRankMatchMaintenance = false;

        if (Data.MyPage.data != null)
        {
            if (isFreeMatch)
            {
                if (Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.FREEBATTLE_ROTATION))
                {
                    isRotationFreeMatchMaintenance = true;
                }
                if (Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.FREEBATTLE_UNLIMITED))
                {
                    isUnlimitedFreeMatchMaintenance = true;
                }
            }
            else
            {
                if (Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.RANKBATTLE_ROTATION))
                {
                    isRotationRankMatchMaintenance = true;
                }
                if (Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.RANKBATTLE_UNLIMITED))
                {
                    isUnlimitedRankMatchMaintenance = true;
                }
            }
        }

        // Each plate gets the button label's depth plus one, so it is drawn above the label.
        _freeRotationMaintenancePlate = SetMaintenanceVisible(isRotationFreeMatchMaintenance, _rotationButtonFreeMatch, _freeRotationMaintenancePlate, _rotationButtonFreeMatchLabel.depth + 1);
        _freeUnlimitedMaintenancePlate = SetMaintenanceVisible(isUnlimitedFreeMatchMaintenance, _unlimitedButtonFreeMatch, _freeUnlimitedMaintenancePlate, _unlimitedButtonFreeMatchLabel.depth + 1);

        _rankRotationMaintenancePlate = SetMaintenanceVisible(isRotationRankMatchMaintenance, _rotationButtonRankMatch, _rankRotationMaintenancePlate, _rotationButtonRankMatchLabel.depth + 1);
        _rankUnlimitedMaintenancePlate = SetMaintenanceVisible(isUnlimitedRankMatchMaintenance, _unlimitedButtonRankMatch, _rankUnlimitedMaintenancePlate, _unlimitedButtonRankMatchLabel.depth + 1);

        targetForamtSelectRoot.SetActive(true);
        //以下はアニメーションを中断した時にポジションを修正せず、不具合になることを回避するため(ほとんどないケースだが一応修正しておく)。
        RestoreDefaultPosition(targetForamtSelectRoot);
        AppearAnimationFromRight(targetForamtSelectRoot);

        _rotationButtonRankMatch.onClick.Clear();
        _unlimitedButtonRankMatch.onClick.Clear();
        _rotationButtonFreeMatch.onClick.Clear();
        _unlimitedButtonFreeMatch.onClick.Clear();
        // Clearing the chosen card's own handler stops a second tap on it from running the
        // transition again; ShowCardPanelMenu adds it back.
        cardButton.onClick.Clear();

        Parent.SetBackButtonEnable();
        Parent.SetDefaultBackButtonHandler();

        IsEnableFooterCurrentMenu = true;
        TopBar.SetTitleLabel(topBarTitle);
    }

    void OnClickFormatRankMatch(Format format)
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        ShowRankMatchDeckSelect(format);
    }

    public void ShowRankMatchDeckSelect(Format type)
    {
        Data.CurrentFormat = type;
        GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.RANKBATTLE;
        //デッキ選択
        UIManager.GetInstance().CreateDeckDialogSingleFormat(null, true, null, deckSelectEnd.OnSelectDeck, true, null, true, null, type, null, false);
    }

    //-----------------------
    //ルームマッチのカードをクリックした時の処理
    //-----------------------
    void OnPushRoomMatch()
    {
        // Same animation guard as the other cards; room match has no format step and goes directly
        // to the room action menu.
        if (IsCardMoving) { return; }

        Parent.SetBackButtonEnable();
        Parent.SetDefaultBackButtonHandler();

        //カードアニメーション
        CardAnimation.OnClicked(CARD_INDEX_ROOM_MATCH, true);

        ShowRoomActionMenu(false);

        MoveCardPanelLeftPosition(_cardPanelRoomMatch);
    }

    void SetNotRoomCardPanelVisible(bool visible)
    {
        _freeMatchCardPanel.gameObject.SetActive(visible);
        _rankMatchCardPanel.gameObject.SetActive(visible);
    }

    void FadeOutNotRoomCardPanel()
    {
        FadeOutCardPanelAndNonActive(_freeMatchCardPanel);
        FadeOutCardPanelAndNonActive(_rankMatchCardPanel);
    }

    /// <summary>
    /// Toggles whether the three room action buttons respond to taps, leaving them visible.
    /// </summary>
    void SetRoomActionButtonEnable(bool isEnabled)
    {
        _roomCreateButton.isEnabled = isEnabled;
        _roomJoinButton.isEnabled = isEnabled;
        _roomWatchButton.isEnabled = isEnabled;
    }

    /// <summary>
    /// Toggles whether the three room action buttons exist in the scene at all, unlike
    /// SetRoomActionButtonEnable.
    /// </summary>
    void SetRoomActionButtonGameObjectActive(bool isActive)
    {
        _roomCreateButton.gameObject.SetActive(isActive);
        _roomJoinButton.gameObject.SetActive(isActive);
        _roomWatchButton.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// With cutCardPanelAnimation true the free and rank cards are hidden at once, as when coming
    /// back or jumping straight here; otherwise they fade out.
    /// </summary>
    void ShowRoomActionMenu(bool cutCardPanelAnimation)
    {
        IsEnableFooterCurrentMenu = true;

        //自由マッチ、ランクマッチを非表示に
        if (cutCardPanelAnimation)
        {
            SetNotRoomCardPanelVisible(false);
        }
        else
        {
            FadeOutNotRoomCardPanel();
        }

        // Clearing the room card's handler stops a tap on the already opened card from reopening
        // the menu.
        _roomMatchButton.onClick.Clear();

        //ルーム作成　ルーム参加　観戦
        _roomActionRoot.gameObject.SetActive(true);
        SetRoomActionButtonGameObjectActive(true);
        SetRoomActionButtonEnable(true);
        // Positions and alpha are reset because an earlier fade or slide may have left these
        // buttons transparent, inactive or moved.
        RestoreDefaultPosition(_roomCreateButton.gameObject);
        RestoreDefaultPosition(_roomJoinButton.gameObject);
        RestoreDefaultPosition(_roomWatchButton.gameObject);
        RestoreDefaultPosition(_roomActionRoot);
        ResetAlphaAndRemoveTween(_roomCreateButton.gameObject.GetComponent<UISprite>());
        ResetAlphaAndRemoveTween(_roomJoinButton.gameObject.GetComponent<UISprite>());
        ResetAlphaAndRemoveTween(_roomWatchButton.gameObject.GetComponent<UISprite>());

        _roomInviteIconOnJoinButton.gameObject.SetActive(Parent.IsEnableRoomInvite);

        _roomCreateButton.onClick.Clear();
        _roomCreateButton.onClick.Add(new EventDelegate(() =>
        {
            // All three buttons are disabled before moving on, so a double tap cannot start the
            // create flow twice.
            SetRoomActionButtonEnable(false);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            OnPushRoomCreateButton(true);
        }));

        _roomJoinButton.onClick.Clear();
        _roomJoinButton.onClick.Add(new EventDelegate(() =>
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // With pending invites the join button opens a sub-menu choosing between invites and
            // ID entry; without them it opens ID entry directly.
            if (Parent.IsEnableRoomInvite)
            {
                SetRoomActionButtonEnable(false);
                FadeOutRoomActionButton(true);
                ShowRoomJoinMenuExistInvite();
            }
            else
            {
                StartRoomIDInput(false);
            }
        }));

        _roomWatchButton.onClick.Clear();
        _roomWatchButton.onClick.Add(new EventDelegate(() =>
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            StartRoomIDInput(true);
        }));

        TopBar.SetTitleLabel(Data.SystemText.Get("RoomBattle_0001"));

        AppearAnimationFromRight(_roomActionRoot);

        // Run last because it can re-enable or cover the buttons that were enabled above,
        // depending on maintenance.
        RefreshRoomActionButtonMaintenancePlate();
    }

    //ルーム作成を押した時の処理
    void OnPushRoomCreateButton(bool isFadeOut)
    {
        // Both settings are recreated on every press, so the rule dialogs always start from fresh
        // objects; only the 2Pick one is given the TwoPick rule here.
        _roomCreateSetting = new RoomMatch.RoomRuleSetting ();
        _roomCreateSetting2Pick = new RoomMatch.RoomRuleSetting ();
        _roomCreateSetting2Pick.Rule = RoomMatch.RoomConnectController.eRule.TwoPick;

        if (Data.MyPage.data != null && Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_ROTATION) && _roomCreateSetting.Format == Format.Rotation)
        {
            _roomCreateSetting.Format = Format.Unlimited;
        }

        //ルーム作成ボタン以外のアクションボタンを押せなくする
        RefreshRoomTypeSelectBattleButton();
        _roomCreateButton.isEnabled = false;
        _roomJoinButton.isEnabled = false;
        _roomWatchButton.isEnabled = false;

        FadeOutRoomActionButton(isFadeOut);

        RestoreDefaultPosition(_roomCreateTypeRoot);
        _roomCreateTypeRoot.SetActive(true);

        AppearAnimationFromRight(_roomCreateTypeRoot);

        _roomCreateNormalBattleButton.gameObject.SetActive(true);
        _roomCreate2PickBattleButton.gameObject.SetActive(true);

        // The current back handlers are copied into a new list before being replaced, so
        // BackOnRoomCreateMenu can put them back exactly.
        var tempBackButtonEvent = new List<EventDelegate>(TopBar.BackButton.onClick);
        TopBar.SetBackButtonEvent(null, UIManager.ViewScene.None, new EventDelegate(() =>
        {
            // The running tween on the type root is removed before going back, so it cannot keep
            // moving the root after the menu changes.
            RemoveITween(_roomCreateTypeRoot);
            BackOnRoomCreateMenu(tempBackButtonEvent);
        }));
    }

    /// <summary>
    /// With isFadeOut true the buttons are made active first so the fade has visible objects to
    /// work on, and they end inactive; with false they are hidden at once.
    /// </summary>
    void FadeOutRoomActionButton(bool isFadeOut)
    {
        if (isFadeOut)
        {
            SetRoomActionButtonGameObjectActive(true);
            FadeUtility.FadeOutObjectAndNonActive(_roomCreateButton.gameObject);
            FadeUtility.FadeOutObjectAndNonActive(_roomJoinButton.gameObject);
            FadeUtility.FadeOutObjectAndNonActive(_roomWatchButton.gameObject);
        }
        else
        {
            SetRoomActionButtonGameObjectActive(false);
        }
    }

    /// <summary>
    /// Returns from the battle type menu to the room action menu, fading out the type buttons and
    /// restoring the back handlers saved when the menu opened.
    /// </summary>
    void BackOnRoomCreateMenu(List<EventDelegate> tempBackButtonEvent)
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

        _roomCreateButton.gameObject.SetActive(true);
        ResetAlphaAndRemoveTween(_roomCreateButton.GetComponent<UISprite>());

        _roomJoinButton.gameObject.SetActive(true);
        ResetAlphaAndRemoveTween(_roomJoinButton.GetComponent<UISprite>());

        ShowRoomActionMenu(true);

        _roomWatchButton.gameObject.SetActive(true);
        ResetAlphaAndRemoveTween(_roomWatchButton.GetComponent<UISprite>());

        RefreshRoomActionButtonMaintenancePlate();

        // The type buttons are deactivated only when their fade completes, so they stay visible
        // during the tween.
        FadeOutObject(_roomCreateNormalBattleButton.gameObject.AddMissingComponent<UITweenAlpha>(), () =>
        {
            _roomCreateNormalBattleButton.gameObject.SetActive(false);
        });

        FadeOutObject(_roomCreate2PickBattleButton.gameObject.AddMissingComponent<UITweenAlpha>(), () =>
        {
            _roomCreate2PickBattleButton.gameObject.SetActive(false);
        });

        TopBar.BackButton.onClick = tempBackButtonEvent;
    }

    /// <summary>
    /// When my-page data is missing, create and join are treated as under maintenance. The watch
    /// plate depends on its own code or the all-rooms code and is left unchanged without data.
    /// </summary>
    void RefreshRoomActionButtonMaintenancePlate()
    {
        if (Data.MyPage.data != null && !Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_ALL_MAINTENANCE))
        {
            _roomCreateMaintenancePlate = SetMaintenanceVisible(false, _roomCreateButton, _roomCreateMaintenancePlate, _roomWatchLabel.depth);
            _roomJoinMaintenancePlate = SetMaintenanceVisible(false, _roomJoinButton, _roomJoinMaintenancePlate, _roomWatchLabel.depth);
            // Buttons are only re-enabled in this branch; under maintenance they keep whatever
            // enable state they had before.
            _roomCreateButton.isEnabled = true;
            _roomJoinButton.isEnabled = true;
            _roomWatchButton.isEnabled = true;
        }
        else
        {
            _roomCreateMaintenancePlate = SetMaintenanceVisible(true, _roomCreateButton, _roomCreateMaintenancePlate, _roomWatchLabel.depth);
            _roomJoinMaintenancePlate = SetMaintenanceVisible(true, _roomJoinButton, _roomJoinMaintenancePlate, _roomWatchLabel.depth);
        }

        if (Data.MyPage.data != null)
        {
            bool isWatchMaintenance = false;
            if (Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_WATCHING_MAINTENANCE) ||
            Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_ALL_MAINTENANCE))
            {
                isWatchMaintenance = true;
            }
            _roomWatchMaintenancePlate = SetMaintenanceVisible(isWatchMaintenance, _roomWatchButton, _roomWatchMaintenancePlate, _roomWatchLabel.depth);
        }
    }

    /// <summary>
    /// Prepares the normal and 2Pick buttons of the battle type menu, resetting alpha, reattaching
    /// handlers and setting maintenance plates from their own codes.
    /// </summary>
    void RefreshRoomTypeSelectBattleButton()
    {
        //バトルタイプ選択メニュー
        _roomCreateNormalBattleButton.gameObject.SetActive(true);
        ResetAlphaAndRemoveTween(_roomCreateNormalBattleButton.GetComponent<UISprite>());
        AppearAnimationFromRight(_roomCreateNormalBattleButton.gameObject);
        _roomCreateNormalBattleButton.onClick.Clear();
        _roomCreateNormalBattleButton.onClick.Add(new EventDelegate(() =>
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            OnClickRoomCreateNormalRule();
        }));

        bool isNormalBattleMaintenance = false;

        if (Data.MyPage.data != null && Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_BATTLE_MAINTENANCE))
        {
            isNormalBattleMaintenance = true;
        }

        _roomCreateNormalMaintenancePlate = SetMaintenanceVisible(isNormalBattleMaintenance, _roomCreateNormalBattleButton, _roomCreateNormalMaintenancePlate, _roomCreateNormalLabel.depth + 1);

        _roomCreate2PickBattleButton.gameObject.SetActive(true);
        ResetAlphaAndRemoveTween(_roomCreate2PickBattleButton.GetComponent<UISprite>());
        _roomCreate2PickBattleButton.onClick.Clear();
        _roomCreate2PickBattleButton.onClick.Add(new EventDelegate(() =>
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            OnClickRoomCreateTwoPick();
        }));

        bool is2PickBattleMaintenance = false;

        if (Data.MyPage.data != null && Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_TWOPICK_MAINTENANCE))
        {
            is2PickBattleMaintenance = true;
        }

        _roomCreate2PickMaintenancePlate = SetMaintenanceVisible(is2PickBattleMaintenance, _roomCreate2PickBattleButton, _roomCreate2PickMaintenancePlate, _roomCreateNormalLabel.depth + 1);
    }

    void OnClickRoomCreateNormalRule()
    {
        // The format saved in player prefs is cast to Format and replaces the setting's format
        // each time the dialog opens.
        _roomCreateSetting.Format = (Format)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_FORMAT);
        // A saved Rotation format is moved to Unlimited while Rotation rooms are under maintenance.
        if (Data.MyPage.data != null && Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_ROTATION) && _roomCreateSetting.Format == Format.Rotation)
        {
            _roomCreateSetting.Format = Format.Unlimited;
        }
        // The last saved rule is read from prefs, with the current rule passed as the second
        // argument.
        _roomCreateSetting.Rule = RoomMatch.RoomRuleSelectDialog.GetLastRule(PlayerPrefsWrapper.LAST_ROOM_MATCH_RULE, _roomCreateSetting.Rule);

        RoomMatch.RoomRuleSelectDialog selectDialog;
        RoomMatch.RoomRuleSelectDialog.Create(_roomCreateSetting, out selectDialog, false, false);

        // The decide callback is attached to the setting object that the dialog received, so the
        // dialog's decision leads to OnSelectRoomCreateNormalRule.
        _roomCreateSetting.OnDecide = OnSelectRoomCreateNormalRule;
    }

    //2Pick版ボタンを押した時の処理
    void OnClickRoomCreateTwoPick()
    {
        // Unlike the normal rule, no saved format is read for 2Pick; only the last 2Pick rule is
        // restored.
        _roomCreateSetting2Pick.Rule = RoomMatch.RoomRuleSelectDialog.GetLastRule(PlayerPrefsWrapper.LAST_ROOM_MATCH_RULE_2PICK, _roomCreateSetting2Pick.Rule);

        RoomMatch.RoomRuleSelectDialog selectDialog;
        RoomMatch.RoomRuleSelectDialog.Create(_roomCreateSetting2Pick, out selectDialog, true, false);

        _roomCreateSetting2Pick.OnDecide = OnSelectRoomCreateRule2Pick;
    }

    //ルーム作成ルール選択のダイアログで決定した時の処理
    void OnSelectRoomCreateNormalRule()
    {
        // The player is OWNER with an empty room ID, and the chosen rule, format and watch
        // permissions are copied into the connect parameters.
        RoomMatch.RoomConnectController.InitializeParameter param = new RoomMatch.RoomConnectController.InitializeParameter(RoomMatch.RoomConnectController.eMODE.OWNER, _roomCreateSetting.Rule, string.Empty, _roomCreateSetting.Format);
        param.IsPermitFriendWatch = _roomCreateSetting.EnableFriendWatch;
        param.IsPermitGuildWatch = _roomCreateSetting.EnableGuildWatch;
        StartCoroutine(JoinRoom(param, false));
    }

    //2Pick版ルール選択ダイアログで決定した時の処理
    void OnSelectRoomCreateRule2Pick()
    {
        RoomMatch.RoomConnectController.InitializeParameter param = new RoomMatch.RoomConnectController.InitializeParameter(RoomMatch.RoomConnectController.eMODE.OWNER, _roomCreateSetting2Pick.Rule, string.Empty, _roomCreateSetting2Pick.Format);
        param.IsPermitFriendWatch = _roomCreateSetting2Pick.EnableFriendWatch;
        param.IsPermitGuildWatch = _roomCreateSetting2Pick.EnableGuildWatch;
        StartCoroutine(JoinRoom(param, false));
    }

    /// <summary>
    /// Shows the join sub-menu used when invites exist, offering room ID entry or the list of
    /// received invites.
    /// </summary>
    void ShowRoomJoinMenuExistInvite()
    {
        RestoreDefaultPosition(_roomInviteMenuRoot);
        _roomInviteMenuRoot.gameObject.SetActive(true);
        AppearAnimationFromRight(_roomInviteMenuRoot);

        _roomIdInputButtonInInvite.onClick.Clear();
        _roomIdInputButtonInInvite.onClick.Add(new EventDelegate(() =>
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            StartRoomIDInput(false);
        }));

        _roomInviteReceiveButton.onClick.Clear();
        _roomInviteReceiveButton.onClick.Add(new EventDelegate(() =>
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // Error popups for result codes are skipped, and the dialog is created in the callback
            // whatever the result.
            var obj = new InviteGetListTask();
            obj.SetParameter();
            obj.SkipAllCuteResultCodeCheckErrorPopup();
            StartCoroutine(NetworkManager.Connect(obj, CreateInviteFriendDialog));
        }));
    }

    /// <summary>
    /// Receives the invite list request's result code but does not read it; it always builds the
    /// invite dialog and gives it the parent menu.
    /// </summary>
    protected void CreateInviteFriendDialog(Cute.NetworkTask.ResultCode inResultCode)
    {
        RoomInviteReceiveDialog obj = Instantiate(_inviteReceveDialog).GetComponent<RoomInviteReceiveDialog>();
        obj.MyPageClass = Parent;
        obj.SetFriendList();
    }

    /// <summary>
    /// Public so other screens can open room ID entry, optionally carrying convention info that
    /// enables turn selection.
    /// </summary>
    public void StartRoomIDInput(bool isWatch, ConventionInfo conventionInfo = null)
    {
        Wizard.SystemText _WizardText = Wizard.Data.SystemText;

        DialogBase dialogBase;
        dialogBase = UIManager.GetInstance().CreateDialogClose(false);
        dialogBase.SetSize(DialogBase.Size.XL);
        dialogBase.SetTitleLabel(_WizardText.Get("RoomBattle_0006"));
        dialogBase.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);
        dialogBase.onPushButton1 = () =>
        {
            // Watching connects as WATCHER and joining as VISITOR, with rule None and Format.Max
            // passed in place of a specific rule and format.
            RoomMatch.RoomConnectController.eMODE mode = (isWatch) ? RoomMatch.RoomConnectController.eMODE.WATCHER : RoomMatch.RoomConnectController.eMODE.VISITOR;
            var param = new RoomMatch.RoomConnectController.InitializeParameter(mode, RoomMatch.RoomConnectController.eRule.None, _roomInput.InputID, Format.Max);
            if (conventionInfo != null)
            {
                param.IsEnableTurnSelect = conventionInfo.IsSelectableTurn;
                param.ConventionInfo = conventionInfo;
            }

            // Started on the parent menu rather than on this item, so the coroutine's lifetime is
            // tied to the parent's GameObject.
            Parent.StartCoroutine(JoinRoom(param, false));
        };

        _roomInput = UIManager.GetInstance().CreateRoomIDInput(dialogBase.gameObject);
        _roomInput.CurrentDialogBase = dialogBase;
        _roomInput.InitInputID(5);
    }

    /// <summary>
    /// Disables the top bar back button for the whole connect attempt and then sets it to the back
    /// key state read from the input manager before the attempt.
    /// </summary>
    public IEnumerator JoinRoom(RoomMatch.RoomConnectController.InitializeParameter param, bool isInvite, RoomMatch.RoomConnectController.RecoverData recoverData = null)
    {
        bool oldBackKeyEnable = GameMgr.GetIns().GetInputMgr().isBackKeyEnable;
        TopBar.SetBackButtonEnable(false);

        yield return JoinRoomSub(param, isInvite, recoverData);

        TopBar.SetBackButtonEnable(oldBackKeyEnable);
    }

    IEnumerator JoinRoomSub(RoomMatch.RoomConnectController.InitializeParameter param, bool isInvite, RoomMatch.RoomConnectController.RecoverData recoverData)
    {
        // The loading overlay opened here is closed at the end of the method, after both the
        // success and failure paths.
        UIManager.GetInstance().createInSceneCenterLoading(true, false);

        GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.ROOMBATTLE;
        // On return from battle recovery the rule comes from prefs instead of from the caller's
        // parameters.
        if (param.IsReturnFromBattleRecovery)
        {
            param.Rule = (RoomMatch.RoomConnectController.eRule)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_RULE);
        }
        RoomMatch.RoomConnectController room = new RoomMatch.RoomConnectController(param);

        // A normal join creates the connection; a recovery first sets the recover data and player
        // controller, then reconnects.
        if (!param.IsReturnFromBattleRecovery)
        {
            yield return UIManager.GetInstance().StartCoroutine(room.Create());
        }
        else
        {
            room.RoomRecoverData = recoverData;
            room.InitPlayerController();
            yield return UIManager.GetInstance().StartCoroutine(room.ReSetConnectCoroutine(null));
        }

        if (room.Result == RoomMatch.RoomConnectController.eRESULT.SUCCESS)
        {
            UIManager.GetInstance()._Footer.InviteIconDisp(false);
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Room);
        }
        else
        {
            // With ReceiveInviteCount 1 a failed invite join, unless it failed on deck count,
            // clears the invite icons and returns to the action menu. With a count of 2 the menus
            // are left as they are.
            if (isInvite && Data.Load.data.ReceiveInviteCount <= 1)
            {
                if (!room.IsEnterErrorDeckCount)
                {
                    ClearInviteIcon();
                    ShowRoomActionMenu(true);
                    _roomInviteMenuRoot.gameObject.SetActive(false);
                }
            }
        }

        UIManager.GetInstance().closeInSceneCenterLoading(true, false);
    }

    /// <summary>
    /// Does nothing unless the my-page scene is current. Otherwise it hides every invite icon,
    /// clears the parent's invites and sets the received count to zero.
    /// </summary>
    void ClearInviteIcon()
    {
        if (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.MyPage)
        {
            UIManager.GetInstance()._Footer.InviteIconDisp(false);
            _inviteIconCardPanel.SetActive(false);
            _roomInviteIconOnJoinButton.SetActive(false);

            Parent.RoomInviteClear();
            Data.Load.data.ReceiveInviteCount = 0;
        }
    }

    /// <summary>
    /// Jumps straight to the room action menu: resets the card menu, moves the room card left,
    /// hides the other cards at once and then skips the card move animation.
    /// </summary>
    public void GoToRoomMatch()
    {
        ShowCardPanelMenu(false);
        RestoreCardPanelPosition();
        MoveCardPanelLeftPosition(_cardPanelRoomMatch);
        ShowRoomActionMenu(true);

        CardAnimation.SkipMoveAnimation();
    }
}
