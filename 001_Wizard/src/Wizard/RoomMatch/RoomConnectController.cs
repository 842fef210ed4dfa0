/*
 * Drives the connection sequence of a room match for an owner, visitor or watcher: it builds the
 * player controllers, asks the room server to create or enter the room, opens a real-time network
 * agent, then sets up the room battle, raising OnConnectDone when every stage passes. Each stage
 * puts Result back to IDLE and polls it every frame until something assigns a non-IDLE value;
 * where InitResultCheck has armed it, a 10-second timer can force TIMEOUT. _ResultCheck turns a
 * failed Result into an error dialog whose close action resets to the title, goes home, or exits
 * the room. ConnectRecoveryRoom and ReSetConnectCoroutine run variants of the same staged waits,
 * for resuming an interrupted battle and for re-creating the room. The constructor registers the
 * instance in the static RoomBase.ConnectController and replaces the static RoomDialog, while
 * static helpers map server room types and rules to deck counts, battle types and matching APIs.
 */
using Cute;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Wizard;

namespace Wizard.RoomMatch
{
    public class RoomConnectController
    {
        /// <summary>
        /// セットアップのタイムアウト時間.
        /// </summary>
        private const float TIMEOUT_SEC = 10.0f;

        public enum FirstTurn
        {
            INVALID,
            RANDOM,
            OWNER_FIRST_TURN,
            OWNER_SECOND_TURN,
            MAX,
        }

        /// <summary>
        /// Chooses what closing the error dialog in _ResultCheck does. CALL_ACTION runs the
        /// supplied callback if there is one, GO_HOME runs _GoHome, and GO_TITLE calls
        /// SoftwareReset.exec.
        /// </summary>
        private enum RoomSetupErrorAction
        {
            CALL_ACTION,
            GO_HOME,
            GO_TITLE,
        }

        /// <summary>
        /// Raised at the end of Create, ConnectRecoveryRoom and ReSetConnectCoroutine once their
        /// last check passes; an early yield break skips it.
        /// </summary>
        public event Action OnConnectDone;
        public enum eMODE
        {
            OWNER,
            VISITOR,
            WATCHER
        }
        /// <summary>
        /// IDLE means a stage is still waiting, the negative codes are failures, and SUCCESS (0)
        /// lets the next stage start. The waits only poll for a change away from IDLE, so any
        /// assignment to the public Result ends a wait.
        /// </summary>
        public enum eRESULT
        {
            IDLE = -1,
            TIMEOUT = -2,
            ERROR = -3,
            CONNECT_ERROR = -4,

            SUCCESS = 0,
        }
        public eRESULT Result { get; set; }
        /// <summary>
        /// エラー数ルールのエラーかどうかのフラグ
        /// </summary>
        public bool IsEnterErrorDeckCount { get; set; }
        /// <summary>
        /// ルール
        /// </summary>
        public enum eRule
        {
            None,
            Normal,
            TwoPick,
            TwoPickBackDraft,
            NormalBO3,
            NormalBO5,
            TwoPickQube,        // TwoPick(プレローテ)
            HofMyPageSettingOnly, // 殿堂フォーマットのみ
        }

        /// <summary>
        /// ルームデータ
        /// </summary>
        public class RoomUserData
        {
            /// <summary>
            /// ビューワーID
            /// </summary>
            public int ViewerId { get; set; }
            /// <summary>
            /// 名前
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// 学位ランクID
            /// </summary>
            public int DegreeId { get; set; }
            /// <summary>
            /// 国コード
            /// </summary>
            public string CountryId { get; set; }
            /// <summary>
            /// ランクID
            /// </summary>
            public int Rank { get; set; }
            /// <summary>
            /// エンブレムID
            /// </summary>
            public int EmblemId { get; set; }
            /// <summary>
            /// イベント優勝者Flag
            /// </summary>
            public bool IsOfficialUser { get; set; }

            /// <summary>
            /// ユーザー情報を読み込む
            /// </summary>
            /// <param name="data"></param>
            public void Parse(JsonData data)
            {
                // Each of the seven keys is read by name with no presence check. is_official_user
                // is an integer flag where any non-zero value counts as true, e.g. 2 gives true
                // and 0 gives false.
                ViewerId = data["viewer_id"].ToInt();
                Name = data["name"].ToString();
                DegreeId = data["degree_id"].ToInt();
                CountryId = data["country_code"].ToString();
                Rank = data["rank"].ToInt();
                EmblemId = data["emblem_id"].ToInt();
                IsOfficialUser = data["is_official_user"].ToInt() != 0;
            }
        }

