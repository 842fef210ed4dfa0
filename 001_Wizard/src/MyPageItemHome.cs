/*
 * Drives the home tab of the my page. SetHomeStatic stores the home data and creates the main and
 * sub banners under the contents root, so it must run before Show, Hide or OnMyPageInfoReceive
 * touch them. Each receipt of my page data rebuilds the banners and refreshes the gift and mission
 * badges, the guild notice and the maintenance greying. It also checks for new announcements.
 * Notifications are kept as bits in _notificationMask, and ShowNextNotification handles one bit
 * per run, chaining to the next through a dialog's close or at once. Several tutorial entry points
 * grey buttons and place guide effects, and FinishFirstTips clears them.
 */
using System;
using System.Collections;
using System.Linq;
using Cute;
using static Cute.Toolbox;
using UnityEngine;
using Wizard;
using static Wizard.Data;

/// <summary>
/// マイページのホーム部品
/// </summary>
public class MyPageItemHome : MyPageItem
{
    /// <summary>
    /// Offset applied when the shop tutorial guide points at a footer button.
    /// </summary>
    public static readonly Vector3 TUTORIAL_OFFSET_FOOTER = new Vector3(0f, 19f, 0f);

    private const string TEXTURE_ROOM_CAMPAIGN = "campaign_banner_mypage";

    [SerializeField]
    private GameObject _bannerPrefab;

    [SerializeField]
    private GameObject _subBannerPrefab;

    private GameObject _bannerObject;

    private GameObject _subBannerObject;

    /// <summary>
    /// バナー
    /// </summary>
    private MyPageBanner _banner;

    private MyPageSubBanner _subBanner;

    [SerializeField]
    private UIButton _giftButton;

    /// <summary>
    /// ギフト未取得数の表示ルート
    /// </summary>
    [SerializeField]
    private GameObject _giftNumberRoot;

    /// <summary>
    /// ギフト未取得数
    /// </summary>
    [SerializeField]
    private UILabel _giftNumber;

    /// <summary>
    /// Unread gift count taken from my page data; OnReadGift lowers it locally without a refetch.
    /// </summary>
    private int _giftCount;

    [SerializeField]
    private UIButton _informationButton;

    [SerializeField]
    private UIButton _missionButton;

    [SerializeField]
    private UILabel _missionNumberLabel;

    [SerializeField]
    private UIButton _guildButton;

    [SerializeField]
    private UILabel _guildNotificationLabel;

    /// <summary>
    /// カード詳細
    /// </summary>
    [SerializeField]
    private GameObject _cardDetailObj;

    [SerializeField]
    private GameObject _contentsRoot;

    /// <summary>
    /// ホームの情報
    /// </summary>
    private MyPageHomeStatic _homeStatic;

    /// <summary>
    /// Counts above this are shown as "99+"; for example, 120 gives "99+" and 99 gives "99".
    /// </summary>
    private const int GIFT_MAX_COUNT = 99;

    public const int MISSION_MAX_COUNT = 99;

    /// <summary>
    /// 初期化が終了しているかのフラグ
    /// </summary>
    private bool _isFinishInitialize;

    /// <summary>
    /// Bit i is set for Notification value i; for example, 3 means both Info and PointSeasonChanged
    /// are pending.
    /// </summary>
    private int _notificationMask;

    private enum Notification
    {
        Info,
        PointSeasonChanged,
        /// <summary>
        /// Bound on the notification values, not a notification of its own.
        /// </summary>
        Max
    }

    /// <summary>
    /// ホームのコンテンツ
    /// </summary>
    public GameObject ContentsRoot
    {
        get
        {
            return this._contentsRoot;
        }
    }

    /// <summary>
    /// ホーム・デッキの情報を設定する
    /// </summary>
    public void SetHomeStatic(MyPageHomeStatic homeDeck)
    {
        // Must be stored before CreateBanner, which calls _homeStatic.Initialize.
        this._homeStatic = homeDeck;
        this.CreateBanner();
    }

    /// <summary>
    /// 削除予定
    /// </summary>
    public override void Initialize(MyPageMenu parent)
    {
        base.Initialize(parent);
        this._giftButton.onClick.Add(new EventDelegate(delegate()
        {
            this.OnPushGiftButton();
        }));
        this._informationButton.onClick.Add(new EventDelegate(delegate()
        {
            this.OnPushInfofmationButton();
        }));
        this._missionButton.onClick.Add(new EventDelegate(delegate()
        {
            this.OnPushMissionButton();
        }));
        this._guildButton.onClick.Add(new EventDelegate(delegate()
        {
            this.OnPushGuildButton();
        }));
        // The guild notice stays hidden until page data arrives.
        this._guildNotificationLabel.gameObject.SetActive(false);
    }

