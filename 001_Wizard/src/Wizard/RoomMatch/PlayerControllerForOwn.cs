/*
 * Drives the local player's side of a room match: it sends room events to the opponent and
 * watchers over the real-time agent, calls server API tasks through ConnectAPI, and applies the
 * matching base PlayerController change only once the send is acknowledged or the API call
 * completes. Sends go through EmitNotify or directly through EmitMsg, which stores a shallow copy
 * of each payload in _alreadyEmitList so EmitRetry can resend the latest one for a URI. OnAck
 * turns an acknowledged URI back into the base-class call and clears IsEmitExec, which EmitNotify
 * set. Leaving, kicking and closing start EscapeRoomReceiveCoroutine, which shows a retry dialog
 * unless StopEscapeRoomReceiveCorutineAndCloseDialog cancels it first.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Cute;
using Wizard.Scripts.Network.Data.TableData;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using TWOPICK_EMIT_PARAMETER = Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.Deck.TWOPICK_EMIT_PARAMETER;

namespace Wizard.RoomMatch
{
    /// <summary>
    /// Controller for the player on this device; the opponent is reached through the room
    /// controller's OppoCtrl, and opponent profile and win counts are written onto OppoCtrl.Target.
    /// </summary>
    public class PlayerControllerForOwn : PlayerController
    {
        /// <summary>
        /// EmitRoomCommonListener.EmitOnReceiveメソッド内の外部メソッド呼び出し抑制判定フラグ(default->false)
        /// </summary>
        public bool IsEmitExec { get; set; }
        /// <summary>
        /// EnterRoom成功処理が実行済みかどうか
        /// </summary>
        private bool isEmitEnterRoom;
        
        #region // NetworkBattleSender.OnAckからのキーのみ定数化 //
        /// <summary>
        /// Key for the deck-creation card count inside a RoomNotify payload; OnAck checks for it to
        /// decide whether to call base.NotifyDeckCreateNumber.
        /// </summary>
        public const string DECK_NUMBER = "deckNumber";
        public const string DECK_FINISH = "isFinish";
        public const string DRAFT_NOTIFY_OPPONENT_DECK_RESET = "draftDeckReset";
        public const string DRAFT_CANDIDATE_NUMBER = "candidate_card_list";
        /// <summary>
        /// Outer key that wraps every RoomNotify payload built here, as in {notify: {deckNumber:
        /// 12}}.
        /// </summary>
        public const string ROOM_NOTIFY_KEY = "notify";
        /// <summary>
        /// Key that OnAck reads to find which ROOM_URI an acknowledgement belongs to.
        /// </summary>
        private const string URI_MSG = "uri";
        /// <summary>
        /// 自分がフォースクローズしている最中に相手から生存報告を受け取ったらtrue
        /// </summary>
        private bool _receiveAliveForDisconnect = false;
        #endregion

        private const float FAILURE_RETRY_INTERVAL = 5f;
        /// <summary>
        /// Handle of the latest leave, kick or close wait coroutine; each new start overwrites it,
        /// so the stop method can only cancel the most recent one.
        /// </summary>
        private Coroutine _escapeRoomWaitCoroutine;
        private DialogBase _escapeRoomDialog;
        /// <summary>
        /// Every message sent through EmitMsg, with a copied payload and sequence number, kept so
        /// EmitRetry can resend by URI; Init starts it over empty.
        /// </summary>
        private List<NetworkBattleSender.EmitData> _alreadyEmitList = new List<NetworkBattleSender.EmitData>();

        /// <summary>
        /// Copies the local profile from PlayerStaticData onto the target player. In a two-pick
        /// room the rank is first set to the highest all-format rank, and UpdateSelfRank then
        /// overwrites it whenever the format is not Format.Max, so a two-pick room with Format.Max
        /// keeps the all-format rank.
        /// </summary>
        public PlayerControllerForOwn(Player target, RoomConnectController room) : base(target, room) {
            target.Emblem    = PlayerStaticData.UserEmblemID;
            target.Degree    = PlayerStaticData.UserDegreeID;
            target.Country   = PlayerStaticData.UserCountryCode;
            target.Name      = PlayerStaticData.UserName;
            target.IsOfficialUser = PlayerStaticData.IsOfficialUserDisplay;

            if(room.IsTwoPick)
            {
                target.Rank = PlayerStaticData.UserRankHighAllFormat();
            }
            if(room.Format != Format.Max)
            {
                UpdateSelfRank();
            }

            target.DeckCreateNumber = 0;
            IsEmitExec = false;
        }

        #region // emit送信系リクエスト // 送信は自分の方からのみ使われる // 受信は相手の方からのみ使われる // Player.CancelEvent.onNotifyEmit・onNotifyBroadcast・onRequestBroadcastに渡す関数を作る。

        /// <summary>
        /// 観戦多視点送信可能フラグ
        /// </summary>
        private bool IsEnableSendForWatch 
        {
            // Watcher updates may only be sent by the room owner; the draft methods below check
            // this before sending data for watchers.
            get {
                if(!Target.IsOwner) {
                    return false;
                }
                return true;
            }
        }
        
        /// <summary>
        /// サーバーの入室に成功したプレイヤーがクライアント側で行う処理を前に作って送る
        /// </summary>
        public override void Init(bool isRecovery) {
            // Clears records from any earlier session so that EmitRetry cannot resend a message
            // from before this re-entry.
            this._alreadyEmitList = new List<NetworkBattleSender.EmitData>();

            var dataList = new Dictionary<string, object>();
            dataList.Add("isRecovery", isRecovery);

            // Sends Reenter with the recovery flag; the ack callback builds an ack dictionary with
            // uri Reenter and feeds it to OnAck, which sets the room result to SUCCESS.
            // ROOM_URI.Reenter is stored as the enum, and OnAck parses its ToString() back.
            EmitMsg(ROOM_URI.Reenter.ToString(), dataList, () => {
                var ackData = new Dictionary<string, object>();
                ackData.Add(URI_MSG, ROOM_URI.Reenter);
                OnAck(ackData);
            }, true);
        }
        
        /// <summary>
        /// 準備完了を送信する
        /// </summary>
        public override void Ready() {
            EmitNotify(ROOM_URI.SetupComplete);
        }

        /// <summary>
        /// 準備キャンセルを送信する
        /// </summary>
        public override void CancelReady() {
            EmitNotify(ROOM_URI.SetupCancel);
        }

        /// <summary>
        /// デッキ選択完了を送信する
        /// </summary>
        public override void SelectDeck(DeckData deck, bool isDefaultDeck) {
            // Tells the server which deck was chosen, and runs base.SelectDeck only in the
            // completion callback. Hall-of-Fame-only rooms use the HOF task; other formats send
            // only under the Normal rule.
            switch(_roomConnectController.Format)
            {
                case Format.HoFOnlyMenu:
                    {
                        var task = new OpenRoomBattleSetDeckTaskHOF();
                        // A default deck is sent as its class ID plus 90 instead of a deck ID, so
                        // class 3 goes out as 93.
                        task.SetParameter(isDefaultDeck?deck.GetDeckClassID()+90:deck.GetDeckID());
                        ConnectAPI(task, () => {
                            base.SelectDeck(deck, isDefaultDeck);
                        });
                    }
                    break;
                default:
                    if(_roomConnectController.Rule == RoomConnectController.eRule.Normal) {
                        var task = new OpenRoomBattleSetDeckTask(_roomConnectController.IsConvention);
                        task.SetParameter(isDefaultDeck?deck.GetDeckClassID()+90:deck.GetDeckID());// デフォルトデッキ選択時のデッキIDはクラスIDに90を足している
                        ConnectAPI(task, () => {
                            base.SelectDeck(deck, isDefaultDeck);
                        });
                    }
                    break;
            }
            // Under the multi-deck rule a separate set-deck request with the plain deck ID (no
            // +90) follows whichever switch branch ran, and its own callback also runs
            // base.SelectDeck.
            if(_roomConnectController.IsMultiDeckRule) {
                var task = new OpenRoomBattleSetDeckTask(_roomConnectController.IsConvention);
                task.SetParameter(deck.GetDeckID());
                ConnectAPI(task, () => {
                    base.SelectDeck(deck, isDefaultDeck);
                });
            }
        }

        /// <summary>
        /// マルチデッキ追加デッキ選択完了通知を送信する
        /// </summary>
        public void SelectDeckForMutliDeck(DeckData deck, bool isDefaultDeck, Action apiEndAction) {
            // Does nothing outside the multi-deck rule, and apiEndAction is then never called.
            // Otherwise apiEndAction is invoked directly after base.SelectDeck, so it must be
            // non-null.
            if(!_roomConnectController.IsMultiDeckRule) {
                //何もせずに返却
                return;
            }
            var task = new OpenRoomBattleSetDeckTask(_roomConnectController.IsConvention);
            task.SetParameter(deck.GetDeckID());
            ConnectAPI(task, () => {
                base.SelectDeck(deck, isDefaultDeck);
                apiEndAction.Invoke();
            });
        }

        /// <summary>
        /// デッキ選択開始通知を送信する
        /// </summary>
        public override void SelectDeckOpen() {
            // draftの時の処理
            if(_roomConnectController.IsTwoPick) {
                // A two-pick draft emits nothing here and only restarts the picked-card counter at
                // 0.
                Target.DeckCreateNumber = 0;

            } else {
                EmitNotify(ROOM_URI.DeckSelect);
            }
        }

        /// <summary>
        /// base.SelectDeckClose runs later, when OnAck receives DeckConfirm.
        /// </summary>
        public override void SelectDeckClose() {
            EmitNotify(ROOM_URI.DeckConfirm);
        }

        /// <summary>
        /// 先行後攻を選択したもの(ホストがバトルを作った時のみ使われる)
        /// </summary>
        /// <param name="type"></param>
        public void FirstTurnSelect(int type) {
            // 先行後攻を選択したものを相手に送る
            var dataList = new Dictionary<string, object>();
            // Sent straight through EmitMsg, so IsEmitExec is not set, and OnAck has no TurnSelect
            // case, so no base-class state changes on ack.
            dataList.Add("turnSelect", type);
            EmitMsg(ROOM_URI.TurnSelect.ToString(), dataList);
        }

        /// <summary>
        /// ルーム作成通知を送信する。
        /// </summary>
        public override void CreateRoomServer(RoomConnectController room) {
            // Win counters are reset on the opponent's target before the room is created, and the
            // local rank is refreshed.
            int ruleType=(int)Rule.standard;
            room.OppoCtrl.Target.OwnerWins = 0;
            room.OppoCtrl.Target.GuestWins = 0;
            UpdateSelfRank();

            // Maps the room rule to the server rule code; any rule not listed keeps the standard
            // code set above.
            switch(_roomConnectController.Rule) {
                case RoomConnectController.eRule.Normal:
                    ruleType=(int)Rule.standard;
                    break;
                case RoomConnectController.eRule.TwoPick:
                    ruleType=(int)Rule.two_party;
                    break;
                case RoomConnectController.eRule.TwoPickBackDraft:
                    ruleType=(int)Rule.beat_two_party;
                    break;
                case RoomConnectController.eRule.NormalBO3:
                    ruleType=(int)Rule.standard_BO3;
                    break;
                case RoomConnectController.eRule.NormalBO5:
                    ruleType=(int)Rule.standard_BO5;
                    break;
                case RoomConnectController.eRule.TwoPickQube:
                    ruleType=(int)Rule.two_party_qb;
                    break;
            }
            //リミテッドサルベージフォーマットのときは、ルール指定が特別なものになる。
            if(room.Format == Format.HoFOnlyMenu) {
                ruleType=(int)Rule.limited_BO1;
            }

            BaseTask task = null;
            if (_roomConnectController.IsConvention)
            {
                var dev_task = new ConventionRoomBattleCreateRoomTask(room);
                dev_task.SetParameter(room.ConventionInfo.Id, ruleType, (int)U3dNet.AllowType.ALLOW, room.IsConventionRematchEnable);
                task = dev_task;
            }
            else
            {
                var dev_task = new OpenRoomBattleCreateRoomTask(room);
                // Watch permissions go out as integers: Convert.ToInt32 turns true into 1 and
                // false into 0.
                dev_task.SetParameter(ruleType, Convert.ToInt32(_roomConnectController.IsPermitFriendWatch), Convert.ToInt32(_roomConnectController.IsPermitGuildWatch), room.Format, _roomConnectController.IsGuildChatPost);
                task = dev_task;
            }
            // Result is set to SUCCESS only when the create call completes; nothing here sets a
            // failure result.
            ConnectAPI(task, () => {
                _roomConnectController.Result = RoomConnectController.eRESULT.SUCCESS;
            });
        }

        /// <summary>
        /// ルームバトル作成通知を送信する
        /// </summary>
        public override void CreateRoomBattleServer(RoomConnectController room) {
            // base.CreateRoomBattleServer runs from OnAck when RoomCreate is acknowledged.
            EmitNotify(ROOM_URI.RoomCreate);
        }

        /// <summary>
        /// 観戦用に選択したデッキを送信する
        /// </summary>
        /// <param name="deck"></param>
        public void SendDeckInfoForWatch(DeckData deck){
            if(!Target.IsOwner){
                return;
            }
            SendOwnerChoiceDeckForWatch(deck);
        }
        #endregion // emit送信系リクエスト // 送信は自分の方からのみ使われる // 受信は相手の方からのみ使われる // Player.CancelEvent.onNotifyEmit・onNotifyBroadcast・onRequestBroadcastに渡す関数を作る。

        #region // emit送信系リクエスト // 送信は自分、受信は相手の方からのみ使われる // Player.CancelEvent.onRequestEmit・onResponseEmit に渡す関数を作る。

        /// <summary>
        /// ルーム入室通知メッセージ送信
        /// </summary>
        public override void EnterRoomServer(string roomId) {
            // The requested ID is stored before the call; for convention rooms it is replaced
            // below with the ID the server returns.
            _roomConnectController.RoomID = roomId;

            BaseRoomBattleEnterRoomTask task = null;

            // Kept as its concrete type so that the convention room IDs can be read from it in the
            // callback.
            ConventionRoomBattleEnterRoomTask conventionTask = null;
            if (_roomConnectController.IsConvention)
            {
                conventionTask = new ConventionRoomBattleEnterRoomTask();
                task = conventionTask;
                conventionTask.SetParameter(roomId, _roomConnectController.ConventionInfo.Id);
            }
            else
            {
                var devTask = new OpenRoomBattleEnterRoomTask();
                task = devTask;
                devTask.SetParameter(roomId);
            }

            ConnectAPI(task, () => {
                // The server's result_reason is cast directly to eRESULT, so its numeric values
                // must match that enum.
                RoomConnectController.eRESULT errorResult =
                    (RoomConnectController.eRESULT)task.result_reason;
                if (errorResult == RoomConnectController.eRESULT.SUCCESS) {
                    // Convention entry needs a second call that loads the convention deck info;
                    // EnterRoomSuccess waits until that call completes.
                    if (_roomConnectController.IsConvention)
                    {
                        var conventionInfoTask = new DeckConventionInfoTask();

                        conventionInfoTask.SetParameter((int)ModeType.Battle, _roomConnectController.ConventionInfo, null);
                        _roomConnectController.RoomID = conventionTask.RoomID;
                        _roomConnectController.DisplayRoomID = conventionTask.DisplayRoomID;

                        ConnectAPI(conventionInfoTask, () =>
                        {
                            EnterRoomSuccess(task);
                        });
                    }
                    else
                    {
                        EnterRoomSuccess(task);
                    }
                }
                else {// 入室失敗
                    // On failure only the result is stored, and no opponent data is copied.
                    _roomConnectController.Result = (RoomConnectController.eRESULT)task.result_reason;
                }
            });
        }
        /// <summary>
        /// 現在のレート情報に上書き
        /// </summary>
        private void UpdateSelfRank() {
            // Rooms flagged to show the high rank use the best rank across all formats; otherwise
            // the rank for the room's current format is used. Callers run this again after the
            // format changes.
            if(_roomConnectController.IsShowHighRankFormat) {
                Target.Rank = PlayerStaticData.UserRankHighAllFormat();
            } else {
                Target.Rank = PlayerStaticData.UserRank(_roomConnectController.Format);
            }
        }

        /// <summary>
        /// Copies the opponent's profile, guild flags, format and rule from the entry response into
        /// the room and player objects, then stores the node server URL the task returned.
        /// </summary>
        private void EnterRoomSuccess(BaseRoomBattleEnterRoomTask task)
        {
            // The result is checked again here because this also runs after the extra convention
            // call.
            _roomConnectController.Result = (RoomConnectController.eRESULT)task.result_reason;
            if (_roomConnectController.Result == RoomConnectController.eRESULT.SUCCESS)
            {
                _roomConnectController.OppoCtrl.Target.ViewerId = task.viewerId;
                _roomConnectController.OppoCtrl.Target.IsFriend = task.isFriend;
                _roomConnectController.OppoCtrl.Target.IsSameGuildMember = task.IsSameGuildMember;
                _roomConnectController.OppoCtrl.Target.IsJoinGuild = task.IsJoinGuildOpponent;
                _roomConnectController.OwnCtrl.Target.IsJoinGuild = task.IsJoinGuildOwn;
                _roomConnectController.OppoCtrl.Target.Name = task.userName;
                _roomConnectController.OppoCtrl.Target.Emblem = task.emblemId;
                _roomConnectController.OppoCtrl.Target.Degree = task.degreeId;
                _roomConnectController.OppoCtrl.Target.Country = task.countryCode;
                _roomConnectController.OppoCtrl.Target.BattlePoint = task.battlePoint;
                _roomConnectController.OppoCtrl.Target.Rank = task.rank;
                _roomConnectController.OppoCtrl.Target.HighFormatRank = task.HighFormatRank;
                _roomConnectController.OppoCtrl.Target.IsOfficialUser = task.IsOfficialUser;
                // フォーマット更新
                _roomConnectController.Format = task.Format;
                _roomConnectController.IsEnableGuildInviteButton = task.IsEnableInviteGuild;
                // Format.Max is not written to the global current format, though it is still
                // stored on the room.
                if(task.Format != Format.Max){
                    Data.CurrentFormat = task.Format;
                }
                _roomConnectController.Rule	 = task.rule;
                // 自分のランクを更新
                UpdateSelfRank();
                
                CustomPreference.SetNodeServerURL(task.node_server_url);

                // The first successful entry on this instance only sets the flag;
                // base.EnterRoomServer runs with the stored room ID only on later successful
                // entries.
                if(isEmitEnterRoom){
                    base.EnterRoomServer(_roomConnectController.RoomID);
                }
                isEmitEnterRoom = true;
            }
            return;
        }

        /// <summary>
        /// Restores room state after recovery. Win counts and the guild-invite flag are always
        /// applied, but the opponent's profile and the room format are applied only when the
        /// response says opponent info is present.
        /// </summary>
        public void RecoverRoomSuccess(OpenRoomBattleGetRecoveryParamTask task)
        {
            _roomConnectController.OppoCtrl.Target.OwnerWins = task.OwnerWin;
            _roomConnectController.OppoCtrl.Target.GuestWins = task.GuestWin;
            _roomConnectController.IsEnableGuildInviteButton = task.IsEnableGuildInviteButton;
            
            if (!task.IsEnableOpponentInfo) return;
            
            var oppoInfo = task.OpponentInfo;
            _roomConnectController.OppoCtrl.Target.ViewerId = oppoInfo.ViewerId;
            _roomConnectController.OppoCtrl.Target.IsFriend = task.OpponentIsFriend;
            _roomConnectController.OppoCtrl.Target.IsSameGuildMember = task.OpponentIsSameGuildMember;
            _roomConnectController.OppoCtrl.Target.IsJoinGuild = task.OpponentIsJoinGuild;
            _roomConnectController.OwnCtrl.Target.IsJoinGuild = task.OwnIsJoingGuild;
            _roomConnectController.OppoCtrl.Target.Name = oppoInfo.Name;
            _roomConnectController.OppoCtrl.Target.Emblem = oppoInfo.EmblemId;
            _roomConnectController.OppoCtrl.Target.Degree = oppoInfo.DegreeId;
            _roomConnectController.OppoCtrl.Target.Country = oppoInfo.CountryCode;
            _roomConnectController.OppoCtrl.Target.BattlePoint = oppoInfo.BattlePoint;
            _roomConnectController.OppoCtrl.Target.Rank = oppoInfo.Rank;
            _roomConnectController.OppoCtrl.Target.HighFormatRank = oppoInfo.HighFormatRank;
            _roomConnectController.OppoCtrl.Target.IsOfficialUser = oppoInfo.IsOfficialUser;
            _roomConnectController.Format = task.Format;
        }
        #endregion // emit送信系リクエスト // 送信は自分、受信は相手の方からのみ使われる // Player.CancelEvent.onRequestEmit・onResponseEmit に渡す関数を作る。

        /// <summary>
        /// After the call completes, the result is set to SUCCESS and both result maps are taken
        /// from the shared InitializeRoomBattle data.
        /// </summary>
        public override void InitilizeRoomBattleServer(string roomId) {
            _roomConnectController.RoomID = roomId;
            var task = new OpenRoomInitilizeRoomBattle(_roomConnectController.IsConvention);
            task.SetParameter(roomId);
            ConnectAPI(task, () => {
                _roomConnectController.Result = RoomConnectController.eRESULT.SUCCESS;
                MyResultMap = Data.InitializeRoomBattle.MyResultMap;
                OppoResultMap = Data.InitializeRoomBattle.OppoResultMap;
            });
        }
        
        /// <summary>
        /// ２ピックドラフトデッキ選択情報を観戦側へ送る
        /// </summary>
        public void SendOwnerChoiceDeckForWatch(DeckData deck){
            // Wraps the single deck in a one-element array so that the multi-deck sender builds
            // the payload.
            var deckData = new DeckData[]{ deck };
            SendDraftChoiceDeckForWatch(deckData);
        }

        /// <summary>
        /// ２ピックドラフトデッキ選択情報(複数デッキまとめて対応)を観戦側へ送る
        /// </summary>
        /// <param name="deck"></param>
        public void SendDraftChoiceDeckForWatch(DeckData[] deck){
            // Only the owner sends; for anyone else the method returns without sending.
            if(!Target.IsOwner){
                return;
            }
            var dataList = new Dictionary<string, object>();

            // The inner dictionary is attached before it is filled; because it is a reference, the
            // values set below are included when the message is sent.
            var dataDic = new Dictionary<string, object>();
            dataList.Add(TWOPICK_EMIT_PARAMETER.deck_info.ToString(), dataDic);
            var dataCardIds = new List<int>[deck.Length];
            var dataSkinIds = new int[deck.Length];
            var dataClassIds = new int[deck.Length];

            // Builds three parallel arrays indexed by deck, so with two decks cardIds holds two
            // card lists, and skinId and classId each hold two entries in the same order. An empty
            // deck array sends three empty arrays.
            for(int i = 0; i < deck.Length; i++) {
                dataCardIds[i] = deck[i].GetCardIdList();
                dataSkinIds[i] = deck[i].GetSkinId();
                dataClassIds[i] = deck[i].GetDeckClassID();
            }
            
            dataDic[TWOPICK_EMIT_PARAMETER.cardIds.ToString()] = dataCardIds;
            dataDic[TWOPICK_EMIT_PARAMETER.skinId.ToString()] = dataSkinIds;
            dataDic[TWOPICK_EMIT_PARAMETER.classId.ToString()] = dataClassIds;
            EmitMsg(ROOM_URI.DeckNotify.ToString(), dataList);
        }

        /// <summary>
        /// 相手のリセット情報を観戦に送信する
        /// </summary>
        public void SendOpponentResetForWatch() {
            if(this.IsEnableSendForWatch == false) {
                return;
            }
            SendRoomNotify(DRAFT_NOTIFY_OPPONENT_DECK_RESET);
        }
        /// <summary>
        /// room属性の追加データ送信
        /// </summary>
        /// <param name="notifyMsg">通知キー</param>
        private void SendRoomNotify(string notifyMsg) {
            // Produces {notify: {<notifyMsg>: 0}}; the receiver only needs the key's presence.
            var dataList = new Dictionary<string, object>();
            var dataCardNumberListDic = new Dictionary<string, object>();
            dataCardNumberListDic[notifyMsg] = 0; // 数値は意味ない
            dataList[ROOM_NOTIFY_KEY] = dataCardNumberListDic;
            EmitMsg(ROOM_URI.RoomNotify.ToString(), dataList);
        }

        /// <summary>
        /// ルームバトルに入ったことを相手側に送る
        /// </summary>
        public override void EnterRoomBattleServer() {
            // The friend flag goes out as the integer 1 or 0, while the guild flags are sent as
            // booleans.
            int isFriend = 0;
            if (_roomConnectController.OppoCtrl.Target.IsFriend) {
                isFriend = 1;// フレンド
            }
            var dataList = new Dictionary<string, object>(){
                { "isFriend", isFriend },
                { "isGuildMember", _roomConnectController.OppoCtrl.Target.IsSameGuildMember },
                { "isGuildJoined", _roomConnectController.OwnCtrl.Target.IsJoinGuild }
            };
            EmitNotify(ROOM_URI.RoomEntry, dataList);
        }

        #region // ルーム退室 //

        /// <summary>
        /// Sends Leave and waits for the reply. On retry this runs again with an empty ID, which
        /// sends Leave once more and starts a fresh wait coroutine.
        /// </summary>
        public override void ExitRoom(string roomId) {
            EmitNotify(ROOM_URI.Leave);

            var onFailed = new Action(() => {
                ExitRoom(string.Empty);
            });

            _escapeRoomWaitCoroutine = _roomConnectController.NetworkAgent.StartCoroutine(this.EscapeRoomReceiveCoroutine(onFailed));
        }

        /// <summary>
        /// ルーム退室受け取りコルーチン
        /// 一定時間returnが来なかったらダイアログ出す
        /// </summary>
        /// <returns>The room receive coroutine.</returns>
        private IEnumerator EscapeRoomReceiveCoroutine(Action onRetry)
        {
            // Clears the alive flag that ForceCloseCoroutine checks.
            _receiveAliveForDisconnect = false;

            float maxWaitTime = 5f;
            float timer = 0f;

            // Counts frame time up to 5 seconds, and stops counting early as soon as the device
            // reports no internet connection.
            while (timer < maxWaitTime && Application.internetReachability != NetworkReachability.NotReachable)
            {
                timer += Time.deltaTime;
                yield return null;
            }

            {
                // Once the wait ends the dialog is always shown, so it is skipped only if
                // StopEscapeRoomReceiveCorutineAndCloseDialog stops the coroutine first.
                _escapeRoomDialog = UIManager.GetInstance().CreateDialogClose();

                _escapeRoomDialog.SetFadeButtonEnabled(false);
                _escapeRoomDialog.SetSize(DialogBase.Size.M);
                _escapeRoomDialog.SetTitleLabel(Data.SystemText.Get("ErrorHeader_0012"));
                _escapeRoomDialog.SetText(Data.SystemText.Get("Error_0012"));
                _escapeRoomDialog.AddButton(DialogBase.ButtonType.BackToTitle);
                _escapeRoomDialog.AddButton(DialogBase.ButtonType.OK);
                // The first button callback runs the retry action, which is the caller's own send
                // method, and the second resets the software.
                _escapeRoomDialog.onPushButton1 = () =>
                {
                    onRetry.Call();
                };
                _escapeRoomDialog.onPushButton2 = () =>
                {
                    SoftwareReset.exec();
                };

                _escapeRoomDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
                _escapeRoomDialog.SetButtonText(Data.SystemText.Get("System_0012"), Data.SystemText.Get("System_0006"));
            }
        }

        /// <summary>
        /// Can be called any number of times: each handle is released and set to null, so later
        /// calls do nothing.
        /// </summary>
        public void StopEscapeRoomReceiveCorutineAndCloseDialog()
        {
            if (_escapeRoomWaitCoroutine != null)
            {
                _roomConnectController.NetworkAgent.StopCoroutine(_escapeRoomWaitCoroutine);
                _escapeRoomWaitCoroutine = null;
            }

            if (_escapeRoomDialog != null)
            {
                _escapeRoomDialog.Close();
                _escapeRoomDialog = null;
            }
        }

        /// <summary>
        /// ルーム退室APIを呼ぶ
        /// </summary>
        public void PlayExitRoom() {
            // The base exit runs only after the server confirms the leave for the stored room ID.
            var task = new OpenRoomBattleLeaveRoomTask(_roomConnectController.IsConvention);
            task.SetParameter(_roomConnectController.RoomID);
            ConnectAPI(task, () => {
                base.ExitRoom(_roomConnectController.RoomID);
            });
        }
        #endregion

        #region // 強制退室  // プレイヤーを強制退室させる
        /// <summary>
        /// 自ら退室を申請 もし返事がかえってこなければ強制退室
        /// </summary>
        public override void KickRoom() {
            // 退室を申請する
            EmitNotify(ROOM_URI.Kick);

            // A retry sends the kick request again and starts a new wait coroutine, in the same
            // way as ExitRoom.
            var onFailed = new Action(() => {
                KickRoom();
            });

            _escapeRoomWaitCoroutine = _roomConnectController.NetworkAgent.StartCoroutine(this.EscapeRoomReceiveCoroutine(onFailed));
        }

        /// <summary>
        /// キック退室APIを呼ぶ
        /// </summary>
        public void PlayKick() {
            // The opponent controller is told about the kick before the base kick runs.
            _roomConnectController.OppoCtrl.OnKick();
            base.KickRoom();
        }

        public override void ForceKickRoom(){
            // Sends Kick with isForce set to true, and starts no wait coroutine, unlike KickRoom.
            var emitParam = new Dictionary<string, object>{
                { PlayerController.URI_PARAMETER.isForce.ToString(), true}
            };
            EmitNotify(ROOM_URI.Kick,emitParam);
        }

        public void OnReceiveAlive()
        {
            // Sets the flag that makes ForceCloseCoroutine stop at its next check, skipping the
            // notice to the opponent.
            _receiveAliveForDisconnect = true;
        }
        #endregion // 強制退室  // プレイヤーを強制退室させる

        #region // 強制閉室 // 部屋を閉じる
        public override void CloseRoom() {
            // 閉室を申請する
            EmitNotify(ROOM_URI.Release);

            // A retry sends Release again and starts another wait coroutine.
            var onFailed = new Action(() => {
                CloseRoom();
            });

            _escapeRoomWaitCoroutine = _roomConnectController.NetworkAgent.StartCoroutine(this.EscapeRoomReceiveCoroutine(onFailed));
        }

        /// <summary>
        /// 強制閉室APIを呼ぶ
        /// </summary>
        public void ReleaseRoom() {
            base.CloseRoom();
        }
        #endregion // 強制閉室 // 部屋を閉じる

        #region // フォースクローズ
        public bool IsDoneForceClose { get; set; }
        /// <summary>
        /// フォースクローズ終了通知を送る
        /// </summary>
        public override void ForceCloseRoom() {
            // フォースクローズ終了通知
            EmitNotify(ROOM_URI.ForceRelease);
        }

        /// <summary>
        /// フォースクローズを開始
        /// </summary>
        public void StartForceCloseRoom() {
            // The coroutine handle is not kept, so the stop method cannot cancel it; it ends only
            // on API success or when an alive notice is received.
            _roomConnectController.NetworkAgent.StartCoroutine(this.ForceCloseCoroutine());
        }

        /// <summary>
        /// フォースクローズを相手に知らせる
        /// </summary>
        public void OwnerForcecloseRoom() {
            _roomConnectController.OppoCtrl.ForceCloseRoom();
        }

        /// <summary>
        /// 確実にフォースクローズが呼ばれるための時間のかかるコルーチン
        /// </summary>
        /// <returns>The close coroutine.</returns>
        private IEnumerator ForceCloseCoroutine() {
            // Calls the force-close API until it succeeds, waiting 10 seconds after each failure.
            // For example, two failures and a success send the opponent the force-close notice
            // after about 20 seconds of waiting plus the call times.
            bool needLoop = true;
            _receiveAliveForDisconnect = false;

            while(needLoop) {
                var task = new OpenRoomForceCloseTask(_roomConnectController.IsConvention);

                var finishAPI = false;
                ConnectAPI(task, () => {
                    finishAPI = true;
                });

                // Waits one frame at a time until the ConnectAPI callback sets finishAPI.
                while(finishAPI == false) {
                    yield return null;
                }

                if(task.IsSuccess) {
                    needLoop = false;
                } else {
                    yield return new WaitForSeconds(10f);
                }

                // Checked after every attempt, including a successful one, so an alive notice
                // received meanwhile ends the coroutine before the opponent is told.
                if(this._receiveAliveForDisconnect)
                {
                    yield break;
                }
            }
            _roomConnectController.OppoCtrl.ForceCloseRoom();

        }
        #endregion // フォースクローズ

        #region // エモート //
        public override void Emote(int id) {
            // Sent under chatStamp, where the opponent and the watchers read the stamp.
            var emitParam = new Dictionary<string, object>{ { "chatStamp", new Dictionary<string, object>{ { EMOTE_ID_KEY, id.ToString() } } } };
            // Sent straight through EmitMsg without asking for an ack, and the base emote runs at
            // once instead of waiting.
            EmitMsg(EMOTE_URI, emitParam, null, false);
            base.Emote(id);
        }
        #endregion // エモート //

        #region // 通知処理
        /// <summary>
        /// 勝敗をMsgで送る(オーナーはOwner、ゲストはGuest)
        /// </summary>
        public void NotifyWin() {
            
            // The win count that is sent follows this player's role: the owner sends OwnerWins and
            // the guest sends GuestWins, as {notify: {Wins: n}}.
            int wins = this.Target.IsOwner ? this.Target.OwnerWins : this.Target.GuestWins;
            
            var emitParam = new Dictionary<string, object>{
                { ROOM_NOTIFY_KEY, new Dictionary<string, object>{ { "Wins", wins } } }
            };
            EmitNotify(ROOM_URI.RoomNotify,emitParam);
        }
        /// <summary>
        /// デッキクリエイトの番号通知 オーバーライド記述
        /// </summary>
        public override void NotifyDeckCreateNumber(Dictionary<string, object> received) {
            // The received argument is ignored; the current DeckCreateNumber is sent instead. The
            // notify.deckNumber key is what makes OnAck call base.NotifyDeckCreateNumber.
            var emitParams = new Dictionary<string, object>{
                {ROOM_NOTIFY_KEY, new Dictionary<string, object>
                    {{ DECK_NUMBER, this.Target.DeckCreateNumber }}
                }
            };
            EmitNotify(ROOM_URI.RoomNotify, emitParams);

        }

        #endregion

        #region // Draft
        /// <summary>
        /// ２ピックリセット
        /// </summary>
        /// <param name="SuccessFunction"></param>
        public void SendDeckReset(Action SuccessFunction, Action onFailed=null) {
            // onFailed may be null; on success SuccessFunction is invoked directly, so it must be
            // non-null.
            var task = new OpenRoom2PickBattleDeckResetTask(_roomConnectController.IsTwoPickDraftAPI);
            task.SetParameter();
            ConnectAPIWithFailedCallBack(task, () => {
                SuccessFunction();

            }, onFailed);
        }

        public void Send2PickBeginDeckCreate(Action SuccessFunction, Action onFailed=null) {
            var task = new OpenRoom2PickBattleBeginDeckCreateTask(_roomConnectController.IsTwoPickDraftAPI);
            task.SetParameter();

            ConnectAPIWithFailedCallBack(task, () => {
                // Copies the server's candidate class IDs so that later changes to the shared
                // draft info do not affect the player's array.
                this.Target.CandiateClassIds = new int[Data.RoomTwoPickInfo.candidateClassIds.Length];
                Data.RoomTwoPickInfo.candidateClassIds.CopyTo(this.Target.CandiateClassIds, 0);
                // Exactly three candidates are read, so the server must return at least three
                // class IDs or the loop indexes out of range.
                var selectedCharaIdList = new int[3];
                for(int index=0;index<selectedCharaIdList.Length;index++){
                    var prm = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(Target.CandiateClassIds[index],true);
                    selectedCharaIdList[index]=prm.chara_id;
                }

                Dictionary<string, object> data = null;
                //観戦多視点送信
                if(this.IsEnableSendForWatch){
                    data = new Dictionary<string, object>{
                        {"candidate_class_ids",
                            new Dictionary<string, object>(){
                                {"class_id_1",Target.CandiateClassIds[0]},
                                {"class_id_2",Target.CandiateClassIds[1]},
                                {"class_id_3",Target.CandiateClassIds[2]},
                                {"chara_id_1",selectedCharaIdList[0]},
                                {"chara_id_2",selectedCharaIdList[1]},
                                {"chara_id_3",selectedCharaIdList[2]}
                            }
                        }
                    };//観戦多視点送信
                }
                // BeginCreateDeck is sent in every case, but the data is null for non-owners, who
                // send no candidate details for watchers.
                EmitNotify(ROOM_URI.BeginCreateDeck, data);
                SuccessFunction();
            }, onFailed);
        }

        /// <summary>
        /// クラス選択
        /// </summary>
        /// <param name="inClassId"></param>
        /// <param name="SuccessFunction"></param>
        public void Send2PickSelectClass(int inClassId, Action SuccessFunction) {
            var task = new OpenRoom2PickBattleSelectClassTask(_roomConnectController.IsTwoPickDraftAPI);
            task.SetParameter(inClassId);

            ConnectAPI(task, () => {
                //観戦多視点送信
                if(this.IsEnableSendForWatch){
                    this.Target.SelectedClassId = inClassId;
                    var selectedCharaId = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(this.Target.SelectedClassId, true).chara_id;
                    var data = new Dictionary<string, object>();
                    if(this.Target.IsOwner){
                        data.Add("class_info",new Dictionary<string, object>(){
                                {"selected_class_id", this.Target.SelectedClassId},
                                {"selected_chara_id", selectedCharaId}
                            });
                        data.Add("deck_info",new Dictionary<string, object>(){
                                {"selected_card_ids", this.Target.SelectedCardIds}
                            });
                        data.Add(DRAFT_CANDIDATE_NUMBER,Data.RoomTwoPickInfo.candidateCardInfo.candidateCards);
                    }
                    EmitNotify(ROOM_URI.SelectClass, data);//観戦多視点送信
                }
                //処理成功
                SuccessFunction();
            });
        }

        /// <summary>
        /// カード選択
        /// </summary>
        /// <param name="selectedId"></param>
        /// <param name="SuccessFunction"></param>
        public void Send2PickSelectCard(int selectedId, Action SuccessFunction) {
            var task = new OpenRoom2PickBattleSelectCardTask(_roomConnectController.IsTwoPickDraftAPI);
            task.SetParameter(selectedId);

            ConnectAPI(task, () => {
                // The candidate list is cleared first. If the server returned no candidate info,
                // the callback stops here and SuccessFunction is never called.
                this.Target.CandidateCard = new List<CandidateCard>();
                if (Data.RoomTwoPickInfo.candidateCardInfo == null) {
                    return;
                }
                var data = new Dictionary<string, object>();
                if(this.Target.IsOwner) {
                    // Before the owner sends the deck to watchers, its skin is set from the
                    // class's character data.
                    Data.RoomTwoPickInfo.deckData.skinId = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(Data.RoomTwoPickInfo.deckData.classId, true).skin_id;
                    data.Add(TWOPICK_EMIT_PARAMETER.deck_info.ToString(), Data.RoomTwoPickInfo.deckData);//観戦多視点送信
                    data.Add(DRAFT_CANDIDATE_NUMBER,Data.RoomTwoPickInfo.candidateCardInfo.candidateCards);//観戦多視点送信
                }
                // Every player sends the picked-card count; with 10 cards picked and selection
                // unfinished the payload is {deckNumber: 10} plus any owner data. isFinish set to
                // 1 is added only once selection is complete.
                data.Add(DECK_NUMBER,Data.RoomTwoPickInfo.deckData.cardIds.Length);//観戦に枚数送りたかった
                if(Data.RoomTwoPickInfo.deckData.isSelectCompleted) {
                    data.Add(DECK_FINISH,1);//プレイヤーデータにも一応記載
                }

                // 対戦相手、観戦側は枚数とデッキを記す
                EmitNotify(ROOM_URI.SelectCardSet, data);

                //処理成功
                SuccessFunction();
            });
        }
        
        /// <summary>
        /// ２ピックデッキ完成送信リトライ用
        /// </summary>
        public void EmitRetry2PickDeckCreate() {
            // Sends {notify: {retry_deck_create: 0}} as a RoomNotify, which OnAck does not act on.
            var emitParams = new Dictionary<string, object>{{ ROOM_NOTIFY_KEY, new Dictionary<string, object>{{ "retry_deck_create", 0 }}}};
            EmitNotify(ROOM_URI.RoomNotify, emitParams);
        }
        #endregion // Draft

        #region //Convention

        /// <summary>
        /// マルチデッキルール時のデッキ設定
        /// </summary>
        public void SendSetMultiDeck(List<DeckData> deckList) {
            // The match history is reset, with the flag set to false, before the deck list is
            // chosen, and the two calls are chained so that the choose call starts only after the
            // reset completes.
            var resetHistoryTask = new OpenRoomBattleResetHistoryTask(_roomConnectController.IsConvention);
            resetHistoryTask.SetParameter(false);
            ConnectAPI(resetHistoryTask, () => {
                BaseTask task = null;
                if(_roomConnectController.IsConvention) {
                    var eventTask = new EventRoomBattleChooseDeckTask();
                    task = eventTask;
                    eventTask.SetParameter(_roomConnectController.RoomID, deckList);//前のListは中身全エレメント変わる。
                } else {
                    var openTask = new OpenRoomBattleChooseDeckTask();
                    task = openTask;
                    openTask.SetParameter(_roomConnectController.RoomID, deckList);//前のListは中身全エレメント変わる。
                }

                ConnectAPI(task, () => {
                    //選択デッキリストをConventionInfoからPlayerへの認識用に作る
                    var setMultiDeckList = new List<Player.MultiDeckSendInfo>();
                    // Builds the summary sent to the opponent, one entry per deck in order;
                    // charaId holds the deck's skin ID.
                    foreach(var deck in deckList) {
                        var sendInfo = new Player.MultiDeckSendInfo();
                        sendInfo.classId = deck.GetDeckClassID();
                        sendInfo.charaId = deck.GetSkinId();
                        sendInfo.sleeveId = deck.GetDeckSleeveID();
                        setMultiDeckList.Add(sendInfo);
                    }
                    Target.MultiDeckList = setMultiDeckList;

                    var dataList = new Dictionary<string, object>();
                    dataList.Add("deckList", Target.MultiDeckList);//取り合ず渡す
                    // Sent only after both API calls complete; OnAck has no DeckEntry case.
                    EmitNotify(ROOM_URI.DeckEntry, dataList);
                });
            });
        }
        
        /// <summary>
        /// マルチデッキルールの時のリマッチ送信
        /// </summary>
        public void SendMultiDeckRematch() {
            // When the room says history should clear soon, the history is reset with the flag set
            // to true and Rematch is sent only after that call completes; otherwise Rematch is
            // sent at once.
            if (_roomConnectController.IsMultiDeckHistoryClearSoon)
            {
                var resetHistoryTask = new OpenRoomBattleResetHistoryTask(_roomConnectController.IsConvention);
                resetHistoryTask.SetParameter(true);
                ConnectAPI(resetHistoryTask, () =>
                {
                    EmitRematch();
                });
            }
            else
            {
                EmitRematch();
            }
            
        }


        private void EmitRematch()
        {
			// Sent with no payload and an ack requested; OnAck has no Rematch case.
			EmitNotify(ROOM_URI.Rematch, null);
        }
        
        public void SendConventionRetire(Action callback) {
            var retireTask = new ConventionRoomRetire();
            // The callback runs only after the retire call completes.
            ConnectAPI(retireTask, ()=> {
                callback.Call();
            });
        }
        #endregion //Convention

        #region // emit関連
        /// <summary>
        /// Sets IsEmitExec before sending so that the receive handler can tell a send is in
        /// progress; OnAck clears it. Every call here asks for an ack and passes no callback.
        /// </summary>
        private void EmitNotify(ROOM_URI id, Dictionary<string, object> data=null) {
            IsEmitExec=true;
            EmitMsg(id.ToString(), data, null, true);
        }

        /// <summary>
        /// Maps an acknowledged URI to the base-class method that applies the change locally. The
        /// dictionary must contain the uri key, because the indexer throws when it is missing.
        /// </summary>
        public void OnAck(Dictionary<string, object> inObject) {
            ROOM_URI uri;
            // An unparsable URI returns early, leaving IsEmitExec as it was.
            if(!Enum.TryParse(inObject[URI_MSG].ToString(), out uri)) {
                return;
            }

            switch(uri) {
                case ROOM_URI.Reenter:
                    _roomConnectController.Result = RoomConnectController.eRESULT.SUCCESS;
                    break;
                case ROOM_URI.SetupComplete:
                    base.Ready();
                    break;
                case ROOM_URI.SetupCancel:
                    base.CancelReady();
                    break;
                case ROOM_URI.DeckSelect:
                    base.SelectDeckOpen();
                    break;
                case ROOM_URI.DeckConfirm:
                    base.SelectDeckClose();
                    break;
                case ROOM_URI.RoomCreate:
                    base.CreateRoomBattleServer(_roomConnectController);
                    break;
                case ROOM_URI.RoomEntry:
                    base.EnterRoomBattleServer();
                    break;
                case ROOM_URI.RoomNotify: //EmitCmdListenersでの処理変更により暫定ここ。
                    // Only a deck-number notify is handled; other RoomNotify payloads, such as
                    // Wins or draftDeckReset, fall through to the flag reset.
                    if(inObject.ContainsKey(ROOM_NOTIFY_KEY)) {
                        Dictionary<string, object> blockData = null;
                        blockData = inObject[ROOM_NOTIFY_KEY] as Dictionary<string, object>;
                        if(blockData != null) {
                            if(blockData.ContainsKey(DECK_NUMBER)) {//プレイヤーデッキ作成番号通知
                                base.NotifyDeckCreateNumber(null);//一応受け取り出来たかどうかで
                            }
                        }
                    }
                    break;
            }
            IsEmitExec=false;
        }
        #endregion

        #region 通知時の送信リトライ
        private void EmitMsg(string uri, Dictionary<string, object> dataList = null, Action callback = null, bool isGetableAck = true) {
            // Nothing is recorded or sent once the room reports it is ready, or when there is no
            // network agent.
            if((RoomBase.GetInstance() != null && RoomBase.GetInstance().IsRoomReadyComplete) || _roomConnectController.NetworkAgent == null) { return; }

            // The record gets its own shallow copy of the top-level keys, so entries the caller
            // adds later do not change what a retry resends; nested dictionaries are still shared.
            var clone = new Dictionary<string, object>();
            if(dataList != null) {
                foreach(KeyValuePair<string, object> kv in dataList) {
                    clone.Add(kv.Key, kv.Value);
                }
            }
            this._alreadyEmitList.Add(new NetworkBattleSender.EmitData(uri, clone, ToolboxGame.RealTimeNetworkBattle.LastEmitSeqNumber));

            // The caller's original dictionary is what gets sent, and the callback runs when the
            // ack arrives.
            _roomConnectController.NetworkAgent.EmitMsgPack(
                uri,
                RealTimeNetworkAgent.EmitCategory.room,
                dataList,
                () => {
                    callback.Call();
                },
                isGetableAck,
                true,
                LOBBY_COMMAND_TYPE.Undefined
            );
        }

        /// <summary>
        /// Waits 0.5 seconds, then resends the most recent record for this URI. The record is
        /// removed before resending, and EmitMsg adds a fresh one, so each URI keeps one entry per
        /// resend. A retry always asks for an ack and drops any original callback, such as Init's.
        /// </summary>
        public IEnumerator EmitRetry(string uri) {
            var nowTimer = TimeUtil.GetAbsoluteTime();
            long oldTimer = nowTimer.Ticks;
            while(NetworkUtility.GetTimeSpanSecond(oldTimer) < 0.5f) {//要求リトライ待機
                yield return null;
            }
            // When no record matches the URI, nothing is sent.
            if(this._alreadyEmitList.Count >= 1) {
                NetworkBattleSender.EmitData data = this._alreadyEmitList.FindLast(x => x.Uri == uri);
                if(data != null) {
                    this._alreadyEmitList.Remove(data);
                    EmitMsg(data.Uri, data.Data);
                }
            }
        }
        #endregion //通知時の送信リトライ
    }
}