        /// <summary>
        /// Snapshot of a room to resume, filled from server JSON by Parse. Until a successful
        /// Parse, Enable stays false and the fields keep the defaults set in the constructor.
        /// </summary>
        public class RecoverData
        {
            public RecoverData()
            {
                RoomId = 0;
                Rule = eRule.None;
                TournamentId = 0;
                NodeURL = string.Empty;
                // Owner and Guest are created up front so Parse can fill them in place and
                // OpponentUser never returns null.
                Owner = new RoomUserData();
                Guest = new RoomUserData();
            }

            public int RoomId { get; private set; }

            public eRule Rule { get; private set; }

            public int TournamentId { get; private set; }

            public string NodeURL { get; private set; }

            /// <summary>
            /// 生きているか
            /// </summary>
            public bool Enable { get; private set; }

            /// <summary>
            /// ルームの作成者
            /// </summary>
            public RoomUserData Owner { get; private set; }

            /// <summary>
            /// ルームの訪問者
            /// </summary>
            public RoomUserData Guest { get; private set; }

            /// <summary>
            /// オーナーがレディ
            /// </summary>
            public bool IsOwnerReady { get; private set; }

            /// <summary>
            /// 自分以外のプレイヤー
            /// </summary>
            public RoomUserData OpponentUser
            {
                get
                {
                    // The side that carries the local viewer ID is skipped: if the owner is this
                    // player, the guest is returned. Otherwise the owner is returned, which is
                    // also the result when neither ID matches.
                    if (Owner.ViewerId == PlayerStaticData.UserViewerID)
                    {
                        return Guest;
                    }
                    return Owner;
                }
            }

            public void Parse(JsonData data)
            {
                // A non-object payload marks the data disabled and leaves any previously parsed
                // values as they were.
                if (data.GetJsonType() != JsonType.Object)
                {
                    Enable = false;
                    return;
                }

                RoomId = int.Parse(data["room_id"].ToString());
                // The server's numeric room type goes through ServerRuleToRoomRule, so an unknown
                // code yields eRule.None and code 7 yields Normal.
                Rule = ServerRuleToRoomRule(int.Parse(data["room_type"].ToString()));
                TournamentId = int.Parse(data["tournament_id"].ToString());
                NodeURL = data["node_server_url"].ToString();

                Owner.Parse(data["owner"]);
                Guest.Parse(data["visitor"]);

                Enable = true;
            }
        }

        //ルーム作成時に必要な情報一式
        public class InitializeParameter
        {
            /// <summary>
            /// Turn selection defaults to enabled. Every other flag starts false and ConventionInfo
            /// starts null, so IsConvention stays false until ConventionInfo is assigned.
            /// </summary>
            public InitializeParameter(eMODE mode, eRule rule, string roomId, Format format)
            {
                this.RoomId = roomId;
                this.Mode = mode;
                this.Rule = rule;
                this.Format = format;
                this.IsEnableTurnSelect = true;
            }

            public string RoomId { get; private set; }
            public eMODE Mode { get; private set; }
            public eRule Rule { get; set; }
            public Wizard.Format Format { get; private set; }
            public ConventionInfo ConventionInfo { get; set; }
            public bool IsPermitFriendWatch { get; set; }
            public bool IsPermitGuildWatch { get; set; }
            /// <summary>
            /// 大会かどうか
            /// </summary>
            public bool IsConvention { get { return this.ConventionInfo != null; } }
            public bool IsEnableConventionRematch { get; set; }
            /// <summary>
            /// バトル中断からの復帰か
            /// </summary>
            public bool IsReturnFromBattleRecovery { get; set; }
            /// <summary>
            /// 順番指定するかどうか
            /// </summary>
            public bool IsEnableTurnSelect { get; set; }
            public bool IsGuildChatPost { get; set; }
        }

        /// <summary>
        /// ルームID
        /// </summary>
        private string _roomId;
        /// <summary>
        /// Setting RoomID also seeds DisplayRoomID, but only while DisplayRoomID is null or empty.
        /// Assigning "12345" and then "67890" leaves DisplayRoomID at "12345", and a display ID set
        /// explicitly beforehand is kept.
        /// </summary>
        public string RoomID
        {
            get { return _roomId; }
            set {
                _roomId = value;
                if (string.IsNullOrEmpty(DisplayRoomID)) {
                    DisplayRoomID = value;
                }
            }
        }

        /// <summary>
        /// InviteGuildButtonが活性か否か
        /// </summary>
        public bool IsEnableGuildInviteButton { get; set; }
        /// <summary>
        /// ギルドに入っているか
        /// </summary>
        public bool IsJoinGuild { get; set; }

        /// <summary>
        /// ルームID
        /// </summary>
        public string DisplayRoomID { get; set; }

