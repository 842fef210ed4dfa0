/*
 * Runs the room-match lobby screen as an abstract MonoBehaviour: Initialize wires the buttons and
 * creates the matching object and connection checker, then starts the Setup coroutine. Setup loads
 * the background, attaches network player events, and either starts fresh or restores win counts,
 * emotes, opponent data and the first-turn setting after a battle or a reconnect. Static fields
 * (the controller, the matching instance, the saved opponent data and the return flag) outlive a
 * single screen instance so a returning room can restore itself, and DestroyMyRoomInfo clears
 * them. Update waits for the opponent's room-ready notice and hands off to matching once the view
 * is ready and no deck view is loading; until then it counts a 30-minute idle timeout. Subclasses
 * supply their UI reactions through the abstract and virtual hooks, and InitializeRoot must be
 * called before Initialize.
 */
using UnityEngine;
using System;
using Cute;
using System.Collections;
using System.Collections.Generic;

using Wizard.UIFriend; 
using Wizard.RoomMatch;

namespace Wizard.RoomMatch
{
    /// <summary>ルーム基底</summary>
    public abstract class RoomBase : MonoBehaviour
    {
        #region Delegate

        /// <summary>シーン遷移デリゲート</summary>
        public delegate void ChangeScene(UIManager.ViewScene in_NextScene, UIManager.ChangeViewSceneParam in_Param);

        #endregion

        #region Const

        /// <summary>背景スケール</summary>
        private const float BG_SCALE = 1.25f;

        /// <summary>背景の元の幅</summary>
        private const int BG_ORIGINAL_WIDTH = 2048;

        /// <summary>背景の元の高さ</summary>
        private const int BG_ORIGINAL_HEIGHT = 1024;

        /// <summary>背景サイズの縦横比調整用係数（調整用の係数。任意の値）</summary>
        private const float BG_WIDTH_SCALE = 56.0f;

        /// <summary>背景サイズの縦横比調整用係数（調整用の係数。任意の値）</summary>
        private const float BG_HEIGHT_SCALE = 68.0f;

        /// <summary>コメント数</summary>
        private const int COMMENT_NUM = 6;

        #endregion

        #region Static Variables

        /// <summary>インスタンス</summary>
        private static RoomBase main;

        /// <summary>ルーム接続クラス</summary>
        public static RoomConnectController ConnectController;

        /// <summary>返信からの戻りフラグ</summary>
        protected static bool _isReturnFromBattle = false;

        /// <summary>引継ぎ用対戦相手情報</summary>
        protected static Player saveOpponentData = null;

        /// <summary>コメントリスト</summary>
        public static string[] COMMENT = new string[6];

        /// <summary>マッチングクラス</summary>
        private static Matching _matchingInstance;
        #endregion

        #region Fields Variables

        /// <summary>ルーム準備完了フラグ</summary>
        private bool _isRoomReady;

        /// <summary>マッチング開始フラグ</summary>
        private bool _isMatchingStart;

        /// <summary>ロードカードアセット</summary>
        private List<string> _loadCardAssetList;

        /// <summary>カードアセットのロード完了フラグ</summary>
        private bool _finishLoadCardAsset;

        /// <summary>ロードコルーチン存在フラグ</summary>
        private bool _existLoadCoroutine;

        /// <summary>画面表示準備完了フラグ</summary>
        private bool _isFinishReadyViewScene;

        /// <summary>最後に送信したコメント</summary>
        private int _lastSendComment = -1;

        /// <summary>SetExistOpponentの初回呼び出しかどうか</summary>
        private bool _setExistOpponentFirstCall = true;

        #endregion

        #region Serialized Private Variables

        /// <summary>カード詳細の簡易カード表</summary>
        [SerializeField] private GameObject _CardDetailPrefab;

        /// <summary>カード詳細の簡易カード表</summary>
        [SerializeField] private GameObject _DeckViewPrefab;

        /// <summary>カードリスト</summary>
        private static int DetailLayer;

        /// <summary>フレンドタスククラス参照</summary>
        [SerializeField] private RoomFriendTask FriendTaskClass;

        /// <summary>招待一覧クラス参照</summary>
        [SerializeField] protected RoomInviteFriend RoomInviteFriendClass;

        /// <summary>コメント集ボタンラベル</summary>
        [SerializeField] private GameObject m_commentDialog;

        /// <summary>ステージ選択ダイアログ情報</summary>
        [SerializeField] private GameObject _stageSelectPrefab;

        /// <summary>背景アセットのSpriteRendererコンポーネント</summary>
        [SerializeField] private SpriteRenderer _BgSprite;

        /// <summary>背景エフェクトアセット</summary>
        [SerializeField] private GameObject _BgEffect;

        /// <summary>準備ボタンイメージ</summary>
        [SerializeField]
        private UISprite m_btnReady;

        /// <summary>準備ボタンのラベル</summary>
        [SerializeField] private UILabel _labelReady;

        /// <summary>準備キャンセルボタンイメージ</summary>
        [SerializeField]
        private UISprite m_btnCancelReady;

        /// <summary>先手のルート</summary>
        [SerializeField] private GameObject _firstTurnSelectRoot;

        /// <summary>先手変更ボタン</summary>
        [SerializeField] private UIButton _firstTurnChangeButton;

        /// <summary>先手変更ボタンの背景</summary>
        [SerializeField] private UIButton _firstTurnChangeButtonBG;

        /// <summary>先手のラベル</summary>
        [SerializeField] private UILabel _firstTurnLabel;

        #endregion

        #region Private Variables

        /// <summary>キャンセル用の最低待機時間</summary>
        private const float WAIT_CANCEL_READY_TIME = 1.0f;

        /// <summary>デッキビュー画面閉じリクエスト</summary>
        private bool _deckViewCloseRequest;

        /// <summary> キャンセルができるまで待つフラグ </summary>
        private Coroutine WaitCancelReady;

        /// <summary>ボードID表記用ラベル</summary>
        [SerializeField] private UILabel m_labelRoomID;
        #endregion
        #region Room関連

        /// <summary>イベント設定したかどうか</summary>
        private bool _isEventSetting;

        /// <summary>ルーム接続監視</summary>
        private RoomConnectChecker _roomConnectChecker;

        /// <summary>会場戦フラグ</summary>
        private bool _isConventionRoom;

        /// <summary>会場戦情報</summary>
        private ConventionInfo _conventionInfo;

        /// <summary>先手選択を変更可能かどうか</summary>
        private bool _isEnableFirstTurnButton;

        /// <summary>先手選択を部屋主に変更リクエスト中で応答待ち</summary>
        private bool _isFirstTurnResponseWait;

        /// <summary>デバッグ用の背景エフェクト</summary>
        private GameObject _backEffectObject;

        #endregion

        #region Public Property

        /// <summary>インスタンス取得</summary>
        public static RoomBase GetInstance()
        {
            // Returns the instance whose Initialize ran last; only Initialize assigns main, so it
            // keeps pointing at that instance until another room initializes. The static
            // dialog-loading helpers check it for null before use.
            return main;
        }

        /// <summary>ルーム準備が完了(マッチング済み)かどうか</summary>
        public bool IsRoomReadyComplete
        {
            // True from the moment the opponent's OnRoomReady handler sets _isRoomReady;
            // OnRoomReady then swaps that flag for _isMatchingStart, which only Initialize sets
            // back to false. SendReady, OnBtnReady and OnBtnCancelReady all return early while it
            // holds.
            get { return _isRoomReady || _isMatchingStart; }
        }

        /// <summary>トップバーオブジェクト</summary>
        public TopBar TopBar { get; private set; }
        #endregion

        #region Protected Variables

        /// <summary>デッキダイアログ</summary>
        protected DialogBase _deckDialog { get; set; }

        #endregion

        #region Public Variables

        /// <summary>デッキ選択確認ダイアログ</summary>
        public static DialogBase DeckConfirmDialog { get; set; }

        /// <summary>
        /// Asset paths owned by this room. SetupBase fills it with the background image and effect
        /// paths, SetupBG appends the particle shader paths returned by the effect manager, and
        /// ReleaseResource frees the whole group from onClose. FriendApplyButtonCallBack also hands
        /// this same list to the friend task.
        /// </summary>
        public List<string> RoomResourcePathList { get; set; }

        /// <summary>デッキ詳細用カードリスト</summary>
        public UICardList UiCardList { get; set; }

        /// <summary>カード詳細</summary>
        public CardDetailUI CardDetail { get; set; }

        /// <summary>ステージ選択ダイアログ</summary>
        [HideInInspector]
        public DialogBase StageSelectDialog { get; set; }

        /// <summary>再接続ルーム</summary>
        public bool isRecoveryRoom { protected get; set; }

        /// <summary>会場戦かどうか</summary>
        public bool IsConvention
        {
            // Snapshot taken in Initialize from ConnectController.IsConvention, so it stays
            // readable after DestroyMyRoomInfo has nulled the static controller.
            get { return _isConventionRoom; }
        } 

        /// <summary>タイムアウトで部屋から開放されたかのフラグ</summary>
        public bool IsTimeoutRelease { get; private set; }

        /// <summary>マッチング終了フラグ</summary>
        public static bool IsMatchingFinish { get; set; }

        /// <summary>UIBase</summary>
        public UIBase UIBase
        {
            // Returns the same object as RoomRoot, typed as UIBase; it is null until
            // InitializeRoot runs.
            get { return _roomRoot; }
        }

        /// <summary>対戦相手がいるかどうか</summary>
        public bool IsExistOppo
        {
            get { return _isExistOppo; }
        }

        /// <summary>準備完了したかどうか</summary>
        public bool IsReady
        {
            get { return _isReady; }
        }

        /// <summary>対戦相手がいるかどうか</summary>
        private bool _isExistOppo;

        /// <summary>準備完了したかどうか</summary>
        private bool _isReady;

        /// <summary>ルートUI</summary>
        private RoomRoot _roomRoot;

        public RoomRoot RoomRoot
        {
            get { return _roomRoot; }
        }

        /// <summary>ルーム接続時点での、部屋主か部屋客か観戦者かの権限</summary>
        protected RoomConnectController.eMODE OwnRole { get; private set; }

        /// <summary>ルーム接続時点での、通常ルールかフリールールかの情報</summary>
        protected RoomConnectController.eRule Rule { get; private set; }

        /// <summary>対戦フォーマット</summary>
        public Format Format { get; private set; }

        /// <summary>再接続に必要な情報</summary>
        public OpenRoomBattleGetRecoveryParamTask RecoveryTask { get; private set; }

        /// <summary>会場戦のデッキ情報</summary>
        public ConventionDeckList ConventionDeckList { get; private set; }

        /// <summary> 殿堂入りリスト </summary>
        public List<DeckData> HoFDeckList { get; private set; }

        /// <summary>部屋への接続に成功していればTrue</summary>
        public bool IsConnectSuccess
        {
            get
            {
                // A null controller counts as not connected, and only the two error results are
                // rejected; every other result value counts as connected. Setup uses this to
                // decide whether SetupFinish runs.
                return ConnectController != null
                    && ConnectController.Result != RoomConnectController.eRESULT.ERROR
                    && ConnectController.Result != RoomConnectController.eRESULT.CONNECT_ERROR;
            }
        }

        #endregion

        #region abstract Methods       

        /// <summary>
        /// 相手の接続状態が切り替り時</summary>
        /// <param name="exist">現在の値</param>
        /// <param name="beforeValue">切り替わる前の値</param>
        protected abstract void OnChangeExistOpponent(bool exist, bool beforeValue);

        /// <summary>自分の勝数を設定</summary>
        /// <param name="win">設定勝数</param>
        public abstract void SetPlayerWinCount(int win);

        /// <summary>対戦相手の勝数を設定</summary>
        /// <param name="win">設定勝数</param>
        public abstract void SetEnemyWinCount(int win);

        /// <summary>自プレイヤーのAliveCheck表示切替</summary>
        /// <param name="disp">true=通信中/false=通信していない</param>
        public abstract void SetPlayerAliveCheckDisp(bool disp);

        /// <summary>対戦者プレイヤーのAliveCheck表示切替</summary>
        /// <param name="disp">true=通信中/false=通信していない</param>
        public abstract void SetOpponentAliveCheckDisp(bool disp);

        /// <summary>自分のコメントをデフォルトに戻す</summary>
        public abstract void PlayerCommentReset();

        /// <summary>対戦相手のコメントをデフォルトに戻す</summary>
        public abstract void EnemyCommentReset();

        /// <summary>準備ボタンが押された</summary>
        protected abstract void OnClickReadyButton();

        /// <summary>準備キャンセルボタンが押された</summary>
        protected abstract void OnClickCancelReadyButton();

        /// <summary>自分のエモートが変更</summary>
        protected abstract void PlayerCommentChange(int id);

        /// <summary>対戦相手のエモートが変更</summary>
        /// <param name="id"></param>
        protected abstract void EnemyCommentChange(int id);

        /// <summary>招待取消通知がきた時</summary>
        public abstract void OnInviteCancel();

