/*
 * Runs a friends screen that fetches three player lists from the server one after another, shows
 * one list at a time in a recycled scrolling list, and offers search by numeric ID plus bulk
 * cancel of sent requests and bulk reject of received requests. onOpen starts SceneStart, which
 * sends the friend, received-request and sent-request requests in turn; each callback fills the
 * shared PlayerList and raises its flag in isAccessArray before the next request is sent. When a
 * list is filled for the category on view, LoadAssetGroup loads the emblem, degree, rank and flag
 * icons for its rows, the first six rows at once and the rest through a queue, and then
 * CategoryMenuUpdate redraws the panel. _OnInitializeItem fills each recycled row from PlayerList.
 * onClose releases the assets through Final and LoadClear, and SceneStart waits for that to finish
 * before a reopen continues.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;
using Wizard.ErrorDialog;

/*
 =================================
         フレンド一覧クラス
 =================================
*/

namespace Wizard.UIFriend
{
    /// <summary>
    /// Screen component. PlayerList holds only the rows of the list filled last, so each
    /// Set…PlayerList callback, a search or a bulk removal replaces whatever was stored before.
    /// </summary>
    public class Friend : UIBase
    {
        //***
        // 定数
        //***

        // 一覧表示の種類
        public enum CATEGORY
        {
            /// <summary>
            /// The numeric values index isAccessArray and the title array in CategoryMenuUpdate, so
            /// adding or reordering members changes both lookups.
            /// </summary>
            FRIEND = 0,         // フレンド
            APPLY_RECEIVED,  // 申請済みフレンド
            APPLY_OUT,          // 申請フレンド
            BATTLE_PLAYER,   // プレイヤー
            SEARCH,             // プレイヤー検索

            /// <summary>
            /// SceneStart sets this before any response arrives; while it stays NONE, no list
            /// callback finds its own category on view, so startup fills data without starting
            /// asset loads.
            /// </summary>
            NONE,               // どれでも無い
        }

        // 定数
        protected const int SizeOffSetHeight = 90;             // 申請画面のサイズ変更用
        /// <summary>
        /// Subtracting -45 moves the panel and bar up by 45; together with the 90 height loss, a
        /// centre-pivoted widget keeps its top edge and its bottom edge rises by 90.
        /// </summary>
        protected const int PositionOffSetY  = -45;            // 申請画面の位置変更用

        /// <summary>
        /// Read once from the NoneObject sprite in onFirstStart. CategoryMenuUpdate sets the empty
        /// background from this value on every call, so the offset below never accumulates.
        /// </summary>
        private int DefaultNoneBgHeight;                            // 背景高さ最大値

        /// <summary>
        /// Example: with a default of 300, the empty background becomes 220 on a request list, and
        /// the message label is centred at -110.
        /// </summary>
        private const int NoneBgOffSetHeight = -80;         // なし背景高さ用

        /// <summary>
        /// Rows with index below 6 have their icons loaded before the list is shown; rows 6 and
        /// later are loaded in the background through m_loadQueue.
        /// </summary>
        private const int LOAD_MIN = 6;                             // ロードしておく上限

        //***
        // 構造定義
        //***

        public struct PlayerData
        {
            public int      ViewerId;								// フレンドのビューワーID
            public int      ApplyId;            					// 申請ID
            public string   Name;									// フレンドの名前
            public long	    EmblemId;							// 紋章ID
            public int      DegreeId;								// 称号ID
            public int	    Rank;									// ランク
            public string   Country;
            public DateTime ApplyTime;								// 申請した時間
            public DateTime ApplyReceivedTime;						// 申請された時間
            public DateTime	BattleTime;								// 最後に対戦した時間
            public DateTime	TaskTime;								// 取得した時刻
            /// <summary>
            /// Only SetBattlePlayerList and Copy set these; the battle list derives the three flags
            /// from one friendStatus value, so at most one of them is true there.
            /// </summary>
            public bool	    isFriend;								// フレンドか
            public bool     isFriendApply;							// 申請済みフレンドか
            public bool     isFriendApplyRecived;					// 申請中フレンドか
            public bool     IsSameGuildMember { get; set; }         // 同じギルドメンバーか
            public DataMgr.BattleType BattleType;					// 対戦形式情報
            public int MissionType { get; set; }

            /// <summary>
            /// In this file only the search result is built with this constructor, so ViewerId,
            /// ApplyId, the times, the flags and MissionType keep their default values.
            /// </summary>
            public PlayerData(string in_Name
                            , long in_EmblemId
                            , int in_DegreeId
                            , int in_Rank
                            , string in_Country)
            {
                // A struct constructor must assign every field, including the backing fields of
                // the auto-properties, before it returns; clearing the whole value first meets
                // that for the members not passed in.
                this = default(PlayerData);
                Name 		= in_Name;
                EmblemId 	= in_EmblemId;
                DegreeId 	= in_DegreeId;
                Rank 		= in_Rank;
                Country 	= in_Country;
            }

            // 渡されたUserFriendから、本構造体のフィールドを可能な限り上書きする。
            // 上書きできない場合は、既に構造体に詰まってたデータを用いる
            public void Copy(UserFriend src)
            {
                // Overwrites the identity, icon fields, isFriend and the guild flag; ApplyId,
                // every time field, BattleType, MissionType and the two request flags keep their
                // earlier values.
                ViewerId 	= src.viewerId;
                Name 		= src.name;
                EmblemId 	= src.emblemId;
                DegreeId 	= src.degreeId;
                Rank 		= src.rank;
                Country 	= src.countryCode;
                isFriend 	= src.IsFriend;
                IsSameGuildMember = src.IsSameGuildMember;
            }
        }

        /// <summary>
        /// Pairs a label with a system text key; _Init writes SysText.Get(TextId) into each label
        /// that is set, once at first start.
        /// </summary>
        [Serializable]
        public struct LabelInfo
        {
            public UILabel Label;
            public string TextId;
        }

        /// <summary>
        /// Fixed time window taken from the request-list responses; IsMissionPeriod treats both
        /// ends as part of the window.
        /// </summary>
        public class MissionSchedule
        {
            public MissionSchedule(DateTime beginTime, DateTime endTime)
            {
                BeginTime = beginTime;
                EndTime = endTime;
            }

            public DateTime BeginTime { get; private set; }
            public DateTime EndTime { get; private set; }
        }

        //***
        // フィールド
        //***

        private bool m_isFinalizing = false;
        protected UInt32 ViewerId;						// プレイヤーのビューワーID
        /// <summary>
        /// PlayerSearchInputOnChange enables the search button only when the input is at least 9
        /// characters long; it checks length alone, not whether the characters are digits.
        /// </summary>
        private const int ViewerIdLenght = 9;			// プレイヤーのビューワーIDの長さ（桁数）
        /// <summary>
        /// Taken from the sent-request response each time SetApplyPlayerList runs.
        /// </summary>
        protected int FriendApplyMax;						// 申請フレンド最大数