    public override void OnMyPageInfoReceive()
    {
        base.OnMyPageInfoReceive();
        this._bannerObject.GetComponent<MyPageBanner>().CreateMyPageBanner();
        this._subBanner.CreateMyPageBanner();
        this.UpdateGuildNotification();
        this.UpdateMissionNumber();
        // The server count replaces any local decrements from OnReadGift.
        this._giftCount = Wizard.Data.MyPage.data.unread_mail_count;
        this.SetUnreadGiftCount(this._giftCount);
        this.CheckNotify();
        this.UpdateMaintenance();
    }

    public override void Show(bool skipCardAnimation = false)
    {
        base.Show(skipCardAnimation);
        this._contentsRoot.SetActive(true);
        this._homeStatic.Show();
        // Both banners are hidden while the first guild flow is active.
        this._bannerObject.SetActive(!this.Parent.IsFirstGuild);
        this._subBannerObject.SetActive(!this.Parent.IsFirstGuild);
        this.UpdateMaintenance();
        this.CheckShopTutorial();
    }

    /// <summary>
    /// ショップチュートリアルのチェック
    /// </summary>
    private void CheckShopTutorial()
    {
        // Only at tutorial step 41: shows a guide dialog, greys the four home buttons and puts the
        // home data in tutorial mode. After the dialog closes, it points a guide effect at footer
        // button 5.
        if (Data.Load.data.user_tutorial.TutorialStep == 41)
        {
            DialogBase dialogBase = MyPageMenu.CreateDialogForTutorial();
            dialogBase.SetText(Data.SystemText.Get("Tutorial_0012"), false);
            dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            base.Parent.SetGuideToOkOnlyDialog(dialogBase);
            UIManager.SetObjectToGrey(this._giftButton.gameObject, true);
            UIManager.SetObjectToGrey(this._missionButton.gameObject, true);
            UIManager.SetObjectToGrey(this._informationButton.gameObject, true);
            UIManager.SetObjectToGrey(this._guildButton.gameObject, true);
            this._homeStatic.SetTutorialMode();
            dialogBase.OnClose = delegate()
            {
                Footer footer = UIManager.GetInstance()._Footer;
                base.Parent.SetGuideEffect(footer._underButtons[5].transform, MyPageItemHome.TUTORIAL_OFFSET_FOOTER, 180f);
            };
        }
    }

    public override void Hide()
    {
        base.Hide();
        this._homeStatic.Hide();
        // The object stays active while only the contents root is turned off, so Update keeps
        // running and CheckNotify returns early.
        base.gameObject.SetActive(true);
        this._contentsRoot.SetActive(false);
    }