        /// <summary>相手の情報を表示</summary>
        /// <param name="friend">フレンド情報</param>
        public abstract IEnumerator DisplayInviteFriendInfo(RoomVisitor friend);

        /// <summary>返信から戻ってきた時にルーム接続のみ行って終了する</summary>
        /// <returns></returns>
        protected abstract IEnumerator SetupOnlyReturnRoom(bool isBattleEnd);

        /// <summary>再接続/再挑戦終了後</summary>
        /// <returns></returns>
        protected abstract IEnumerator SetupAfterNodeConnect(bool isBattleEnd);

        /// <summary>最後の処理</summary>
        /// <returns></returns>
        protected abstract IEnumerator SetupFinish(bool isBattleEnd);

        /// <summary>自分が準備完了したことを通知</summary>
        protected abstract void OnPlayerEventOwnReady();

        /// <summary>自分が準備を解除したことを通知</summary>
        protected abstract void OnPlayerEventOwnReadyCancel();

        /// <summary>自分が強制退出したことを通知</summary>
        protected abstract void OnPlayerEventOwnKick();

        /// <summary>相手が入室したことを通知</summary>
        protected abstract void OnPlayerEventOpponentEnterRoom();

        /// <summary>相手が退出したことを通知</summary>
        protected abstract void OnPlayerEventOpponentExit();

        /// <summary>相手が準備完了したことを通知</summary>
        protected abstract void OnPlayerEventOpponentReady();

        /// <summary>相手が準備を解除したことを通知</summary>
        protected abstract void OnPlayerEventOpponentReadyCancel();

        /// <summary>相手がデッキを見てる時の通知</summary>
        protected abstract void OnPlayerEventOpponentSelectDeckOpen();

        /// <summary>部屋解散が届いた時</summary>
        protected abstract void OnCloseRoom();

        /// <summary>ユーザーのイベント登録（継承先でPlayer.csのOnXXXXの単独で登録を行う）</summary>
        protected abstract void AttachPlayerEvent();

        #endregion

        #region vertual Variable  

        /// <summary>自分の準備状態が変わった時の処理</summary>
        /// <param name="ready">準備完了か未完了</param>
        protected virtual void OnChangeReady(bool ready)
        {
        }

        /// <summary>ルームを切断されたときの処理</summary>
        public virtual void GuestSelfDisconnectExitRoom()
        {
            // The network is released inside ReleaseNetworkAndCreateExitDialog before the dialog
            // shows; SettingDialogCloseToGoHome then clears the static room state at once and
            // switches to MyPage only when the player closes the dialog.
            SystemText systemText = Data.SystemText;
            DialogBase ExitDialog = ReleaseNetworkAndCreateExitDialog(systemText.Get("Common_0021"), systemText.Get("RoomBattle_0049"));
            SettingDialogCloseToGoHome(ExitDialog);
        }

        /// <summary>自分が部屋主の時に退出する前に開くダイアログを生成する</summary>
        public virtual void OwnerExitDialog()
        {
            // Same flow as the guest disconnect exit with a different message key; subclasses may
            // override either method to add their own teardown.
            DialogBase ExitDialog = ReleaseNetworkAndCreateExitDialog(Data.SystemText.Get("Common_0021"), Data.SystemText.Get("RoomBattle_0026"));
            SettingDialogCloseToGoHome(ExitDialog);
        }

        /// <summary>このフレームで開けているダイアログを閉じる</summary>
        protected virtual void CloseDialog()
        {
        }

        /// <summary>マッチング開始時にそれぞれが行う処理</summary>
        protected virtual void OnMatchingStart()
        {
        }

        /// <summary>再接続情報をParseし終わった後に行うセットアップ</summary>
        /// <param name="isBattleEnd">再戦からの帰還か再接続かを判別する為のフラグ</param>
        protected virtual void SetupFinishAfterNodeParse(bool isBattleEnd)
        {
        }