        /// <summary>
        /// SceneStart initialises this menu only after the friend, received and sent lists have all
        /// arrived.
        /// </summary>
        [SerializeField] protected FriendCategoryMenu CategoryMenu;
        [SerializeField] protected Friend.LabelInfo[] StaticTextLabel;							// Inspectorから設定するLabelとID
        [SerializeField] protected GameObject			ScrollObject;			// スクロールバーのオブジェクト
        [SerializeField] protected GameObject			ScrollContentsObject;	// スクロールのオブジェクト
        [SerializeField] protected GameObject			ScrollViewObject;		// スクロールのオブジェクト
        [SerializeField] protected GameObject			ScrollBarObject;		// スクロールバーのオブジェクト
        [SerializeField] protected GameObject			ScrollAreaObject;		// スクロールのオブジェクト
        [SerializeField] protected GameObject PlayerSearchObject;
        [SerializeField] protected UIButton				PlayerSearchButton;						// 検索ボタン
        [SerializeField] protected UILabel				PlayerSearchButtonLabel;						// 検索ボタンテキスト
        [SerializeField] protected GameObject FriendInfoObject;
        [SerializeField] protected UIInput UIInputObject;										// IDを入力するところ
        [SerializeField] protected GameObject NoneObject;										// なしオブジェクト
        [SerializeField] protected UILabel NoneLabel;											// なしのテキスト
        [SerializeField] protected UILabel CategoryTitleLabel;									// 種別のタイトル
        [SerializeField] protected UILabel CategoryNumber;										// 種別の数
        [SerializeField] protected GameObject AllSendApplyRemoveButton;							// 申請フレンド一括解除ボタン
        [SerializeField] protected UILabel AllSendApplyRemoveLabel;								// 申請フレンド一括解除ボタンテキスト
        [SerializeField] protected GameObject AllGetApplyRemoveButton;							// 申請済みフレンド一括拒否ボタン
        [SerializeField] protected UILabel AllGetApplyRemoveLabel;								// 申請済みフレンド一括拒否ボタンテキスト
        /// <summary>
        /// Recycles a fixed set of row objects. _Init wires its item callback to _OnInitializeItem,
        /// and CategoryMenuUpdate sets minIndex from the number of rows.
        /// </summary>
        [SerializeField] protected UIWrapContent WrapContents;											// ラップコンテンツ
        [SerializeField] protected WrapContentsScrollBarSize WrapScrollbarSize;

        /// <summary>
        /// These five defaults are captured once in _Init; CategoryMenuUpdate derives the
        /// request-list layout from them each time, so they must hold the full-size layout.
        /// </summary>
        protected float PanelDefaultSize;															// スクロールビューのパネル初期高さ保存
        protected Vector3 PanelDefaultPosition;                                                     // スクロールビューのパネル初期位置保存
        protected Vector3 ScrollBarDefaultPosition;                                                 // スクロールバーの初期位置保存
        protected int ScrollSpriteDefaultHeight;													// スクロールバーの初期高さ保存（背景）
        protected int ScrollBarSpriteDefaultHeight;													// スクロールバーの初期高さ保存

        /// <summary>
        /// Every fill clears this first, and rows read it by index through _OnInitializeItem, so
        /// the visible rows show the list filled last.
        /// </summary>
        public List<Friend.PlayerData> PlayerList = new List<PlayerData>();						        // 画面表示のプレイヤーリスト
        /// <summary>
        /// Paths of the first rows' icons that are waiting for the immediate load; they move into
        /// LoadedList once that load ends.
        /// </summary>
        public List<string> LoadBookingList = new List<string>();						// ロード予約中リスト
        /// <summary>
        /// Paths already loaded; rows and dialogs are given this list, and LoadAssetGroup and
        /// LoadClear release what it holds.
        /// </summary>
        public List<string> LoadedList = new List<string>();						    // ロード完了リスト
        /// <summary>
        /// Each list callback compares this with its own category to decide whether to load icons;
        /// SEARCH makes CategoryMenuUpdate return at once.
        /// </summary>
        public CATEGORY ChoiceCategory { get; set; }				// 今の種別
        /// <summary>
        /// Number of received requests; both SetApplyRecivedPlayerList and CategoryMenuUpdate
        /// recount it from the received-request data.
        /// </summary>
        public int WaitApplyNumber { get; protected set; }							// 申請中のフレンド数
        public int FriendMax { get; protected set; }									// フレンド最大数
        /// <summary>
        /// SceneStart sets this after the three lists arrive and waits until CategoryMenuUpdate
        /// clears it before it calls OnReadyViewScene.
        /// </summary>
        protected bool isLoadExe = false;							// プレイヤーデータの設定成功
        /// <summary>
        /// One flag per CATEGORY value, recreated all false on each open. A list's setter raises
        /// its flag; SetGetServerData and _FriendApplySuccess lower it so the list counts as not
        /// yet fetched.
        /// </summary>
        protected bool[] isAccessArray;								// リクエストのアクセス完了フラグ

        // ロードキュー
        protected Dictionary<int, List<string>> LoadQueueDict  = new Dictionary<int, List<string>>();
        /// <summary>
        /// Background loader for rows beyond the first six. LoadQueueDict maps each row index, also
        /// used as the queue id string, to the paths that row queued, so the completion callback
        /// can record them as loaded.
        /// </summary>
        protected LoadQueue                     m_loadQueue = new LoadQueue();

        //***
        // フィールド（ミッション）
        //***

        private MissionSchedule _missionSchedule;   // ミッションの有効期間

        /// <summary>
        /// Raised while a request list is built if any row has a nonzero MissionType. Update then
        /// checks the mission window each frame until it closes, hides the icons and lowers this
        /// flag.
        /// </summary>
        private bool _isShowMissionIcon;            // 受信リストにミッションアイコンが表示されているかどうか

        /// <summary>
        /// Every FriendData row under WrapContents, inactive ones included, gathered once in _Init
        /// so the icons can be hidden without searching the hierarchy each frame.
        /// </summary>
        private List<FriendData> _listFriendDataView;   // 一覧の表示するアイテムをリスト化したもの

        //***
        // メソッド
        //***

        // 初回起動時処理
        public override void onFirstStart()
        {
            IsShowFooterMenu = true;

            // 親クラスの処理
            base.onFirstStart();

            // フレンドコンポーネント初期化
            _Init();

            // 背景用に初期化
            DefaultNoneBgHeight = NoneObject.GetComponent<UISprite>().height;
        }

        // シーン開く前の処理
        protected override void onOpen()
        {
            // 取得フラグリスト初期化
            isAccessArray = new bool[Enum.GetValues(typeof(Friend.CATEGORY)).Length];
            // The fresh all-false flags must exist before SceneStart begins polling them; flags
            // kept from an earlier opening would let the waits pass before the new responses
            // arrive.
            base.onOpen();

            StartCoroutine(SceneStart());
        }

