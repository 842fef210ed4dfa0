/*
 * Runs the card-pack shop screen. On open it requests pack info from the server and loads every
 * pack's poster, logo, icon and banner textures as one asset group. It then builds a drumroll of
 * packs filtered by the Rotation or Unlimited view. Selecting a drumroll item calls ChangePackTop,
 * which swaps textures, description text and purchase buttons for that pack's child gachas; the
 * buttons lead through currency checks, an optional count dialog and a confirm dialog to
 * PurchaseConfirm, which calls the pack-open API. A successful open stores the server result in
 * _packOpenData and starts the CardPackManager; the next LoadCardPack_Coroutine pass turns that
 * data into result and reward dialogs and clears it. m_currentIndex, _isRotation and
 * m_CurrentPackConfig must always agree with the list from GetCurrentFormatPackList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;
using Wizard;

/// <summary>
/// ガチャのUI
/// 
/// </summary>
public class GachaUI : UIBase
{
    /// <summary>
    /// Singleton reference returned by GetInstance. It is assigned only in onFirstStart, so
    /// GetInstance returns null until a GachaUI has started for the first time.
    /// </summary>
    private static GachaUI main = null;

	/// <summary>
	/// ガチャの種類
	/// </summary>
	public enum CardPackType
	{
		/// <summary>
		/// Members are compared with PackChildGachaInfo.type_detail by casting, so their order
		/// fixes the numbers: NONE 0, CRYSTAL 1, CRYSTAL_MULTI 2, DAILY 3, TICKET 4, TICKET_MULTI
		/// 5, RUPY 6, RUPY_MULTI 7, CRYSTAL_SPECIAL 8. Inserting or reordering members changes
		/// which server value reaches which switch branch in PurchaseCardPack,
		/// GetAblePackNumByGachaInfo and ChangePackTop.
		/// </summary>
		NONE = 0,
		CRYSTAL,
		CRYSTAL_MULTI,
		DAILY,
        TICKET,
        TICKET_MULTI,
        RUPY,
        RUPY_MULTI,
        CRYSTAL_SPECIAL,
	};

    #region 定数値

    /// <summary>
    /// パック画像の名前テンプレート
    /// </summary>
    public const string TEXTURE_NAME_PRE_PACK_POSTER = "card_pack_{0}_poster";

    /// <summary>
    /// パック画像の名前テンプレート
    /// </summary>
    public const string TEXTURE_NAME_PRE_PACK_LOGO = "card_pack_{0}_logo_01";

    /// <summary>
    /// パック画像の名前テンプレート
    /// </summary>
    public const string TEXTURE_NAME_PRE_PACK_LOGO2 = "card_pack_{0}_logo_02";

    /// <summary>
    /// パック画像の名前テンプレート
    /// </summary>
    public const string TEXTURE_NAME_PRE_PACK_ICON = "card_pack_{0}_icon";

    /// <summary>
    /// 先行プレイ用パック画像
    /// </summary>
    private const string TEXTURE_NAME_PRE_PACK_POSTER_PRERELEASE = "card_pack_{0}_poster_pre";

    /// <summary>
    /// 先行プレイパックロゴ
    /// </summary>
    public const string TEXTURE_NAME_PRE_PACK_LOGO_PRERELEASE = "card_pack_{0}_logo_01_pre";

    /// <summary>
    /// リザルトダイアログの深度
    /// </summary>
    private const int DEPTH_RESULT_DIALOG = 500;

    /// <summary>
    /// ガチャ結果ダイアログのパネルの深度
    /// </summary>
    private const int DEPTH_REWARD_DIALOG_PANEL = 600;

    /// <summary>
    /// ガチャ結果ダイアログの深度
    /// </summary>
    private const int DEPTH_REWARD_DIALOG_INNER = 610;

    /// <summary>
    /// パック購入数選択ダイアログの深度
    /// </summary>
    private const int DEPTH_SELECT_BUY_NUM_DIALOG = 610;

    /// <summary>
    /// チュートリアル中の購入確認ダイアログの深度
    /// </summary>
    private const int DEPTH_TUTORIAL_BUY_CONFIRM = 1000;

    /// <summary>
    /// レジェンドパック解説メッセージポップアップの深度
    /// </summary>
    private const int DEPTH_TUTORIAL_LEGEND_PACK_DETAIL_MESSAGE_DIALOG = 1000;

    /// <summary>
    /// レジェンドパック解説メッセージポップアップのソーティングオーダー
    /// </summary>
    private const int SORTING_ORDER_TUTORIAL_LEGEND_PACK_DETAIL_MESSAGE_DIALOG = 37;

    /// <summary>
    /// ガチャ結果のリザルトのレイヤー
    /// </summary>
    private const int ORDER_RESULT_DIALOG = 2;

    /// <summary>
    /// 報酬リザルトのレイヤー
    /// </summary>
    private const int ORDER_REWARD_DIALOG = 2;

    /// <summary>
    /// 通常パックの先頭ID
    /// </summary>
    private const int BASIC_PACK_ID_START = 10000;

    /// <summary>
    /// 通常パックの末尾ID
    /// </summary>
    private const int BASIC_PACK_ID_END = 19999;

    /// <summary>
    /// デフォルトのパックID
    /// </summary>
    private const int DEFAULT_PACK_ID = 10001;

    /// <summary>
    /// レジェンドパックのID
    /// </summary>
    private const int LEGEND_PACK_GACHA_ID = 90001;

    /// <summary>
    /// 置き換えるテキスト
    /// </summary>
    private const string REPLACE_REMAIN = "{remaining_purchase_time}";

    /// <summary>
    /// 1日の秒
    /// </summary>
    private const int SECONDS_PER_DAY = 86400;

    /// <summary>
    /// 1時間の秒
    /// </summary>
    private const int SECONDS_PER_HOUR = 3600;

    /// <summary>
    /// 1分の秒
    /// </summary>
    private const int SECONDS_PER_MINUTE = 60;

    #endregion 定数値

    /// <summary>
    /// パックの最大取得カード数
    /// </summary>
    public const int MaxCardPackNum = 10;

    /// <summary>
    /// 日替わりパックで表示する購入数
    /// </summary>
    private const int DailyBuyPackNum = 1;

    /// <summary>
    /// 特別なカードパックで表示する購入数
    /// </summary>
    private const int SPECIAL_CARD_PACK_NUM = 10;

    /// <summary>
    /// 先行プレイリワードダイアログのレイヤー名
    /// </summary>
    private const string LAYER_DIALOG_PRERELEASE_PURCHASE_REWARD = "MyPage";

    /// <summary>
    /// 先行プレイリワードダイアログの深度
    /// </summary>
    private const int DEPTH_DIALOG_PRERELEASE_PURCHASE_REWARD = 140;

    /// <summary>
    /// 先行プレイリワードダイアログのソートオーダー
    /// </summary>
    private const int SORTODER_DIALOG_PRERELEASE_PURCHASE_REWARD = 2;

    /// <summary>
    /// 購入ボタン1
    /// </summary>
    [SerializeField]
    private UIButton m_ButtonPurchaseDaily;

    /// <summary>
    /// 購入ボタン1
    /// </summary>
    [SerializeField]
    private UIButton m_ButtonPurchaseTicket;

    /// <summary>
    /// 購入ボタン1
    /// </summary>
    [SerializeField]
    private UIButton m_ButtonPurchaseRupy;

    /// <summary>
    /// 購入ボタン1
    /// </summary>
    [SerializeField]
    private UIButton m_ButtonPurchaseCrystal;

    /// <summary>
    /// ガチャ用ポスター画像
    /// </summary>
    [SerializeField]
    private UITexture m_PackPosterTexture;

    /// <summary>
    /// Gacha rate button; SetTutorialMode greys it out while tutorial restrictions are on and
    /// restores it when they are lifted.
    /// </summary>
    [SerializeField]
    private UIButton _rateButton;

    /// <summary>
    /// レジェンドパック用ポスター画像
    /// </summary>
    [SerializeField]
    private UITexture _packPosterLegendPack;

    /// <summary>
    /// ガチャ用タイトル画像
    /// </summary>
    [SerializeField]
    private UITexture m_PackTitleTexture;

    /// <summary>
    /// Receives the selected pack's icon texture (the card_pack_{0}_icon name) each time
    /// ChangePackTop shows a non-prerelease pack.
    /// </summary>
    [SerializeField]
    private UITexture m_HeadLineTicketTexture;

    /// <summary>
    /// Plays the pack-opening sequence. GachaSuccess initialises it with the skip setting, and
    /// LoadCardPack_Coroutine reads its IsSkipped flag to decide whether to show the result list
    /// dialog and when to offer the gacha point exchange.
    /// </summary>
    [SerializeField]
    private CardPackManager m_CardPackMgr;

    /// <summary>
    /// Upper shop area with poster and purchase buttons; GachaSuccess hides it before the pack is
    /// instantiated, and CreateCardPackTop reactivates it when it is inactive.
    /// </summary>
    [SerializeField]
    private GameObject CardPackTopPanel;

    /// <summary>
    /// Darkening background; onFirstStart moves it to the FrontUI layer.
    /// </summary>
    [SerializeField]
    private GameObject m_BackGroundObj;

    /// <summary>
    /// Plain description label; UpdateDetailString and SetPrereleaseInfoText switch it on, and it
    /// is hidden whenever the special description label is used instead.
    /// </summary>
    [SerializeField]
    private UILabel m_LabelPackDescription;

    /// <summary>
    /// 特別なカードパックの説明テキスト
    /// </summary>
    [SerializeField]
    private UILabel m_LabelSpecialPackDescription;

    /// <summary>
    /// Per-pack ticket cost text, filled from Shop_0057 with the child gacha cost for TICKET_MULTI
    /// gachas.
    /// </summary>
    [SerializeField]
    private UILabel m_LabelHeadPerPackTicket;

    /// <summary>
    /// Per-pack rupy cost text, filled from Shop_0059 for RUPY_MULTI gachas.
    /// </summary>
    [SerializeField]
    private UILabel m_LabelHeadPerPackCoin;

    /// <summary>
    /// Per-pack crystal cost text. It is filled from Shop_0058 for CRYSTAL_MULTI and prerelease
    /// packs and from Shop_0112 for special packs, which show ten times the cost.
    /// </summary>
    [SerializeField]
    private UILabel m_LabelHeadPerPackCrystal;

    /// <summary>
    /// Shows the child gacha's item_number, the ticket count the server reports for that gacha.
    /// </summary>
    [SerializeField]
    private UILabel m_LabelHaveTicket;

    /// <summary>
    /// Rupy balance; refreshed by UpdateUserItemCount each time the pack top is rebuilt.
    /// </summary>
    [SerializeField]
    private UILabel m_LabelHaveRupy;

    /// <summary>
    /// Crystal balance; refreshed by UpdateUserItemCount together with the rupy label.
    /// </summary>
    [SerializeField]
    private UILabel m_LabelHaveCrystal;

    /// <summary>
    /// Cost shown on the daily button; only set when the daily child gacha is flagged
    /// is_daily_single.
    /// </summary>
    [SerializeField]
    private UILabel m_LabelDailyCost;

    /// <summary>
    /// Ticket button label; styled by SetButtonLabelStyle after the button's grey state has been
    /// chosen.
    /// </summary>
    [SerializeField]
    private UILabel m_LabelTicketBtn;

    /// <summary>
    /// Rupy button label; styled the same way after the rupy button's grey state is set.
    /// </summary>
    [SerializeField]
    private UILabel m_LabelRupyBtn;

    /// <summary>
    /// 購入済みラベル
    /// </summary>
    [SerializeField]
    private UILabel _labelPurchased;

    /// <summary>
    /// Auto-open toggle. Its start value comes from PlayerPrefs in onFirstStart, and onClose writes
    /// isSkipOpen back, so the setting persists between visits.
    /// </summary>
    [SerializeField]
    private UIToggle SkipToggleBtn;
    
    /// <summary>
    /// Anchor for the particle effect; onFirstStart gives it the UI camera before enabling it.
    /// </summary>
    [SerializeField]
    private UIAnchor m_Particle;

    /// <summary>
    /// カード詳細画面のプレハブ
    /// </summary>
    [SerializeField]
    private CardDetailUI CardDetailPrefab;

    /// <summary>
    /// カード詳細用のパネル
    /// </summary>
    [SerializeField]
    private GameObject DetailPanel;

    /// <summary>
    /// 確認ダイアログ
    /// </summary>
    [SerializeField]
    private PurchaseConfirm m_PrefabDialogPurchaseConfirm;

    /// <summary>
    /// 購入数選択ダイアログ
    /// </summary>
    [SerializeField]
    private GachaSelectBuyNumPopup m_PrefabDialogSelectBuyNumber;

    /// <summary>
    /// リザルトダイアログ
    /// </summary>
    [SerializeField]
    private GachaResultBuyCardPack m_PrefabDialogResult;

    /// <summary>
    /// パックバナー用ダイアログプレファブ.
    /// </summary>
    [SerializeField]
    private BannerDialog _prefabDialogPackBanner;

    /// <summary>
    /// 先行プレイリワードダイアログプレファブ.
    /// </summary>
    [SerializeField]
    private GameObject _prefabRewardDialog;

    /// <summary>
    /// Asset paths copied from the result dialog in CloseResultWindowStart; _RemoveResultCard adds
    /// the card-list paths to them and releases the whole group.
    /// </summary>
    private List<string> _LoadedAssetPathList_resultWindow;

    /// <summary>
    /// GameObject of _topBar. Hidden during pack opening and reactivated in onOpen.
    /// </summary>
    private GameObject CardPackTopBar;

    /// <summary>
    /// Top bar created in onFirstStart; SetTutorialMode greys its back button and disables its
    /// crystal purchase button during the tutorial.
    /// </summary>
    private TopBar _topBar;
    
    /// <summary>
    /// Child gacha chosen in PurchaseCardPack; PurchaseConfirm later sends its gacha_id, so it must
    /// be set before the confirm dialog's button runs.
    /// </summary>
    private PackChildGachaInfo m_PurchaseGachaInfo;

    /// <summary>
    /// Pack shown at the top, set by ChangePackTop from the current format list at m_currentIndex;
    /// most purchase, banner and exchange methods read it.
    /// </summary>
    private PackConfig m_CurrentPackConfig;

    /// <summary>
    /// Server result of the last pack open, set in OnPackOpenRequestFinished.
    /// LoadCardPack_Coroutine reads it for the result and reward dialogs and then sets it to null,
    /// so each result is shown only once.
    /// </summary>
    private PackOpenDetail _packOpenData;

    /// <summary>
    /// Result list dialog content from the last skipped opening; the reward dialog disables its
    /// flicking while open, and CloseResultWindowStart reads its loaded asset paths.
    /// </summary>
    private GachaResultBuyCardPack resultInnerDialog;

    /// <summary>
    /// Builds the pack drumroll; its ItemList is indexed in the same order as the pack list passed
    /// to it.
    /// </summary>
    [SerializeField]
    private ShopDrumrollScrollManager m_drumrollManager;

    /// <summary>
    /// スクロール無効にするためのコライダー.
    /// </summary>
    [SerializeField]
    private GameObject _scrollStopCollider;

    /// <summary>
    /// Asset paths loaded for the shop screen. LoadCardPack_Coroutine appends to it and only
    /// UnloadAssets empties it, after releasing the group.
    /// </summary>
    private List<string> m_loadList = new List<string>();

    /// <summary>
    /// Index of the selected pack inside the list returned by GetCurrentFormatPackList; it is reset
    /// to 0 whenever the format changes because the two lists differ.
    /// </summary>
    private int m_currentIndex;

    /// <summary>
    /// 購入中のパックID.
    /// </summary>
    private int _openedPackId;

    /// <summary>
    /// Purchase confirm dialog. PurchaseCardPack does not open another while this reference is not
    /// null; a destroyed Unity object also compares equal to null.
    /// </summary>
    private DialogBase _dialogPurchaseConfirm;

    /// <summary>
    /// Purchase count dialog, guarded the same way in OnBtnPurchaseCardPack.
    /// </summary>
    private DialogBase _dialogSelectBuyMeans;

    /// <summary>
    /// Shortage popup; each purchase path creates it only while this reference is null, so repeated
    /// taps do not stack popups.
    /// </summary>
    private DialogBase _dialogCrystalShorTage;

    /// <summary>
    /// Banner dialog; OpenPackBannerDialog returns early while this reference is not null.
    /// </summary>
    private DialogBase _dialogPackBanner;

    /// <summary>
    /// Set after the first successful open; GachaSuccess and onClose then destroy the 2D card
    /// objects left by the previous opening.
    /// </summary>
    private bool _isPackOpen = false;

    /// <summary>
    /// オープン時のボタンの連打を防ぐフラグ.
    /// </summary>
    private bool _isBuyConnect = false;

    /// <summary>
    /// ローテーションボタン.
    /// </summary>
    [SerializeField]
    private UIButton _rotationBtn;

    /// <summary>
    /// アンリミテッドボタン.
    /// </summary>
    [SerializeField]
    private UIButton _unlimitedBtn;

    /// <summary>
    /// ローテーションバッジ.
    /// </summary>
    [SerializeField]
    private GameObject _rotationBadge;

    /// <summary>
    /// アンリミテッドバッジ.
    /// </summary>
    [SerializeField]
    private GameObject _unlimitedBadge;

    /// <summary>
    /// ルピー.
    /// </summary>
    [SerializeField]
    private GameObject _rupyRoot;

    /// <summary>
    /// クリスタル.
    /// </summary>
    [SerializeField]
    private GameObject _crystalRoot;

    /// <summary>
    /// チケット.
    /// </summary>
    [SerializeField]
    private GameObject _ticketRoot;

    /// <summary>
    /// 購入不可.
    /// </summary>
    [SerializeField]
    private GameObject _purchasedRoot;

    /// <summary>
    /// ガチャポイントゲージ.
    /// </summary>
    [SerializeField]
    private UISprite _gachaPointGaugeRoot;

    /// <summary>
    /// ガチャポイントゲージ.
    /// </summary>
    [SerializeField]
    private UISprite _gachaPointGauge;

    /// <summary>
    /// ガチャポイントラベル.
    /// </summary>
    [SerializeField]
    private UILabel _gachaPointGaugePointLabel;

    /// <summary>
    /// ガチャポイントラベル.
    /// </summary>
    [SerializeField]
    private UILabel _gachaPointGaugeLabel;

    /// <summary>
    /// 交換ボタン.
    /// </summary>
    [SerializeField]
    private UIButton _gachaPointExchangeButton;

    /// <summary>
    /// ガチャポイントラベル.
    /// </summary>
    [SerializeField]
    private UILabel _gachaPointExchangeButtonLabel;

    /// <summary>
    /// ガチャポイント交換ダイアログ.
    /// </summary>
    [SerializeField]
    private GachaPointExchangeDialog _gachaPointExchangeDialog;

    /// <summary>
    /// 先行プレイのときに表示するもの達のルートオブジェクト.
    /// </summary>
    [SerializeField]
    private GameObject _objPrereleaseLayoutRoot;

    /// <summary>
    /// 先行プレイ特典ボタン.
    /// </summary>
    [SerializeField]
    private UIButton _btnPrereleasePurchaseRewards;

    /// <summary>
    /// 先行プレイパック残り時間.
    /// </summary>
    [SerializeField]
    private UILabel _labelPrereleaseRemainTime;

    /// <summary>
    /// 先行プレイパック購入数制限.
    /// </summary>
    [SerializeField]
    private UILabel _labelPrereleasePurchaseCount;
    
    /// <summary>
    /// チケット表示位置初期値.
    /// </summary>
    private Vector3 _ticketRootDefaultPosition;

    /// <summary>
    /// チュートリアル中にtrue
    /// </summary>
    private bool _isTutorial;

    /// <summary>タイマーマネージャ</summary>
    private TimerMgr timerManager;

    /// <summary>現在動作している<see cref="RepeatTimer"/></summary>
    private RepeatTimer currentTimer;

    // ローテーションボタン画像テンプレート
    private const string FORMAT_BTN_ROTATION_ON = "btn_gacha_rotation_on";
    // ローテーションボタン画像テンプレート
    private const string FORMAT_BTN_ROTATION_OFF = "btn_gacha_rotation_off";
    // アンリミボタン画像テンプレート
    private const string FORMAT_BTN_UNLIMITED_ON = "btn_gacha_unlimited_on";
    // アンリミボタン画像テンプレート
    private const string FORMAT_BTN_UNLIMITED_OFF = "btn_gacha_unlimited_off";

    // ローテーションを表示中かどうか
    private bool _isRotation = true;

    /// <summary>
    /// 初回起動してるかどうか
    /// </summary>
    private bool _isInit = true;

    /// <summary>
    /// カード詳細画面
    /// </summary>
    public CardDetailUI CardDetail { get; private set; }

    /// <summary>
    /// 自動でカードをオープンするか
    /// </summary>
    public bool isSkipOpen { get; set; }

    /// <summary>
    /// GachaUIクラスのインスタンスを返却する
    /// </summary>
    public static GachaUI GetInstance()
    {
        return main;
    }

    /// <summary>
    /// First-start setup: registers the singleton, creates the timer manager and top bar, builds
    /// the card detail view, restores the skip toggle and wires the poster and format buttons, then
    /// shows tutorial or first-tips guidance. base.onFirstStart runs last, after all of this.
    /// </summary>
    public override void onFirstStart()
    {
        main = this;

        // Footer表示
        IsShowFooterMenu = true;
        // Created here, advanced each frame in onMove and disposed in onClose; UpdateDetailString
        // schedules its countdown refreshes on it.
        timerManager = new TimerMgr();

        // 暗幕のレイヤーを変える
        m_BackGroundObj.layer = LayerMask.NameToLayer("FrontUI");

        // 上部バーの設定
        SystemText text = Data.SystemText;
        // When the top bar's back navigation finishes changing to MyPage, OnFinishChangeView opens
        // the card shop there.
        UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam
        {
            MyPageMenuIndex = MyPageMenu.SHOP_INDEX, IsCutCardMotion = true,
        };
        param.OnFinishChangeView = () =>
        {
            MyPageMenu.Instance.GoToShopCard();
        };
        // The title comes from Shop_0001; the bar's object is kept in CardPackTopBar so other
        // steps can hide and show it.
        _topBar = UIManager.GetInstance().CreateTopBar(gameObject, text.Get("Shop_0001"), UIManager.ViewScene.MyPage, true, param);
        CardPackTopBar = _topBar.gameObject;
        CardPackTopBar.SetActive(true);

        // カード詳細画面のプレハブの初期化
        if (CardDetail == null)
        {
            // The detail panel and everything under it is moved to the Detail layer, and the same
            // layer is given to CardDetail.Initialize, so the detail view renders on that layer.
            int layer = LayerMask.NameToLayer("Detail");
            UIManager.GetInstance().SetLayerRecursive(DetailPanel.transform, layer);
            // Instantiated only when CardDetail is still null, so there is one detail view per
            // GachaUI; it starts hidden and is shared with the result, reward and prerelease
            // reward dialogs.
            CardDetail = Instantiate(CardDetailPrefab);
            CardDetail.transform.parent = transform;
            CardDetail.transform.localPosition = Vector3.zero;
            CardDetail.transform.localScale = Vector3.one;
            CardDetail.gameObject.SetActive(false);
            CardDetail.Initialize(layer);
            CardDetail.IsShowFlavorTextButton = true; // フレーバーテキストボタン表示
            CardDetail.IsShowVoiceButton = true; // ボイスボタン表示
            CardDetail.IsShowEvolutionButton = true; // 進化ボタン表示
        }

        // スキップの項目をローカルストレージから読んで設定
        if (PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.CARDPACK_CARD_AUTO_OPEN))
        {
            isSkipOpen = true;	// ONにするとonChangeで処理が走るのでブーリアンを直でいじる
            SkipToggleBtn.value = true;
        }
        else
        {
            isSkipOpen = false;
            SkipToggleBtn.value = false;
        }
        // The listener is added after the toggle value is set, so restoring the saved value does
        // not play a toggle sound or run OnChangeSkipBtn.
        EventDelegate.Add(SkipToggleBtn.onChange, OnChangeSkipBtn);


        // The anchor needs the UI camera to position the particle effect; enabling follows the
        // camera assignment.
        m_Particle.uiCamera = UIManager.GetInstance().getCamera();
        m_Particle.enabled = true;

        //パックのポスター用ボタンをタッチしたらパック説明ダイアログを開く
        UIEventListener.Get(m_PackPosterTexture.gameObject).onClick += OnClickPackPoster;
        // Both posters, normal and legend layout, open the same banner dialog, so the currently
        // visible one responds.
        UIEventListener.Get(_packPosterLegendPack.gameObject).onClick += OnClickPackPoster;
        // Tapping the special description label also opens the banner dialog; OpenPackBannerDialog
        // itself refuses special card packs.
        UIEventListener.Get(m_LabelSpecialPackDescription.gameObject).onClick += OnClickPackDescription;

        // Switching to Rotation while already in Rotation does nothing. Otherwise the index
        // returns to 0 because it pointed into the Unlimited list, the drumroll is made
        // transparent at once, and CreateCardPackTop(false) rebuilds it without calling
        // OnReadyViewScene again.
        _rotationBtn.onClick.Add(new EventDelegate(() =>
        {
            if (_isRotation)
            {
                return;
            }
            SetFormat(Format.Rotation);
            m_currentIndex = 0;
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            TweenAlpha.Begin(m_drumrollManager.gameObject, 0f, 0f);
            CreateCardPackTop(false);
        }));

        // Mirror of the Rotation handler: a tap while Unlimited is already shown is ignored, and a
        // real switch resets the index and rebuilds the drumroll without the scene-ready fade.
        _unlimitedBtn.onClick.Add(new EventDelegate(() =>
        {
            if (!_isRotation)
            {
                return;
            }
            SetFormat(Format.Unlimited);
            m_currentIndex = 0;
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            TweenAlpha.Begin(m_drumrollManager.gameObject, 0f, 0f);
            CreateCardPackTop(false);
        }));

        // Stored so ChangePackTop can put the ticket block back after a special-layout pack moved
        // it to LEGEND_PACK_TICKET_POSITION.
        _ticketRootDefaultPosition = _ticketRoot.transform.localPosition;

        _labelPurchased.text = Data.SystemText.Get("Shop_0100");

        // チュートリアル中はパック購入の案内ダイアログを表示する
        _isTutorial = Data.Load.data.user_tutorial.TutorialStep == 41;
        // _isTutorial is fixed here from step 41; ShowTutorialFinishTips clears it, and onOpen
        // uses it to detect a return from the tutorial battle.
        if (_isTutorial)
        {
            ShowTutorialBuyCardPackDialog();
        }

        // The gacha point tips are skipped during the tutorial; ShowTutorialFinishTips later marks
        // them finished instead.
        if (FirstTips.IsFirstTipsOpen(FirstTips.TipsType.GachaPointExchange) && !_isTutorial)
        {
            UIManager.GetInstance().StartFirstTips(FirstTips.TipsType.GachaPointExchange, null);
        }

        base.onFirstStart();
    }

    /// <summary>
    /// 更新毎に呼ばれる処理
    /// </summary>
    public override void onMove()
    {
        // Ticks the RepeatTimer that UpdateDetailString registers, which keeps the special pack
        // countdown text current.
        timerManager.Update();
        base.onMove();
    }

    /// <summary>
    /// チュートリアルのパック購入案内ダイアログを表示する
    /// </summary>
    private void ShowTutorialBuyCardPackDialog()
    {
        // Guide dialog for tutorial step 41. Its depth and sorting order put it above the shop,
        // and closing it points the guide effect at the ticket purchase button.
        DialogBase dia = UIManager.GetInstance().CreateDialogClose();
        dia.SetText(Data.SystemText.Get("Tutorial_0013"), false);
        dia.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        dia.gameObject.SetLayer(gameObject.layer);
        dia.SetBackViewLayer(gameObject.layer);
        dia.SetPanelDepth(DEPTH_TUTORIAL_LEGEND_PACK_DETAIL_MESSAGE_DIALOG);
        dia.SetPanelSortingOrder(SORTING_ORDER_TUTORIAL_LEGEND_PACK_DETAIL_MESSAGE_DIALOG);
        MyPageMenu.Instance.SetGuideToOkOnlyDialog(dia);
        dia.OnClose = () =>
        {
            MyPageMenu.Instance.SetGuideEffect(m_ButtonPurchaseTicket.transform, Vector3.zero, -45f);
        };
    }

    /// <summary>
    /// 現在のフォーマットのパックリストを取得
    /// </summary>
    private List<Wizard.PackConfig> GetCurrentFormatPackList()
    {
        // Chooses the list for the current view, so m_currentIndex and drumroll positions always
        // index this list.
        return GetPackList(_isRotation);
    }

    /// <summary>
    /// リストを探してガチャリストを取得
    /// </summary>
    /// <param name="rotation"> trueならローテーションのリスト</param>
    private List<Wizard.PackConfig> GetPackList(bool rotation)
    {
        // Builds one of two filtered views of Data.PackInfo.dataList. Rotation keeps packs hidden
        // until stocked only when some child gacha has item_number above 0, keeps every special
        // card pack, and keeps other packs whose parent_gacha_id is a rotation card set. Unlimited
        // keeps packs that are none of those three kinds. A hide-until-stocked pack with no stock
        // appears in neither list.
        List<Wizard.PackConfig> packList;
        if (rotation)
        {
            Func<PackConfig, bool> rotationCheck = packInfo =>
            {
                if (packInfo.IsHideNotEnoughBuy) // 購入数に満たないなら非表示(有償ガチャチケットの数によって表示非表示が変わるガチャ)
                {
                    bool isVisible = false;
                    for (int i = 0; i < packInfo.child_gacha_info.Count; ++i)
                    {
                        if (packInfo.child_gacha_info[i].item_number > 0) // 在庫があるならそのガチャは表示する。
                        {
                            isVisible = true;
                            break;
                        }
                    }
                    return isVisible;
                }
                else if (packInfo.IsSpecialCardPack) // 特別なカードパックならいつでも表示。
                {
                    return true;
                }
                else // カードセットテーブルから取得したカードセットIDとガチャリストのカードセットIDをつき合わせてローテーションカードセットガチャなら表示する
                {
                    return ContainsRotationCardSet(packInfo.parent_gacha_id);
                }
            };
            // The check runs in dataList order, so drumroll order follows the server's pack order.
            packList = Data.PackInfo.dataList.FindAll(data => rotationCheck(data));
        }
        else
        {
            packList = Data.PackInfo.dataList.FindAll(data => !ContainsRotationCardSet(data.parent_gacha_id) && !data.IsHideNotEnoughBuy && !data.IsSpecialCardPack);
        }
        return packList;
    }

    /// <summary>
    /// ローテーションのカードセットIDが含まれているかどうか
    /// プレリリースを考慮して返す
    /// </summary>
    /// <param name="parentGachaId">含まれているか確認したい親ガチャID</param>
    /// <returns></returns>
    private bool ContainsRotationCardSet(int parentGachaId)
    {
        // Checks the loaded rotation set list first; a prerelease rotation set only counts while
        // Prerelease.Status is PRE_ROTATION.
        if (Data.Load.data.RotationCardSetList.Contains(parentGachaId))
            return true;

        // プレリリースの可能性を考える
        return Prerelease.Status == Prerelease.eStatus.PRE_ROTATION && Prerelease.Instance.RotationCardSetList.Contains(parentGachaId);
    }

    /// <summary>
    /// 現在パックのフォーマットをセット
    /// </summary>
    private void SetFormat(Format format)
    {
        // Sets the flag and both button sprites together, so the lit button always matches the
        // list GetCurrentFormatPackList returns.
        _isRotation = (format == Format.Rotation);
        if (format == Format.Rotation)
        {
            _rotationBtn.normalSprite = FORMAT_BTN_ROTATION_ON;
            _unlimitedBtn.normalSprite = FORMAT_BTN_UNLIMITED_OFF;
        }
        else
        {
            _rotationBtn.normalSprite = FORMAT_BTN_ROTATION_OFF;
            _unlimitedBtn.normalSprite = FORMAT_BTN_UNLIMITED_ON;
        }
    }

    /// <summary>
    /// ガチャ画面の時にオープンする
    /// 
    /// </summary>
    protected override void onOpen()
    {
        // Each open refreshes the currency counts, shows the top bar and footer, and then requests
        // fresh pack info; the screen is rebuilt only after that request returns.
        base.onOpen();

        UIManager.GetInstance().UpDateRupyNum();
        UIManager.GetInstance().UpDateCrystalNum();
        if(CardPackTopBar != null)
        {
            CardPackTopBar.SetActive(true);
        }
        UIManager.GetInstance().ShowFooterMenu(true);

        // A tutorial GachaUI that opens at step 100 has come back after the tutorial battle, so
        // the restrictions are lifted and the footer badge is refreshed.
        if (_isTutorial && Data.Load.data.user_tutorial.TutorialStep == 100)
        {
            // チュートリアルステップが終了の状態でオープンしてなおかつチュートリアル中だった場合
            // それはバトルで勝利した後にガチャに戻ってきた状態のため、
            // チュートリアルモードを解除してフッターのバッジをオンにする
            SetTutorialMode(false);
            UIManager.GetInstance()._Footer.UpdateArenaBadgeIcon();
        }

        // Start of the reload chain: the API result leads to StartLoadCardPack,
        // LoadCardPack_Coroutine, InitSetIndexAndFormat and CreateCardPackTop.
        GetPackInfoTask();
    }

    /// <summary>
    /// ガチャ画面の時にクローズする
    /// 
    /// </summary>
    protected override void onClose()
    {
        // Teardown order: save the skip setting, destroy cards left by an opening, release all
        // assets and destroy the view.
        base.onClose();

        // 設定値を保存する
        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.CARDPACK_CARD_AUTO_OPEN, isSkipOpen);
        // Card objects and card-list asset paths only exist after an opening. Moving those paths
        // into m_loadList lets UnloadAssets release them together with the shop textures.
        if (_isPackOpen)
        {
            List<UIBase_CardManager.CardObjData> cardList = UIManager.GetInstance().getCardList2DObjs();
            if (cardList.Count > 0)
            {
                cardList.ForEach(g =>
                {
                    Destroy(g.CardObj);
                });
            }

            if (Toolbox.ResourcesManager.CardListAssetPathList.Count > 0)
            {
                m_loadList.AddRange(Toolbox.ResourcesManager.CardListAssetPathList);
                Toolbox.ResourcesManager.CardListAssetPathList.Clear();
            }
            MyPageMenu.SetEnableReloadCard();
        }
        // Stops the countdown timer before the view is destroyed, so no further UpdateDetailString
        // calls run.
        timerManager.Dispose();

        UnloadAssets();

        UIManager.GetInstance().DestroyView(UIManager.ViewScene.Gacha);

    }

    /// <summary>
    /// パックアセットのアンロード.
    /// </summary>
    private void UnloadAssets()
    {
        // Releases every path gathered so far and empties the list. GachaSuccess also calls it
        // before a pack opens, so the shop textures are loaded again on the next reload.
        Toolbox.ResourcesManager.RemoveAssetGroup(m_loadList);
        m_loadList.Clear();
    }

    /// <summary>
    /// カードパック情報を取得
    /// </summary>
    private void GetPackInfoTask()
    {
        // Any step other than 100 uses the tutorial variant of the pack-info API.
        bool isApiTutorial = Data.Load.data.user_tutorial.TutorialStep != 100;
        var task = new PackInfoTask(isApiTutorial ? ApiType.Type.PackInfoTutorial : ApiType.Type.PackInfo);
        task.SetParameter();
        StartCoroutine(Toolbox.NetworkManager.Connect(task, OnRequestSuccessPackInfo));
    }

    /// <summary>
    /// ショップTopに戻る処理
    /// </summary>
    private void BackToMyPage()
    {
        UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
        param.NotWait();

        UIManager.GetInstance().ChangeViewScene(
            UIManager.ViewScene.MyPage, param);
    }

    /// <summary>
    /// APIから返ってきた時の処理
    /// </summary>
    private void OnRequestSuccessPackInfo(NetworkTask.ResultCode error)
    {
        // Continues the reload chain once the pack info request has finished.
        StartLoadCardPack();
    }

    private void StartLoadCardPack()
    {
        // Index and format are chosen, and the drumroll is built, only after every pack texture
        // has finished loading, because CreateCardPackTop and ChangePackTop load those textures
        // from the cache.
        StartCoroutine(LoadCardPack_Coroutine(() => {
            InitSetIndexAndFormat();
            CreateCardPackTop();
        }));
    }

    /// <summary>
    /// 初回のみ直前に購入したガチャのインデックスとフォーマットを設定する.
    /// </summary>
    private void InitSetIndexAndFormat()
    {
        // Runs once per GachaUI; later reloads keep the index and format the user has chosen.
        if (!_isInit)
        {
            return;
        }
        _isInit = false;
        int lastPackId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_PURCHASE_PACK_ID);
        // -1 means no pack has been stored. Example: a stored ID found in the Unlimited list
        // selects Unlimited; -1 or any ID not in that list selects Rotation.
        Format format = (lastPackId == -1 || GetPackFormat(lastPackId) == Format.Rotation) ? Format.Rotation : Format.Unlimited;

        // チュートリアル中はレジェンドパック追加
        if (Data.Load.data.user_tutorial.TutorialStep == 41)
        {
            // At step 41 the legend pack is forced, whatever was bought last.
            lastPackId = LEGEND_PACK_GACHA_ID;
            format = Format.Rotation;
        }

        SetFormat(format);
        var list = GetCurrentFormatPackList();
        // FindIndex returns -1 when the pack is not in the chosen list, for example when it has
        // left the lineup, and the selection then falls back to the first pack.
        m_currentIndex = list.FindIndex(data => data.parent_gacha_id == lastPackId);
        if (m_currentIndex < 0)
        {
            m_currentIndex = 0;
        }
    }

    /// <summary>
    /// 指定パックIDのフォーマットを取得する.
    /// </summary>
    /// <param name="packId">指定パックID.</param>
    private Format GetPackFormat(int packId)
    {
        // Only packs found in the Unlimited list count as Unlimited; every other ID, including
        // unknown ones, counts as Rotation.
        List<PackConfig> unlimitedPackList = GetPackList(false);
        return unlimitedPackList.Exists((pack) => { return pack.parent_gacha_id == packId; }) ? Format.Unlimited : Format.Rotation;
    }

    /// <summary>
    /// ガチャ画面を生成してカードのリソースをロードするコルーチン
    /// </summary>
    private IEnumerator LoadCardPack_Coroutine(Action callback)
    {
        // Shows the results of the last opening if there is one, then queues textures for every
        // pack and loads them as one group. The callback runs only when that group has finished
        // loading.
        var resMgr = Toolbox.ResourcesManager;

        bool needTutorialTips = _isTutorial;
        // The result list dialog is built only when the opening was skipped and result data
        // exists; closing it starts card cleanup and the gacha point prompt.
        if (m_CardPackMgr.IsSkipped && _packOpenData != null)
        {
            DialogBase dia = UIManager.GetInstance().CreateDialogClose();
            dia.gameObject.layer = LayerMask.NameToLayer(LAYER_DIALOG_PRERELEASE_PURCHASE_REWARD);
            dia.SetBackViewLayer(LayerMask.NameToLayer(LAYER_DIALOG_PRERELEASE_PURCHASE_REWARD));
            dia.SetPanelSortingOrder(ORDER_RESULT_DIALOG);
            dia.SetSize(DialogBase.Size.XL);
            dia.SetTitleLabel(Data.SystemText.Get("Shop_0010"));
            dia.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dia.OnCloseStart = () =>
            {
                CloseResultWindowStart();
                ShowGachaPointExchangeable();
            };
            dia.OnClose = CloseResultWindowEnd;
            dia.SetPanelDepth(DEPTH_RESULT_DIALOG);
            dia.OpenSe = Se.TYPE.NONE;

            resultInnerDialog = Instantiate(m_PrefabDialogResult);
            dia.SetObj(resultInnerDialog.gameObject);
            resultInnerDialog.Init(_packOpenData.pack_list, CardDetail);
            resultInnerDialog.GetComponent<UIPanel>().sortingOrder = ORDER_RESULT_DIALOG;
            StartCoroutine(resultInnerDialog.ViewCardList(1));

            // Waits until the dialog has loaded its cards before the scene loading indicator is
            // closed.
            while (resultInnerDialog.IsLoading)
            {
                yield return null;
            }

            // 結果ダイアログ表示時はすぐに報酬ダイアログは出さず
            // 結果ダイアログを閉じた時に出すので、フラグを下げる
            needTutorialTips = false;

            // Added to the handler assigned above, so CloseResultWindowEnd still runs when this
            // dialog closes, followed by ShowTutorialFinishTips.
            dia.OnClose += ShowTutorialFinishTips;
            UIManager.GetInstance().closeInSceneCenterLoading(true, false);
        }

        // Order matters here: the reward dialog reads _packOpenData.reward_list before the field
        // is cleared a few lines below.
        if (_packOpenData != null)
        {
            // 報酬リストがある場合は報酬ダイアログ生成。
            if (_packOpenData.reward_list.Count > 0)
            {
                if (resultInnerDialog != null)
                {
                    // 結果ダイアログ内の演出をタップ中でも報酬ダイアログを閉じる時点で処理が来ることがあるので
                    // 結果ダイアログ内にタップを抑制するフラグを立てて報酬ダイアログ表示中の誤タップを防ぐ。
                    resultInnerDialog.IsFlickEnable = false;
                }
                CreateRewardDialog(needTutorialTips);
            }
            else
            {
                // 結果ダイアログ表示時には出さず
                // 結果ダイアログを閉じたタイミングで出す
                if (needTutorialTips)
                {
                    ShowTutorialFinishTips();
                }

                // With a skipped opening the point prompt comes from the result dialog's close
                // instead, so it is not shown twice.
                if (!m_CardPackMgr.IsSkipped)
                {
                    ShowGachaPointExchangeable();
                }
            }
        }

        // Clearing here means a later reload, for example after a point exchange, does not show
        // the same results again.
        _packOpenData = null;
        // Every pack is queued, including packs outside the current view and special packs, so
        // switching format or selection never needs another load.
        List<PackConfig> allPacks = Data.PackInfo.dataList; // 通常ガチャだけでなく特別なカードパックも読み込んでおく
        for (int i = 0; i < allPacks.Count; i++)
        {
            PackConfig packConfig = allPacks[i];
            int packId = packConfig.GetGachaIdForUIResource();

            // Prerelease packs use their own poster and logo names; the icon, second logo and
            // banners use the shared names for every pack.
            if (packConfig.IsPrerelease)
            {
                m_loadList.Add(resMgr.GetAssetTypePath(string.Format(TEXTURE_NAME_PRE_PACK_POSTER_PRERELEASE, packId), ResourcesManager.AssetLoadPathType.ShopCardPack, false));
                m_loadList.Add(resMgr.GetAssetTypePath(string.Format(TEXTURE_NAME_PRE_PACK_LOGO_PRERELEASE, packId), ResourcesManager.AssetLoadPathType.ShopCardPack, false));
            }
            else
            {
                m_loadList.Add(resMgr.GetAssetTypePath(string.Format(TEXTURE_NAME_PRE_PACK_POSTER, packId), ResourcesManager.AssetLoadPathType.ShopCardPack, false));
                m_loadList.Add(resMgr.GetAssetTypePath(string.Format(TEXTURE_NAME_PRE_PACK_LOGO, packId), ResourcesManager.AssetLoadPathType.ShopCardPack, false));
            }
            m_loadList.Add(resMgr.GetAssetTypePath(string.Format(TEXTURE_NAME_PRE_PACK_ICON, packId), ResourcesManager.AssetLoadPathType.ShopCardPack, false));
            m_loadList.Add(resMgr.GetAssetTypePath(string.Format(TEXTURE_NAME_PRE_PACK_LOGO2, packId), ResourcesManager.AssetLoadPathType.ShopCardPack, false));
            List<PackBannerData> packBannrList = packConfig.ListPackBanner;
            for (int bnrIndex = 0; bnrIndex < packBannrList.Count; ++bnrIndex)
            {
                m_loadList.Add(resMgr.GetAssetTypePath(packBannrList[bnrIndex].BannerFileName, ResourcesManager.AssetLoadPathType.ShopCardPack, false));
            }
        }
        // A shop effect icon is loaded with the pack textures.
        m_loadList.Add(resMgr.GetAssetTypePath("cmn_shop_icon_1", ResourcesManager.AssetLoadPathType.Effect2D, false));
        resMgr.StartCoroutine_LoadAssetGroupAsync(m_loadList, () =>
        {
            EventExtension.Call(callback);
        });
    }

    /// <summary>
    /// 報酬ダイアログを作る.
    /// </summary>
    private void CreateRewardDialog(bool needTutorialTips)
    {
        // Reward dialog for _packOpenData.reward_list. Its close restores flicking in the result
        // dialog, finishes the tutorial tips when asked and, for non-skipped openings, offers the
        // point exchange.
        DialogBase dia = UIManager.GetInstance().CreateDialogClose();
        dia.SetSize(DialogBase.Size.M);
        dia.SetTitleLabel(Data.SystemText.Get("Dia_BuyCard_004_Title"));
        dia.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

        dia.gameObject.layer = LayerMask.NameToLayer(LAYER_DIALOG_PRERELEASE_PURCHASE_REWARD);
        dia.SetBackViewLayer(LayerMask.NameToLayer(LAYER_DIALOG_PRERELEASE_PURCHASE_REWARD));
        dia.SetPanelSortingOrder(ORDER_REWARD_DIALOG);
        // Dialog and its back view are moved one unit along negative z.
        dia.gameObject.transform.localPosition = Vector3.back;
        dia.SetBackViewPosition(Vector3.back);
        dia.SetPanelDepth(DEPTH_REWARD_DIALOG_PANEL);
        dia.OnClose = () =>
        {
            if (resultInnerDialog != null)
            {
                resultInnerDialog.IsFlickEnable = true;
            }

            if (needTutorialTips)
            {
                ShowTutorialFinishTips();
            }

            if (!m_CardPackMgr.IsSkipped)
            {
                ShowGachaPointExchangeable();
            }
        };

        // The reward content is a child of the dialog, and its panel depth is one step above the
        // dialog panel (610 against 600), so the rewards draw over it.
        RewardBase rewardDialog = NGUITools.AddChild(dia.gameObject, _prefabRewardDialog.gameObject).GetComponent<RewardBase>();
        rewardDialog.GetComponent<UIPanel>().depth = DEPTH_REWARD_DIALOG_INNER;
        rewardDialog.GetComponent<UIPanel>().sortingOrder = ORDER_REWARD_DIALOG;

        rewardDialog.SetCardDetailUI(CardDetail);

        // Rewards are added in server order; EndCreate is called only after the last one is added.
        for (int i = 0; i < _packOpenData.reward_list.Count; i++)
        {
            rewardDialog.AddReward(_packOpenData.reward_list[i]);
        }
        rewardDialog.EndCreate();
    }

    /// <summary>
    /// ガチャチュートリアル終了のファーストチップスを出す。
    /// </summary>
    private void ShowTutorialFinishTips()
    {
        // Guarded by _isTutorial, so it acts only once even though the result and reward dialog
        // closes can both reach it.
        if (_isTutorial)
        {
            _isTutorial = false;
            UIManager.GetInstance().StartFirstTips(FirstTips.TipsType.ShopCardPack, null);

            // ガチャポイント交換のファーストチップスを表示済みにする
            FirstTips.SaveFinishFirstTips(FirstTips.TipsType.GachaPointExchange);

            // バックキーを有効に戻す
            GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;
        }
    }

    #region 結果ダイアログ閉じた時にパックダイアログのオープン処理

    /// <summary>
    /// カードパック結果ウィンドウが閉じる時の処理（リソースロードより前に実行される）
    /// </summary>
    private void CloseResultWindowStart()
    {
        //結果ダイアログで保持してあるロードしてないアセットパスをプロパティに入れておく
        _LoadedAssetPathList_resultWindow = resultInnerDialog._loadedAssetPathList;
    }

    /// <summary>
    /// カードパック結果ウィンドウが閉じる時の処理（CardPack情報を表示する直前に実行される）
    /// </summary>
    private void CloseResultWindowEnd()
    {
        // Started by name, so the string must match the coroutine's method name.
        StartCoroutine("_RemoveResultCard");
    }

    /// <summary>
    /// ガチャ結果カード破棄処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator _RemoveResultCard()
    {
        // Cards cannot be destroyed until the card manager has finished creating them and all
        // their assets are ready, so this polls each frame.
        while (!UIManager.GetInstance().getUIBase_CardManager().getCreateEndFlag() ||
            !UIManager.GetInstance().getUIBase_CardManager().isAssetAllReady)
        {
            yield return null;
        }

        List<UIBase_CardManager.CardObjData> cardList = UIManager.GetInstance().getCardList2DObjs();

        // オブジェクトの破棄
        if (cardList.Count > 0)
        {
            // Destroys the 2D card objects, then releases the assets of the result window and of
            // the card list.
            cardList.ForEach(g =>
            {
                Destroy(g.CardObj);
            });
        }

        // プロパティに入っているアセットパスをアップデートしておく
        if (Toolbox.ResourcesManager.CardListAssetPathList.Count > 0)
        {
            //結果表示で読み込んであるアセットパスリストにカード一覧で読み込んであるパスを追加
            _LoadedAssetPathList_resultWindow.AddRange(Toolbox.ResourcesManager.CardListAssetPathList);
            //プロパティのアセットパスはクリア
            Toolbox.ResourcesManager.CardListAssetPathList.Clear();
        }

        //アセットの破棄
        Toolbox.ResourcesManager.RemoveAssetGroup(_LoadedAssetPathList_resultWindow);

        yield break;
    }

    #endregion

    /// <summary>
    /// カードパック上部を生成
    /// </summary>
    private void CreateCardPackTop(bool fade = true)
    {
        // Rebuilds the drumroll for the current format: updates the balances, marks NEW and
        // owned-pack badges, and after the drumroll is built selects m_currentIndex and applies
        // the tutorial lock. fade is true only on the reload path from onOpen.
        if (!CardPackTopPanel.activeSelf)
        {
            CardPackTopPanel.SetActive(true);
        }

        UpdateUserItemCount();

        List<PackConfig> packList = GetCurrentFormatPackList();

        // ドラムロール内で高確率NEW表記になるパックID
        int highProbTargetGachaId = DEFAULT_PACK_ID;
        // Only in Rotation outside the tutorial does the newest basic pack get a NEW mark.
        // Example: resource IDs 10001, 10005, 10012 and 90001 give 10012; the range test START <
        // id <= END leaves 10000 out.
        if (Data.Load.data.user_tutorial.TutorialStep != 41 && _isRotation)
        {
            // ローテーションかつチュートリアル外なら高確率パックのIDを求める
            List<int> packNames = packList.ConvertAll(pack => pack.GetGachaIdForUIResource());
            highProbTargetGachaId = packNames.FindAll(id => BASIC_PACK_ID_START < id && id <= BASIC_PACK_ID_END).Max();
        }

        var drumrollList = new List<ShopDrumrollScrollManager.DrumrollItem>();
        foreach (PackConfig item in packList)
        {
            int packId = item.GetGachaIdForUIResource();
            Texture itemTexture = Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(string.Format(TEXTURE_NAME_PRE_PACK_LOGO2, packId), ResourcesManager.AssetLoadPathType.ShopCardPack, true), caching: true) as Texture;
            // At step 41 prerelease styling is ignored, so every item is drawn as a normal pack.
            bool isPrerelease = item.IsPrerelease && Data.Load.data.user_tutorial.TutorialStep != 41;
            // If the target stayed at DEFAULT_PACK_ID, the high-probability rule marks nothing,
            // because the target must be greater than 10001. Prerelease items never show NEW.
            bool isNew = ((highProbTargetGachaId > DEFAULT_PACK_ID && packId == highProbTargetGachaId) || item.IsNew) && !isPrerelease;
            drumrollList.Add(new ShopDrumrollScrollManager.DrumrollItem(itemTexture, isNew, isPrerelease));
        }

        List<PackConfig> existsBadgePackList = null;
        List<PackConfig> nonExistsPackList = null;
        // Badges belong to the format buttons, not to the view, so the other format's list is
        // fetched as well. The Rotation badge ignores owned prerelease packs.
        if (_isRotation)
        {
            existsBadgePackList = packList;
            nonExistsPackList = GetPackList(false);
        }
        else
        {
            existsBadgePackList = GetPackList(true);
            nonExistsPackList = packList;
        }

        _rotationBadge.SetActive(false);
        for (int i = 0; i < existsBadgePackList.Count; i++)
        {
            if (PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Item, existsBadgePackList[i].parent_gacha_id) > 0 && !existsBadgePackList[i].IsPrerelease)
            {
                _rotationBadge.gameObject.SetActive(true);
                break;
            }
        }
        _unlimitedBadge.SetActive(false);
        for (int i = 0; i < nonExistsPackList.Count; i++)
        {
            if (PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Item, nonExistsPackList[i].parent_gacha_id) > 0)
            {
                _unlimitedBadge.gameObject.SetActive(true);
                break;
            }
        }

        // The callback runs after the drumroll is created; it indexes ItemList by the same
        // positions as packList, so both lists must have the same length and order.
        StartCoroutine(m_drumrollManager.CreateDrumrollScroll_Coroutine(drumrollList, m_currentIndex, ChangePackTop,
            () =>
        {
            // ドラムロールが生成し終わったらスクロールさせるコライダー表示
            SetEnableScroll(true);

            // 購入可能バッジの表示をアイテム個数に応じて設定し、
            // チュートリアル中は所持枚数に関係なくチュートリアルパック以外を取得不可エフェクトを設定
            for (int i = 0; i < packList.Count; i++)
            {
                PackConfig item = packList[i];
                int havePackNum = PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Item, item.parent_gacha_id);
                var drumrollItem = m_drumrollManager.ItemList[i].GetComponent<ShopDrumrollScrollItem>();
                // The owned-pack badge appears when the player holds at least one item for the
                // pack's parent ID, except for prerelease packs.
                drumrollItem.SetActiveBadge(havePackNum > 0 && !item.IsPrerelease);

                if (Data.Load.data.user_tutorial.TutorialStep == 41)
                {
                    UIManager.SetObjectToGrey(drumrollItem.gameObject, item.parent_gacha_id != LEGEND_PACK_GACHA_ID);
                }
            }

            // Shows the selected pack's top area directly, in case the drumroll has not yet
            // reported the starting index.
            ChangePackTop(m_currentIndex);
            
            // On the reload path the back key is enabled again and the scene is marked ready; a
            // format switch passes false and skips this.
            if (fade)
            {
                GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;
                UIManager.GetInstance().OnReadyViewScene(true, null);
            }

            // チュートリアル中はガチャ画面を操作不能にする
            if (Data.Load.data.user_tutorial.TutorialStep == 41)
            {
                SetTutorialMode(true);
            }
        }));
    }

    /// <summary>
    /// チュートリアル中のガチャ操作制限設定
    /// </summary>
    private void SetTutorialMode(bool isTutorial)
    {
        // Applies or lifts the tutorial lock on the format, back, skip and rate buttons, the
        // crystal purchase, scrolling and every footer button.
        UIManager.SetObjectToGrey(_unlimitedBtn.gameObject, isTutorial);

        UIManager.SetObjectToGrey(_topBar.BackButton.gameObject, isTutorial);
        UIManager.SetObjectToGrey(SkipToggleBtn.gameObject, isTutorial);

        UIManager.SetObjectToGrey(_rateButton.gameObject, isTutorial);
        _topBar.BuyCrystalButton.isEnabled = !isTutorial;

        SetEnableScroll(!isTutorial);
        Footer footer = UIManager.GetInstance()._Footer;
        for (int i = 0; i < footer._underButtons.Length; ++i)
        {
            footer.SetButtonEnableColorChange(i, !isTutorial);
        }
        footer.SetButtonEnable(MyPageMenu.SHOP_INDEX, !isTutorial);

        // The skip toggle's check mark stays hidden while locked; on unlock it is shown again only
        // if isSkipOpen is on.
        bool IsGlay = false;

        // チュートリアル終了時に表示オン
        if (!isTutorial)
        {
            MyPageMenu.Instance.FinishTutorialMode();

            // スキップオプションの状態に合わせてチェック表示を戻す。
            IsGlay = isSkipOpen;
        }
        SkipToggleBtn.activeSprite.gameObject.GetComponent<UISprite>().alpha = IsGlay ? 1.0f : 0.0f;
    }

    /// <summary>
    /// ガチャの押下を操作可能にするコライダーの表示を変える.
    /// </summary>
    /// <param name="enable">ガチャを操作可能にする場合はtrue.</param>
    private void SetEnableScroll(bool enable)
    {
        // The collider blocks drumroll input while it is active, so enabling scrolling deactivates
        // it.
        if (_scrollStopCollider != null)
        {
            _scrollStopCollider.SetActive(!enable);
        }
    }

    /// <summary>
    /// ユーザーアイテムの所持数を更新する
    /// </summary>
    public void UpdateUserItemCount()
    {
        // Only rupy and crystal are refreshed here; the ticket count comes from the child gacha in
        // ChangePackTop.
        m_LabelHaveRupy.text = PlayerStaticData.UserRupyCount.ToString();
        m_LabelHaveCrystal.text = PlayerStaticData.UserCrystalCount.ToString();
    }

    /// <summary>
    /// スキップボタンの変更をしたときの処理
    /// </summary>
    private void OnChangeSkipBtn()
    {
        // Matching values mean the change was made in code, as in onFirstStart, so no sound is
        // played and the flag is left as it is.
        if (SkipToggleBtn.value == isSkipOpen) // OnChangeで故意に呼ぶと重複して発火してしまうので対応
            return;

        if (SkipToggleBtn.value)
        {
            isSkipOpen = true;
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
        }
        else
        {
            isSkipOpen = false;
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_OFF);
        }
    }

    /// <summary>
    /// カードパックを購入しようとした場合
    /// </summary>
    public void PurchaseCardPack(PackConfig packConfig, PackChildGachaInfo gachaInfo, int buyPackNum)
    {
        // ガチャ情報がnullの場合は購入不可
        if (gachaInfo == null)
        {
            return;
        }
        // Stored for PurchaseConfirm, which sends its gacha_id after the user confirms.
        m_PurchaseGachaInfo = gachaInfo;
        SystemText text = Data.SystemText;

        // Asking for more packs than can be paid for, or being able to pay for none, opens the
        // shortage popup instead. Example: 950 crystals at cost 100 allows 9, so a request for 10
        // is refused.
        int ablePackNum = GetAblePackNumByGachaInfo(packConfig, gachaInfo);
        if (buyPackNum > ablePackNum || ablePackNum <= 0)
        {
            if (_dialogCrystalShorTage == null)
            {
                _dialogCrystalShorTage = ShopCommonUtility.CreateCrystalShortagePopup();
            }
            return;
        }

        // ダイアログが表示済だったら処理しない
        if (_dialogPurchaseConfirm != null) { return; }

        // buyPackNum is captured by the callback, so the confirmed count equals the count checked
        // above.
        _dialogPurchaseConfirm = ShopCommonUtility.CreateBasePopupPurchaseConfirm(new EventDelegate(() =>
        {
            PurchaseConfirm(buyPackNum);
        }));
        _dialogPurchaseConfirm.SetTitleLabel(Data.SystemText.Get("Dia_BuyCard_001_Title"));
        _dialogPurchaseConfirm.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;

        var purchaseConfirm = Instantiate(m_PrefabDialogPurchaseConfirm);
        _dialogPurchaseConfirm.SetObj(purchaseConfirm.gameObject);

        // チュートリアル関連
        if (Data.Load.data.user_tutorial.TutorialStep == 41)
        {
            // In the tutorial the dialog cannot be closed, is moved onto this screen's layer and
            // depth 1000, and the guide effect points at its first button.
            _dialogPurchaseConfirm.SetButtonDisable(false, true);
            _dialogPurchaseConfirm.SetDialogNoClose();
            _dialogPurchaseConfirm.gameObject.SetLayer(gameObject.layer);
            _dialogPurchaseConfirm.SetBackViewLayer(gameObject.layer);
            _dialogPurchaseConfirm.SetPanelDepth(DEPTH_TUTORIAL_BUY_CONFIRM);
            MyPageMenu.Instance.SetGuideEffect(_dialogPurchaseConfirm.Btn1GameObject.transform, new Vector3(-110, 0, 0), -90.0f);
            _dialogPurchaseConfirm.OnCloseStart = () =>
            {
                MyPageMenu.Instance.ResetFirstGuide();
            };
        }

        // The title comes from m_CurrentPackConfig, the pack shown at the top, together with the
        // count.
        string txt = text.Get("Shop_0043", new string[] { m_CurrentPackConfig.gacha_title, buyPackNum.ToString() });

        // Shows the total price as cost × count. Example: cost 100 for 10 packs shows 1000 against
        // the current balance. NONE and any unlisted value fill nothing.
        switch ((CardPackType)gachaInfo.type_detail)
        {
            case CardPackType.CRYSTAL:     //購入ダイアログ（クリスタル）
            case CardPackType.CRYSTAL_MULTI:
                purchaseConfirm.SetClystalConfirmDialog(gachaInfo.cost * buyPackNum, txt, PlayerStaticData.UserCrystalCount);
                break;

            case CardPackType.DAILY:     //購入ダイアログ（クリスタル）
                purchaseConfirm.SetClystalConfirmDialog(gachaInfo.cost * buyPackNum, txt, PlayerStaticData.UserCrystalCount);
                _dialogPurchaseConfirm.SetTitleLabel(Data.SystemText.Get("Dia_BuyCard_003_Title"));
                break;

            case CardPackType.TICKET:
            case CardPackType.TICKET_MULTI:
                // チケット画像は課金用チケットにする
                Texture ticketIconTex = Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(string.Format(TEXTURE_NAME_PRE_PACK_ICON, m_CurrentPackConfig.parent_gacha_id), ResourcesManager.AssetLoadPathType.ShopCardPack, true), caching: true) as Texture;
                purchaseConfirm.SetTicketConfirmDialog(gachaInfo.cost * buyPackNum, txt, gachaInfo.item_number, ticketIconTex);
                break;

            case CardPackType.RUPY:
            case CardPackType.RUPY_MULTI:
                purchaseConfirm.SetRupyConfirmDialog(gachaInfo.cost * buyPackNum, txt, PlayerStaticData.UserRupyCount);
                break;

            case CardPackType.CRYSTAL_SPECIAL:
                {
                    // Special packs use their own text and title; the price is still cost × the
                    // requested count.
                    string textSpecial = text.Get("Shop_0101", new string[] { m_CurrentPackConfig.gacha_title });
                    purchaseConfirm.SetClystalConfirmDialog(gachaInfo.cost * buyPackNum, textSpecial, PlayerStaticData.UserCrystalCount);
                    _dialogPurchaseConfirm.SetTitleLabel(m_CurrentPackConfig.gacha_title);
                    break;
                }
        }
    }

    /// <summary>
    /// 所持アイテムから交換可能なガチャ数を返却する
    /// </summary>
    /// <returns>交換可能数</returns>
    public static int GetAblePackNumByGachaInfo(PackConfig packConfig, PackChildGachaInfo gachaInfo)
    {
        // Integer division rounds down and the result is capped at MaxCardPackNum. Example: 250
        // rupy at cost 100 gives 2, and 5000 crystals at cost 100 gives 10, not 50. Prerelease
        // crystal packs are also capped by their remaining purchase allowance. NONE returns 0.
        int retValue = 0;
        switch ((CardPackType)gachaInfo.type_detail)
        {
            case CardPackType.RUPY:
            case CardPackType.RUPY_MULTI:
                retValue = Mathf.Min(PlayerStaticData.UserRupyCount / gachaInfo.cost, MaxCardPackNum);
                break;
            case CardPackType.CRYSTAL:
            case CardPackType.CRYSTAL_MULTI:
            case CardPackType.DAILY:
            case CardPackType.CRYSTAL_SPECIAL:
                retValue = Mathf.Min(PlayerStaticData.UserCrystalCount / gachaInfo.cost, MaxCardPackNum);

                if (packConfig.IsPrerelease)
                {
                    retValue = Mathf.Min(retValue, packConfig.PrereleasePurchaseInfo.GetAbleBuyPackNum());
                }
                break;
            case CardPackType.TICKET:
            case CardPackType.TICKET_MULTI:
                retValue = Mathf.Min(gachaInfo.item_number / gachaInfo.cost, MaxCardPackNum);
                break;
        }
        return retValue;
    }


    /// <summary>
    /// _isBuyConnect blocks repeat taps until the API succeeds or fails; both result handlers clear
    /// it.
    /// </summary>
    private void PurchaseConfirm(int packNum)
    {
        if (_isBuyConnect)
        {
            return;
        }
        _isBuyConnect = true;

        // パックオープン時にバック操作した場合に画面が崩れることを防ぐために
        // ハードウェアバックを無効にする。
        GameMgr.GetIns().GetInputMgr().isBackKeyEnable = false;

        // The request is sent only after the fade-out has finished and the loading display is up.
        UIManager.GetInstance().CreatFadeClose(() =>
        {
            UIManager.GetInstance().createInSceneLoading(false, false, true);
            PackOpenTask task = new PackOpenTask(Data.Load.data.user_tutorial.TutorialStep != 100, m_CurrentPackConfig);
            task.SetParameter(m_CurrentPackConfig.parent_gacha_id, m_PurchaseGachaInfo.gacha_id, m_CurrentPackConfig.gacha_type, packNum);
            // Remembered so ShowGachaPointExchangeable can find this pack in the refreshed pack
            // info, even after the selection changes.
            _openedPackId = m_CurrentPackConfig.parent_gacha_id;
            StartCoroutine(Toolbox.NetworkManager.Connect(task, OnPackOpenRequestFinished, null, OnFailedErrorCodePackOpen));
        }
        );
    }

    /// <summary>
    /// パックオープンAPIコール失敗時.
    /// </summary>
    /// <param name="errorCode">エラーコード.</param>
    private void OnFailedErrorCodePackOpen(int errorCode)
    {
        // On failure the purchase lock is released, the loading display closed and the screen
        // faded back in, so the user can try again.
        _isBuyConnect = false;
        ToolboxGame.UIManager.closeInSceneLoading(true);
        UIManager.GetInstance().CreatFadeOpen(null);
    }

    /// <summary>
    /// パックオープンAPIコール成功時.
    /// </summary>
    /// <param name="error"> 他のAPIと足並みそろえるので未使用.</param>
    private void OnPackOpenRequestFinished(NetworkTask.ResultCode error)
    {
        _isBuyConnect = false;
        // Kept until the next LoadCardPack_Coroutine pass shows results and rewards from it.
        _packOpenData = Data.PackOpen.data;

        GachaSuccess();
    }

    /// <summary>
    /// Before a new opening, cards from the previous one are destroyed; the pack ID is saved for
    /// InitSetIndexAndFormat on the next visit.
    /// </summary>
    private void GachaSuccess()
    {
        List<UIBase_CardManager.CardObjData> cardList = UIManager.GetInstance().getCardList2DObjs();
        if (cardList.Count > 0 && _isPackOpen)
        {
            cardList.ForEach(g =>
            {
                Destroy(g.CardObj);
            });
        }

        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_PACK_ID, m_CurrentPackConfig.parent_gacha_id);
        _isPackOpen = true;
        // The callback passed to Init unloads the shop assets and hides the shop UI, and only then
        // instantiates the pack; the shop textures are reloaded by the next
        // LoadCardPack_Coroutine.
        m_CardPackMgr.Init(isSkipOpen, CardDetail, UIManager.ViewScene.Gacha, () =>
        {
            // アセットがアンロードして容量を節約するデリゲートを渡す
            // アンロードを行ってからパック生成
            UnloadAssets();

            // UIを非表示
            CardPackTopBar.SetActive(false);
            CardPackTopPanel.SetActive(false);
            UIManager.GetInstance().ShowFooterMenu(false);
            m_CardPackMgr.StartInstantiateCardPack(m_CurrentPackConfig);
        }
        );
    }

    /// <summary>
    /// ガチャレートボタンをタッチ
    /// </summary>
    public void OnBtnShowGachaRate(GameObject g)
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
        // The current format list and m_currentIndex must still agree here, or the rate page would
        // open for the wrong pack.
        PackConfig selectedPack = GetCurrentFormatPackList()[m_currentIndex];

        UIManager.GetInstance().OpenGachaRateWebView(selectedPack.parent_gacha_id, (int)selectedPack._packCategory);
    }

    /// <summary>
    /// パックのポスターをタッチ
    /// </summary>
    private void OnClickPackPoster(GameObject g)
    {
        OpenPackBannerDialog();
    }

    /// <summary>
    /// パックタッチ時の説明文クリック用ガードをタッチ
    /// </summary>
    private void OnClickPackDescription(GameObject g)
    {
        OpenPackBannerDialog();
    }

    /// <summary>
    /// バナー用モーダルダイアログを表示
    /// </summary>
    private void OpenPackBannerDialog()
    {
        // Opens only if the pack has banners, outside tutorial step 41, when no banner dialog is
        // open and the pack is not a special card pack.
        List<PackBannerData> packBannerList = m_CurrentPackConfig.ListPackBanner;
        if (packBannerList.Count <= 0)
        {
            return;
        }

        if (Data.Load.data.user_tutorial.TutorialStep == 41)
        {
            return;
        }

        if (_dialogPackBanner != null)
        {
            return;
        }

        if (m_CurrentPackConfig.IsSpecialCardPack)
        {
            return;
        }

        List<string> titleList = new List<string>();

        foreach (var item in packBannerList)
        {
            titleList.Add(item.BannerTitle);
        }

        // ポップアップオーバーレイ生成
        _dialogPackBanner = UIManager.GetInstance().CreateDialogClose();
        _dialogPackBanner.SetSize(DialogBase.Size.M);
        _dialogPackBanner.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        _dialogPackBanner.SetPanelDepth(DEPTH_REWARD_DIALOG_INNER);

        BannerDialog packBunner = Instantiate(_prefabDialogPackBanner);
        _dialogPackBanner.SetObj(packBunner.gameObject);

        List<Texture> textureList = new List<Texture>();
        for (int i = 0; i < packBannerList.Count; i++)
        {
            // Banner textures were queued for every pack in LoadCardPack_Coroutine, so they are
            // read from cache here.
            textureList.Add(Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(packBannerList[i].BannerFileName, ResourcesManager.AssetLoadPathType.ShopCardPack, true), caching: true) as Texture);
        }

        packBunner.Init(textureList, titleList, _dialogPackBanner);
    }

    /// <summary>
    /// ガチャ上段を切り替えるメソッド
    /// ドラムロールで選択中のパックが変わった時に呼ばれる。
    /// </summary>
    private void ChangePackTop(int index)
    {
        // Called by the drumroll and by CreateCardPackTop. Prerelease packs get their own layout
        // and return early; other packs get textures, description and purchase buttons built from
        // their child gachas, then the point gauge.
        m_currentIndex = index;

        List<PackConfig> packList = GetCurrentFormatPackList();

        var resMgr = Toolbox.ResourcesManager;
        m_CurrentPackConfig = packList[index];

        if (m_CurrentPackConfig.IsPrerelease)
        {
            ShowPrereleaseLayout();
            return;
        }

        // Special-layout packs show the legend poster and move the ticket block; the other poster
        // object is hidden so exactly one is visible.
        UITexture usingPosterTexture = m_CurrentPackConfig.IsSpecialLayout ? _packPosterLegendPack : m_PackPosterTexture;
        _packPosterLegendPack.gameObject.SetActive(m_CurrentPackConfig.IsSpecialLayout);
        m_PackPosterTexture.gameObject.SetActive(!m_CurrentPackConfig.IsSpecialLayout);
        int packId = m_CurrentPackConfig.GetGachaIdForUIResource();
        usingPosterTexture.mainTexture = resMgr.LoadObject(resMgr.GetAssetTypePath(string.Format(TEXTURE_NAME_PRE_PACK_POSTER, packId), ResourcesManager.AssetLoadPathType.ShopCardPack, true), caching: true) as Texture;
        m_PackTitleTexture.mainTexture = resMgr.LoadObject(resMgr.GetAssetTypePath(string.Format(TEXTURE_NAME_PRE_PACK_LOGO, packId), ResourcesManager.AssetLoadPathType.ShopCardPack, true), caching: true) as Texture;
        m_HeadLineTicketTexture.mainTexture = resMgr.LoadObject(resMgr.GetAssetTypePath(string.Format(TEXTURE_NAME_PRE_PACK_ICON, packId), ResourcesManager.AssetLoadPathType.ShopCardPack, true), caching: true) as Texture;

        // クリスタル、チケット、ルピーの表示が変わるため頭にあるボタンを全部消して必要なやつだけ出す
        _rupyRoot.SetActive(false);
        _crystalRoot.SetActive(false);
        _purchasedRoot.SetActive(false);
        _objPrereleaseLayoutRoot.SetActive(false);

        _ticketRoot.SetActive(true);
        _ticketRoot.transform.localPosition = m_CurrentPackConfig.IsSpecialLayout ? LEGEND_PACK_TICKET_POSITION : _ticketRootDefaultPosition;

        //ガチャの説明文を動的に切り替える      
        UpdateDetailString();

        for (int i = 0; i < m_CurrentPackConfig.child_gacha_info.Count; i++)
        {
            PackChildGachaInfo childGachaInfo = m_CurrentPackConfig.child_gacha_info[i];
            switch ((CardPackType)childGachaInfo.type_detail)
            {
                case CardPackType.DAILY:     //日替わり
                    _crystalRoot.SetActive(true);

                    // A daily gacha not flagged is_daily_single shows the crystal button instead;
                    // the crystal button's handler then comes from a CRYSTAL_MULTI child of the
                    // same pack, if it has one.
                    if (!childGachaInfo.is_daily_single)
                    {
                        m_ButtonPurchaseDaily.gameObject.SetActive(false);
                        m_ButtonPurchaseCrystal.gameObject.SetActive(true);
                        m_ButtonPurchaseCrystal.isEnabled = true;
                    }
                    else
                    {
                        m_LabelDailyCost.text = childGachaInfo.cost.ToString();
                        m_ButtonPurchaseDaily.gameObject.SetActive(true);
                        m_ButtonPurchaseDaily.isEnabled = true;
                        // Handlers are cleared before each add, so a button only runs the handler
                        // for the pack currently shown.
                        m_ButtonPurchaseDaily.onClick.Clear();
                        m_ButtonPurchaseDaily.onClick.Add(new EventDelegate(() =>
                        {
                            OnBtnPurchaseDaily(childGachaInfo);
                        }));
                        m_ButtonPurchaseCrystal.gameObject.SetActive(false);
                    }

                    // While the pack's points can be exchanged, purchase buttons are greyed out.
                    if (m_CurrentPackConfig.IsExchangeableGachaPoint)
                    {
                        UIManager.SetObjectToGrey(m_ButtonPurchaseDaily.gameObject, true);
                        UIManager.SetObjectToGrey(m_ButtonPurchaseCrystal.gameObject, true);
                    }
                    else
                    {
                        UIManager.SetObjectToGrey(m_ButtonPurchaseDaily.gameObject, false);
                        UIManager.SetObjectToGrey(m_ButtonPurchaseCrystal.gameObject, false);
                    }

                    break;

                case CardPackType.CRYSTAL_MULTI:     //クリスタル
                    _crystalRoot.SetActive(true);
                    m_LabelHeadPerPackCrystal.text = Data.SystemText.Get("Shop_0058", new string[] { childGachaInfo.cost.ToString() });
                    m_ButtonPurchaseCrystal.onClick.Clear();
                    m_ButtonPurchaseCrystal.onClick.Add(new EventDelegate(() =>
                    {
                        OnBtnCrystal(childGachaInfo);
                    }));
                    break;
                case CardPackType.TICKET_MULTI:     //チケット
                    m_LabelHaveTicket.text = childGachaInfo.item_number.ToString();
                    m_LabelHeadPerPackTicket.text = Data.SystemText.Get("Shop_0057", new string[] { childGachaInfo.cost.ToString() });

                    // The ticket button is usable only when the held count covers one pack.
                    // Example: 3 tickets at cost 5 leaves it grey.
                    if (childGachaInfo.item_number >= childGachaInfo.cost)
                    {
                        UIManager.SetObjectToGrey(m_ButtonPurchaseTicket.gameObject, false);
                        m_ButtonPurchaseTicket.onClick.Clear();
                        m_ButtonPurchaseTicket.onClick.Add(new EventDelegate(() =>
                        {
                            OnBtnTicket(childGachaInfo);
                        }));
                    }
                    else
                    {
                        UIManager.SetObjectToGrey(m_ButtonPurchaseTicket.gameObject, true);
                    }

                    ShopCommonUtility.SetButtonLabelStyle(m_ButtonPurchaseTicket, m_LabelTicketBtn);

                    if (m_CurrentPackConfig.IsExchangeableGachaPoint)
                    {
                        UIManager.SetObjectToGrey(m_ButtonPurchaseTicket.gameObject, true);
                    }
                    break;
                case CardPackType.RUPY_MULTI:     //ルピー
                    _rupyRoot.SetActive(true);

                    m_LabelHeadPerPackCoin.text = Data.SystemText.Get("Shop_0059", new string[] { childGachaInfo.cost.ToString() });
                    // ルピーがコスト以上なら押下可能
                    if (PlayerStaticData.UserRupyCount >= childGachaInfo.cost)
                    {
                        UIManager.SetObjectToGrey(m_ButtonPurchaseRupy.gameObject, false);
                        m_ButtonPurchaseRupy.onClick.Clear();
                        m_ButtonPurchaseRupy.onClick.Add(new EventDelegate(() =>
                        {
                            OnBtnRupy(childGachaInfo);
                        }));
                    }
                    else
                    {
                        UIManager.SetObjectToGrey(m_ButtonPurchaseRupy.gameObject, true);
                    }

                    ShopCommonUtility.SetButtonLabelStyle(m_ButtonPurchaseRupy, m_LabelRupyBtn);

                    if (m_CurrentPackConfig.IsExchangeableGachaPoint)
                    {
                        UIManager.SetObjectToGrey(m_ButtonPurchaseRupy.gameObject, true);
                    }
                    break;
                case CardPackType.CRYSTAL_SPECIAL: //特別なカードパック
                    {
                        _crystalRoot.SetActive(true);

                        // チケットは使えないので表示しない。
                        _ticketRoot.SetActive(false);

                        // 日替わりボタンは表示しない。
                        m_ButtonPurchaseDaily.gameObject.SetActive(false);

                        // 購入可能数もとめて、完売してたらどのみちガチャを購入できない。
                        bool isCanPurchase = m_CurrentPackConfig.OpenCountLimit > m_CurrentPackConfig.OpenCount;

                        // 完売済みだったら完売表示にしてクリスタルボタンを隠す。
                        if (!isCanPurchase)
                        {
                            _purchasedRoot.SetActive(true);

                            m_ButtonPurchaseCrystal.gameObject.SetActive(false);
                        }
                        // 未完売だったらクリスタルボタンを押下可能にする
                        else
                        {
                            // ボタンが隠れていたら復帰させて押下可能にして、コールバックを登録
                            m_ButtonPurchaseCrystal.gameObject.SetActive(true);
                            m_ButtonPurchaseCrystal.isEnabled = true;
                            m_ButtonPurchaseCrystal.onClick.Clear();
                            m_ButtonPurchaseCrystal.onClick.Add(new EventDelegate(() =>
                            {
                                OnBtnPurchaseSpecial(childGachaInfo);
                            }));
                        }

                        // １回ガチャ購入ボタンのラベルにはカードパックの10倍のクリスタル消費価格を表示
                        int specialCardPackCost = childGachaInfo.cost * SPECIAL_CARD_PACK_NUM;
                        m_LabelHeadPerPackCrystal.text = Data.SystemText.Get("Shop_0112", new string[] { specialCardPackCost.ToString() });
                        break;
                    }
            }
        }

        // Runs only for non-prerelease packs; the prerelease branch hides the gauge instead.
        UpdateGachaPoint();
    }

    /// <summary>
    ///【日替わり】購入ボタンをタッチ
    /// </summary>
    private void OnBtnPurchaseDaily(PackChildGachaInfo info)
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

        // The regulation check comes before the balance check, so a restricted player gets the
        // regulation dialog whatever the balance.
        if (PlayerStaticData.IsLootBoxRegulation(PlayerStaticData.LootBoxType.GACHA))
        {
            UIManager.GetInstance().CreateLootBoxRegulationDialog(PlayerStaticData.LootBoxType.GACHA);
            return;
        }

        // The daily purchase goes straight to the confirm dialog for one pack, with no count
        // dialog.
        if (PlayerStaticData.UserCrystalCount < info.cost)
        {
            if (_dialogCrystalShorTage == null)
            {
                _dialogCrystalShorTage = ShopCommonUtility.CreateCrystalShortagePopup();
            }
        }
        else
        {
            PurchaseCardPack(m_CurrentPackConfig, info, DailyBuyPackNum);
        }
    }

    /// <summary>
    ///【クリスタル】クリスタルをタッチ
    /// </summary>
    private void OnBtnCrystal(PackChildGachaInfo info)
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

        // Crystal purchases check regulation and a one-pack balance, then open the count dialog.
        if (PlayerStaticData.IsLootBoxRegulation(PlayerStaticData.LootBoxType.GACHA))
        {
            UIManager.GetInstance().CreateLootBoxRegulationDialog(PlayerStaticData.LootBoxType.GACHA);
            return;
        }
        if (PlayerStaticData.UserCrystalCount < info.cost)
        {
            if (_dialogCrystalShorTage == null)
            {
                _dialogCrystalShorTage = ShopCommonUtility.CreateCrystalShortagePopup();
            }
        }
        else
        {
            OnBtnPurchaseCardPack(info);
        }
    }

    /// <summary>
    ///【特別なカードパック】の指定数購入ボタンをタッチ
    /// </summary>
    private void OnBtnPurchaseSpecial(PackChildGachaInfo info)
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

        // ローテーションカードパックと同じ購入できない場合の処理が行われるように
        if (PlayerStaticData.IsLootBoxRegulation(PlayerStaticData.LootBoxType.GACHA))
        {
            UIManager.GetInstance().CreateLootBoxRegulationDialog(PlayerStaticData.LootBoxType.GACHA);
            return;
        }
        // This only checks one pack's cost; PurchaseCardPack then requires enough for all 10 packs
        // and shows the shortage popup if not.
        if (PlayerStaticData.UserCrystalCount < info.cost)
        {
            if (_dialogCrystalShorTage == null)
            {
                _dialogCrystalShorTage = ShopCommonUtility.CreateCrystalShortagePopup();
            }
        }
        else
        {
            // 特別なカードパックで表示するパックの表示数を切り替えるように
            PurchaseCardPack(m_CurrentPackConfig, info, SPECIAL_CARD_PACK_NUM);
        }
    }

    /// <summary>
    /// ルピーをタッチ
    /// </summary>
    private void OnBtnRupy(PackChildGachaInfo info)
    {
        // No balance check here, because ChangePackTop wires this handler only when the balance
        // covers one pack.
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
        OnBtnPurchaseCardPack(info);
    }

    /// <summary>
    /// チケットをタッチ
    /// </summary>
    private void OnBtnTicket(PackChildGachaInfo info)
    {
        // Same as the rupy handler: wired only when the ticket count covers one pack.
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
        OnBtnPurchaseCardPack(info);
    }

    /// <summary>
    /// 購入数選択ダイアログを開く
    /// </summary>
    private void OnBtnPurchaseCardPack(PackChildGachaInfo info)
    {
        // Only one count dialog can be open at a time while the reference is not null.
        if (_dialogSelectBuyMeans != null)
        {
            return;
        }

        _dialogSelectBuyMeans = UIManager.GetInstance().CreateDialogClose();
        _dialogSelectBuyMeans.SetSize(DialogBase.Size.M);
        _dialogSelectBuyMeans.SetTitleLabel(Data.SystemText.Get("Dia_BuyCard_002_Title"));

        _dialogSelectBuyMeans.SetButtonLayout(DialogBase.ButtonLayout.NONE);
        _dialogSelectBuyMeans.SetReturnMsg(null);
        _dialogSelectBuyMeans.SetPanelDepth(DEPTH_SELECT_BUY_NUM_DIALOG);

        // 購入数選択ダイアログ生成
        var purchaseNumDialog = Instantiate(m_PrefabDialogSelectBuyNumber);
        _dialogSelectBuyMeans.SetObj(purchaseNumDialog.gameObject);
        // The popup gets this screen, the current pack and the child gacha. It is public, and
        // PurchaseCardPack, which it can call, checks the count again.
        purchaseNumDialog.Init(_dialogSelectBuyMeans, this, m_CurrentPackConfig, info);

        // チュートリアル関連
        if (Data.Load.data.user_tutorial.TutorialStep == 41)
        {
            _dialogSelectBuyMeans.gameObject.SetLayer(gameObject.layer);
            _dialogSelectBuyMeans.SetBackViewLayer(gameObject.layer);
            _dialogSelectBuyMeans.SetDialogNoClose();
            // In the tutorial the popup cannot be closed and shows its guide, continuing the
            // forced purchase flow.
            purchaseNumDialog.SetTutorialGuide();
        }
    }

    /// <summary>
    /// ガチャポイント交換ダイアログ.
    /// </summary>
    private void GhachaPointConfirmDialog()
    {
        // Prompt after an opening of an exchangeable pack; its first button opens the exchange
        // dialog for the current pack.
        DialogBase dia = UIManager.GetInstance().CreateDialogClose();
        dia.SetTitleLabel(Data.SystemText.Get("Shop_0171"));
        dia.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        dia.SetText(Data.SystemText.Get("Shop_0172"), false);
        dia.SetLayer(LAYER_DIALOG_PRERELEASE_PURCHASE_REWARD);
        dia.SetPanelSortingOrder(SORTODER_DIALOG_PRERELEASE_PURCHASE_REWARD);
        dia.gameObject.transform.localPosition = Vector3.back;
        dia.SetBackViewPosition(Vector3.back);
        dia.SetPanelDepth(DEPTH_REWARD_DIALOG_PANEL);
        dia.SetButtonText(Data.SystemText.Get("Shop_0154"));
        dia.onPushButton1 = OnPushExchangeGachaPoint;
    }

    /// <summary>
    /// 特別なカードパックの説明文の置き換え文字列を埋める
    /// </summary>
    /// <param name="packConfig">パック情報</param>
    private static string ReplaceDetailString(PackConfig packConfig)
    {
        // Non-special packs return gacha_detail unchanged. Special packs first get the countdown
        // placeholder replaced, then string.Format fills {0} with the remaining purchases.
        // Replacing first matters because string.Format would reject the named placeholder.
        string detail = packConfig.gacha_detail;
        if (!packConfig.IsSpecialCardPack)
        {
            return detail;
        }

        int remainSeconds = packConfig.RemainTime.Second;
        string remainText;
        if (remainSeconds < SECONDS_PER_HOUR)
        {
            // Under an hour the minutes round up. Example: 125 s gives 125/60+1 = 3, and exactly
            // 120 s also gives 3; zero or negative gives 0.
            int minutes = remainSeconds <= 0 ? 0 : remainSeconds / SECONDS_PER_MINUTE + 1;
            remainText = Data.SystemText.Get("Shop_0147", new string[] { minutes.ToString() });
        }
        else if (remainSeconds < SECONDS_PER_DAY)
        {
            // From one hour up to a day the hours round down. Example: 5400 s shows 1 hour.
            int hours = remainSeconds / SECONDS_PER_HOUR;
            remainText = Data.SystemText.Get("Shop_0146", new string[] { hours.ToString() });
        }
        else
        {
            // A day or more shows whole days, rounded down. Example: 200000 s shows 2.
            int days = remainSeconds / SECONDS_PER_DAY;
            remainText = Data.SystemText.Get("Shop_0145", new string[] { days.ToString() });
        }
        detail = detail.Replace(REPLACE_REMAIN, remainText);

        // 残り購入可能回数
        int remainCount = (packConfig.OpenCountLimit - packConfig.OpenCount) / SPECIAL_CARD_PACK_NUM;
        return string.Format(detail, remainCount);
    }

    /// <summary>
    /// パックの説明文を更新する
    /// </summary>
    private void UpdateDetailString()
    {
        // Removes the previous timer first, so at most one countdown refresh is pending after a
        // pack change or a tick.
        if (currentTimer != null)
        {
            timerManager.Remove(currentTimer);
        }

        if (!m_CurrentPackConfig.IsSpecialCardPack)
        {
            // Legend packs use the special label, which can be tapped to open the banner dialog;
            // other packs use the plain label and get no timer.
            if (m_CurrentPackConfig.IsLegendCardPack)
            {
                m_LabelSpecialPackDescription.gameObject.SetActive(true);
                m_LabelPackDescription.gameObject.SetActive(false);
                m_LabelSpecialPackDescription.text = m_CurrentPackConfig.gacha_detail;
            }
            else
            {
                m_LabelSpecialPackDescription.gameObject.SetActive(false);
                m_LabelPackDescription.gameObject.SetActive(true);
                m_LabelPackDescription.text = m_CurrentPackConfig.gacha_detail;
            }
            return;
        }

        // 次の分の切り替わりで再度更新する
        float interval = (float)(60d - m_CurrentPackConfig.RemainTime.NowUnixTime % 60d);
        RepeatTimer timer = new RepeatTimer(interval, UpdateDetailString);
        timerManager.Add(timer);
        currentTimer = timer;

        m_LabelSpecialPackDescription.gameObject.SetActive(true);
        m_LabelPackDescription.gameObject.SetActive(false);
        m_LabelSpecialPackDescription.text = ReplaceDetailString(m_CurrentPackConfig);
    }

    /// <summary>
    /// ガチャ交換可能ダイアログを表示する.
    /// </summary>
    private void ShowGachaPointExchangeable()
    {
        // 購入したガチャ情報を抽出.
        PackConfig packInfo = Data.PackInfo.dataList.FirstOrDefault((data) => { return data.parent_gacha_id == _openedPackId; });
        // Uses the refreshed pack info; an ID no longer listed does nothing.
        if (packInfo == null)
        {
            return;
        }
        if (packInfo.IsExchangeableGachaPoint)
        {
            GhachaPointConfirmDialog();
        }
    }

    /// <summary>
    /// ガチャポイントの情報を更新する.
    /// </summary>
    private void UpdateGachaPoint()
    {
        // 抽選形式がガチャ以外はガチャポイントゲージを表示しない.
        if (m_CurrentPackConfig._packCategory != PackCategory.NORMALIZED)
        {
            // The gauge and exchange button apply only to the NORMALIZED category and are hidden
            // for every other pack.
            _gachaPointGaugeRoot.gameObject.SetActive(false);
            _gachaPointExchangeButton.gameObject.SetActive(false);
            return;
        }

        _gachaPointGaugeRoot.gameObject.SetActive(true);
        _gachaPointExchangeButton.gameObject.SetActive(true);

        // ゲージ情報.
        _gachaPointGauge.fillAmount = (float)m_CurrentPackConfig.GachaPoint / m_CurrentPackConfig.ExchangeableGachaPoint;

        // ラベル情報.
        if (m_CurrentPackConfig.IsExchangeableGachaPoint)
        {
            _gachaPointGaugePointLabel.text = Data.SystemText.Get("Shop_0167");
            _gachaPointGaugeLabel.gameObject.SetActive(false);


            _gachaPointExchangeButtonLabel.text = Data.SystemText.Get("Shop_0168");
            _gachaPointExchangeButton.normalSprite = "btn_common_03_s_off";
            _gachaPointExchangeButton.pressedSprite = "btn_common_03_s_on";
        }
        else
        {
            _gachaPointGaugePointLabel.text = m_CurrentPackConfig.GachaPoint + "/" + m_CurrentPackConfig.ExchangeableGachaPoint;
            _gachaPointGaugeLabel.gameObject.SetActive(true);
            _gachaPointGaugeLabel.text = Data.SystemText.Get("Shop_0170");

            _gachaPointExchangeButtonLabel.text = Data.SystemText.Get("Shop_0169");
            _gachaPointExchangeButton.normalSprite = "btn_common_02_s_off";
            _gachaPointExchangeButton.pressedSprite = "btn_common_02_s_on";
        }
        // ボタン押下登録.
        _gachaPointExchangeButton.onClick.Clear();
        _gachaPointExchangeButton.onClick.Add(new EventDelegate(() =>
        {
            OnPushExchangeGachaPoint();
        }));
    }

    /// <summary>
    /// 【ガチャ交換】をタッチ.
    /// </summary>
    private void OnPushExchangeGachaPoint()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
        // GetPackInfoTask is passed as the callback, so when the exchange dialog invokes it, pack
        // info is requested again and the screen reloads.
        _gachaPointExchangeDialog.CreateGachaPointExchangeDialog(m_CurrentPackConfig.parent_gacha_id, m_CurrentPackConfig.ExchangeableGachaPoint,
            m_CurrentPackConfig.IsExchangeableGachaPoint, GetPackInfoTask);
    }

    /// <summary>
    /// 先行プレイ表示のために必要な項目表示.
    /// </summary>
    private void ShowPrereleaseLayout()
    {
        // The layout reads only child_gacha_info[0] for the purchase button, so a prerelease pack
        // is expected to have at least one child gacha.
        PrereleasePurchaseInfo purchaseInfo = m_CurrentPackConfig.PrereleasePurchaseInfo;

        // パック情報のレイアウトオン.
        _objPrereleaseLayoutRoot.SetActive(true);

        // 表示していたものを非表示.
        HideLayoutObjectInPrerelease();

        // 購入ボタン.
        SetPrereleasePurchaseButton(purchaseInfo, m_CurrentPackConfig.child_gacha_info[0]);

        // 購入特典ボタン設定.
        SetPrereleasePurchaseRewards(purchaseInfo);

        // 先行プレイパック情報設定.
        SetPrereleaseInfoText(purchaseInfo, m_CurrentPackConfig.gacha_detail);

        // テクスチャ設定.
        SetPrereleaseTexture(m_CurrentPackConfig.GetGachaIdForUIResource());
    }

    /// <summary>
    /// 先行プレイ表示するために隠す表示物.
    /// </summary>
    private void HideLayoutObjectInPrerelease()
    {
        // Hides the standard parts that ChangePackTop would otherwise leave from the previous
        // pack; the crystal block is shown again by SetPrereleasePurchaseButton.
        _rupyRoot.SetActive(false);
        _ticketRoot.SetActive(false);
        m_ButtonPurchaseDaily.gameObject.SetActive(false);
        _gachaPointGaugeRoot.gameObject.SetActive(false);
        _gachaPointExchangeButton.gameObject.SetActive(false);
        m_LabelSpecialPackDescription.gameObject.SetActive(false);
        m_PackPosterTexture.gameObject.SetActive(false);
    }

    /// <summary>
    /// 先行プレイ用の購入ボタン設定.
    /// </summary>
    /// <param name="purchaseInfo">購入情報.</param>
    /// <param name="gachaInfo">ガチャ情報.</param>
    private void SetPrereleasePurchaseButton(PrereleasePurchaseInfo purchaseInfo, PackChildGachaInfo gachaInfo)
    {
        _crystalRoot.SetActive(true);

        // Purchasable while GetAbleBuyPackNum is above 0; the crystal handler is wired again here
        // because ChangePackTop returned before its own wiring.
        if (purchaseInfo.GetAbleBuyPackNum() > 0)
        {
            // まだ購入できるので購入ボタンを有効にする.
            m_LabelHeadPerPackCrystal.text = Data.SystemText.Get("Shop_0058", new string[] { gachaInfo.cost.ToString() });
            _purchasedRoot.SetActive(false);

            m_ButtonPurchaseCrystal.gameObject.SetActive(true);
            m_ButtonPurchaseCrystal.isEnabled = true;
            UIManager.SetObjectToGrey(m_ButtonPurchaseCrystal.gameObject, false);
            m_ButtonPurchaseCrystal.onClick.Clear();
            m_ButtonPurchaseCrystal.onClick.Add(new EventDelegate(() =>
            {
                OnBtnCrystal(gachaInfo);
            }));
        }
        else
        {
            // 購入限度を超えているので無効表示.
            _purchasedRoot.SetActive(true);

            m_ButtonPurchaseCrystal.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 先行プレイ用の購入特典ボタン設定.
    /// </summary>
    /// <param name="purchaseInfo">購入情報.</param>
    private void SetPrereleasePurchaseRewards(PrereleasePurchaseInfo purchaseInfo)
    {
        // With no rewards the reward button is hidden and gets no handler.
        if (purchaseInfo.RewardsList.Count == 0)
        {
            _btnPrereleasePurchaseRewards.gameObject.SetActive(false);
            return;
        }

        _btnPrereleasePurchaseRewards.onClick.Clear();
        _btnPrereleasePurchaseRewards.onClick.Add(new EventDelegate(() =>
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

            // Each tap creates a new reward dialog on the MyPage layer with its own depth and
            // sorting order.
            var rewardsDialog = PurchaseRewardDialog.Create(purchaseInfo.RewardsList, CardDetail);
            rewardsDialog.SetLayer(LAYER_DIALOG_PRERELEASE_PURCHASE_REWARD);
            rewardsDialog.SetDepthAndSortingOrder(DEPTH_DIALOG_PRERELEASE_PURCHASE_REWARD, SORTODER_DIALOG_PRERELEASE_PURCHASE_REWARD);
        }));
    }

    /// <summary>
    /// 先行プレイ用のテキスト設定.
    /// </summary>
    /// <param name="purchaseInfo">先行プレイ用購入情報.</param>
    /// <param name="packDescription">パック説明文.</param>
    private void SetPrereleaseInfoText(PrereleasePurchaseInfo purchaseInfo, string packDescription)
    {
        m_LabelPackDescription.gameObject.SetActive(true);
        m_LabelPackDescription.text = packDescription;

        // The three keys are passed to GetShowText, which picks the remaining time text.
        _labelPrereleaseRemainTime.text = purchaseInfo.RemainTime.GetShowText("Shop_0179", "Shop_0178", "Shop_0177");
        // Shows current and limit counts, for example 2 of 5.
        _labelPrereleasePurchaseCount.text = Data.SystemText.Get("Shop_0181", new string[] { purchaseInfo.CurrentCount.ToString(), purchaseInfo.LimitCount.ToString() });
    }

    /// <summary>
    /// 先行プレイ用のテクスチャ設定.
    /// </summary>
    /// <param name="packId">パックID.</param>
    private void SetPrereleaseTexture(int packId)
    {
        var resMgr = Toolbox.ResourcesManager;

        // 先行プレイ用のパックロゴ.
        string pathPackLogo = resMgr.GetAssetTypePath(string.Format(TEXTURE_NAME_PRE_PACK_LOGO_PRERELEASE, packId), ResourcesManager.AssetLoadPathType.ShopCardPack, true);
        // Prerelease packs use their own logo and poster names; the poster goes on the legend
        // poster object, which is made visible here.
        m_PackTitleTexture.mainTexture = resMgr.LoadObject(pathPackLogo, caching: true) as Texture;

        _packPosterLegendPack.gameObject.SetActive(true);
        string pathPosterPath = resMgr.GetAssetTypePath(string.Format(TEXTURE_NAME_PRE_PACK_POSTER_PRERELEASE, packId), ResourcesManager.AssetLoadPathType.ShopCardPack, true);
        _packPosterLegendPack.mainTexture = resMgr.LoadObject(pathPosterPath, caching: true) as Texture;
    }

    /// <summary>
    /// レジェンドパックチケット表示位置
    /// </summary>
    private static readonly Vector3 LEGEND_PACK_TICKET_POSITION = new Vector3(7f, -179.6f, 0.0f);
}