        /// <summary>最初の一回のみ行われるセットアップ</summary>
        protected virtual void SetupFirstOnly()
        {
            // Runs only when Setup is not on the return-from-battle path. The recovery deck list
            // is parsed first, and this is normally the first SetExistOpponent call on the
            // instance, so OnChangeExistOpponent fires even when the opponent flag does not
            // change.
            if (ConnectController.RecoveryTask != null)
            {
                ConnectController.RecoveryTask.ParseDeckList();
            }
            SetExistOpponent(ConnectController.OppoCtrl.Target.IsValid);
            // Marks the session so the next Setup, for example after coming back from a battle,
            // takes the SetupReturnFromBattle branch; DestroyMyRoomInfo,
            // DestroyMyRoomInfoCoroutine and OnSoftwareReset clear it again.
            _isReturnFromBattle = true;
            PlayerCommentReset();
            EnemyCommentReset();
            // Both saved emote ids are set to -1, the no-emote value, so SetupCommentRestore later
            // in the same Setup restores nothing unless an emote handler stores a new id in
            // between.
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_EMOTE_MINE, -1);
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_EMOTE_ENEMY, -1);
            if (ConnectController != null)
            {
                // Players start from zero wins; a watcher skips that reset, and RefreshWinCount
                // then copies the counts kept on the opponent target when the opponent controller
                // is a PlayerControllerForOpponent.
                if (ConnectController.IsWatch == false)
                {
                    SetPlayerWinCount(0);
                    SetEnemyWinCount(0);
                }
                this.RefreshWinCount();
            }
            else
            {
                SetPlayerWinCount(0);
                SetEnemyWinCount(0);
            }
        }

        /// <summary>
        /// Copies the score stored on the opponent player. OwnerWins and GuestWins are from the
        /// owner's side, so a VISITOR swaps them to show its own count first: with OwnerWins 2 and
        /// GuestWins 1 the owner shows 2 against 1 and the visitor 1 against 2. Nothing changes
        /// when there is no controller or the opponent controller is of another type.
        /// </summary>
        private void RefreshWinCount()
        {
            if (ConnectController == null)
            {
                return;
            }
            PlayerControllerForOpponent opp = ConnectController.OppoCtrl as PlayerControllerForOpponent;
            if (opp == null)
            {
                return;
            }
            int own = opp.Target.OwnerWins;
            int gest = opp.Target.GuestWins;
            if (ConnectController.Mode == RoomConnectController.eMODE.VISITOR)
            {
                int t = own;
                own = gest;
                gest = t;
            }
            SetPlayerWinCount(own);
            SetEnemyWinCount(gest);
        }

        /// <summary>
        /// 最初から起動時を含めて行われるセットアップ(RoomConnectControllerのIsConnectの確定前)<br/>
        /// 比較的高速処理向け<br/>
        /// </summary>
        protected virtual void SetupSoon()
        {
        }

        /// <summary>
        /// 2回目以降のセットアップ(RoomConnectControllerのIsConnectの確定前)<br/>
        /// 比較的高速処理向け<br/>
        /// </summary>
        protected virtual void SetupSecond()
        {
        }

        /// <summary>ノード再接続の際だけ起動される処理</summary>
        protected virtual void SetupRecovery()
        {
        }

        #endregion

        #region Coroutine

        /// <summary>全体的なセットアップ（基本的には一回のみ行われる）</summary>
        /// <returns></returns>
        private IEnumerator Setup()
        {
            // Main setup coroutine started by Initialize. isBattleEnd is true when the return flag
            // is set or saved opponent data exists, and it is passed to every subclass hook. Order
            // matters: the shared asset load and event attachment come first, then the fresh or
            // return branch, then SetupAfterNodeConnect, and the view-ready callback at the end is
            // what lets Update start matching.
            bool isBattleEnd = false;

            // 初回か再戦後かを抽出するフラグ
            if (_isReturnFromBattle || saveOpponentData != null)
            {
                isBattleEnd = true;
            }

            // 最初から起動時を含めて行われるセットアップ(RoomConnectControllerのIsConnectの確定前)
            // 比較的高速処理向け
            SetupSoon();

            // The first-turn label and selector visibility come from the controller before the
            // first yield.
            if (ConnectController != null)
            {
                //ルームを作った順番を初期設定する
                this.UpdateFirstTurnSetting(ConnectController.FirstTurnType);

                if (_firstTurnSelectRoot != null)
                {
                    //ルーム作成での変更可能フラグ切り替え
                    _firstTurnSelectRoot.gameObject.SetActive(ConnectController.IsEnableTurnSelect);
                }

                // Tells the opponent controller that room setup has begun; only a
                // PlayerControllerForOpponent receives this call.
                PlayerControllerForOpponent playerOpp = ConnectController.OppoCtrl as PlayerControllerForOpponent;
                if (playerOpp != null)
                {
                    // ルーム突入シーンスタート時
                    playerOpp.OnRoomInitializeStart();
                }
            }

            // セットアップ共通
            yield return this.SetupBase();

            // On a fresh entry the event guard is cleared so AttachEvent assigns all player
            // handlers; on a return from battle the flag is left as it is.
            if (_isReturnFromBattle == false)
            {
                _isEventSetting = false;
            }

            this.AttachEvent();

            // 最初から起動時を含めて行われるセットアップ(RoomConnectControllerのIsConnectの確定前)
            // 比較的高速処理向け
            this.SetupSecond();

            //テロップ非表示
            SetPlayerAliveCheckDisp(false);
            SetOpponentAliveCheckDisp(false);

            // タイムアウトを計測するタイマーリセット
            _timer = 0.0f;
            // Restarts the idle timeout that Update counts while the room is not ready;
            // IsTimeoutRelease tells callers whether the last exit came from that timeout.
            _timeoutFlg = true;
            IsTimeoutRelease = false;

            // Stores the displayed room ID and rule in player prefs. Like SetupBase, this step
            // needs ConnectController to be set; the null checks around it only guard the later
            // steps.
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_DISPLAY_ID, ConnectController.DisplayRoomID);
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_RULE, (int)this.Rule);

            // Convention rooms fetch their deck list here, and CardLoadCoroutine later passes it
            // to UiCardList.SetFormat.
            if (ConnectController != null)
            {
                if (ConnectController.ConventionInfo != null)
                {
                    yield return StartCoroutine(this.SetupConventionDeckList());
                }
            }

            // Only players, not watchers, request format-specific deck data: the Hall of Fame deck
            // list for HoFOnlyMenu, which is kept in HoFDeckList, or the deck info task for
            // PreRotation, whose result is not kept by this class.
            if (ConnectController != null)
            {
                if (OwnRole != RoomConnectController.eMODE.WATCHER)
                {
                    if (ConnectController.Format == Format.HoFOnlyMenu)
                    {
                        OpenRoomGetHoFDeck task = new OpenRoomGetHoFDeck();
                        yield return StartCoroutine(Toolbox.NetworkManager.Connect(task));
                        this.HoFDeckList = task.DeckList;
                    }
                    else if (ConnectController.Format == Format.PreRotation)
                    {
                        DeckInfoTask task = new DeckInfoTask();
                        task.SetParameter(0, Format.PreRotation);
                        yield return StartCoroutine(Toolbox.NetworkManager.Connect(task));
                    }
                }
            }

            // 返信からの帰還か否か
            if (_isReturnFromBattle == false)
            {
                // ノードサーバからの再接続
                // 最初からただしく始めた時
                this.SetupFirstOnly();
            }
            else
            {
                // 完全に返信から戻ってきた場合
                yield return StartCoroutine(SetupReturnFromBattle(isBattleEnd));
            }

            // Subclass hook that runs on both the fresh and the return paths once the node
            // connection step is done.
            yield return StartCoroutine(SetupAfterNodeConnect(isBattleEnd));

            //コメントの処理
            this.SetupMessage();

            // Switches the video-hosting HUD to the room lobby scene; onClose switches it back to
            // Home.
            VideoHostingUtil.SetHUDScene(VideoHostingUtil.HUDScene.RoomMatchRobby);

            // SetupFinish runs only when IsConnectSuccess holds; the rest of Setup runs either
            // way.
            if (IsConnectSuccess)
            {
                // 最後の処理
                yield return StartCoroutine(this.SetupFinish(isBattleEnd));
            }

            // During a recovery, waits frame by frame until the opponent controller has received
            // messages up to the recovery task's SkipSeqNumber, then calls DisableSkipSeqNumber.
            // The loop also ends if the static controller is cleared while waiting.
            if (this.RecoveryTask != null && ConnectController != null)
            {
                PlayerControllerForOpponent opponent = ConnectController.OppoCtrl as PlayerControllerForOpponent;
                if (opponent != null)
                {
                    while (true)
                    {
                        if (ConnectController == null)
                        {
                            break;
                        }

                        // 差分が存在しなくなるまで待つ
                        if (opponent.LastReceiveSeqNo >= this.RecoveryTask.SkipSeqNumber)
                        {
                            // Example: with SkipSeqNumber 40 the loop keeps yielding while
                            // LastReceiveSeqNo is 38 or 39 and stops once it reaches 40 or more.
                            break;
                        }

                        yield return null;
                    }

                    opponent.DisableSkipSeqNumber();
                }
            }

            // コメントの処理 返信時のみ
            this.SetupCommentRestore(isBattleEnd);

            // saveOpponentData のクリアが絶対に通る場所
            saveOpponentData = null;

            if (this.RecoveryTask != null && ConnectController != null)
            {
                // Recovery restores the first-turn type and any pending invite display;
                // RecoveryTask is nulled at the end of Setup, so this runs at most once per Setup.
                yield return StartCoroutine(this.RecoveryRoom());
            }

            if (ConnectController != null)
            {
                PlayerControllerForOpponent playerOpp = ConnectController.OppoCtrl as PlayerControllerForOpponent;
                if (playerOpp != null)
                {
                    playerOpp.SaveMessagePlay();
                }

                // 再接続情報をParseし終わった後に行うセットアップ
                this.SetupFinishAfterNodeParse(isBattleEnd);

                // The callback is the only place _isFinishReadyViewScene is set; Update will not
                // call OnRoomReady until it has run, so a room-ready notice received earlier waits
                // for it.
                UIManager.GetInstance().OnReadyViewScene(
                    true,
                    () => { _isFinishReadyViewScene = true; },
                    null);
            }

            if (ConnectController != null)
            {
                // Clears the before-battle flag, the controller's recovery info and this
                // instance's RecoveryTask, so a later Setup on the same controller does not repeat
                // the recovery steps.
                ConnectController.isStartBeforeBattle = false;
            }

            if (ConnectController != null)
            {
                ConnectController.ClearRoomRecoveryInfo();
            }
            this.RecoveryTask = null;
        }

        /// <summary>
        /// Convention deck list request, skipped for watchers. The loop below ends only after the
        /// success callback sets the flag; the failure callback changes nothing, and a result-code
        /// error turns off Convention.Offline.IsConventionMode. The received list is stored through
        /// OnReceiveConventionDeckList.
        /// </summary>
        private IEnumerator SetupConventionDeckList()
        {
            if (OwnRole == RoomConnectController.eMODE.WATCHER)
            {
                yield break;
            }

            bool deckListReceiveSuccess = false;

            Action<NetworkTask.ResultCode> onSuccess = new Action<NetworkTask.ResultCode>(
                (NetworkTask.ResultCode resultCode) => { deckListReceiveSuccess = true; });

            Action<NetworkTask.ResultCode> onFailed = new Action<NetworkTask.ResultCode>(
                (NetworkTask.ResultCode errorCode) => { });

            Action<int> onResultCodeError = new Action<int>(
                (int errorCode) => { Convention.Offline.IsConventionMode = false; });

            DeckConventionInfoTask task = new DeckConventionInfoTask();
            task.SetParameter(0, ConnectController.ConventionInfo);
            yield return StartCoroutine(Toolbox.NetworkManager.Connect(
                task, onSuccess, onFailed, onResultCodeError));

            while (!deckListReceiveSuccess)
            {
                yield return null;
            }

            this.OnReceiveConventionDeckList(task.DeckList);
        }

        /// <summary>返信から戻ってきた時のセットアップ</summary>
        /// <returns></returns>
        private IEnumerator SetupReturnFromBattle(bool isBattleEnd)
        {
            // Return path from battle: scores are refreshed from the opponent target first, then
            // the old real-time network is released before reconnecting with the static matching
            // instance kept from the earlier room. On a non-SUCCESS result the rest of this
            // coroutine is skipped, but Setup itself continues.
            this.RefreshWinCount();

            // リアルタイムネットワーク解放
            this.ReleaseRealTimeNetwork();

            // ノードサーバに再度接続する
            yield return StartCoroutine(ConnectController.ReSetConnectCoroutine(_matchingInstance));

            if (ConnectController.Result != RoomConnectController.eRESULT.SUCCESS)
            {
                yield break;
            }

            // Reaching this point means the reconnect succeeded, so the opponent is treated as
            // present, which also starts the alive check for players.
            SetExistOpponent(true);

            // 再接続せず返信からの帰還（相手のデータが帰還前から存在する前提）
            if (saveOpponentData != null)
            {
                // SetupRecovery runs only when opponent display data was saved before the battle,
                // and it runs before SetupOnlyReturnRoom.
                SetupRecovery();
            }

            // ルームに接続直後のセットアップ（基本ここで終了）
            yield return SetupOnlyReturnRoom(isBattleEnd);

            // 返信からの帰還（相手のデータが帰還前から存在する前提）
            if (saveOpponentData != null)
            {
                // Restores the opponent's display fields from the saved Player and the friend and
                // guild flags from the prefs written in opp.OnEnterRoom, so the opponent panel
                // matches what was shown before the battle.
                ConnectController.OppoCtrl.Target.Name = saveOpponentData.Name;
                ConnectController.OppoCtrl.Target.Emblem = saveOpponentData.Emblem;
                ConnectController.OppoCtrl.Target.Degree = saveOpponentData.Degree;
                ConnectController.OppoCtrl.Target.Country = saveOpponentData.Country;
                ConnectController.OppoCtrl.Target.Rank = saveOpponentData.Rank;
                ConnectController.OppoCtrl.Target.IsOfficialUser = saveOpponentData.IsOfficialUser;
                ConnectController.OppoCtrl.Target.HighFormatRank = saveOpponentData.HighFormatRank;
                ConnectController.OppoCtrl.Target.IsFriend = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.ROOM_MATCH_ENEMY_IS_FRIEND);
                ConnectController.OppoCtrl.Target.IsSameGuildMember = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.ROOM_MATCH_ENEMY_IS_SAME_GUILD);
                ConnectController.OppoCtrl.Target.IsJoinGuild = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.ROOM_MATCH_ENEMY_IS_JOIN_GUILD);
                // The pref holds the enum as an int, written by both OnFirstTurn handlers; it is
                // cast back here and the label is refreshed from it.
                ConnectController.FirstTurnType = (RoomConnectController.FirstTurn)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_OWNER_IS_FIRST_TURN);
                this.UpdateFirstTurnSetting(ConnectController.FirstTurnType);
            }
            else
            {
                //ルームを作った順番を更新
                this.UpdateFirstTurnSetting(ConnectController.FirstTurnType);
            }

            //再接続したらコメント空になるようする。
            ConnectController.OppoCtrl.Target.LastEmoteId = -1;
        }

        /// <summary>
        /// Shows the opponent's last emote if the controller still holds one, where -1 means none,
        /// and for players with a network agent calls UpdateLastGungnirSuccessTime.
        /// </summary>
        private void SetupMessage()
        {
            //コメントが存在すれば復元
            if (ConnectController != null)
            {
                if (ConnectController.OppoCtrl.Target.LastEmoteId != -1)
                {
                    EnemyCommentChange(ConnectController.OppoCtrl.Target.LastEmoteId);
                    ConnectController.OwnCtrl.Target.LastEmoteId = -1;
                }

                if (ConnectController.IsWatch == false && ConnectController.NetworkAgent != null)
                {
                    //ガングニールの時間再チェック
                    ConnectController.NetworkAgent.UpdateLastGungnirSuccessTime();
                }
            }
        }

        /// <summary>部屋再接続で復元する時の処理</summary>
        /// <returns></returns>
        protected virtual IEnumerator RecoveryRoom()
        {
            // Uses the recovery data to restore the first-turn type and, when an invite was
            // pending, builds a RoomVisitor from the invite's player data with IsFriend set to
            // true and shows it through DisplayInviteFriendInfo.
            if (ConnectController != null)
            {
                ConnectController.FirstTurnType = ConnectController.RecoveryTask.FirstTurn;
                this.UpdateFirstTurnSetting(ConnectController.FirstTurnType);

                if (this.RecoveryTask.InviteData != null)
                {
                    RoomVisitor data = new RoomVisitor();
                    OpenRoomBattleGetRecoveryParamTask.PlayerData opponent = this.RecoveryTask.InviteData;
                    data.Name = opponent.Name;
                    data.Emblem = opponent.EmblemId;
                    data.Degree = opponent.DegreeId;
                    data.Country = opponent.CountryCode;
                    data.Rank = opponent.Rank;
                    data.IsFriend = true;

                    yield return StartCoroutine(this.DisplayInviteFriendInfo(data));
                }
            }
        }

        /// <summary>コメントの状態を再接続時に戻す</summary>
        private void SetupCommentRestore(bool isBattleEnd)
        {
            // Restores both comment bubbles from prefs, where -1 means no emote. After a battle a
            // player also resends the last own emote. Example: mine 3 and enemy -1 shows comment 3
            // on the player side, leaves the opponent side alone, and with isBattleEnd true calls
            // Emote(3).
            int mine = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_EMOTE_MINE);
            int enemy = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_EMOTE_ENEMY);
            _lastSendComment = mine;

            if (mine != -1)
            {
                PlayerCommentChange(mine);
            }

            if (enemy != -1)
            {
                EnemyCommentChange(enemy);
            }

            // 再戦からの帰還
            if (isBattleEnd 
                && ConnectController != null
                && ConnectController.IsWatch == false
                && _lastSendComment != -1)
            {
                // 前回の戦いの結果をネットワークに返す
                ConnectController.OwnCtrl.Emote(_lastSendComment);
            }
        }

        /// <summary>セットアップ処理共通のセットアップ</summary>
        /// <returns></returns>
        private IEnumerator SetupBase()
        {
            // フレンド招待のアイコンを非表示にしておく
            UIManager.GetInstance()._Footer.InviteIconDisp(false);

            // 念の為
            if (ConnectController.Rule == default(RoomConnectController.eRule))
            {
                // When the rule still holds the enum's zero value it is set to Normal before
                // anything reads it.
                ConnectController.Rule = RoomConnectController.eRule.Normal;
            }

            // A fresh list for each setup; the background image and effect are loaded as one
            // group, and SetupBG then reads them synchronously by path once the load has finished.
            this.RoomResourcePathList = new List<string>();

            // 背景リソース読み込み
            this.RoomResourcePathList.Add(
                Toolbox.ResourcesManager.GetAssetTypePath(_BgImageName, ResourcesManager.AssetLoadPathType.StoryBackground, false));
            this.RoomResourcePathList.Add(
                Toolbox.ResourcesManager.GetAssetTypePath(_BgMaterialName, ResourcesManager.AssetLoadPathType.Effect2D, false));
            yield return StartCoroutine(
                Toolbox.ResourcesManager.LoadAssetGroupAsync(RoomResourcePathList, null));

            // 背景の初期化
            this.SetupBG();

            // Registers this screen and the static matching instance with the controller, and
            // shows the display room ID padded to at least five digits, so 123 reads 00123 while a
            // longer ID is shown in full.
            if (ConnectController != null)
            {
                //ルームでUIを使うのでセットする
                ConnectController.RoomUIClass = this;
                ConnectController.MatchingClass = _matchingInstance;

                // ボードID
                m_labelRoomID.text = string.Format("{0:00000}", ConnectController.DisplayRoomID);
            }
        }
        #endregion

        #region BackGround

        /// <summary>背景アセット名</summary>
        private const string _BgImageName = "bg_mausoleum_1_1";

        /// <summary>背景マテリアルアセット名</summary>
        private const string _BgMaterialName = "scn_bg_mausoleum_1";

        /// <summary>背景設定</summary>
        private void SetupBG()
        {
            // 背景画像読み込み
            ResourcesManager resourcesManager = Toolbox.ResourcesManager;
            // Builds a sprite over the whole loaded texture with its pivot at the bottom-left
            // corner and the texture's name, and sizes it at scale 1.0 first.
            Texture2D bgImage = resourcesManager.LoadObject<Texture2D>(
                resourcesManager.GetAssetTypePath(_BgImageName, ResourcesManager.AssetLoadPathType.StoryBackground, true));
            Sprite bgSprite = Sprite.Create(bgImage, new Rect(0, 0, bgImage.width, bgImage.height), Vector2.zero);
            bgSprite.name = bgImage.name;
            _BgSprite.sprite = bgSprite;

            // 背景サイズの調整
            RoomBase.SetBgSpriteScale(_BgSprite, 1.0f);

            // The effect is created once per instance. On that pass the effect root and background
            // position are scaled by BG_SCALE and the sprite is resized again at BG_SCALE, so both
            // end up 1.25 times their scale-1.0 size.
            if (_backEffectObject == null)
            {
                //背景エフェクトの読み込み
                _backEffectObject =
                    GameObject.Instantiate(Toolbox.ResourcesManager.LoadObject(
                        Toolbox.ResourcesManager.GetAssetTypePath(_BgMaterialName, ResourcesManager.AssetLoadPathType.Effect2D, true))) as GameObject;
                _backEffectObject.transform.SetParent(_BgEffect.transform);
                _backEffectObject.transform.localScale = Vector3.one * 320.0f;
                // The shader paths returned for the particle effect join RoomResourcePathList, so
                // ReleaseResource frees them together with the background.
                RoomResourcePathList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(
                    _backEffectObject, null, false, false));
                _backEffectObject.SetActive(true);

                // 背景エフェクト位置調整
                RoomBase.AdjustBg(_BgSprite.transform, _BgEffect.transform, RoomBase.BG_SCALE);
                RoomBase.SetBgSpriteScale(_BgSprite, RoomBase.BG_SCALE);
            }
        }

        /// <summary>背景サイズの調整に使う</summary>
        /// <param name="spriteRenderer">背景画像のSpriteRendererコンポーネント</param>
        /// <param name="bgScale">背景画像スケール</param>
        public static void SetBgSpriteScale(SpriteRenderer spriteRenderer, float bgScale)
        {
            // Sets the sprite's local scale from the 2048x1024 reference size times bgScale and
            // the two tuning factors, divided by the sprite's pixel size. Example: a 1024x512
            // sprite at bgScale 1.25 gets x = 2048 * 1.25 * 56 / 1024 = 140 and y = 1024 * 1.25 *
            // 68 / 512 = 170. The sprite must be set and have a nonzero size.
            Rect spriteSize = spriteRenderer.sprite.rect;
            spriteRenderer.transform.localScale = new Vector3(
                    (BG_ORIGINAL_WIDTH * bgScale) * BG_WIDTH_SCALE / spriteSize.width,
                    (BG_ORIGINAL_HEIGHT * bgScale) * BG_HEIGHT_SCALE / spriteSize.height,
                    1.0f);
        }

        /// <summary>背景位置補正</summary>
        /// <param name="bgSpriteRoot">背景トランスフォーム</param>
        /// <param name="bgEffectRoot">背景エフェクトトランスフォーム</param>
        /// <param name="bgScale">背景画像スケール</param>
        public static void AdjustBg(Transform bgSpriteRoot, Transform bgEffectRoot, float bgScale)
        {
            // 背景画像位置補正
            Vector3 bgSpritePosition = bgSpriteRoot.position;
            // Scales the background's world x and y by bgScale and puts it at z 0, so at 1.25 a
            // position of (4, -2, 3) becomes (5, -2.5, 0). The effect root's local x and y scale
            // are multiplied the same way with z scale set to 1. The change compounds, so two
            // calls at 1.25 give 1.5625.
            bgSpriteRoot.position = new Vector3(
                bgScale * bgSpritePosition.x,
                bgScale * bgSpritePosition.y,
                0.0f);

            // 背景エフェクト位置補正
            Vector3 bgEffectScale = bgEffectRoot.localScale;
            bgEffectRoot.localScale = new Vector3(
                bgScale * bgEffectScale.x,
                bgScale * bgEffectScale.y,
                1.0f);
        }
        #endregion

        #region LifeCycle

        /// <summary>初期設定(この階層クラスから継承先Roomクラスの一つ上の継承先を呼ぶ)</summary>
        public void InitializeRoot(RoomRoot root)
        {
            // Must be called before Initialize, which builds the top bar on _roomRoot's
            // GameObject.
            _roomRoot = root;
        }

        /// <summary>初期設定(継承先のルームクラスから継承UI先を呼ぶ)</summary>
        public virtual void Initialize()
        {
            // Entry point for a room screen. Settings are copied from the static controller into
            // instance properties because later callbacks such as the one built by
            // CreateBackSceneParam read OwnRole after DestroyMyRoomInfo has nulled
            // ConnectController. The steps after this check also read ConnectController directly,
            // so Initialize needs it set.
            main = this;

            if (ConnectController != null)
            {
                //ルームデータの設定
                this.CopyConnectControllerSetting();
            }

            _isConventionRoom = ConnectController.IsConvention;
            _conventionInfo = ConnectController.ConventionInfo;

            UIEventListener.Get(m_btnReady.gameObject).onClick += OnBtnReady;
            UIEventListener.Get(m_btnCancelReady.gameObject).onClick += OnBtnCancelReady;

            // Only the owner may change the first turn: the change button and its background both
            // get the click handler, while any other role has the change button hidden. If either
            // button is unassigned, _isEnableFirstTurnButton stays false.
            if (_firstTurnChangeButton != null && _firstTurnChangeButtonBG != null)
            {
                this._isEnableFirstTurnButton = ConnectController.Mode == RoomConnectController.eMODE.OWNER;
                if (this._isEnableFirstTurnButton)
                {
                    UIEventListener.Get(_firstTurnChangeButton.gameObject).onClick += this.OnClickFirstTurnChange;
                    UIEventListener.Get(_firstTurnChangeButtonBG.gameObject).onClick += this.OnClickFirstTurnChange;
                }
                else
                {
                    _firstTurnChangeButton.gameObject.SetActive(false);
                }
            }

            // Watchers never get ready or cancel controls.
            if (ConnectController.IsWatch)
            {
                m_btnReady.gameObject.SetActive(false);
                m_btnCancelReady.gameObject.SetActive(false);
            }

            // The top bar needs _roomRoot, and the deck confirm step creates CardDetail and
            // UiCardList, which the deck view and CloseAllDialog use later.
            InitializeTopBarAndSceneChange();
            InitializeDeckConfirm();
            InitializeComment();

            // Footerはデッキ一人回しのみ過去の画面へ戻せるようにする
            if (ConnectController.IsConvention)
            {
                // Footer index 3 for convention rooms and 2 otherwise, the same values
                // CreateBackSceneParam uses for MyPageMenuIndex.
                UIManager.GetInstance()._Footer.UpdateCurrentIndex(3);
            }
            else
            {
                UIManager.GetInstance()._Footer.UpdateCurrentIndex(2);
            }

            // Closes the battle loading overlay and clears both readiness flags, so
            // IsRoomReadyComplete starts false on this instance.
            UIManager.GetInstance().CloseInSceneLoadingBattle();
            _isRoomReady = false;
            _isMatchingStart = false;

            // Watchers get a watch-only matching object and a connection checker without matching;
            // players get a Matching_Room set to the room's rule and format. The object is kept in
            // the static _matchingInstance so SetupReturnFromBattle can reconnect with it after a
            // battle.
            if (ConnectController.IsWatch)
            {
                _matchingInstance = new Matching_RoomWatch();
                _roomConnectChecker = new RoomConnectChecker(this, ConnectController, null);
            }
            else
            {
                Matching_Room matchingRoom = new Matching_Room(ConnectController.IsConvention);
                _matchingInstance = matchingRoom;
                _roomConnectChecker = new RoomConnectChecker(this, ConnectController, matchingRoom);
                //マッチングにルール情報を設定
                matchingRoom.SetRoomRule(ConnectController.Rule, ConnectController.Format);
            }

            // Keeps the screen awake for the whole room session; onClose restores the system
            // setting.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            StartCoroutine(this.Setup());
        }

        private void CopyConnectControllerSetting()
        {
            // Snapshot of role, rule, recovery task and format that stays valid after the static
            // controller is destroyed; Setup nulls RecoveryTask once recovery is done.
            OwnRole = ConnectController.Mode;
            Rule = ConnectController.Rule;
            RecoveryTask = ConnectController.RecoveryTask;
            this.Format = ConnectController.Format;
        }

        /// <summary>コメントの作成</summary>
        private void InitializeComment()
        {
            // Fills the static comment table in emote-id order; OnBtnShowComments binds Button0 to
            // Button5 to these indexes and sends the index as the emote id.
            COMMENT[0] = Data.SystemText.Get("RoomBattle_0027"); // こんにちわー
            COMMENT[1] = Data.SystemText.Get("RoomBattle_0028"); // さよならー
            COMMENT[2] = Data.SystemText.Get("RoomBattle_0029"); // ありがとー
            COMMENT[3] = Data.SystemText.Get("RoomBattle_0030"); // ごめんなさい
            COMMENT[4] = Data.SystemText.Get("RoomBattle_0104"); // よろしくおねがいします
            COMMENT[5] = Data.SystemText.Get("RoomBattle_0103"); // ありがとうございました
        }

        /// <summary>デッキ確認の初期化</summary>
        private void InitializeDeckConfirm()
        {
            // Creates the card detail panel and deck card list once per room. The detail layer
            // index is looked up by name and stored statically, and the card master use type
            // follows the room format.
            DetailLayer = LayerMask.NameToLayer("Detail");

            CardDetail = GameObject.Instantiate(_CardDetailPrefab).GetComponent<CardDetailUI>();

            CardDetail.transform.parent = this.transform;
            CardDetail.transform.localPosition = Vector3.zero;
            CardDetail.transform.localScale = Vector3.one;
            CardDetail.Initialize(DetailLayer, ConnectController.Format != Format.PreRotation ? CardMaster.UseType.Default : CardMaster.UseType.PreRotation);

            bool isMove = true;
            // Two-pick rooms and the HoF-only format keep the flavor text, voice and evolution
            // buttons in card detail hidden.
            if (ConnectController.IsTwoPick == true || ConnectController.Format == Format.HoFOnlyMenu)
            {
                isMove = false;
            }

            if (isMove == true)
            {
                CardDetail.IsShowFlavorTextButton = true;
                CardDetail.IsShowVoiceButton = true;
                CardDetail.IsShowEvolutionButton = true;
            }

            CardDetail.gameObject.SetActive(false);

            UiCardList = GameObject.Instantiate(_DeckViewPrefab).GetComponent<UICardList>();
            // DeckViewClose is the list's close callback, so closing the list from its own UI also
            // frees loaded card assets or flags the running load to free them.
            UiCardList.Init(gameObject, CardDetail, null, DeckViewClose, LayerMask.LayerToName(DetailLayer), true);
            UiCardList.SetActive(false);

            if (ConnectController.IsTwoPick == true)
            {
                // Two-pick decks are shown with a maximum of 30 cards.
                UiCardList.SetMaxCardNum(30);
            }
        }

        /// <summary>ダイアログを閉じたときの設定（基本ホームに飛ぶ）</summary>
        /// <param name="dialog"></param>
        protected void SettingDialogCloseToGoHome(DialogBase dialog)
        {
            // The static room state is cleared immediately, not when the dialog closes; only the
            // switch to MyPage waits for the close, and the back parameters are built at that
            // moment.
            DestroyMyRoomInfo();
            dialog.OnClose = delegate ()
            {
                var param = CreateBackSceneParam();
                UIManager.GetInstance().ChangeViewScene(
                    UIManager.ViewScene.MyPage
                    , param);
            };
        }

        /// <summary>戻った時の画面遷移情報の作成</summary>
        /// <returns></returns>
        protected UIManager.ChangeViewSceneParam CreateBackSceneParam()
        {
            // MyPageMenuIndex is 2 for normal rooms and 3 for convention rooms. The
            // OnFinishChangeView callback runs after the view change and reads _isConventionRoom,
            // _conventionInfo and OwnRole from this instance, which is why those are snapshots
            // instead of reads of ConnectController. Convention watchers get no follow-up menu.
            UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
            param.MyPageMenuIndex = 2;
            if (this._isConventionRoom)
            {
                param.MyPageMenuIndex = 3;
            }

            param.IsCutCardMotion = true;
            param.OnFinishChangeView = delegate ()
            {
                if (this._isConventionRoom)
                {
                    if (OwnRole != RoomConnectController.eMODE.WATCHER)
                    {
                        MyPageMenu.Instance.GoToConventionActionMenu(this._conventionInfo);
                    }
                }
                else
                {
                    MyPageMenu.Instance.GoToRoomMatch();
                }
            };
            return param;
        }

        /// <summary>トップバーとシーンチェンジを初期化する</summary>
        private void InitializeTopBarAndSceneChange()
        {
            //UIManagerの初期化
            UIManager.ChangeViewSceneParam param = this.CreateBackSceneParam();
            //トップバーの表示
            string ruleStr = RoomRuleSetting.GetTopBarString(ConnectController.Rule, this.Format);
            //シーン戻すから保存しているボタンイベント削除
            UIManager.GetInstance().RemoveNowSceneBackButtonParameter();
            // Saved back-button parameters from the previous scene are removed first, so the new
            // top bar's back button leads to MyPage with this room's back parameters; its title is
            // the rule and format string.
            TopBar = UIManager.GetInstance().CreateTopBar(_roomRoot.gameObject, ruleStr, UIManager.ViewScene.MyPage, false, param);
        }

        /// <summary>表示クリア時に行われる処理</summary>
        public virtual void onClose()
        {
            // Screen teardown: frees room assets, re-enables the footer and back buttons that
            // being ready may have disabled, destroys the deck list while only hiding card detail,
            // stops the alive check, stops the cancel-wait coroutine through UIManager because it
            // was started there, and restores the HUD scene and sleep setting. It sends no exit to
            // the room.
            ReleaseResource();

            //Footerを操作可能に戻しておく。
            SetFooterBackBtnEnable(true);

            if (UiCardList != null)
            {
                GameObject.Destroy(UiCardList.gameObject);
            }

            if (CardDetail != null)
            {
                CardDetail.gameObject.SetActive(false);
            }

            //Alive通信停止
            if (_roomConnectChecker != null)
            {
                _roomConnectChecker.StopAlive();
                _roomConnectChecker = null;
            }

            //Waitが残っていたら止めておく。
            if (this.WaitCancelReady != null)
            {
                UIManager.GetInstance().StopCoroutine(this.WaitCancelReady);
            }

            //HUDシーン切り替え処理
            VideoHostingUtil.SetHUDScene(VideoHostingUtil.HUDScene.Home);

            //HOMEに戻った時にスリープを有効化する
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }

        /// <summary>リソースの開放</summary>
        private void ReleaseResource()
        {
            // Frees the asset group and empties the list in place; the list object stays so a
            // later setup can refill it.
            if (this.RoomResourcePathList != null)
            {
                Toolbox.ResourcesManager.RemoveAssetGroup(this.RoomResourcePathList);
                this.RoomResourcePathList.Clear();
            }
        }

        /// <summary>
        /// Builds the exit dialog first, and CreateDialog closes every other dialog. It then stops
        /// the alive check and destroys the real-time network. If matching had started, a
        /// Matching_Room is told not to change scene and quits, while a watch-only matching object
        /// is left as it is. The dialog is returned so the caller can decide what closing it does.
        /// </summary>
        protected DialogBase ReleaseNetworkAndCreateExitDialog(string title, string msg)
        {
            // タイトルとメッセージでダイアログを作成
            DialogBase dialog = this.CreateDialog(title, msg);

            // 生存通知停止
            if (this._roomConnectChecker != null)
            {
                this._roomConnectChecker.StopAlive();
                this._roomConnectChecker = null;
            }

            // ネットワーク接続オブジェクト削除
            this.ReleaseRealTimeNetwork();

            // matchingクラス初期化
            if (this._isMatchingStart)
            {
                Matching_Room matching = _matchingInstance as Matching_Room;
                if (matching != null)
                {
                    matching.IsStopChangeScene = true;
                    matching.isOffViewAllEnable = false;
                    matching.QuitMatching();
                    matching = null;
                }
            }

            return dialog;
        }

        /// <summary>
        /// Null-tolerant wrapper around DestroyRealTimeNetwork that keeps ConnectController itself,
        /// unlike DestroyMyRoomInfo.
        /// </summary>
        private void ReleaseRealTimeNetwork()
        {
            if (ConnectController != null)
            {
                ConnectController.DestroyRealTimeNetwork();
            }
        }

        /// <summary>戻る時に必要な情報を削除する処理</summary>
        /// <param name="in_Change"></param>
        /// <param name="in_NextScene"></param>
        /// <param name="in_Param"></param>
        /// <param name="onDestroyEnd"></param>
        protected void ExitOrRelease(ChangeScene in_Change, UIManager.ViewScene in_NextScene, UIManager.ChangeViewSceneParam in_Param, Action onDestroyEnd = null)
        {
            // Leaves the room on the network and defers teardown. The idle timeout is stopped and
            // touches are blocked first so no second exit starts; the owner closes the room,
            // anyone else exits by room ID, and when that callback fires
            // DestroyMyRoomInfoCoroutine finishes cleanup and changes scene.
            _timeoutFlg = false;

            // 連打ガードとブラックアウトを防ぐ行動
            UIManager.GetInstance().OpenNotTouch();

            Action onMyRoomStop = () => { StartCoroutine(DestroyMyRoomInfoCoroutine(in_Change, in_NextScene, in_Param, onDestroyEnd)); };

            if (ConnectController.OwnCtrl.Target.IsOwner) // 部屋主
            {
                ConnectController.OwnCtrl.Target.OnCloseRoom = onMyRoomStop;
                ConnectController.OwnCtrl.CloseRoom();
            }
            else
            {
                ConnectController.OwnCtrl.Target.OnExitRoom = onMyRoomStop;
                ConnectController.OwnCtrl.ExitRoom(ConnectController.RoomID);
            }
        }

        /// <summary>自分がルームを抜けた時に呼ぶのは必ずこのコルーチン</summary>
        private IEnumerator DestroyMyRoomInfoCoroutine(ChangeScene in_Change, UIManager.ViewScene in_NextScene, UIManager.ChangeViewSceneParam in_Param, Action onDestroyEnd)
        {
            // Waits while the own controller still reports a connection, then clears the static
            // room state. Touch blocking is lifted before the scene change; in_Change is optional,
            // and the timeout path passes null so only onDestroyEnd runs.
            if (ConnectController != null)
            {
                // 切断予約完了後の解放処理のため切断完了を待つ
                yield return new WaitWhile(() =>
                {
                    bool conf = true;
                    return ConnectController.OwnCtrl.IsConnect == conf;
                });

                DestroyMyRoomInfo();
            }
            _isReturnFromBattle = false;

            // ブラックアウト防止を防いでいた行動を解除
            // 先に解除してデフォルトのブラックアウトを防ぐ
            UIManager.GetInstance().offNotTouch();

            if (in_Change != null)
            {
                in_Change(in_NextScene, in_Param);
            }

            // onDestroyEnd runs last, after any scene change has been requested.
            EventExtension.Call(onDestroyEnd);
            yield break;
        }

        /// <summary>自分が入っているルーム等の情報を削除する処理</summary>
        public static void DestroyRoomNetwork(RoomConnectController controller)
        {
            // DestroyMyRoomInfo nulls the static controller, so a caller holding its own reference
            // passes it here to have that network destroyed too.
            DestroyMyRoomInfo();
            if (controller != null)
            {
                controller.DestroyRealTimeNetwork();
            }
        }

        /// <summary>自分が入っているルーム等の情報を削除する処理</summary>
        public static void DestroyMyRoomInfo()
        {
            // Static teardown of the whole room session: clears the return flag, destroys and
            // drops the controller, disconnects and drops the matching object, replaces both
            // battle result maps with empty ones and forgets saved opponent data. Each step checks
            // for null, so a second call only resets the maps and flags again.
            _isReturnFromBattle = false;
            if (ConnectController != null)
            {
                ConnectController.DestroyRealTimeNetwork();
                ConnectController = null;
            }

            if (_matchingInstance != null)
            {
                _matchingInstance.DisConnect(null);
                _matchingInstance = null;
            }

            // 部屋対戦結果情報初期化
            // ※ライブラリの意味を知らなくてもコレを書くだけで簡単に対戦結果をロードできるようにライブラリは作るべし。
            Data.InitializeRoomBattle.MyResultMap = new Dictionary<int, Dictionary<int, EventBattleResult>>();
            Data.InitializeRoomBattle.OppoResultMap = new Dictionary<int, Dictionary<int, EventBattleResult>>();

            // 相手情報を削除
            ResetOpponentData();
        }

        /// <summary>このルーム画面で表示している各ダイアログを全部閉じる処理</summary>
        public void CloseAllDialog()
        {
            //念のため全てのダイアログを終了
            FriendTaskClass.DialogDestroy();
            // Closes friend and invite dialogs, then the deck dialog, card detail and deck confirm
            // dialog, then the subclass CloseDialog hook, and last the shared room dialog;
            // FriendTaskClass and RoomInviteFriendClass must be assigned.
            RoomInviteFriendClass.DialogAllClose();

            if (_deckDialog != null)
            {
                _deckDialog.Close();
            }

            if (CardDetail != null)
            {
                CardDetail.Hide();
            }

            if (DeckConfirmDialog != null)
            {
                DeckConfirmDialog.Close();
            }

            //継承先用の一度のみ端的に閉じる処理
            CloseDialog();

            //ここから共通通信エラーの部分
            RoomConnectController.RoomDialog.CloseDialog();
        }

                //ここまで
        /// <summary>安全のため強制的にルーム情報削除して安全にルームを退室する</summary>
        protected void ForceCloseRoom()
        {
            // Clears room state and leaves for MyPage with this room's back parameters; the
            // force-close handlers call it when their dialog is closed.
            DestroyMyRoomInfo();
            UIManager.GetInstance().ChangeViewScene(
                UIManager.ViewScene.MyPage
                , CreateBackSceneParam());
        }

        /// <summary>相手がルーム内に存在するか設定する</summary>
        /// <param name="exist">存在や未存在</param>
        private void SetExistOpponent(bool exist)
        {
            // 前回の値保存
            bool before = _isExistOppo;

            // リフレッシュ
            if (ConnectController == null)
            {
                // With no controller the flag is just cleared; OnChangeExistOpponent is not called
                // and _setExistOpponentFirstCall stays set.
                _isExistOppo = false;
                return;
            }

            // ルーム内存在フラグを立てるかどうか
            if (ConnectController.IsWatch == false && exist != false)
            {
                // The alive check runs only for a player with an opponent present; a watcher or an
                // empty room stops it and hides the player's alive-check display.
                _roomConnectChecker.StartAlive();
            }
            else
            {
                if (_roomConnectChecker != null)
                {
                    _roomConnectChecker.StopAlive();
                }
                // テロップを非表示
                this.SetPlayerAliveCheckDisp(false);
            }

            // 相手がいるなら招待ダイアログを全て閉じる
            if (exist)
            {
                // An arriving opponent closes the invite dialogs, and a leaving one drops the
                // player's ready state in the UI through SetReady(false); the network cancel is
                // sent by the callers.
                RoomInviteFriendClass.DialogAllClose();
            }

            // 相手が立ち去ったのなら自分の準備状態も外す
            if (exist == false)
            {
                SetReady(false);
            }

            // 設定
            _isExistOppo = exist;

            // The subclass hook fires on a change or on the first call that gets this far.
            // Example: a first call with exist false while the flag is already false still calls
            // OnChangeExistOpponent(false, false); a later false-to-false call does not.
            if (exist != before || this._setExistOpponentFirstCall)
            {
                this._setExistOpponentFirstCall = false;
                this.OnChangeExistOpponent(this._isExistOppo, before);
            }
        }

        /// <summary>自分が準備完了したか設定する</summary>
        /// <param name="ready">準備完了か未完了</param>
        protected void SetReady(bool ready)
        {
            // Updates the ready UI and flag only; nothing is sent to the network. Watchers see
            // neither button, players see exactly one of ready and cancel, and the footer and
            // top-bar back buttons are disabled while ready.
            _isReady = ready;

            // ボタン設定
            bool isReadyObActive = !ConnectController.IsWatch && _isReady == false;
            bool isCancelReadyObActive = !ConnectController.IsWatch && _isReady == true;
            this.SetReadyButtonGameObjectActive(isReadyObActive);
            m_btnCancelReady.gameObject.SetActive(isCancelReadyObActive);

            //Footerと戻るボタンを押物化にする。
            SetFooterBackBtnEnable(!this._isReady);

            // 次の画面に遷移しないよう操作不可にする
            if (this.WaitCancelReady != null)
            {
                // Any running cancel-wait is stopped first. Becoming ready greys the cancel button
                // and starts a new wait on UIManager, which ungreys it once the wait time has
                // passed.
                UIManager.GetInstance().StopCoroutine(this.WaitCancelReady);
                this.WaitCancelReady = null;
            }
            if (ready)
            {
                UIManager.SetObjectToGrey(m_btnCancelReady.gameObject, true);
                this.WaitCancelReady = UIManager.GetInstance().StartCoroutine(WaitCancelReadyCoroutine());
            }

            // The owner's first-turn button is refreshed because being ready disables it; the
            // subclass hook runs last.
            if (this._isEnableFirstTurnButton)
            {
                this.RefreshEnableFirstTurnChange();
            }
            this.OnChangeReady(ready);
        }

        /// <summary>裏画面に戻れるかどうか</summary>
        public void UpdateBackKeyEnable()
        {
            // Reads the ready state reported on the own player target, not the local _isReady
            // flag, and disables the back key while it is set.
            bool enable = true;
            if (ConnectController != null
                && ConnectController.OwnCtrl.Target.IsReady == true)
            {
                enable = false;
            }

            GameMgr.GetIns().GetInputMgr().isBackKeyEnable = enable;
        }

        /// <summary>準備ボタンの有効/無効化設定</summary>
        /// <param name="enable">true=有効 / false=無効</param>
        protected void SetReadyButtonEnable(bool enable)
        {
            SetButtonEnable(m_btnReady.gameObject, enable);
        }

        /// <summary>準備ボタンのラベル設定</summary>
        /// <param name="text">表示文言</param>
        protected void SetReadyButtonLabel(string text)
        {
            _labelReady.text = text;
        }
        #endregion

        #region Private Methods

        /// <summary>ボタンのEnable設定</summary>
        /// <param name="inButtonObject">制御対象（ボタン）</param>
        /// <param name="inIsEnable">有効/無効</param>
        protected void SetButtonEnable(GameObject inButtonObject, bool inIsEnable)
        {
            //ラベルの色設定
            inButtonObject.GetComponentInChildren<UILabel>().color =
                inIsEnable ? LabelDefine.TEXT_COLOR_BUTTON_ENABLE : LabelDefine.TEXT_COLOR_BUTTON_DISABLE;

            //有効/無効化
            UIButton uiButton = inButtonObject.GetComponent<UIButton>();
            // Needs a UILabel among the children and a UIButton and UISprite on the object; after
            // the label color and enabled state change, the sprite is set back to the button's
            // normal sprite name.
            uiButton.isEnabled = inIsEnable;

            //Spriteの反映
            inButtonObject.GetComponent<UISprite>().spriteName = uiButton.normalSprite;
        }

        /// <summary>準備ボタンのアクティブフラグ設定</summary>
        /// <param name="enable">アクティブにするかどうか</param>
        protected void SetReadyButtonGameObjectActive(bool enable)
        {
            if (m_btnReady.gameObject != null)
            {
                m_btnReady.gameObject.SetActive(enable);
            }
        }

        /// <summary>準備キャンセルボタンのアクティブフラグ設定</summary>
        /// <param name="enable">アクティブにするかどうか</param>
        protected void SetReadyCancelButtonGameObjectActive(bool enable)
        {
            // SetReady disables the footer while ready, so hiding the cancel button in that state
            // re-enables the footer and back buttons first.
            if (this.IsReady && !enable)
            {
                //自分の準備が完了状態でキャンセルボタンを消す場合ならボタン有効化。
                this.SetFooterBackBtnEnable(true);
            }
            m_btnCancelReady.gameObject.SetActive(enable);
        }

        /// <summary>デッキビュー画面を閉じる</summary>
        public void DeckViewClose()
        {
            // Hides the list and frees card assets only when the load has finished; during a load
            // the request flag makes CardLoadCoroutine free them itself after loading, so the
            // group is not freed mid-load.
            UiCardList.SetActive(false);

            //リソースの開放
            if (_loadCardAssetList != null && _finishLoadCardAsset)
            {
                Toolbox.ResourcesManager.RemoveAssetGroup(_loadCardAssetList);
                _loadCardAssetList = null;
            }

            _deckViewCloseRequest = true;
        }

        /// <summary>デッキビューリストを表示する</summary>
        /// <param name="deck">デッキ</param>
        public void DeckCardListView(DeckData deck)
        {
            // Clears any earlier close request, shows the center loading overlay and loads in a
            // coroutine, which closes the overlay on its normal and close-request paths.
            _deckViewCloseRequest = false;
            UIManager.GetInstance().createInSceneCenterLoading(false, false);
            StartCoroutine(CardLoadCoroutine(deck));
        }

        private IEnumerator CardLoadCoroutine(DeckData deck)
        {
            // While _existLoadCoroutine is true Update holds back OnRoomReady, so each exit from
            // this coroutine sets it back to false.
            _finishLoadCardAsset = false;
            _existLoadCoroutine = true;

            //カードIDを取得・ソートする
            if (deck == null)
            {
                _existLoadCoroutine = false;
                yield break;
            }
            IList<int> deckList = deck.GetCardIdList();
            string deckName = deck.GetDeckName();

            UiCardList.RemoveData();

            // Two-pick rooms show no deck name.
            if (ConnectController.IsTwoPick == true)
            {
                //二人回し時に会場処理にあるデッキ名を隠す
                UiCardList.SetDeckName(string.Empty);
            }
            else
            {
                UiCardList.SetDeckName(deckName);
            }

            // The back-key state is captured now; opening card detail forces the back key on, and
            // closing it restores the captured value.
            bool oldBackKeyEnable = GameMgr.GetIns().GetInputMgr().isBackKeyEnable;
            UiCardList.OnCardDetailOpen = delegate ()
            {
                GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;
            };

            UiCardList.OnCardDetailClose = delegate ()
            {
                GameMgr.GetIns().GetInputMgr().isBackKeyEnable = oldBackKeyEnable;
            };

            UiCardList.SetFormat(deck.Format, this.ConventionDeckList);
            UiCardList.SetClan((CardBasePrm.ClanType)deck.GetDeckClassID());
            // The asset list is derived from the deck's card IDs, and this coroutine keeps it
            // until DeckViewClose or a close request frees it.
            _loadCardAssetList = UiCardList.GetLoadFileList(deckList as List<int>);
            //必要なカードアセットを読みこむ
            yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(_loadCardAssetList, null));
            _finishLoadCardAsset = true;

            // デッキビューを閉じる時はカードもデッキも読み込みを止める
            if (_deckViewCloseRequest)
            {
                // A close request arrived during the load: the overlay closes and the freshly
                // loaded assets are freed here, because DeckViewClose skipped them while loading
                // was unfinished.
                UIManager.GetInstance().closeInSceneCenterLoading(true, false);
                Toolbox.ResourcesManager.RemoveAssetGroup(_loadCardAssetList);
                _loadCardAssetList = null;
                _existLoadCoroutine = false;
                yield break;
            }

            if (ConnectController == null)
            {
                _existLoadCoroutine = false;
                yield break;
            }

            // Two-pick decks are sorted by the card manager before the list items are added in
            // that order.
            if (ConnectController.IsTwoPick == true)
            {
                deckList = UIManager.GetInstance().getUIBase_CardManager().SortIDList(deckList);
            }
            foreach (int cardID in deckList)
            {
                UiCardList.addScrollItem(cardID);
            }

            //必ずコルーチンの最後にfalseにすること！
            yield return null;    //レンダリング再生成のUpdateサイクル1（リセットをお願いする）

            // ローディング中にデッキビューを閉じる時は表示処理を抜ける
            if (_deckViewCloseRequest)
            {
                // A close request during the extra frame ends without showing the list; the assets
                // were already freed by DeckViewClose, since loading had finished.
                UIManager.GetInstance().closeInSceneCenterLoading(true, false);
                _existLoadCoroutine = false;
                yield break;
            }

            UiCardList.SetActive(true);
            UIManager.GetInstance().closeInSceneCenterLoading(true, false);
            _existLoadCoroutine = false;
        }

        /// <summary>Footerと戻るボタンを押物化にする</summary>
        /// <param name="in_Enable">押物化に出来るかどうか</param>
        protected void SetFooterBackBtnEnable(bool in_Enable)
        {
            // Applies the same enabled state to every footer button and to the top-bar back
            // button; TopBar must already exist, so this needs Initialize to have run.
            var footer = UIManager.GetInstance()._Footer;
            for (int i = 0; i < footer._underButtons.Length; i++)
            {
                footer.SetButtonEnableColorChange(i, in_Enable);
            }

            this.TopBar.SetBackButtonEnable(in_Enable);
        }

        /// <summary>会場戦、ルーム対戦等の通信エラーが出ないダイアログを表示するだけのもの</summary>
        ///  <param name="title">ダイアログのタイトル</param>
        ///  <param name="msg">ダイアログのテキスト</param>
        ///  <param name="setObject">ダイアログのボタンの位置（いらなければnull）</param>
        ///  <returns>生成したダイアログの情報</returns>
        public DialogBase CreateDialog(string title, string msg, GameObject setObject = null)
        {
            // Every room dialog goes through here, so opening one closes all the others first,
            // including subclass dialogs.
            CloseAllDialog();
            return RoomConnectController.RoomDialog.CreateDialog(title, msg, setObject);
        }
        #endregion

        #region Event Handler

        /// <summary>コメント集を表示する</summary>
        public void OnBtnShowComments(GameObject g)
        {
            // Builds the comment picker. Button n is bound to emote id n and labelled COMMENT[n],
            // so the prefab needs children named Button0 through Button5. emoteId is copied per
            // pass because the for-loop variable is one variable shared by every closure.
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            GameObject setObject = GameObject.Instantiate(m_commentDialog);
            DialogBase dialog = CreateDialog(Data.SystemText.Get("RoomBattle_0016"), null, setObject);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            dialog.SetSize(DialogBase.Size.M);

            // 選択フック
            for (int loop = 0; loop < COMMENT.Length; loop++)
            {
                UIButton uiButton = setObject.transform.Find("Button" + loop).GetComponent<UIButton>();
                UILabel uiLabel = uiButton.transform.Find("Label").GetComponent<UILabel>();

                int emoteId = loop;
                UIEventListener.Get(uiButton.gameObject).onClick += delegate (GameObject obj)
                {
                    dialog.Close();
                    // Only sends the emote; the own-side bubble and saved id are updated by the
                    // own.OnEmote handler from AttachEvent.
                    ConnectController.OwnCtrl.Emote(emoteId);
                };

                uiLabel.text = COMMENT[loop];
            }
        }

        /// <summary>ステージ選択開く</summary>
        public void OnBtnStageSelect(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            var gameObject = GameObject.Instantiate(_stageSelectPrefab);
            SystemText systemText = Data.SystemText;

            var dialog = this.CreateDialog(systemText.Get("Common_0021"), null, gameObject);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

            // Keeps a reference to the open stage dialog in StageSelectDialog.
            this.StageSelectDialog = dialog;
        }

        /// <summary>キックボタン</summary>
        public void KickButtonCallBack()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            DialogBase dialog = CreateDialog(Data.SystemText.Get("RoomBattle_0043"), Data.SystemText.Get("RoomBattle_0044"));
            // The kick is sent only when the dialog's first button is pressed.
            dialog.onPushButton1 = delegate ()
            {
                //対戦相手キック
                ConnectController.OwnCtrl.KickRoom();
            };
        }

        /// <summary>招待ボタン</summary>
        public void OnPushInviteFriend()
        {
            RoomInviteFriendClass.OnInviteFriendButton();
        }

        /// <summary>招待取消ボタン押下</summary>
        public void FriendInviteCancel()
        {
            RoomInviteFriendClass.OnClickInviteCancel();
        }

        /// <summary>フレンド申請</summary>
        public void FriendApplyButtonCallBack()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // Builds the friend request target from the opponent's current data, using
            // HighFormatRank as the rank.
            Friend.PlayerData target = default(Friend.PlayerData);
            target.ViewerId = ConnectController.OppoCtrl.Target.ViewerId;
            target.EmblemId = ConnectController.OppoCtrl.Target.Emblem;
            target.DegreeId = ConnectController.OppoCtrl.Target.Degree;
            target.Country = ConnectController.OppoCtrl.Target.Country;
            target.Rank = ConnectController.OppoCtrl.Target.HighFormatRank;
            target.Name = ConnectController.OppoCtrl.Target.Name;
            FriendTaskClass.Init(target, this.RoomResourcePathList);
        }

        /// <summary>ダイアログを作成して、生成してシーンを変える</summary>
        /// <param name="in_NextScene">次のシーン情報</param>
        /// <param name="in_Param">次のシーンに持たせるParam</param>
        /// <param name="in_MoveCallBack">シーン移動以外の処理を行いたければここを使おう</param>
        public void CreateChangeSceneDialog(
            UIManager.ViewScene in_NextScene
            , UIManager.ChangeViewSceneParam in_Param = null
            , Action in_MoveCallBack = null)
        {
            //テキストデータを読み込む
            SystemText systemText = Data.SystemText;

            CloseAllDialog();

            // Owner and guest confirm dialogs use different texts. Confirming leaves the room
            // through ExitOrRelease with ChangeViewScene as the scene-change step, then calls
            // in_MoveCallBack at once, before the network exit has finished and before the scene
            // changes.
            if (ConnectController.Mode == RoomConnectController.eMODE.OWNER)
            {
                DialogBase dialog = CreateDialog(systemText.Get("RoomBattle_0025"), systemText.Get("RoomBattle_0034"));
                dialog.SetButtonText(systemText.Get("RoomBattle_0038"));
                dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
                dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
                dialog.onPushButton1 = delegate ()
                {
                    ExitOrRelease(
                        UIManager.GetInstance().ChangeViewScene
                        , in_NextScene
                        , in_Param);

                    if (in_MoveCallBack != null)
                    {
                        in_MoveCallBack();
                    }
                };
            }
            else
            {
                DialogBase dialog = CreateDialog(systemText.Get("RoomBattle_0035"), systemText.Get("RoomBattle_0036"));
                dialog.SetButtonText(systemText.Get("RoomBattle_0037"));
                dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
                dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
                dialog.onPushButton1 = delegate ()
                {
                    ExitOrRelease(
                        UIManager.GetInstance().ChangeViewScene
                        , in_NextScene
                        , in_Param);
                    if (in_MoveCallBack != null)
                    {
                        in_MoveCallBack();
                    }
                };
            }
        }

        /// <summary>準備信号送信（継承先用のUI部分送信）</summary>
        protected virtual void SendReady()
        {
            // Blocked once the room is ready or matching has started, so no ready is sent after
            // the handoff.
            if (this.IsRoomReadyComplete)
            {
                return;
            }

            ConnectController.OwnCtrl.Ready();
        }

        /// <summary>準備ボタン</summary>
        public void OnBtnReady(GameObject g)
        {
            if (this.IsRoomReadyComplete)
            {
                return;
            }

            // Sends ready to the network, plays the sound, updates the local UI through
            // SetReady(true), then calls the subclass hook.
            SendReady();

            // 効果音
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            SetReady(true);
            OnClickReadyButton();
        }

        /// <summary>準備キャンセルボタン</summary>
        private void OnBtnCancelReady(GameObject g)
        {
            // Same test as IsRoomReadyComplete. The cancel sound plays only with an opponent
            // present, and the local UI changes before the network cancel is sent.
            if (_isRoomReady || _isMatchingStart)
            {
                return;
            }

            // 効果音
            if (this.IsExistOppo)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL);
            }

            // 反映
            SetReady(false);
            ConnectController.OwnCtrl.CancelReady();
            OnClickCancelReadyButton();
        }

        /// <summary>準備キャンセルボタンが暫くの間押せなくするコルーチン</summary>
        private IEnumerator WaitCancelReadyCoroutine()
        {
            // Greys the cancel button and waits until the summed frame time exceeds
            // WAIT_CANCEL_READY_TIME; because the loop test is <=, at 60 frames per second that
            // takes about 61 frames.
            float timer = 0.0f;
            UIManager.SetObjectToGrey(m_btnCancelReady.gameObject, true);
            while (timer <= WAIT_CANCEL_READY_TIME)
            {
                timer += Time.deltaTime;
                yield return null;
            }
            UIManager.SetObjectToGrey(m_btnCancelReady.gameObject, false);
        }
        #endregion

        #region unity method

        /// <summary>
        /// Seconds of idle time counted in Update; reset to 0 in Setup.
        /// </summary>
        private float _timer;
        /// <summary>
        /// Enables the idle timeout; set in Setup and cleared on timeout, in ExitOrRelease and in
        /// OnRoomReady.
        /// </summary>
        private bool _timeoutFlg;

        /// <summary>タイムアウトで抜けることが出来る時間(30分)</summary>
        private const float TIMEOUT_TIME = 30.0f * 60.0f; 

        /// <summary>更新</summary>
        private void Update()
        {
            // Runs only until matching starts. A pending room-ready waits for both the view-ready
            // callback and the end of any deck-view load before OnRoomReady; otherwise every role
            // except VISITOR counts idle time. After 1800 seconds (30 * 60) the player leaves the
            // room with no scene change, and onDestroyEnd shows a dialog whose close goes to
            // MyPage. The shared room dialog is redisplayed every frame at the end.
            if (_isMatchingStart == false)
            {
                if (_isRoomReady)
                {
                    // ルームの準備完了
                    if (_isFinishReadyViewScene && _existLoadCoroutine == false)
                    {
                        this.OnRoomReady();
                    }
                }
                else
                {
                    //ルーム内で生存している場合はタイムアウト計算
                    if (ConnectController != null && ConnectController.Mode != RoomConnectController.eMODE.VISITOR && _timeoutFlg)
                    {
                        _timer += RealTime.deltaTime;
                        // Example: with _timer at 1799.99 and a 0.02-second frame it reaches
                        // 1800.01 and fires once, because _timeoutFlg is cleared in the same step.
                        if (_timer >= TIMEOUT_TIME)
                        {
                            _timeoutFlg = false;
                            IsTimeoutRelease = true;

                            // 自分がルームから抜ける
                            this.ExitOrRelease(null, UIManager.ViewScene.MyPage, null, delegate ()
                                {
                                    //ダイアログのタイトル
                                    string przDialogTitle = Data.SystemText.Get("Common_0021");

                                    //ダイアログのテキスト
                                    string przDialogText = Data.SystemText.Get("RoomBattle_0026");

                                    DialogBase examDialog = this.CreateDialog(przDialogTitle, przDialogText);
                                    examDialog.OnClose = delegate ()
                                    {
                                        UIManager.GetInstance().ChangeViewScene(
                                            UIManager.ViewScene.MyPage
                                            , this.CreateBackSceneParam());
                                    };
                                });
                        }
                    }
                }
            }

            //打ち切れているダイアログ処理が残っていたらTimeoutで表示する。
            //大抵ボタン情報がすでに使えない状態になって前に進めなくなるからここで強制的に仕切り直す。
            RoomConnectController.RoomDialog.DispDialog();
        }
        #endregion

        #region ルームが揃った時
        /// <summary>ルーム完了したフラグを立てる、Update内でこの関数を呼んでいる</summary>
        private void OnRoomReady()
        {
            // Handoff from lobby to matching, called by Update: stops the timeout, closes every
            // dialog including the network error dialog, and stops friend dialogs before the alive
            // check stops and the matching overlay appears.
            _timeoutFlg = false;
            CloseAllDialog();
            NetworkUI.GetInstance().CloseErrorDialog();
            FriendTaskClass.DialogStop();

            // Two-pick watchers are switched to the two-pick battle type.
            if (this.Rule == RoomConnectController.eRule.TwoPick && ConnectController.IsWatch)
            {
                //観戦者は自動的に二人回しで観戦できるようにしておく
                GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.ROOMTWOPICK;
            }

            //アライブ停止
            _roomConnectChecker.StopAlive();

            //ローディング強制設定
            UIManager.GetInstance().createInSceneLoadingMatching(true, false);
            UIManager.GetInstance().closeInSceneLoading(true);

            //デッキデータを渡す処理
            int playerClassId = GameMgr.GetIns().GetDataMgr().GetPlayerClassId();
            // The selected class, deck and default-deck flag go to the matching object, after the
            // card master use type is set from the room's Format snapshot; the controller's OnAck
            // callback is then cleared.
            int useDeckId = GameMgr.GetIns().GetDataMgr().GetSelectDeckId();
            bool isDefaultDeck = GameMgr.GetIns().GetDataMgr().GetSelectDefDeck();
            //CardMasterの検索対象を決める
            CardMaster.UseType cardMasterUseType = this.Format != Format.PreRotation ? CardMaster.UseType.Default : CardMaster.UseType.PreRotation;
            CardMaster.SetBattleCardMasterUseType(cardMasterUseType);
            _matchingInstance.FirstSetting(playerClassId, useDeckId, isDefaultDeck);

            //マッチング前に接続の最後の通知つなぎの処理を必ず切る
            ConnectController.NetworkAgent.OnAck = null;

            // Swapping the flags stops Update from calling this again while IsRoomReadyComplete
            // stays true.
            _isRoomReady = false;
            _isMatchingStart = true;

            OnMatchingStart();
        }
        #endregion

        #region 先手後手変更ボタン

        private void OnClickFirstTurnChange(GameObject obj)
        {
            // Sends the next first-turn mode through the own controller and marks a response as
            // pending, which greys the button until UpdateFirstTurnSetting receives a turn.
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            if (ConnectController == null)
            {
                return;
            }

            // This cycles to the next first-turn mode. When the increment reaches MAX
            // it wraps to RANDOM, so the order depends on how the enum values are declared.
            int nextMode = (int)ConnectController.FirstTurnType + 1;
            if (nextMode == (int)RoomConnectController.FirstTurn.MAX)
            {
                nextMode = (int)RoomConnectController.FirstTurn.RANDOM;
            }

            PlayerControllerForOwn rule = (PlayerControllerForOwn)ConnectController.OwnCtrl;
            if (rule != null)
            {
                rule.FirstTurnSelect(nextMode);
                this._isFirstTurnResponseWait = true;
                this.RefreshEnableFirstTurnChange();
            }
        }

        public void UpdateFirstTurnSetting(RoomConnectController.FirstTurn turn)
        {
            // Any received turn ends the pending wait, whether or not it is the requested one.
            if (this._isFirstTurnResponseWait)
            {
                this._isFirstTurnResponseWait = false;
                this.RefreshEnableFirstTurnChange();
            }

            // INVALID permanently disables first-turn changing for this instance. Nothing in this
            // class sets _isEnableFirstTurnButton back to true except Initialize.
            if (turn == RoomConnectController.FirstTurn.INVALID)
            {
                // 基本ありえない
                this._isEnableFirstTurnButton = false;
                return;
            }

            if (_firstTurnLabel == null)
            {
                return;
            }

            SystemText systemText = Data.SystemText;
            switch (turn)
            {
                case RoomConnectController.FirstTurn.OWNER_FIRST_TURN:
                case RoomConnectController.FirstTurn.OWNER_SECOND_TURN:
                    {
                        bool isFirst = turn == RoomConnectController.FirstTurn.OWNER_FIRST_TURN;
                        // Turn values are from the owner's side, so a visitor flips them: for
                        // OWNER_FIRST_TURN the owner gets isFirst true and the Battle_0430 text,
                        // while a visitor gets isFirst false and Battle_0431.
                        if (this.OwnRole == RoomConnectController.eMODE.VISITOR)
                        {
                            isFirst = !isFirst;
                        }

                        if (isFirst)
                        {
                            _firstTurnLabel.text = systemText.Get("Battle_0430");
                        }
                        else
                        {
                            _firstTurnLabel.text = systemText.Get("Battle_0431");
                        }
                    }
                    break;
                // RANDOM has its own text; any value not listed in this switch leaves the label as
                // it was.
                case RoomConnectController.FirstTurn.RANDOM:
                    _firstTurnLabel.text = systemText.Get("RoomBattle_0102");
                    break;
            }
        }

        public void RefreshEnableFirstTurnChange()
        {
            // Only the owner with both buttons and a valid turn gets past this check. The button
            // is usable only when neither player is ready and no change request is pending;
            // greying the change button and toggling the background's BoxCollider apply that state
            // to both click targets, so the background needs a BoxCollider.
            if (this._isEnableFirstTurnButton == false)
            {
                return;
            }

            bool enable = true;
            if (this.IsReady)
            {
                enable = false;
            }

            if (ConnectController != null
                && ConnectController.OppoCtrl.Target.IsReady)
            {
                enable = false;
            }

            if (this._isFirstTurnResponseWait)
            {
                enable = false;
            }

            if (_firstTurnChangeButton != null)
            {
                UIManager.SetObjectToGrey(_firstTurnChangeButton.gameObject, !enable);
            }

            if (_firstTurnChangeButtonBG != null)
            {
                BoxCollider boxCollider = _firstTurnChangeButtonBG.gameObject.GetComponent<BoxCollider>();
                boxCollider.enabled = enable;
            }
        }
        #endregion

        #region ルーム内で使う共通処理

        /// <summary>再接続等類の復旧の準備が完了しているかどうか</summary>
        public static void OnAlreadySetup()
        {
            // Static hook for other screens: makes the next Setup take SetupReturnFromBattle
            // instead of SetupFirstOnly.
            _isReturnFromBattle = true;
        }

        /// <summary>対象相手の表示用情報登録</summary>
        /// <param name="isOwner"></param>
        /// <param name="name"></param>
        /// <param name="Emblem"></param>
        /// <param name="degree"></param>
        /// <param name="contry"></param>
        /// <param name="rank"></param>
        /// <param name="isOfficialUser"></param>
        /// <param name="highFormatRank"></param>
        public static void SettingOpponentDispData(bool isOwner,
            string name, long Emblem, int degree, string contry, int rank, bool isOfficialUser, int highFormatRank)
        {
            // Saves the opponent's display data across the battle scene: a RoomOwner when the
            // opponent is the owner, otherwise a RoomVisitor. SetupReturnFromBattle copies these
            // fields back, and Setup clears the field near its end.
            if (isOwner)
            {
                saveOpponentData = new RoomOwner();
            }
            else
            {
                saveOpponentData = new RoomVisitor();
            }

            saveOpponentData.Name = name;
            saveOpponentData.Emblem = Emblem;
            saveOpponentData.Degree = degree;
            saveOpponentData.Country = contry;
            saveOpponentData.Rank = rank;
            saveOpponentData.IsOfficialUser = isOfficialUser;
            saveOpponentData.HighFormatRank = highFormatRank;
        }

        /// <summary>相対してる相手の表示用情報無しで初期化</summary>
        public static void ResetOpponentData()
        {
            saveOpponentData = null;
        }

        #endregion

        #region イベントの登録

        // イベント系↓
        // 登録操作はActionの登録使えば後天的な登録や要削除も可能
        // delegateよりもActionが好ましい


        /// <summary>イベントの登録</summary>
        private void AttachEvent()
        {
            // Assigns every player event handler once per instance. Handlers are assigned rather
            // than added, so each replaces whatever the player target held.
            if (this._isEventSetting)
            {
                return;
            }
            this._isEventSetting = true;

            Player own = ConnectController.OwnCtrl.Target;
            if (ConnectController.IsWatch)
            {
                // Watchers have no ready flow, so the start-battle notice goes straight to the
                // matching object's GotoBattle after a trace log is sent.
                own.OnStartBattle = () => 
                {
                    if (ConnectController.IsWatch)
                    {
                        LocalLog.SendLastTraceLog();
                    }
                    _matchingInstance.GotoBattle();
                };
            }

            // 自分が準備する通知が来た時
            own.OnReady = delegate ()
            {
                // 自分が準備を解除した
                OnPlayerEventOwnReady();
            };

            // 自分が準備解除する通知が来た時
            own.OnCancelReady = delegate ()
            {
                // 自分が準備を解除した
                OnPlayerEventOwnReadyCancel();
            };

            // 自分が強制退出する通知が来たとき
            own.OnKickRoom = delegate ()
            {
                // Kicked: the opponent is marked gone, the own ready is cancelled on the network,
                // dialogs are closed, and a new dialog explains the kick, using the
                // opponent-disconnect text when the connection checker reports one.
                if (ConnectController != null)
                {
                    // 相手が退室した
                    this.SetExistOpponent(false);

                    // 自分の準備を解除
                    ConnectController.OwnCtrl.CancelReady();

                    SystemText systemText = Data.SystemText;

                    // サウンド再生
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_ROOM_OUT);

                    // ダイアログを閉じる
                    this.CloseAllDialog();

                    //ダイアログのテキスト
                    string przDialogText;
                    if (_roomConnectChecker.IsDispOpponentDisconnect)
                    {
                        przDialogText = systemText.Get("RoomBattle_0048");
                    }
                    else
                    {
                        przDialogText = systemText.Get("RoomBattle_0045");
                    }

                    // ダイアログ生成
                    this.CreateDialog(systemText.Get("Common_0021"), przDialogText);

                    // 自分がキックされた時の処理を行う
                    this.OnPlayerEventOwnKick();

                    this.RefreshEnableFirstTurnChange();
                }
            };

            // 自分がルーム退出通知が来たとき(回線却下による度外視を含む)
            own.OnExitRoom = delegate ()
            {
                // The exit dialog appears only for a visitor whose checker flags a disconnect, or
                // when the controller reports a self disconnect; other exit notices are not
                // handled here.
                if ((ConnectController.Mode == RoomConnectController.eMODE.VISITOR
                    && this._roomConnectChecker.IsDispOpponentDisconnect)
                    || (ConnectController.Mode == RoomConnectController.eMODE.VISITOR &&
                        this._roomConnectChecker.IsSelfOpponentDisconnect)
                    || ConnectController.IsDisconnectSelf)
                {
                    DialogBase ExitDialog = ReleaseNetworkAndCreateExitDialog(Data.SystemText.Get("Common_0021"), Data.SystemText.Get("RoomBattle_0049"));
                    SettingDialogCloseToGoHome(ExitDialog);
                }
            };

            // 強制的に部屋が閉鎖される通知が来た時(現在大量の強制退出が行われている時のみ)
            own.OnForceCloseRoom = delegate ()
            {
                // Server-forced close: the network is released along with the dialog, and closing
                // it runs ForceCloseRoom.
                DialogBase ExitDialog = this.ReleaseNetworkAndCreateExitDialog(Data.SystemText.Get("Common_0021"), Data.SystemText.Get("RoomBattle_0026"));
                ExitDialog.OnClose = delegate ()
                {
                    this.ForceCloseRoom();
                };
            };

            // 自分がエモート受信する通知が来た時
            own.OnEmote = delegate (int id)
            {
                // 効果音
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                PlayerCommentChange(id);
                // Storing the id lets SetupCommentRestore show it again and resend it after a
                // battle.
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_EMOTE_MINE, id);
                _lastSendComment = id;
            };

            // 自分がルーム解散される通知が来た時
            own.OnCloseRoom = null;

            own.OnFirstTurn = delegate (RoomConnectController.FirstTurn turn)
            {
                // Both first-turn notices update the label and save the int value that
                // SetupReturnFromBattle reads back.
                this.UpdateFirstTurnSetting(turn);
                PlayerPrefsWrapper.SetValue(
                    PlayerPrefsWrapper.ROOM_MATCH_OWNER_IS_FIRST_TURN,
                    (int)turn);
            };



            // 相手が入室通知を受け取ったとき
            Player opp = ConnectController.OppoCtrl.Target;

            // 相手が準備する通知が来た時
            opp.OnReady = delegate ()
            {
                // 相手が準備を解除した
                OnPlayerEventOpponentReady();

                //先後の文
                this.RefreshEnableFirstTurnChange();
            };

            // 相手が準備解除する通知が来た時
            opp.OnCancelReady = delegate ()
            {
                // 相手が準備を解除した
                OnPlayerEventOpponentReadyCancel();

                //先後の文
                this.RefreshEnableFirstTurnChange();
            };

            // 相手がデッキを見る通知が来たとき
            opp.OnSelectDeckOpen = delegate ()
            {
                // 相手が準備を解除した
                OnPlayerEventOpponentSelectDeckOpen();
            };

            // 相手が入室通知を受け取ったとき
            opp.OnEnterRoom = delegate ()
            {
                // Entry steps run for every role except VISITOR.
                if (ConnectController.Mode != RoomConnectController.eMODE.VISITOR)
                {
                    // 相手が参加した
                    this.SetExistOpponent(true);
                    this.EnemyCommentReset();
                    PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_EMOTE_ENEMY, -1);

                    // 準備済みで相手が入室した場合 準備を解除する
                    if (this.IsReady)
                    {
                        // Being ready when someone enters cancels the own ready on the network.
                        ConnectController.OwnCtrl.CancelReady();
                    }

                    // サウンド再生
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_ROOM_IN);

                    // 以前のコメントを送信
                    if (_lastSendComment != -1)
                    {
                        // The newcomer has not received earlier emotes, so the last own emote is
                        // sent again.
                        ConnectController.OwnCtrl.Emote(_lastSendComment);
                    }

                    SetEnemyWinCount(0);


                    OnPlayerEventOpponentEnterRoom();
                }


                //フレンド状態情報保存
                if (ConnectController.OwnCtrl as PlayerControllerForOwn != null)
                {
                    // Friend and guild flags are saved as 0 or 1 so SetupReturnFromBattle can
                    // restore them with GetBool; this runs only when the own controller is a
                    // PlayerControllerForOwn.
                    PlayerPrefsWrapper.SetValue(
                        PlayerPrefsWrapper.ROOM_MATCH_ENEMY_IS_FRIEND,
                        ConnectController.OppoCtrl.Target.IsFriend == false ? 0 : 1);
                    PlayerPrefsWrapper.SetValue(
                        PlayerPrefsWrapper.ROOM_MATCH_ENEMY_IS_SAME_GUILD,
                        ConnectController.OppoCtrl.Target.IsSameGuildMember == false ? 0 : 1);
                    PlayerPrefsWrapper.SetValue(
                        PlayerPrefsWrapper.ROOM_MATCH_ENEMY_IS_JOIN_GUILD,
                        ConnectController.OppoCtrl.Target.IsJoinGuild == false ? 0 : 1);
                }
            };

            // 相手が退出通知を受け取ったとき
            opp.OnExitRoom = delegate ()
            {
                // 部屋主が接続状態に無ければ処理しない
                if (ConnectController == null)
                {
                    // With no controller the notice is dropped.
                    return;
                }

                //ダイアログのタイトル
                string przDialogTitle = Data.SystemText.Get("Common_0021");

                //ダイアログのテキスト
                string przDialogText = Data.SystemText.Get("RoomBattle_0048");

                // 相手が退室した
                this.SetExistOpponent(false);

                // 相手が退出した以上、準備完了は取り消す
                ConnectController.OwnCtrl.CancelReady();

                // ダイアログ生成
                this.CreateDialog(przDialogTitle, przDialogText);

                // 相手の退場に対する処理
                this.OnPlayerEventOpponentExit();

                this.RefreshEnableFirstTurnChange();

                // サウンド再生
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_ROOM_OUT);
            };

            // 相手がキックされた時
            opp.OnKickRoom = delegate ()
            {
                // ローディング解除してダイアログ全て閉じて部屋から安全に抜ける
                UIManager.GetInstance().closeInSceneCenterLoading(true, false);
                // The exit dialog waits until any dialog loading has finished, so no half-loaded
                // dialog stays over it; CardDetail is destroyed afterwards.
                StartCoroutine(
                    this.CloseAllDialogWaitDialogLoading(delegate ()
                    {
                        DialogBase ExitDialog = ReleaseNetworkAndCreateExitDialog(Data.SystemText.Get("Common_0021"), Data.SystemText.Get("RoomBattle_0046"));
                        SettingDialogCloseToGoHome(ExitDialog);

                        //デッキビューリストの中身削除する。
                        GameObject.Destroy(CardDetail.gameObject);
                    })
                );
            };

            // 部屋解散通知を受け取ったとき
            opp.OnCloseRoom = delegate ()
            {
                // 相手が退室した
                this.SetExistOpponent(false);

                // ローディング解除してダイアログ全て閉じて部屋から安全に抜ける
                UIManager.GetInstance().closeInSceneCenterLoading(true, false);
                // Same wait before the exit dialog, then the subclass OnCloseRoom hook.
                StartCoroutine(
                    this.CloseAllDialogWaitDialogLoading(delegate ()
                    {
                        DialogBase ExitDialog = ReleaseNetworkAndCreateExitDialog(Data.SystemText.Get("Common_0021"), Data.SystemText.Get("RoomBattle_0026"));
                        SettingDialogCloseToGoHome(ExitDialog);
                        this.OnCloseRoom();
                    })
                );
            };

            // 強制的に部屋を閉鎖する通知が来た時
            opp.OnForceCloseRoom = delegate ()
            {
                DialogBase ExitDialog = this.ReleaseNetworkAndCreateExitDialog(Data.SystemText.Get("Common_0021"), Data.SystemText.Get("RoomBattle_0026"));
                ExitDialog.OnClose = delegate ()
                {
                    this.ForceCloseRoom();
                };
            };

            // 相手のエモート通知を受け取ったとき
            opp.OnEmote = delegate (int id)
            {
                // Saved before display so a later Setup can restore it.
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_EMOTE_ENEMY, id);

                // コメントの値を変更
                EnemyCommentChange(id);
            };

            opp.OnFirstTurn = delegate (RoomConnectController.FirstTurn turn)
            {
                this.UpdateFirstTurnSetting(turn);
                PlayerPrefsWrapper.SetValue(
                    PlayerPrefsWrapper.ROOM_MATCH_OWNER_IS_FIRST_TURN,
                    (int)turn);
            };

            // ルーム準備完了通知を受け取ったとき
            opp.OnRoomReady = delegate ()
            {
                // Only raises the flag and clears stocked outgoing data; Update performs the
                // handoff once the view is ready and no deck view is loading.
                _isRoomReady = true;

                // 接続キューをクリア
                ConnectController.NetworkAgent.ClearStockEmitData();
            };

            // Subclass handlers are attached after every base handler is in place.
            AttachPlayerEvent();
        }
        #endregion

        #region ダイアログ読み込み中のスクリーンチェンジの嵌り防止

        /// <summary>
        /// ダイアログ読み込みが未完了の場合戻れないようにする<br/>
        /// カードリスト表示時にOFFにする[疑似的なローディングアニメーション]<br/>
        /// ダイアログを開く時にOFFにする[デッキダイアログ]<br/>
        /// デフォ設定で使っておいて問題ない[ダイアログ]<br/>
        /// が理想、むしろじゃぁいつまでならダイアログ開いてよくて終わったら何をしてくれれば良いか教えてくれ<br/>
        /// </summary>
        private bool _isDialogLoading;

        /// <summary>実行中の場合のみ使ってくれ</summary>
        public static void StartDialogLoading()
        {
            // Acts on the current instance only and does nothing when none exists.
            if (GetInstance() != null) { GetInstance()._isDialogLoading = true; }
        }

        /// <summary>必ずロードが終わった後の処理に実行しろ</summary>
        public static void FinishDiloagLoading()
        {
            if (GetInstance() != null) { GetInstance()._isDialogLoading = false; }
        }

        /// <summary>myPageTop実行中の一番確実な方法</summary>
        public IEnumerator CloseAllDialogWaitDialogLoading(Action onFinish)
        {
            // Polls each frame while a dialog is loading, then closes every dialog and calls
            // onFinish; onFinish waits for as long as the flag stays set.
            while (_isDialogLoading)
            {
                yield return null;
            }

            CloseAllDialog();
            EventExtension.Call(onFinish);
        }

        #endregion

        #region 会場戦

        /// <summary> 会場戦のデッキリストをセット </summary>
        /// <param name="deckList"></param>
        public void OnReceiveConventionDeckList(ConventionDeckList deckList)
        {
            // The stored list is passed to UiCardList.SetFormat whenever a deck view opens.
            this.ConventionDeckList = deckList;
        }

        #endregion

        #region 外部呼び出しで終了させたい時用に実装

        /// <summary>デバッグ用のなんかこう何らかの何かであれで強制初期化を行う</summary>
        public static void OnSoftwareReset()
        {
            // Resets only the static session state used for a return; ConnectController and its
            // network are left as they are.
            saveOpponentData = null;
            _isReturnFromBattle = false;
            _matchingInstance = null;
        }
        #endregion

        #region サーバがダウンしているので接続できません。（強制的にゲームを抜けさせるダイアログ）

        /// <summary> サーバがダウンしているので接続できません。（強制的にゲームを抜けさせるダイアログ）</summary>
        public static void ExitFailuredErrorDialog()
        {
            // Static and independent of any room instance: a closable dialog with a back-to-title
            // button, drawn at panel depth 5000.
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(true);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(Data.SystemText.Get("ErrorHeader_0014"));
            dialog.SetText(Data.SystemText.Get("Error_0014"), false);
            dialog.AddButton(DialogBase.ButtonType.BackToTitle, true);
            dialog.SetPanelDepth(5000);
            dialog.SetFadeButtonEnabled(false); // 背景押しても閉じない
        }

        #endregion

    }
}