        // シーン開始時処理
        protected IEnumerator SceneStart()
        {
            // 処理が被っているのでここで待つ
            while(m_isFinalizing)
            {
                // A reopen while Final is still releasing the previous session's assets waits
                // here, so new loads do not overlap the removal.
                yield return null;
            }

            // カテゴリ未選択
            ChoiceCategory = Friend.CATEGORY.NONE;

            // フレンド一覧を取得
            var friend_task = new FriendInfoTask();
            friend_task.SetParameter();
            // The requests run strictly in sequence: each wait below ends only when the matching
            // setter raises its flag, so if a callback never runs, the coroutine stays at that
            // wait.
            StartCoroutine(Toolbox.NetworkManager.Connect(friend_task, SetFriendPlayerList));

            // データを待つ
            while (!isAccessArray[(int)CATEGORY.FRIEND])
            {
                yield return null;
            }

            // 受信中フレンド一覧を取得
            var receive_appply_task = new ReceiveFriendApplyInfoTask();
            receive_appply_task.SetParameter();
            StartCoroutine(Toolbox.NetworkManager.Connect(receive_appply_task,
                code =>
                {
                    // The schedule is stored before the list is built; the sent-request response
                    // later replaces it, so the window from the last response is the one Update
                    // checks.
                    SetMissionPeriod(receive_appply_task.MissionSchedule);
                    SetApplyRecivedPlayerList();
                }));

            while (!isAccessArray[(int)CATEGORY.APPLY_RECEIVED])
            {
                yield return null;
            }

            // 送信中フレンド一覧を取得
            var send_apply_task = new SendFriendApplyInfoTask();
            send_apply_task.SetParameter();
            StartCoroutine(Toolbox.NetworkManager.Connect(send_apply_task,
                code =>
                {
                    // Replaces the schedule stored from the received-request response.
                    SetMissionPeriod(send_apply_task.MissionSchedule);
                    SetApplyPlayerList();
                }));

            while (!isAccessArray[(int)CATEGORY.APPLY_OUT])
            {
                yield return null;
            }

            isLoadExe = true;
            // Reached only once the friend, received and sent flags are all raised, so the menu
            // starts with those three responses already stored.
            CategoryMenu.FriendCategoryMenuInit();

            while (isLoadExe)
            {
                yield return null;
            }

            // Reached only after CategoryMenuUpdate has cleared isLoadExe, meaning a list has been
            // drawn.
            UIManager.GetInstance().OnReadyViewScene();
        }

        /// <summary>
        /// ミッション開催期間をセットする
        /// </summary>
        /// <param name="missionSchedule"></param>
        public void SetMissionPeriod(MissionSchedule missionSchedule)
        {
            // A null schedule makes IsMissionPeriod return false, so icons that are showing are
            // hidden on the next Update.
            _missionSchedule = missionSchedule;
        }

        // 表示状態に入った時の処理
        // 背景を表示するためにROOT構造のUIBaseのOverrideが必要
        public override bool IsUseCommonBackground()
        {
            return true;
        }

        // Update関数
        private void Update()
        {
            // Runs every frame, but returns at once unless mission icons are showing on one of the
            // request lists.
            UpdateMissionIcons();
        }

        /// <summary>
        /// ミッションアイコンの表示の更新
        /// </summary>
        private void UpdateMissionIcons()
        {
            // ミッションアイコンのチェック
            if (!_isShowMissionIcon)
            {
                // FriendData.cs側でチェックしてるので表示されてないケースは大半な為、ここで抜ける
                return;
            }

            // 申請中、受信中一覧以外は不要
            if (ChoiceCategory != CATEGORY.APPLY_OUT && ChoiceCategory != CATEGORY.APPLY_RECEIVED)
            {
                return;
            }

            // ミッションの有効期間内かどうか確認
            if (!IsMissionPeriod())
            {
                // 非表示
                foreach (FriendData friendData in _listFriendDataView)
                {
                    // Hides the icon on every cached row, not only the visible ones, then lowers
                    // the flag so this loop runs once per expiry.
                    friendData.SetActiveMissionIcon(false);
                }

                _isShowMissionIcon = false;
            }
        }

        /// <summary>
        /// 現在、ミッションの有効期間内かどうか
        /// </summary>
        /// <returns></returns>
        private bool IsMissionPeriod()
        {
            if (_missionSchedule == null)
            {
                // スケジュール情報が無い場合は非表示
                return false;
            }

            DateTime nowDateTime = PlayerStaticData.UserTime.GetNowTime_UTC();
            // Example: with a window from 10:00 to 12:00, a current time of exactly 12:00 still
            // counts as inside, since both comparisons include equality.
            return _missionSchedule.BeginTime <= nowDateTime && nowDateTime <= _missionSchedule.EndTime;
        }

        protected void _Init()
        {
            // Runs once at first start. Besides setting texts, it captures the default layout
            // values that CategoryMenuUpdate later scales from, so the scroll objects must be at
            // full size here.
            SystemText SysText = Data.SystemText;

            // インスペクターから文字を設定
            for(int i = 0; i < StaticTextLabel.Length ; i++)
            {
                // Entries without a label are skipped, so an empty slot does not throw.
                if(StaticTextLabel[i].Label != null)
                {
                
                    StaticTextLabel[i].Label.text = SysText.Get(StaticTextLabel[i].TextId);
			    }
            }

            // ラップコンテンツを初期化
            WrapContents.onInitializeItem = _OnInitializeItem;
            // With maxIndex at 0 and minIndex set negative later, rows get real indexes of zero or
            // below, which _OnInitializeItem negates into list indexes.
            WrapContents.maxIndex = 0;

            // Passing true includes inactive children, so rows that are hidden right now are
            // cached too.
            _listFriendDataView = WrapContents.transform.GetComponentsInChildren<FriendData>(true).ToList();

            // 検索エリア初期化
            PlayerSearchButton.isEnabled = false;
            // Applies the look that matches the current input text; the button is disabled first
            // in any case.
            PlayerSearchInputOnChange();

            // カテゴリ
            CategoryMenu.SetButtonColor();

            // フレンドリストのオブジェクトを表示しておく
            ScrollObject.SetActive(true);

            // スクロールビューのパネル初期高さを取得
            PanelDefaultSize = ScrollViewObject.GetComponent<UIPanel>().baseClipRegion.w;

            // スクロールビューのパネル初期位置を取得
            PanelDefaultPosition = ScrollViewObject.transform.localPosition;

            // スクロールバーの初期高さ（背景）を取得
            ScrollSpriteDefaultHeight = ScrollContentsObject.GetComponent<UISprite>().height;

            // スクロールバーの初期高さを取得
            {
                UISprite scroll_bar_sprite_component = ScrollBarObject.transform.GetComponentInChildren<UISprite>();
                // The first child sprite's height serves as the default for the bar;
                // CategoryMenuUpdate later sets every child sprite of the bar to a height derived
                // from it.
                ScrollBarSpriteDefaultHeight = scroll_bar_sprite_component.height;
            }

            {
                UIScrollBarWrapContent scroll_bar_wrap_contents = ScrollBarObject.GetComponent<UIScrollBarWrapContent>();
                // Gives the scroll bar the wrap content it drives; the bar's starting position is
                // read from the same component.
                scroll_bar_wrap_contents.m_WrapContents = WrapContents;

                // スクロールバーの初期位置を取得
                ScrollBarDefaultPosition = scroll_bar_wrap_contents.transform.localPosition;
            }

			{
				UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
				param.MyPageMenuIndex = 6;

                TopBar header = UIManager.GetInstance().CreateTopBar(gameObject, SysText.Get("OtherTop_0005"), UIManager.ViewScene.MyPage, true, param);
                GameObject header_object = header.gameObject;

                // ヘッダーのレイヤーを設定（レイヤーはProject Settings/Tags and Layers/で設定）
                header_object.layer = LayerMask.NameToLayer("MyPage");
            }
        }