        public RoomBase RoomUIClass { get; set; }
        public Matching MatchingClass { get; set; }
        /// <summary>
        /// Static, so one instance is shared by every controller. Each constructor replaces it with
        /// a new RoomDialog, which Create shows after the room-server stage.
        /// </summary>
        public static RoomDialog RoomDialog { get; set; }

        public bool IsDisconnectSelf { get; set; }

        public RealTimeNetworkAgent NetworkAgent { get; private set; }

        public PlayerController OwnCtrl { get; private set; }
        public List<DeckData> OppoDeckList { get; set; }
        public PlayerController OppoCtrl { get; private set; }

		public OpenRoomBattleGetRecoveryParamTask RecoveryTask{ get; private set; }

        public eMODE Mode { get; private set; }
        public eRule Rule { get; set; }
        public Wizard.Format Format { get; set; }
        public bool isStartBeforeBattle { get; set; }
        /// <summary>
        /// Backing field for FirstTurnType, starting at RANDOM until something assigns another
        /// value.
        /// </summary>
        private FirstTurn _firstTurnType = FirstTurn.RANDOM;
        public FirstTurn FirstTurnType
        {
            get { return _firstTurnType; }
            set { _firstTurnType = value; }
        }

        /// <summary>
        /// Values of the server's room_type field, decoded by ServerRuleToRoomRule.
        /// </summary>
        public const int SERVER_ROOM_TYPE_NORMAL = 1;
        public const int SERVER_ROOM_TYPE_TWOPICK = 2;
        public const int SERVER_ROOM_TYPE_TWOPICK_BACK_DRAFT = 3;
        public const int SERVER_ROOM_TYPE_BO3 = 4;
        public const int SERVER_ROOM_TYPE_BO5 = 5;
        public const int SERVER_ROOM_TYPE_TWOPICK_QUBE = 6;
        public const int SERVER_ROOM_TYPE_HOF = 7;

        public const int ID_NUMBER_OF_DIGIT = 5;
        public const int CONVENTION_ID_NUMBER_OF_DIGIT = 5;

        public int TotalBattleNum;
        public int TotalWatchBattleNum;

        public RecoverData RoomRecoverData { get; set; }

        public bool IsRoomRecovery { get; private set; }

        /// <summary>
        /// 大会か
        /// </summary>
        public bool IsConvention { get; private set; }

        public bool IsGuildChatPost { get; private set; }

        /// <summary>
        /// 大会情報
        /// ※ 相手がルームを作った場合、watch_battle_get_paramで初期化される
        /// </summary>
        public ConventionInfo ConventionInfo { get; private set; }

        public bool IsReadyBeforeRoomRecovery { get; set; }