    /// <summary>
    /// メンテナンス状態を更新する
    /// </summary>
    private void UpdateMaintenance()
    {
        // Nothing changes during the first guild flow or when no page data has arrived; otherwise
        // each button's greying follows whether its maintenance code is in the list.
        if (this.Parent.IsFirstGuild)
        {
            return;
        }
        if (Data.MyPage.data != null)
        {
            bool isMaintenance = Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.GIFT_MAINTENANCE);
            bool isMaintenance2 = Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.MISSION_MAINTENANCE);
            bool isMaintenance3 = Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.GUILD_MAINTENANCE);
            UIManager.SetObjectToGrey(this._giftButton.gameObject, isMaintenance);
            UIManager.SetObjectToGrey(this._missionButton.gameObject, isMaintenance2);
            UIManager.SetObjectToGrey(this._guildButton.gameObject, isMaintenance3);
        }
    }

    /// <summary>
    /// ギフト開封時の処理
    /// </summary>
    public void OnReadGift()
    {
        // Lowers the local count by one per opened gift and refreshes the badge.
        this._giftCount--;
        this.SetUnreadGiftCount(this._giftCount);
    }

    /// <summary>
    /// お知らせ表示・ポイントシーズン切り替え通知
    /// </summary>
    private void CheckNotify()
    {
        // Notifications are checked only while the contents are shown and tutorial step is 100.
        if (!this._contentsRoot.activeSelf)
        {
            return;
        }
        if (Data.Load.data.user_tutorial.TutorialStep != 100)
        {
            return;
        }
        DateTime last_announce_time = Data.MyPage.data.last_announce_time;
        // Only an announcement newer than the stored time counts; storing it keeps the same
        // announcement from triggering again.
        if (last_announce_time > GameMgr.GetIns().AnnounceTime)
        {
            GameMgr.GetIns().AnnounceTime = last_announce_time;
            // Info is always queued here; PointSeasonChanged is added only when the season change
            // has not been notified, giving a mask of 3.
            this._notificationMask |= 1;
            if (!TotalBpPeriodInfo.data.isNotified)
            {
                this._notificationMask |= 2;
            }
            if (this._notificationMask != 0)
            {
                base.StartCoroutine(this.ShowNextNotification());
            }
        }
    }

    private IEnumerator ShowNextNotification()
    {
        // Waits until no fade or dialog is on screen before handling a notification.
        while (UIManager.GetInstance().isFading() || UIManager.GetInstance().isOpenDialog())
        {
            yield return null;
        }
        if (this._notificationMask == 0)
        {
            yield break;
        }
        int i = 0;
        // Finds the lowest set bit and clears it with XOR; for example, a mask of 2 gives i = 1,
        // PointSeasonChanged, and leaves 0.
        while ((this._notificationMask & 1 << i) == 0)
        {
            i++;
        }
        this._notificationMask ^= 1 << i;
        DialogBase dia = null;
        bool isCheckNextNotification = true;
        switch ((Notification)i)
        {
            case Notification.Info:
                // Info opens no dialog here.
                break;
            case Notification.PointSeasonChanged:
                dia = UIManager.GetInstance().CreateDialogClose(false);
                dia.SetTitleLabel(Data.SystemText.Get("Common_0021"));
                dia.SetText(Data.SystemText.Get("Mission_0043"), false);
                dia.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                break;
        }
        // The next notification is chained from the dialog's close; Info makes no dialog, so
        // the next one starts at once.
        if (isCheckNextNotification && this._notificationMask != 0 && dia != null)
        {
            dia.OnClose = delegate()
            {
                base.StartCoroutine(this.ShowNextNotification());
            };
        }
        else if (isCheckNextNotification && this._notificationMask != 0)
        {
            base.StartCoroutine(this.ShowNextNotification());
        }
        yield break;
    }

    /// <summary>
    /// Once the home cards have loaded, switches the gift button's parent off and on and then back
    /// to its earlier state, so its children get Unity's disable and enable callbacks.
    /// </summary>
    private void Update()
    {
        if (!this._isFinishInitialize && this._homeStatic.CardLoadFinish)
        {
            this._isFinishInitialize = true;
            GameObject gameObject = this._giftButton.gameObject.transform.parent.gameObject;
            bool activeSelf = gameObject.activeSelf;
            gameObject.SetActive(false);
            gameObject.SetActive(true);
            gameObject.SetActive(activeSelf);
        }
    }

    private void OnPushGiftButton()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        MailTopTask mailTopTask = GameMgr.GetIns().GetMailTopTask();
        // The parameter is true while the tutorial is not at step 100.
        mailTopTask.SetParameter(Data.Load.data.user_tutorial.TutorialStep != 100);
        // OnRequestGift changes to the mail scene whatever result code comes back.
        base.StartCoroutine(Toolbox.NetworkManager.Connect(mailTopTask, new Action<NetworkTask.ResultCode>(this.OnRequestGift), null, null, true, false, true));
    }

    private void OnRequestGift(NetworkTask.ResultCode error)
    {
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Mail, null);
    }

    private void OnPushInfofmationButton()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        UIManager.GetInstance().OpenWebView(UIManager.WebViewType.INFO, null, null);
    }

    private void OnPushMissionButton()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        MissionInfoTask missionInfoTask = GameMgr.GetIns().GetMissionInfoTask();
        missionInfoTask.SetParameter();
        base.StartCoroutine(Toolbox.NetworkManager.Connect(missionInfoTask, new Action<NetworkTask.ResultCode>(this.OpenMission), null, null, true, false, true));
    }

    private void OpenMission(NetworkTask.ResultCode error)
    {
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Mission, null);
        // Missions are updated with the request's result code after the scene change.
        Mission.UpdateMissions(error);
    }

    /// <summary>
    /// 表示する受け取れるミッション報酬数を更新する
    /// </summary>
    public void UpdateMissionNumber()
    {
        if (this._missionNumberLabel.gameObject == null)
        {
            return;
        }
        // Badge hidden at zero or below; above 99 it reads "99+".
        int unreceived_mission_reward_count = Wizard.Data.MyPage.data.unreceived_mission_reward_count;
        this._missionNumberLabel.gameObject.SetActive(unreceived_mission_reward_count > 0);
        this._missionNumberLabel.text = unreceived_mission_reward_count.ToString();
        if (unreceived_mission_reward_count > MyPageItemHome.MISSION_MAX_COUNT)
        {
            this._missionNumberLabel.text = 99.ToString() + "+";
        }
        else
        {
            this._missionNumberLabel.text = unreceived_mission_reward_count.ToString();
        }
    }

    public void ShowBanner()
    {
        if (Data.Load.data.user_tutorial.TutorialStep == 100)
        {
            this._banner.Show();
            this._subBanner.Show();
        }
    }

    public void HideBanner()
    {
        this._banner.Hide();
        this._subBanner.Hide();
    }

    /// <summary>
    /// マイページのバナーを作成する
    /// </summary>
    private void CreateBanner()
    {
        // Banners become children of the contents root, so hiding the contents hides them too; the
        // home data is initialised between the two banner creations.
        this._bannerObject = NGUITools.AddChild(this._contentsRoot, this._bannerPrefab);
        this._banner = this._bannerObject.GetComponent<MyPageBanner>();
        this._homeStatic.Initialize();
        this._subBannerObject = NGUITools.AddChild(this._contentsRoot, this._subBannerPrefab);
        this._subBanner = this._subBannerObject.GetComponent<MyPageSubBanner>();
        // First tips mode is off by default; SetFirstTips turns it on.
        this._banner._isFirstTips = false;
        this._subBanner._isFirstTips = false;
    }

    private void OnPushGuildButton()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        UIManager instance = UIManager.GetInstance();
        instance.ChangeViewScene(UIManager.ViewScene.Guild, null);
    }

    private void UpdateGuildNotification()
    {
        this._guildNotificationLabel.gameObject?.SetActive(this.IsGuildNotification());
    }

    /// <summary>
    /// With no guild id, the result is the invited flag. A guild id different from the stored
    /// joining id gives true. A message id above the stored read id also gives true; for example,
    /// 12 against a stored 10. Otherwise the join request flag decides.
    /// </summary>
    private bool IsGuildNotification()
    {
        GuildNotification GuildNotification = Wizard.Data.MyPage.data.GuildNotification;
        if (!GuildNotification.GuildId.HasValue)
        {
            return GuildNotification.IsInvited;
        }
        if (GuildNotification.GuildId.Value != PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.JOINING_GUILD_ID))
        {
            return true;
        }
        if (GuildNotification.GuildRoomMessageId != null)
        {
            if (GuildNotification.GuildRoomMessageId.Value > PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.READ_LATEST_GUILD_CHAT_MESSAGE_ID))
            {
                return true;
            }
        }
        return GuildNotification.IsJoinRequest;
    }

    /// <summary>
    /// For the first tips, both banners are hidden in first tips mode and the home data enters
    /// tutorial mode.
    /// </summary>
    public void SetFirstTips()
    {
        this._banner._isFirstTips = true;
        this._banner.SetActive(false);
        this._subBanner._isFirstTips = true;
        this._subBanner.SetActive(false);
        this._homeStatic.SetTutorialMode();
    }

    public void SetGuideEffectToGiftButton()
    {
        // Places the guide effect left of the gift button, rotated -90.
        base.Parent.SetGuideEffect(this._giftButton.transform, new Vector3(-14f, 0f, 0f), -90f);
    }

    /// <summary>
    /// Greys every home button except the gift button.
    /// </summary>
    public void SetGiftReceiveTutorialMode()
    {
        UIManager.SetObjectToGrey(this._missionButton.gameObject, true);
        UIManager.SetObjectToGrey(this._informationButton.gameObject, true);
        UIManager.SetObjectToGrey(this._guildButton.gameObject, true);
    }

    /// <summary>
    /// Removes the greying from all four buttons and ends tutorial mode on the home data.
    /// </summary>
    public void FinishFirstTips()
    {
        UIManager.SetObjectToGrey(this._giftButton.gameObject, false);
        UIManager.SetObjectToGrey(this._missionButton.gameObject, false);
        UIManager.SetObjectToGrey(this._informationButton.gameObject, false);
        UIManager.SetObjectToGrey(this._guildButton.gameObject, false);
        this._homeStatic.FinishFirstTips();
    }

    public void SetUnreadGiftCount(int count)
    {
        if (this._giftNumberRoot.gameObject == null)
        {
            return;
        }
        // The badge is hidden for zero or a negative count.
        this._giftNumberRoot.gameObject.SetActive(count > 0);
        if (count > MyPageItemHome.GIFT_MAX_COUNT)
        {
            this._giftNumber.text = 99.ToString() + "+";
        }
        else
        {
            this._giftNumber.text = count.ToString();
        }
    }
}