        // カテゴリ変更
        public void CategoryMenuChange()
        {
            // A category switch resets the panel position and scroll; data refreshes that call
            // CategoryMenuUpdate(false) keep the current scroll point.
            CategoryMenuUpdate(true);
        }

        // リスト更新
        public void CategoryMenuUpdate(bool in_ScrollReset)
        {
            // The search view has its own panel, laid out by SearchObjectUpdate, so none of the
            // list layout applies.
            if(ChoiceCategory == CATEGORY.SEARCH)
            {
                return;
            }

            // 空のステートだった場合は表示する
            ScrollViewObject.SetActive(true);

            // Recounted from the received-request data on every redraw, so after a bulk reject
            // empties that data the menu shows zero.
            WaitApplyNumber = Data.ReceiveFriendApplyInfo.data.applyList.Count;
            CategoryMenu.WaitApplyNumberUpdate();

            // Releases SceneStart's wait for the first drawn list.
            isLoadExe = false;

            // ラップの値を修正
            WrapContents.minIndex = - (PlayerList.Count - 1);

            PlayerSearchObject.SetActive(false);

            // Indexed by the category value, so the entries follow the enum order FRIEND,
            // APPLY_RECEIVED, APPLY_OUT, BATTLE_PLAYER, SEARCH; line breaks are stripped before
            // display.
            string[] TitleTextId = { 
                                     Data.SystemText.Get("OtherFriend_0002"),
                                     Data.SystemText.Get("OtherFriend_0004"),
                                     Data.SystemText.Get("OtherFriend_0003"),
                                     Data.SystemText.Get("OtherFriend_0033"),
                                     string.Empty,
                                   };

            // フレンドのタイトルを設定
            CategoryTitleLabel.text = TitleTextId[(int)ChoiceCategory].Replace("\n",string.Empty);  

            // リストへスクロールして見えなくしてたのを表示
            ScrollObject.SetActive(true);

            // フレンド時は数を表示
            if(ChoiceCategory == CATEGORY.FRIEND)
            {
                // Example: 12 friends with a maximum of 50 show "12/50" followed by the unit text.
                CategoryNumber.text = PlayerList.Count.ToString() + "/" + FriendMax.ToString() + Data.SystemText.Get("OtherFriend_0042");
            }
            else
            {
                CategoryNumber.text = string.Empty;
            }

            // Only a request list shows a bulk button: cancel-all for sent requests, reject-all
            // for received ones.
            if(ChoiceCategory == CATEGORY.APPLY_OUT)
            {
                AllSendApplyRemoveButton.SetActive(true);
                AllGetApplyRemoveButton.SetActive(false);
            }
            else if(ChoiceCategory == CATEGORY.APPLY_RECEIVED)
            {
                AllSendApplyRemoveButton.SetActive(false);
                AllGetApplyRemoveButton.SetActive(true);
            }
            else
            {
                AllSendApplyRemoveButton.SetActive(false);
                AllGetApplyRemoveButton.SetActive(false);
            }

            // リストの数が0だったら
            if(PlayerList.Count == 0)
            {
                // リストを片付ける
                ScrollContentsObject.SetActive(false);

                NoneObject.gameObject.SetActive(true);

                // SEARCH and NONE match no case, so the label keeps whatever text it had before.
                switch(ChoiceCategory)
                {
                    case CATEGORY.FRIEND:
                        NoneLabel.text = Data.SystemText.Get("OtherFriend_0025");
                        break;
                    case CATEGORY.APPLY_OUT:
                        NoneLabel.text = Data.SystemText.Get("OtherFriend_0023");
                        break;
                    case CATEGORY.APPLY_RECEIVED:
                        NoneLabel.text = Data.SystemText.Get("OtherFriend_0024");
                        break;
                    case CATEGORY.BATTLE_PLAYER:
                        NoneLabel.text = Data.SystemText.Get("OtherFriend_0026");
                        break;
                }


                // Both bulk buttons are greyed out on an empty list, whichever of them is active.
                UIManager.SetObjectToGrey(AllGetApplyRemoveButton,true);
                UIManager.SetObjectToGrey(AllSendApplyRemoveButton,true);

                // 背景高さ修正
                if(ChoiceCategory == CATEGORY.APPLY_OUT || ChoiceCategory == CATEGORY.APPLY_RECEIVED)
                {
                    NoneObject.GetComponent<UISprite>().height = DefaultNoneBgHeight + NoneBgOffSetHeight;
                }
                else
                {
                    NoneObject.GetComponent<UISprite>().height = DefaultNoneBgHeight;
                }

                // テキスト位置修正
                float offset_y = -(NoneObject.GetComponent<UISprite>().height/2);
                // Places the label at minus half the resized background height, keeping its x and
                // z, so the message sits in the middle of the background.
                NoneLabel.transform.localPosition = new Vector3(NoneLabel.transform.localPosition.x, offset_y, NoneLabel.transform.localPosition.z);
            }
            else
            {
                ScrollContentsObject.SetActive(true);

                NoneObject.gameObject.SetActive(false);
            
                UIManager.SetObjectToGrey(AllGetApplyRemoveButton,false);
                UIManager.SetObjectToGrey(AllSendApplyRemoveButton,false);

                // ラップコンテンツの表示項目数/表示開始位置を調整
                WrapScrollbarSize.ContentUpdate();

                // オブジェクトの表示状況更新（今の状態を適用させ）
                WrapContents.SortBasedOnScrollMovement();

                float scroll_bar_position_y;
                int scroll_height;
                int scroll_bar_height;
                float scroll_panel_position_y;
                float scroll_panel_height;

                // Request lists get the shrunk layout and the other lists get the defaults, so
                // switching back undoes the offsets. Example: a panel 600 high at y 0 becomes 510
                // high at y 45.
                if(ChoiceCategory == CATEGORY.APPLY_OUT || ChoiceCategory == CATEGORY.APPLY_RECEIVED)
                {
                    scroll_bar_position_y   = ScrollBarDefaultPosition.y - PositionOffSetY;
                    scroll_height           = ScrollSpriteDefaultHeight - SizeOffSetHeight;
                    scroll_bar_height       = ScrollBarSpriteDefaultHeight - SizeOffSetHeight;
                    scroll_panel_position_y = PanelDefaultPosition.y - PositionOffSetY;
                    scroll_panel_height     = PanelDefaultSize - SizeOffSetHeight;
                }
                else
                {
                    scroll_bar_position_y   = ScrollBarDefaultPosition.y;
                    scroll_height           = ScrollSpriteDefaultHeight;
                    scroll_bar_height       = ScrollBarSpriteDefaultHeight;
                    scroll_panel_position_y = PanelDefaultPosition.y;
                    scroll_panel_height     = PanelDefaultSize ;
                }

                // スクロールバーのポジション調整
                UIScrollBar scroll_bar = ScrollBarObject.GetComponent<UIScrollBar>();
                // The bar value is saved before the bar moves, so a data refresh can restore the
                // user's scroll point further down.
                float scroll_bar_value = scroll_bar.value;
                scroll_bar.transform.localPosition = new Vector3(ScrollBarDefaultPosition.x, 
                                                                 scroll_bar_position_y,
                                                                 ScrollBarDefaultPosition.z);

                // スクロールの背景高さを調整
                UISprite scroll_sprite = ScrollContentsObject.GetComponent<UISprite>();
                scroll_sprite.height = scroll_height;

                // スクロールバーの背景高さを調整
                foreach(UISprite scrollbar_sprite in ScrollBarObject.transform.GetComponentsInChildren<UISprite>(true))
                {
                    // Every child sprite, inactive ones included, gets the same height.
                    scrollbar_sprite.height = scroll_bar_height;
                }

                //　フレンド一覧のパネル背景高さと位置を調整
                if(in_ScrollReset)
                {
                    // Only a category change moves the panel back and resets its clip offset and
                    // height; a refresh leaves the panel where the user scrolled.
                    UIPanel scroll_panel = ScrollViewObject.GetComponent<UIPanel>();
                    scroll_panel.gameObject.transform.localPosition = new Vector3(PanelDefaultPosition.x, 
                                                                                  scroll_panel_position_y,
                                                                                  PanelDefaultPosition.z);
                    scroll_panel.clipOffset = Vector2.zero;
                    scroll_panel.baseClipRegion = new Vector4(scroll_panel.baseClipRegion.x,
                                                              scroll_panel.baseClipRegion.y,
                                                              scroll_panel.baseClipRegion.z,
                                                              scroll_panel_height);

                }

                // スクロールバーをリストの数で修正
                {
                    UIPanel panel = ScrollViewObject.GetComponent<UIPanel>();
                    // Example: a 510-high panel with rows 100 high holds five rows, so five or
                    // fewer rows hide the bar and scroll area and pin the list to the top, while
                    // six show them.
                    if(panel.height > PlayerList.Count * WrapContents.itemSize)
                    {
                        ScrollBarObject.SetActive(false);
                        ScrollAreaObject.SetActive(false);
                        ScrollViewObject.GetComponent<UIScrollView>().ResetPosition();
                    }
                    else
                    {
                        ScrollBarObject.SetActive(true);
                        ScrollAreaObject.SetActive(true);
                    }
                    
                    // カテゴリを変更した場合とデータを更新した場合で、Wrap処理分ける
                    if(in_ScrollReset)
                    {
                        ScrollViewObject.GetComponent<UIScrollView>().ResetPosition();
                        WrapContents.WrapContent();
                    }
                    else
                    {
                        ScrollViewObject.GetComponent<UIScrollView>().ResetPosition();
                        // Setting 0 and then the saved value makes the bar reapply its position
                        // even when the saved value is unchanged.
                        scroll_bar.value = 0;
                        scroll_bar.value = scroll_bar_value;
                    }
                }
            }
     

            // Closes the loading indicator opened by LoadAssetGroup; every path except SEARCH
            // reaches this, empty lists included.
            UIManager.GetInstance().closeInSceneCenterLoading();
        }