        /// <summary>
        /// False when the local controller's target reports IsOwner and true otherwise. It reads
        /// OwnCtrl, which InitPlayerController sets, so it must not be used before that call.
        /// </summary>
        public bool IsMultiDeckHistoryClearSoon
        {
            get
            {
                if (OwnCtrl.Target.IsOwner)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// マルチデッキルールかどうか
        /// </summary>
        public bool IsMultiDeckRule
        {
            get { return IsMultiDeck(Rule); }
        }

        /// <summary>
        /// デッキ数
        /// </summary>
        public int DeckCount
        {
            get { return RuleDeckCount(Rule); }
        }

        /// <summary>
        /// Only NormalBO3 and NormalBO5 count as multi-deck, which matches RuleDeckCount returning
        /// more than 1 for exactly these two rules.
        /// </summary>
        public static bool IsMultiDeck(eRule rule)
        {
            switch (rule)
            {
                case eRule.NormalBO3:
                case eRule.NormalBO5:
                    return true;
            }
            return false;
        }

        public static bool IsTwoPickRule(eRule rule)
        {
            return rule == eRule.TwoPick || rule == eRule.TwoPickBackDraft || rule == eRule.TwoPickQube;
        }
        /// <summary>
        /// True for the HoFOnlyMenu or PreRotation format with any rule, or for any of the three
        /// two-pick rules with any format. For example, Normal with PreRotation gives true, while
        /// NormalBO3 with any other format gives false.
        /// </summary>
        public static bool IsShowHighRankRoomRuleFormat(Format format, eRule rule) 
        {
            return format == Format.HoFOnlyMenu || format == Format.PreRotation
                || IsTwoPickRule(rule);
        }

        /// <summary>
        /// ハイランク表示対象フォーマットか
        /// </summary>
        public bool IsShowHighRankFormat
        {
            get
            {
                return IsShowHighRankRoomRuleFormat(Format, Rule);
            }
        }

         public bool IsTwoPick
        {
            get { return IsTwoPickRule(Rule); }
        }

        /// <summary>
        /// NormalBO3 gives 2 and NormalBO5 gives 3. Every other rule, None included, gives 1.
        /// </summary>
        public static int RuleDeckCount(eRule rule)
        {
            switch (rule)
            {
                case eRule.NormalBO3:
                    return 2;

                case eRule.NormalBO5:
                    return 3;

                default:
                    return 1;
            }
        }

        public bool IsTwoPickDraftAPI { get { return IsTwoPickDraftMatchingAPI(Rule); } }

        /// <summary>
        /// Only the back-draft two-pick rule uses the draft matching API; TwoPick and TwoPickQube
        /// do not.
        /// </summary>
        public static bool IsTwoPickDraftMatchingAPI(eRule rule)
        {
            return rule == eRule.TwoPickBackDraft;
        }

        /// <summary>
        /// Inverse of IsTwoPickRule, so None and HofMyPageSettingOnly also count as normal
        /// matching.
        /// </summary>
        public static bool IsNormalMatchingAPI(eRule rule)
        {
            if (IsTwoPickRule(rule))
            {
                return false;
            }
            return true;
        }

        public bool IsWatch
        {
            get { return this.Mode == eMODE.WATCHER; }
        }

        public bool IsPermitFriendWatch
        {
            get;
            private set;
        }

        public bool IsPermitGuildWatch
        {
            get;
            private set;
        }

        public bool IsConventionRematchEnable
        {
            get;
            private set;
        }

        public bool IsEnableTurnSelect
        {
            get;
            private set;
        }


        /// <summary>
        /// Unknown codes leave the result at None, and codes 1 and 7 both give Normal. For example,
        /// 4 gives NormalBO3 and 8 gives None.
        /// </summary>
        public static eRule ServerRuleToRoomRule(int serverRule)
        {
            eRule rule = eRule.None;
            switch (serverRule)
            {
                case SERVER_ROOM_TYPE_NORMAL: rule = eRule.Normal; break;
                case SERVER_ROOM_TYPE_TWOPICK: rule = eRule.TwoPick; break;
                case SERVER_ROOM_TYPE_TWOPICK_BACK_DRAFT: rule = eRule.TwoPickBackDraft; break;
                case SERVER_ROOM_TYPE_TWOPICK_QUBE: rule = eRule.TwoPickQube; break;
                case SERVER_ROOM_TYPE_BO3: rule = eRule.NormalBO3; break;
                case SERVER_ROOM_TYPE_BO5: rule = eRule.NormalBO5; break;
                case SERVER_ROOM_TYPE_HOF: rule = eRule.Normal; break;
            }
            return rule;
        }

        /// <summary>
        /// Back-draft has its own battle type, and TwoPick and TwoPickQube share ROOMTWOPICK. Every
        /// other rule, None included, maps to ROOMBATTLE.
        /// </summary>
        public static DataMgr.BattleType RoomRuleToBattleType(eRule rule)
        {
            switch (rule)
            {
                case eRule.TwoPickBackDraft:
                    return DataMgr.BattleType.TWOPICKBACKDRAFT;
                case eRule.TwoPick:
                case eRule.TwoPickQube:
                    return DataMgr.BattleType.ROOMTWOPICK;
                default:
                    return DataMgr.BattleType.ROOMBATTLE;
            }
        }

        /// <summary>
        /// 相手が大会ルームを作った場合、大会情報をセットする
        /// </summary>
        /// <param name="watchTask"></param>
        public void SetConventionInfo(ConventionRoomBattleWatchTask watchTask)
        {
            // Replaces the convention info taken from the constructor and lets the convention's
            // IsSelectableTurn override the turn-select flag. IsConvention keeps its constructor
            // value, and watchTask.ConventionInfo must be non-null because it is dereferenced
            // here.
            this.ConventionInfo = watchTask.ConventionInfo;
            this.IsEnableTurnSelect = this.ConventionInfo.IsSelectableTurn;
        }

        /// <summary>
        /// Copies the parameter set, registers this instance as RoomBase.ConnectController and
        /// creates a fresh static RoomDialog, so constructing a second controller displaces the
        /// first in both places.
        /// </summary>
        public RoomConnectController(InitializeParameter param)
        {
            Result = eRESULT.IDLE;
            RoomID = param.RoomId;
            Mode = param.Mode;
            Rule = param.Rule;
            this.Format = param.Format;
            this.IsPermitFriendWatch = param.IsPermitFriendWatch;
            this.IsPermitGuildWatch = param.IsPermitGuildWatch;
            this.IsConvention = param.IsConvention;
            this.ConventionInfo = param.ConventionInfo;
            this.IsConventionRematchEnable = param.IsEnableConventionRematch;
            RoomBase.ConnectController = this;
            this.IsEnableTurnSelect = param.IsEnableTurnSelect;
            this.IsRoomRecovery = false;
            this.IsGuildChatPost = param.IsGuildChatPost;

            if (param.IsReturnFromBattleRecovery)
            {
                RoomBase.OnAlreadySetup();
            }

            // Format.Max is treated as no format and leaves the global Data.CurrentFormat
            // unchanged.
            if (this.Format != Format.Max)
            {
                Data.CurrentFormat = this.Format;
            }

            // The offline convention flag is global and follows this room's IsConvention.
            Convention.Offline.IsConventionMode = this.IsConvention;

            RoomDialog = new RoomDialog();
        }

        /// <summary>
        /// Builds the local and opposing controllers for the mode. An owner controls a RoomOwner
        /// against a RoomVisitor, a visitor the reverse, and a watcher wraps both sides in watching
        /// controllers. An unknown mode returns before the recovery copy and leaves both
        /// controllers as they were.
        /// </summary>
        public void InitPlayerController()
        {
            switch (Mode)
            {
                case eMODE.OWNER:
                    {
                        var own = new RoomOwner();
                        var oppo = new RoomVisitor();

                        OwnCtrl = new PlayerControllerForOwn(own, this);
                        OppoCtrl = new PlayerControllerForOpponent(oppo, this);
                    }
                    break;
                case eMODE.VISITOR:
                    {
                        var own = new RoomVisitor();
                        var oppo = new RoomOwner();

                        OwnCtrl = new PlayerControllerForOwn(own, this);
                        OppoCtrl = new PlayerControllerForOpponent(oppo, this);
                    }
                    break;
                case eMODE.WATCHER:
                    {
                        var own = new RoomOwner();
                        var oppo = new RoomVisitor();

                        OwnCtrl = new PlayerControllerForWatching(own, this);
                        OppoCtrl = new PlayerControllerForWatching(oppo, this);
                    }
                    break;
                default:
                    return;
            }


            // With recovery data present, the server's profile for the opponent is copied onto the
            // opposing target. OpponentUser picks the side whose viewer ID differs from the local
            // player.
            if (this.RoomRecoverData != null)
            {
                var user = RoomRecoverData.OpponentUser;
                OppoCtrl.Target.ViewerId = user.ViewerId;
                OppoCtrl.Target.Name = user.Name;
                OppoCtrl.Target.Degree = user.DegreeId;
                OppoCtrl.Target.Emblem = user.EmblemId;
                OppoCtrl.Target.Country = user.CountryId;
                OppoCtrl.Target.IsOfficialUser = user.IsOfficialUser;
                OppoCtrl.Target.Rank = user.Rank;
            }
        }

        /// <summary>
        /// Runs room setup in three waits: the room-server call chosen by mode, the real-time agent
        /// connection, then the room-battle server call, which watchers skip by setting SUCCESS.
        /// The first failure stops the coroutine. A failure in the first stage destroys the agent;
        /// later failures hand ExitRoomTask to the error dialog.
        /// </summary>
        public IEnumerator Create()
        {
            RoomBase.DestroyMyRoomInfo();

            InitPlayerController();

            Result = eRESULT.IDLE;

            switch (Mode)
            {
                case eMODE.OWNER:
                    OwnCtrl.CreateRoomServer(this);
                    break;

                case eMODE.VISITOR:
                    OwnCtrl.EnterRoomServer(RoomID);
                    break;
                case eMODE.WATCHER:
                    OwnCtrl.EnterRoomServer(RoomID);
                    break;
            }

            // This method has armed no timer yet, so this wait ends only when something assigns a
            // non-IDLE Result.
            while (true)
            {
                if (Result != eRESULT.IDLE) { break; }
                yield return null;
            }

            // The dialog is shown whether the stage succeeded or not.
            RoomDialog.DispDialog();

            if (Result != eRESULT.SUCCESS)
            {
                DestroyRealTimeNetwork();
                yield break;
            }

            UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);

            InitResultCheck();

            yield return ConnectRealTimeNetworkAgent(null);

            // An open and initialised agent counts as success. A TIMEOUT from the timer or a
            // CONNECT_ERROR from the connect callback also ends the wait.
            while (true)
            {
                if (NetworkAgent.isOpen() && NetworkAgent.IsInitNetworkSuccess())
                {
                    Result = eRESULT.SUCCESS;
                    break;
                }

                if (Result != eRESULT.IDLE) { break; }
                yield return null;
            }

            if (!_ResultCheck(Result, RoomSetupErrorAction.CALL_ACTION, ExitRoomTask))
            {
                yield break;
            }

            // Only a PlayerControllerForOpponent receives the agent; a watcher's opposing
            // controller is a watching controller and is skipped.
            var connectedOppoCtrl = OppoCtrl as PlayerControllerForOpponent;
            if (connectedOppoCtrl != null)
            {
                connectedOppoCtrl.OnConnectSuccess(NetworkAgent);
            }
            
            InitResultCheck();

            switch (Mode)
            {
                case eMODE.OWNER:
                    OwnCtrl.CreateRoomBattleServer(this);
                    break;
                case eMODE.VISITOR:
                    OwnCtrl.EnterRoomBattleServer();
                    break;
                case eMODE.WATCHER:
                    // A watcher sends no battle-server call, so its stage is marked successful at
                    // once.
                    Result = eRESULT.SUCCESS;
                    break;
            }

            while (true)
            {
                if (Result != eRESULT.IDLE) { break; }
                yield return null;
            }

            if (!_ResultCheck(Result, RoomSetupErrorAction.CALL_ACTION, ExitRoomTask))
            {
                yield break;
            }

            // A title-return error on the agent turns Result into ERROR, but the method still
            // stops the timer and raises OnConnectDone, so listeners have to check Result
            // themselves.
            if (NetworkAgent != null && NetworkAgent.IsExistTitleReturnError)
            {
                Result = eRESULT.ERROR;
            }
            // Without this, the running timer would overwrite the final Result with TIMEOUT ten
            // seconds after the last stage began.
            BattleCoroutine.GetInstance().StopCoroutine(timeOutCoroutine);

            // Assigned again because any controller constructed while this coroutine waited would
            // have replaced the static slot.
            RoomBase.ConnectController = this;

            OnConnectDone.Call();
        }

        private Coroutine timeOutCoroutine = null;
        /// <summary>
        /// Starts a stage by putting Result back to IDLE and restarting the timeout coroutine. The
        /// previous timer is stopped first; left running, it would set TIMEOUT partway through the
        /// new stage.
        /// </summary>
        private void InitResultCheck()
        {
            Result = eRESULT.IDLE;

            if (timeOutCoroutine != null)
            {
                BattleCoroutine.GetInstance().StopCoroutine(timeOutCoroutine);
            }
            timeOutCoroutine = BattleCoroutine.GetInstance().StartCoroutine(TimeMeasurement(TIMEOUT_SEC));
        }

		/// <summary>
		/// Reconnects to an interrupted room battle, passing the recovery task's skip sequence
		/// number to the opposing controller. It creates no player controllers, so
		/// InitPlayerController must already have run. Both failure checks use GO_TITLE, so closing
		/// the dialog performs a software reset. The agent's recovery flag is cleared on success
		/// and on failure.
		/// </summary>
		public IEnumerator ConnectRecoveryRoom(OpenRoomBattleGetRecoveryParamTask task)
		{
			Data.Load.data._roomRecoveryStatus = 0;

			// Must be set before ConnectRealTimeNetworkAgent, which marks the new agent as
			// recovering only when this flag is true.
			this.IsRoomRecovery = true;

			this.RecoveryTask = task;

			InitResultCheck();

			GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.ROOMBATTLE;

			yield return ConnectRealTimeNetworkAgent(null);

			while (true)
			{
				if (NetworkAgent.isOpen() && NetworkAgent.IsInitNetworkSuccess())
				{
					Result = eRESULT.SUCCESS;
					break;
				}

				if (Result != eRESULT.IDLE) { break; }
				yield return null;
			}

			// ここでは処理とは別の場所で失敗した時のダイアログになる
			if (!_ResultCheck(Result, RoomSetupErrorAction.GO_TITLE))
			{
                NetworkAgent.SetIsRecovery(false);
                DestroyRealTimeNetwork();
                yield break;
			}

			var connectedOppoCtrl = OppoCtrl as PlayerControllerForOpponent;
			if (connectedOppoCtrl != null)
			{
				connectedOppoCtrl.SetSkipSeqNumber(task.SkipSeqNumber);
				connectedOppoCtrl.OnConnectSuccess(NetworkAgent);
			}

            InitResultCheck();

            OwnCtrl.Init(true);

			while (true)
			{
				if (Result != eRESULT.IDLE) { break; }
				yield return null;
			}

			// ここでは処理とは別の場所で失敗した時のダイアログになる
			if (!_ResultCheck(Result, RoomSetupErrorAction.GO_TITLE))
			{
                NetworkAgent.SetIsRecovery(false);
                DestroyRealTimeNetwork();
                yield break;
			}
            else
            {
                NetworkAgent.SetIsRecovery(false);
            }


            OnConnectDone.Call();
		}

        /// <summary>
        /// Re-creates the room. Both controllers are reset, the agent reconnects with the given
        /// matching, the room battle server is re-initialised, and then OwnCtrl.Init(false) runs.
        /// Connection and init failures send the player home through _GoHome, while a failed server
        /// re-initialisation offers ExitRoomTask instead.
        /// </summary>
        public IEnumerator ReSetConnectCoroutine(Matching matching)
        {
            InitResultCheck();

            OwnCtrl.OnRoomReCreate();
            OppoCtrl.OnRoomReCreate();

            RoomUIClass.RefreshEnableFirstTurnChange();

            // With a non-null matching and isStartBeforeBattle false, the agent connects in
            // before-battle-start retry mode.
            yield return ConnectRealTimeNetworkAgent(matching);

            while (true)
            {
                if (NetworkAgent.isOpen() && NetworkAgent.IsInitNetworkSuccess() )
                {
                    Result = eRESULT.SUCCESS;
                    break;
                }

                if (Result != eRESULT.IDLE)
                {
                    break;
                }
                yield return null;
            }

            // ここでは処理とは別の場所で失敗した時のダイアログになる
            if (!_ResultCheck(Result, RoomSetupErrorAction.GO_HOME))
            {
                DestroyRealTimeNetwork();
                yield break;
            }
            // The timer is stopped and Result reset by hand, so the server re-initialisation wait
            // below runs without a timeout.
            BattleCoroutine.GetInstance().StopCoroutine(this.timeOutCoroutine);


            Result = eRESULT.IDLE;

            OwnCtrl.InitilizeRoomBattleServer(RoomID);

            while (true)
            {
                if (Result != eRESULT.IDLE) { break; }
                yield return null;
            }

            if (!_ResultCheck(Result, RoomSetupErrorAction.CALL_ACTION, ExitRoomTask))
            {
                yield break;
            }

            var connectedOppoCtrl = OppoCtrl as PlayerControllerForOpponent;
            if (connectedOppoCtrl != null)
            {
                connectedOppoCtrl.OnConnectSuccess(NetworkAgent);
            }
            InitResultCheck();

            OwnCtrl.Init(false);

            while (true)
            {
                if (Result != eRESULT.IDLE) { break; }
                yield return null;
            }

            // ここでは処理とは別の場所で失敗した時のダイアログになる
            if (!_ResultCheck(Result, RoomSetupErrorAction.GO_HOME))
            {
                this.DestroyRealTimeNetwork();
                yield break;
            }

            this.NetworkAgent.ResetGungnir();


            OnConnectDone.Call();
        }

        /// <summary>
        /// Wall-clock timer measured with Stopwatch, so Unity's time scale does not affect it; it
        /// is checked once per frame. It sets TIMEOUT unconditionally, even after a stage has
        /// succeeded, so a running timer must be stopped for a Result to outlive it.
        /// </summary>
        private IEnumerator TimeMeasurement(float timeout)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            while (sw.Elapsed.TotalSeconds < timeout)
            {
                yield return null;
            }

            Result = eRESULT.TIMEOUT;
        }