        // プレイヤー検索の表示更新
        public void SearchObjectUpdate()
        {
            // CategoryMenuUpdate returns early for SEARCH, so this is the only layout step for the
            // search view: list and empty message hidden, search panel shown.
            NoneObject.SetActive(false);

            ScrollObject.SetActive(false);

            PlayerSearchObject.SetActive(true);
        }

        /// <summary>
        /// Ignores the result code and rebuilds the rows from the stored friend response.
        /// </summary>
        public void SetFriendPlayerList(NetworkTask.ResultCode in_ResultCode)
        {
            // フレンドリスト
            PlayerList.Clear();

            // Add stores a copy of the struct, so later changes to data leave rows already added
            // untouched; fields the loop does not assign keep their value from the previous row or
            // their default.
            PlayerData data = new PlayerData();
            foreach(UserFriend userdata in Data.FriendInfo.data.friendList)
            {
                data.ViewerId = userdata.viewerId;
                data.Name     = userdata.name;
                data.EmblemId = userdata.emblemId;
                data.DegreeId = userdata.degreeId;
                data.Rank     = userdata.rank;
                data.Country  = userdata.countryCode;
                // Every row of one list gets the same server time, converted from Unix seconds.
                data.TaskTime = UnixTimeToDateTime(Data.FriendInfo.servertime);

                PlayerList.Add(data);
            }

            // フレンド最大数
            FriendMax = Data.FriendInfo.data.friendMaxCount;

            // 受取側フラグ立てる
            isAccessArray[(int)CATEGORY.FRIEND] = true;

            // 現在のリストを開いていたら、データが来たらリスト表示
            if(ChoiceCategory == CATEGORY.FRIEND)
            {
                // Icons are loaded only if the friend list is on view; during startup
                // ChoiceCategory is NONE, so only the flag is raised.
                StartCoroutine(LoadAssetGroup(LoadEndChangeMenu));
            }
        }

        /// <summary>
        /// Builds the sent-request rows. It takes no result code because SceneStart calls it from a
        /// lambda.
        /// </summary>
        public void SetApplyPlayerList()
        {
            // フレンドリスト
            PlayerList.Clear();

            // ミッション情報表示フラグをオフに
            _isShowMissionIcon = false;

            PlayerData data = new PlayerData();
            foreach(FriendApply userdata in Data.SendFriendApplyInfo.data.applyList)
            {
                data.ViewerId       = userdata.viewerId;
                data.ApplyId        = (int)userdata.id;
                data.Name           = userdata.name;
                data.EmblemId       = userdata.emblemId;
                data.DegreeId       = userdata.degreeId;
                data.Rank           = userdata.rank;
                data.Country        = userdata.countryCode;
                data.ApplyTime      = userdata.applyedTime;
                data.TaskTime       = UnixTimeToDateTime(Data.SendFriendApplyInfo.servertime);
                data.MissionType    = userdata.MissionType;

                // ミッションアイコン表示フラグ
                // 一度でもtrueになったらfalseに戻さないので、2回目以降はスキップ
                if (!_isShowMissionIcon && data.MissionType != 0)
                {
                    // Any row with a nonzero MissionType turns the icons on for the whole list;
                    // the flag was lowered before the loop, so a list with no mission rows leaves
                    // it off.
                    _isShowMissionIcon = true;
                }

                PlayerList.Add(data);
            }

            // 申請中MAX数
            FriendApplyMax = Data.SendFriendApplyInfo.data.sendApplyMaxCount;

            // 受取側フラグ立てる
            isAccessArray[(int)CATEGORY.APPLY_OUT] = true;

            // 現在のリストを開いていたら、データが来たらリスト表示
            if(ChoiceCategory == CATEGORY.APPLY_OUT)
            {
                StartCoroutine(LoadAssetGroup(LoadEndChangeMenu));    
            }
        }

        /// <summary>
        /// Builds the received-request rows and recounts WaitApplyNumber from the same response.
        /// </summary>
        public void SetApplyRecivedPlayerList()
        {
            // フレンドリスト
            PlayerList.Clear();

            // ミッション情報表示フラグをオフに
            _isShowMissionIcon = false;

            PlayerData data = new PlayerData();
            foreach(FriendApply userdata in Data.ReceiveFriendApplyInfo.data.applyList)
            {
                data.ApplyId = (int)userdata.id;
                data.Name = userdata.name;
                data.EmblemId = userdata.emblemId;
                data.DegreeId = userdata.degreeId;
                data.Rank = userdata.rank;
                data.Country = userdata.countryCode;
                data.ApplyReceivedTime = userdata.applyedTime;
                data.TaskTime = UnixTimeToDateTime(Data.ReceiveFriendApplyInfo.servertime);
                data.MissionType = userdata.MissionType;

                // ミッションアイコン表示フラグ
                // 一度でもtrueになったらfalseに戻さないので、2回目以降はスキップ
                if (!_isShowMissionIcon && data.MissionType != 0)
                {
                    _isShowMissionIcon = true;
                }

                PlayerList.Add(data);
            }

            // 受取側フラグ立てる
            isAccessArray[(int)CATEGORY.APPLY_RECEIVED] = true;

            // 未確認数
            WaitApplyNumber = Data.ReceiveFriendApplyInfo.data.applyList.Count;

            // 現在のリストを開いていたら、データが来たらリスト表示
            if(ChoiceCategory == CATEGORY.APPLY_RECEIVED)
            {
                // Received rows get icons only while their own list is on view, as with the other
                // lists.
                StartCoroutine(LoadAssetGroup(LoadEndChangeMenu));  
            }
        }

        /// <summary>
        /// SceneStart does not request this list, so its flag stays down until this callback runs.
        /// </summary>
        public void SetBattlePlayerList(NetworkTask.ResultCode in_ResultCode)
        {
            // フレンドリスト
            PlayerList.Clear();

            PlayerData data = new PlayerData();
            foreach(PlayedTogetherHistory userdata in Data.PlayedTogetherInfo.data.historyList)
            {
                data.ViewerId = userdata.viewerId;
                data.Name = userdata.name;
                data.EmblemId = userdata.emblemId;
                data.DegreeId = userdata.degreeId;
                data.Rank = userdata.rank;
                data.Country = userdata.countryCode;
                data.BattleTime = userdata.playedTime;
                // friendStatus 1, 2 and 3 set isFriend, isFriendApply and isFriendApplyRecived
                // respectively; any other value leaves all three false.
                data.isFriend = userdata.friendStatus == 1 ? true : false;
                data.isFriendApply = userdata.friendStatus == 2 ? true : false;
                data.isFriendApplyRecived = userdata.friendStatus == 3 ? true : false;
                data.ApplyId = userdata.applyId;
                // playedMode is cast straight to BattleType, so the server's numbers must match
                // the enum values.
                data.BattleType = (DataMgr.BattleType)userdata.playedMode;

                PlayerList.Add(data);
            }

            // 受取側フラグ立てる
            isAccessArray[(int)CATEGORY.BATTLE_PLAYER] = true;

            // 現在のリストを開いていたら、データが来たらリスト表示
            if(ChoiceCategory == CATEGORY.BATTLE_PLAYER)
            {
                StartCoroutine(LoadAssetGroup(LoadEndChangeMenu));
            }
        }

        /// <summary>
        /// Rows sit at real indexes of zero or below, so negating gives the list index: real index
        /// -3 shows PlayerList[3]. An index outside the list hides the row's whole subtree instead
        /// of reading past the end.
        /// </summary>
        protected void _OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
        {
            // ラップで呼び出されるタイミングで要素のIndexが不定(0〜要素数-1)なので、ラップ分考慮したIndex計算
            int index = realIndex * -1;

            // オブジェクトに一意の名前を設定
            go.name = index.ToString();

            // オブジェクトにくくられた子コンポーネントを取るための配列を準備
            Transform[] components = go.GetComponentsInChildren<Transform>(true);

            // 安全装置、配列外アクセス防止のため一覧要素最大数と要素番号を比較
            if (index >= PlayerList.Count || index < 0)
            {
                // 配列外アクセスする場合は、オブジェクトの子コンポーネントを非表示に
                foreach (Transform component in components)
                {
                    component.gameObject.SetActive(false);
                }
            }
            else
            {
                // オブジェクトの子コンポーネントを表示
                foreach (Transform component in components)
                {
                    component.gameObject.SetActive(true);
                }
                
                // オブジェクトのFriendData.csコンポーネントを取得
                FriendData FriendDataComponent = go.transform.GetComponent<FriendData>();

                // FriendData.csコンポーネントに要素番号に応じたデータを登録
                FriendDataComponent.SetPlayerData(PlayerList[index], LoadedList);
            }
        }



        /// <summary>
        /// SetButtonText takes the right button's text first, and the right button is button 1
        /// (blue), so RightButtonCallBack is bound to onPushButton1 and the left one to
        /// onPushButton2.
        /// </summary>
        public void PlayerDialog(PlayerData PlayerData,
                                  System.Action LeftButtonCallBack,
                                  System.Action RightButtonCallBack,
                                  string TitleId,
                                  string LeftButtonId,
                                  string RightButtonId,
                                  string TextId)
        {
            // ダイアログを作る
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();

            // ヘッダー
            dialog.SetTitleLabel(Data.SystemText.Get(TitleId));

            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);

            // ボタン
            dialog.SetButtonText(Data.SystemText.Get(RightButtonId),
                                 Data.SystemText.Get(LeftButtonId),
                                null);

            // ボタン押下時のコールバック
            dialog.onPushButton1 = RightButtonCallBack;
            dialog.onPushButton2 = LeftButtonCallBack;

            // 置いて挿入
            GameObject obj = Instantiate(FriendInfoObject);
            // Each dialog gets its own copy of FriendInfoObject.
            dialog.SetObj(obj);

            // プレイヤーデータを設定
            FriendDataDialog FriendDialog = obj.GetComponent<FriendDataDialog>();
            // The copy is given LoadedList so it can use the icons already loaded for the list.
            FriendDialog.SetPlayerData(LoadedList, PlayerData , TextId);
        }

        public void SearchButtonClickCallback()
        {
            // サウンド
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // Non-numeric input or values outside the int range are ignored. Length only decides
            // whether the search button is enabled.
            int viewerId;
            if (!int.TryParse(UIInputObject.value, out viewerId))
            {
                return;
            }

            // ID検索
            FriendUserSearchTask friend_search_task = new FriendUserSearchTask();            
            // Only the parsed number is sent; on success _IDSearchSuccess reads the found user
            // from the search response.
            friend_search_task.SetParameter(viewerId);
            StartCoroutine(Toolbox.NetworkManager.Connect(friend_search_task, _IDSearchSuccess));
          
        }

        /// <summary>
        /// Replaces PlayerList with the single found user, so LoadAssetGroup handles one row; index
        /// 0 is below LOAD_MIN, so all of its icons are booked for the immediate load.
        /// </summary>
        protected void _IDSearchSuccess(NetworkTask.ResultCode ResultCode)
        {
            UserFriend searchUser = Data.SearchUserInfo.data.user;
            PlayerData data = new PlayerData(searchUser.name, searchUser.emblemId, searchUser.degreeId, searchUser.rank, searchUser.countryCode);

            // フレンドリスト
            PlayerList.Clear();

            PlayerList.Add(data);

            // ロードしてダイアログ表示
            StartCoroutine(LoadAssetGroup(() =>
            {
                // ロード完了リストにロード予約リストを加える。
                LoadedList.AddRange(LoadBookingList);
                
                // Unlike LoadEndChangeMenu, this path only marks the booked paths as loaded and
                // does not redraw the list, then shows the dialog over the search view.
                UIManager.GetInstance().closeInSceneCenterLoading();
                // The left button has no callback and only closes the dialog; the right one sends
                // the friend request.
                PlayerDialog(data,
                             null,
                             _FriendApplyTask,
                             "OtherFriend_0031",
                             "Common_0005",
                             "OtherFriend_0032",
                             "OtherFriend_0019");
            }));
            
        }