        /// <summary>
        /// Destroys the agent object and clears the reference. When the reference is already null
        /// it does nothing, so repeated calls have no further effect.
        /// </summary>
        public void DestroyRealTimeNetwork()
        {
            if (NetworkAgent != null)
            {
                NetworkAgent.DestroyObj();
                NetworkAgent = null;
            }
        }
        /// <summary>
        /// Close action for CALL_ACTION failures. Any mode other than VISITOR, watcher included,
        /// sends the close-room task, while a visitor sends the leave-room task for RoomID. The
        /// agent is destroyed after either request is started.
        /// </summary>
        void ExitRoomTask()
        {
            var ctrl = OwnCtrl;

            if (this.Mode != eMODE.VISITOR)
            {
                var task = new OpenRoomBattleCloseRoomTask(IsConvention);
                ctrl.ConnectAPI(task);
            }
            else
            {
                var task = new OpenRoomBattleLeaveRoomTask(IsConvention);
                task.SetParameter(RoomID);
                ctrl.ConnectAPI(task);
            }

            DestroyRealTimeNetwork();
        }

        /// <summary>
        /// Replaces any existing agent with a newly created one and connects it for RoomID under
        /// the local viewer ID. Owner and visitor modes route acknowledgements to the
        /// PlayerControllerForOwn that InitPlayerController created, so that call must come first;
        /// a watcher gets no OnAck.
        /// </summary>
        IEnumerator ConnectRealTimeNetworkAgent(Matching matching)
        {
            ToolboxGame.DestroyNetworkAgent();
            yield return ToolboxGame.CreateRealTimeNetworkBattleAgent();
            NetworkAgent = ToolboxGame.RealTimeNetworkBattle;
            if (IsRoomRecovery)
            {
                NetworkAgent.SetIsRecovery(IsRoomRecovery);
            }

			NetworkAgent.SetRoomWatchMode(IsWatch);

            switch (Mode)
            {
                case eMODE.OWNER:
                    var ownerController = OwnCtrl as PlayerControllerForOwn;
                    NetworkAgent.OnAck = ownerController.OnAck;
                    break;
                case eMODE.VISITOR:
                    var visitorController = OwnCtrl as PlayerControllerForOwn;
                    NetworkAgent.OnAck = visitorController.OnAck;
                    break;
            }

            int connectFailCount = 0;
            // For example, a reconnect from ReSetConnectCoroutine with a matching object and
            // isStartBeforeBattle false gives true; the null matching from Create and
            // ConnectRecoveryRoom always gives false.
            bool isBeforeBattleStartRetry = (!isStartBeforeBattle && matching != null) ? true : false;

            // The failure callback counts attempts: failures 1 to 3 leave Result alone, and the
            // 4th and any later one set CONNECT_ERROR, which ends the caller's polling loop.
            yield return NetworkAgent.Connect(PlayerStaticData.UserViewerID, RoomID.ToString(), () =>
            {
                connectFailCount++;
                if ( connectFailCount >= 4)
                {
                    this.Result = eRESULT.CONNECT_ERROR;
                }
            }, matching, isBeforeBattleStartRetry);

            // The Unity object check skips the status update when the agent no longer exists.
            if (ToolboxGame.RealTimeNetworkBattle)
            {
                ToolboxGame.RealTimeNetworkBattle.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.RoomRady);
            }
        }