        // フレンドに申請する
        protected void _FriendApplyTask()
        {
            // フレンド申請し
            FriendApplySendTask friend_apply_send_task = new FriendApplySendTask();
            // The request parses the input text again rather than using the found user's data, so
            // the field must still hold the ID that was searched.
            friend_apply_send_task.SetParameter(Int32.Parse(UIInputObject.value));
            StartCoroutine(Toolbox.NetworkManager.Connect(friend_apply_send_task, _FriendApplySuccess));


        }

        protected void _FriendApplySuccess(NetworkTask.ResultCode in_ResultCode)
        {
            // 申請欄は最新の申請情報を取りたいので　もう一度取りに行くために初期化
            isAccessArray[(int)CATEGORY.APPLY_OUT] = false;
            // The lowered flag makes isGetServerData report the sent list as not yet fetched; if
            // ChoiceCategory is SEARCH, this redraw returns at once.
            CategoryMenuChange();
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(Data.SystemText.Get("Dia_Friend_011_Title"));
            dialog.SetText(Data.SystemText.Get("OtherFriend_0049"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        }

        public void FriendApplyAllRemoveButtonCallBack()
        {
            // サウンド
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // ダイアログを作る
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();

            // ヘッダー
            dialog.SetTitleLabel(Data.SystemText.Get("Dia_Friend_009_Title"));

            dialog.SetText(Data.SystemText.Get("OtherFriend_0059"));

            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);

            // ボタン
            dialog.SetButtonText(Data.SystemText.Get("Dia_Friend_009_Button"),
                                 null,
                                 null);

            // The second button only closes the dialog; no request is sent.
            dialog.onPushButton2 = () =>
            {
                dialog.CloseWithoutSelect();
            };

            dialog.onPushButton1 = () =>
            {
                FriendApplyCancelAllTask friend_apply_cancel_task = new FriendApplyCancelAllTask();
                friend_apply_cancel_task.SetParameter();
                // The shared error popup is skipped, so _ErrorCodeDialogApplyAllRemove decides per
                // error number what happens.
                friend_apply_cancel_task.SkipAllCuteResultCodeCheckErrorPopup();
                StartCoroutine(Toolbox.NetworkManager.Connect(friend_apply_cancel_task,
                                                      _FriendApplyAllRemoveSuccess,
                                                      null,
                                                      _ErrorCodeDialogApplyAllRemove));
            };

        }

        /// <summary>
        /// Clears both the shown rows and the stored sent-request list before redrawing, so the
        /// empty message appears without a new fetch.
        /// </summary>
        protected void _FriendApplyAllRemoveSuccess(NetworkTask.ResultCode in_ResultCode)
        {
            PlayerList.Clear();
            Data.SendFriendApplyInfo.data.applyList.Clear();
            CategoryMenuChange();

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(Data.SystemText.Get("Dia_Friend_010_Title"));
            dialog.SetText(Data.SystemText.Get("OtherFriend_0047"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        }

        public void FriendGetApplyAllRemoveButtonCallBack()
        {
            // サウンド
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // ダイアログを作る
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();

            // ヘッダー
            dialog.SetTitleLabel(Data.SystemText.Get("Dia_Friend_005_Title"));

            dialog.SetText(Data.SystemText.Get("OtherFriend_0057"));

            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);

            // ボタン
            dialog.SetButtonText(Data.SystemText.Get("Dia_Friend_005_Button"),
                                 null,
                                 null);

            dialog.onPushButton2 = () =>
            {
                dialog.CloseWithoutSelect();
            };

            dialog.onPushButton1 = () =>
            {
                FriendApplyRejectAllTask friend_apply_reject_task = new FriendApplyRejectAllTask();
                friend_apply_reject_task.SetParameter();
                // As with cancel-all, error handling is left to _ErrorCodeDialogGetApplyAllRemove.
                friend_apply_reject_task.SkipAllCuteResultCodeCheckErrorPopup();
                StartCoroutine(Toolbox.NetworkManager.Connect(friend_apply_reject_task,
                                                      _FriendGetApplyAllRemoveSuccess,
                                                      null,
                                                      _ErrorCodeDialogGetApplyAllRemove));

            };


        }

        /// <summary>
        /// Besides clearing the rows and the stored received list, this zeroes the received-request
        /// count in MyPage data and refreshes the footer badge; CategoryMenuChange recounts
        /// WaitApplyNumber as zero.
        /// </summary>
        protected void _FriendGetApplyAllRemoveSuccess(NetworkTask.ResultCode in_ResultCode)
        {
            PlayerList.Clear();

            Data.ReceiveFriendApplyInfo.data.applyList.Clear();
            CategoryMenuChange();

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(Data.SystemText.Get("Dia_Friend_006_Title"));
            dialog.SetText(Data.SystemText.Get("OtherFriend_0060"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

            Data.MyPage.data.ReceiveFriendApplyCount = 0;

            UIManager.GetInstance()._Footer.UpdateOtherBadgeIcon();
        }

        public void PlayerSearchInputOnChange()
        {
            // Example: an 8-character input keeps the button disabled and 9 or more enables it;
            // letters count toward the length, so SearchButtonClickCallback's parse still guards
            // the request.
            if(UIInputObject.value.Length < ViewerIdLenght)
            {
                PlayerSearchButton.isEnabled = false;
                PlayerSearchButtonLabel.color = LabelDefine.TEXT_COLOR_BUTTON_DISABLE;  
            }
            else
            {
                PlayerSearchButton.isEnabled = true;
                PlayerSearchButtonLabel.color = LabelDefine.TEXT_COLOR_NORMAL;  
            }
        }

        // プレイヤーリストアセットグループ取得
        protected IEnumerator LoadAssetGroup(Action in_LoadEndCallBack)
        {
            // The list stays hidden and the loading indicator open until CategoryMenuUpdate shows
            // the list again and closes the indicator.
            ScrollViewObject.SetActive(false);
            UIManager.GetInstance().createInSceneCenterLoading(false,false,true);

            // Queued loads of the previous list are stopped, and the clear is awaited before any
            // assets are released, so no queued load finishes into a list that is being replaced.
            m_loadQueue.Clear();
            while(m_loadQueue.IsClearing)
            {
                yield return null;
            }

            // 生成しなおしループ
            WrapContents.WrapContent();

            if(LoadedList.Count != 0)
            {
                // Every asset of the previous list is released before the new list is loaded.
                Toolbox.ResourcesManager.RemoveAssetGroup(LoadedList);
            }
            // LoadedList is emptied here, so the LoadedList checks below never match; only
            // all_load_list removes duplicates, and only within this list.
            LoadedList.Clear();
            LoadBookingList.Clear();
            LoadQueueDict.Clear();
            // Every path claimed by a row so far. Example: if rows 0 and 7 share an emblem, row 0
            // books it for the immediate load and row 7's queue entry leaves it out.
            List<string> all_load_list = new List<string>();

            // 全プレイヤー分のアセット取得
            for(int i = 0; i < PlayerList.Count ; i++)
            {
                string EmblemAssetPath = Toolbox.ResourcesManager.GetAssetTypePath(
                    PlayerList[i].EmblemId.ToString(),
                    ResourcesManager.AssetLoadPathType.Emblem_S);

                string DegreeAssetPath = Toolbox.ResourcesManager.GetAssetTypePath(
                    PlayerList[i].DegreeId.ToString(),
                    ResourcesManager.AssetLoadPathType.Degree_S);

                string RankAssetPath = Toolbox.ResourcesManager.GetAssetTypePath(
                    PlayerList[i].Rank.ToString("00"),
                    ResourcesManager.AssetLoadPathType.RankIcon_S);

                // 国旗は必ずしも入ってくるわけではないので、無い場合は取らない
                string CountryAssetPath = null;
                if(!string.IsNullOrEmpty(PlayerList[i].Country))
                {
                    CountryAssetPath = Toolbox.ResourcesManager.GetAssetTypePath(
                        PlayerList[i].Country,
                        ResourcesManager.AssetLoadPathType.Country_S);
                }
                else
                {
                    CountryAssetPath = null;
                }

                List<string> LoadList = new List<string>();

                // 同じアセットを重複してロードしないようにしておく
                if(!LoadedList.Contains(EmblemAssetPath) && !all_load_list.Contains(EmblemAssetPath))
                {
                    all_load_list.Add(EmblemAssetPath);
                    LoadList.Add(EmblemAssetPath);
                }

                if(!LoadedList.Contains(DegreeAssetPath) && !all_load_list.Contains(DegreeAssetPath))
                {
                    all_load_list.Add(DegreeAssetPath);
                    LoadList.Add(DegreeAssetPath);
                }

                if(!LoadedList.Contains(RankAssetPath) && !all_load_list.Contains(RankAssetPath))
                {
                    all_load_list.Add(RankAssetPath);
                    LoadList.Add(RankAssetPath);
                }

                if(CountryAssetPath != null && !LoadedList.Contains(CountryAssetPath) && !all_load_list.Contains(CountryAssetPath))
                {
                    all_load_list.Add(CountryAssetPath);
                    LoadList.Add(CountryAssetPath);
                }

                // Example: with 10 rows, rows 0 to 5 are booked for the immediate load and rows 6
                // to 9 each become one queue entry whose id is the row index.
                if(LOAD_MIN > i)
                {
                    // 上限数以下であればロード待ちリストに加える
                    LoadBookingList.AddRange(LoadList);
                }
                else
                {
                    LoadQueue.Callback callback = null;

                    LoadQueueDict.Add(i, LoadList);
                    // The callback parses the queue id back into the row index to find that row's
                    // paths; each index is added once after the clear above.
                    callback = (id) =>
                    {
                        // ロード済みリストに加えておく
                        LoadedList.AddRange(LoadQueueDict[int.Parse(id)]);
                    };
    
                    // 上限数以上となるものに関してはロードキューに格納しておく
                    m_loadQueue.AddToLast(i.ToString(), LoadList, null, callback);
                }
            }

            // When nothing needs an immediate load, for an empty list or a list whose first rows
            // share all icons, the callback runs at once, before the queue starts.
            if(LoadBookingList.Count != 0)
            {
                UIManager.GetInstance().createInSceneCenterLoading(false,true,true);

                // ロードを行う
                StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(LoadBookingList,in_LoadEndCallBack));
            }
            else 
            {
                // ロードするものがなければそのまま呼ぶ
                in_LoadEndCallBack();
            }

            // The queue starts right after the immediate load is launched and does not wait for it
            // to finish.
            m_loadQueue.StartLoad();
        }

        /// <summary>
        /// Marks the immediately loaded paths as loaded and redraws with a full reset; queued rows
        /// add their paths later through their own callbacks.
        /// </summary>
        private void LoadEndChangeMenu()
        {
            // ロード済みリストに加えておく
            LoadedList.AddRange(LoadBookingList);

            CategoryMenuChange();
        }

        public bool isGetServerData(CATEGORY in_Category)
        {
            // True once the category's response has arrived since the flags were recreated on open
            // or last lowered.
            return isAccessArray[(int)in_Category];
        }

        public void SetGetServerData(CATEGORY in_Category)
        {
            // Lowers the flag, so isGetServerData reports false until the list is received again.
            isAccessArray[(int)in_Category] = false;
        }

        // 申請中のフレンドを全削除のエラーダイアログ表示用
        protected void _ErrorCodeDialogApplyAllRemove(int in_ErrorNo)
        {
            // ErroCode：1559　既にデータに変更があったから削除出来ません。を、成功にする。
            // サーバー側の方針が違ったので、仕方なく
            if(in_ErrorNo == 1559)
            {
                // The success path clears the local sent-request data and shows the success
                // dialog; any other number opens the shared error dialog and leaves the list as it
                // was.
                _FriendApplyAllRemoveSuccess(NetworkTask.ResultCode.Success);
            }
            else
            {
                ErrorDialog.Dialog.Create(in_ErrorNo);
            }
        }


        // 受信中のフレンドを全拒否のエラーダイアログ表示用
        protected void _ErrorCodeDialogGetApplyAllRemove(int in_ErrorNo)
        {
            // ErroCode：1559　既にデータに変更があったから拒否できません。で、成功にする
            // サーバー側の方針が違ったので、仕方なく
            if(in_ErrorNo == 1559)
            {
                // As with cancel-all, this also zeroes the badge count; any other number leaves
                // the received list unchanged.
                _FriendGetApplyAllRemoveSuccess(NetworkTask.ResultCode.Success);
            }
            else
            {
                ErrorDialog.Dialog.Create(in_ErrorNo);
            }
        }

        // unix時間からDateTimeへ変換
        public static DateTime UnixTimeToDateTime(Int32 unixTime)
        {
            // Example: 90 seconds gives the epoch plus one minute and thirty seconds; the result
            // has DateTimeKind.Utc.
            DateTime returnDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            returnDateTime = returnDateTime.AddSeconds(unixTime);

            return returnDateTime;
        }

        // シーン閉じるときに呼ばれる処理
        protected override void onClose()
        {
            // The coroutine runs on UIManager rather than on this component, so the release keeps
            // going even if this object is deactivated while closing.
            UIManager.GetInstance().StartCoroutine(Final());
        }
        
        // 非同期クリア
        private IEnumerator Final()
        {
            // m_isFinalizing holds SceneStart back until the release finishes, and base.onClose
            // runs only after that.
            m_isFinalizing = true;
            yield return UIManager.GetInstance().StartCoroutine(LoadClear());
            m_isFinalizing = false;
            base.onClose();
        }

        private IEnumerator LoadClear()
        {
            // Same order as in LoadAssetGroup: stop queued loads and wait for the clear before
            // removing loaded assets.
            m_loadQueue.Clear();
            while(m_loadQueue.IsClearing)
            {
                yield return null;
            }
            if(LoadedList.Count != 0)
            {
                Toolbox.ResourcesManager.RemoveAssetGroup(LoadedList);
            }
        }
    }

}