        /// <summary>
        /// Returns true only for SUCCESS. CONNECT_ERROR and a still-IDLE result show the Error_0012
        /// dialog, TIMEOUT shows Error_0006, and ERROR returns false with no dialog. The close
        /// action follows errorActionType, and CALL_ACTION uses inDialogCloseAction only when one
        /// is given.
        /// </summary>
        private bool _ResultCheck(eRESULT result, RoomSetupErrorAction errorActionType, System.Action inDialogCloseAction = null)
        {
            Action<string, string> errorDialog = (head, body) =>
            {
                DialogBase dialog = Wizard.ErrorDialog.Dialog.Create("TIMEOUT_NORETRY");
                dialog.SetTitleLabel(head);
                dialog.SetText(body, false);

                if (errorActionType == RoomSetupErrorAction.GO_TITLE)
                {
                    dialog.OnClose = () =>
                    {
                        SoftwareReset.exec();
                    };
                }
                else if (errorActionType == RoomSetupErrorAction.GO_HOME)
                {
                    dialog.OnClose = _GoHome;
                }
                else if (inDialogCloseAction != null)
                {
                    dialog.OnClose = () =>
                    {
                        inDialogCloseAction();
                    };
                }

                UIManager.GetInstance().OnReadyViewScene();
            };

            Wizard.SystemText systemText = Data.SystemText;
            switch (result)
            {
                case eRESULT.CONNECT_ERROR:
                case eRESULT.IDLE:
                    errorDialog(systemText.Get("ErrorHeader_0012"), systemText.Get("Error_0012"));
                    return false;
                case eRESULT.TIMEOUT:
                    errorDialog(systemText.Get("ErrorHeader_0006"), systemText.Get("Error_0006"));
                    return false;
                case eRESULT.ERROR:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// An owner first sends the close-room request and moves on from its callback, while a
        /// visitor or watcher moves at once. The result code passed along is not read by _MoveView.
        /// </summary>
        private void _GoHome()
        {
            switch (Mode)
            {
                case eMODE.OWNER:
                    var task = new OpenRoomBattleCloseRoomTask(IsConvention);
                    RoomUIClass.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, _MoveView,
                        null, null, true, false, true));
                    break;
                case eMODE.VISITOR:
                    _MoveView(NetworkTask.ResultCode.Error);
                    break;

                case eMODE.WATCHER:
                    _MoveView(NetworkTask.ResultCode.Success);
                    break;
            }
        }

        private void _MoveView(NetworkTask.ResultCode in_ResultCode)
        {
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
            RoomBase.DestroyMyRoomInfo();
        }

        /// <summary>
        /// Drops only the recovery task reference; IsRoomRecovery keeps its current value.
        /// </summary>
        public void ClearRoomRecoveryInfo()
        {
            RecoveryTask = null;
        }
    }
}
