/*
 * Plays back replay messages in sequence order. ParseBattleWatchData stores each received playlist
 * entry in stockReceiveMessageMgr and tracks the highest sequence number. StockDataPlayer runs
 * every frame on UIManager and takes the entry numbered one past the last one played. It waits
 * when the replay is paused, unless it is fast-forwarding, and adds fixed delays for the owner's
 * skill-selection steps. Except for the URIs listed in ReplayExceptUriList, each entry is
 * dispatched to the battle receiver and is then marked as played. isForwardReplay and isSkipReplay
 * on the replay battle manager are read here and cleared when certain URIs arrive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.UI;

namespace Wizard.RoomMatch
{
    /// <summary>
    /// ユーザーがリプレイを視聴する際に受信したデータハンドラ
    /// </summary>
    public class ReplayDataHandler : WatchDataHandler
    {
        /// <summary>
        /// Delays in seconds, passed to WaitForSeconds, for each SELECT_SKILL_OPERATION step;
        /// GetWaitTimeForSelectSkill maps each operation to one of these eight values.
        /// </summary>
        private const float WAIT_TIME_SKILL_SELECT_START = 0.0f;

        private const float WAIT_TIME_SKILL_SELECT_CARD = 0.5f;

        private const float WAIT_TIME_SKILL_SELECT_CANCEL = 0.5f;

        private const float WAIT_TIME_SKILL_SELECT_COMPLETE = 1.0f;

        private const float WAIT_TIME_SKILL_CHOICE_START = 0.0f;

        private const float WAIT_TIME_SKILL_CHOICE_SELECT = 0.2f;

        private const float WAIT_TIME_SKILL_CHOICE_CANCEL = 0.5f;

        private const float WAIT_TIME_SKILL_CHOICE_COMPLETE = 1.0f;

        /// <summary>
        /// ネットワーク対戦のバトルマネージャー
        /// </summary>
        private NetworkReplayBattleMgr _networkReplayBattleMgr;

        // TurnEnergy, BattleStart, BattleFinishは共通の処理動かしたいから除外しない
        private readonly List<NetworkBattleDefine.NetworkBattleURI> ReplayExceptUriList = new List<NetworkBattleDefine.NetworkBattleURI>
        {
            NetworkBattleDefine.NetworkBattleURI.Touch,
            NetworkBattleDefine.NetworkBattleURI.TurnEndReady,
            NetworkBattleDefine.NetworkBattleURI.SlideObject,
            NetworkBattleDefine.NetworkBattleURI.SelectObject
        };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ReplayDataHandler(NetworkWatchBattleMgr nBattleMgr, RoomConnectController room, float waitTime)
            : base(nBattleMgr, room, waitTime)
        {
        }

        /// <summary>
        /// Overridden without calling the base, so only these fields are set.
        /// _networkReplayBattleMgr is null when the current battle manager is not a
        /// NetworkReplayBattleMgr.
        /// </summary>
        protected override void Setup(NetworkWatchBattleMgr nBattleMgr, RoomConnectController room, float waitTime)
        {
            _networkBattleMgr = nBattleMgr;
            ConstWaitTime = waitTime;
            _networkReplayBattleMgr = BattleMgrBase.GetIns() as NetworkReplayBattleMgr;
            // The coroutine is owned by UIManager, not by this handler, and Stop has to stop it on
            // that same instance.
            _coroutineInBattle = UIManager.GetInstance().StartCoroutine(StockDataPlayer());
        }

        public override void Stop()
        {
            UIManager.GetInstance().StopCoroutine(_coroutineInBattle);
        }

        protected override void ParseBattleWatchData(Dictionary<string, object> received)
        {
            object listObj;
            if (received.TryGetValue("playlist", out listObj))
            {
                var list = listObj as List<object>;
                if (list != null)
                {
                    for (var i = 0; i < list.Count; i++)
                    {
                        var data = list[i] as Dictionary<string, object>;
                        // Entries must be dictionaries with a seq key; a non-dictionary entry or a
                        // missing key throws, and the rest of the playlist is then left unparsed.
                        var seq = int.Parse(data["seq"].ToString());
                        // Running maximum: if it was 2 and the entries carry 3, 5 and 4, it ends
                        // at 5.
                        if (receivedMaxSequenceNum < seq)
                        {
                            receivedMaxSequenceNum = int.Parse(data["seq"].ToString());
                        }

                        if (stockReceiveMessageMgr.CheckStockData(data))
                        {
                            stockReceiveMessageMgr.StockData(data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Left empty, so the connection check does nothing for a replay.
        /// </summary>
        protected override void CheckConnection()
        {
            // NOP
        }

        protected override IEnumerator StockDataPlayer()
        {
            while (true)
            {
                if (ToolboxGame.RealTimeNetworkBattle)
                {
                    // While the network battle object is present but not ready, each frame is
                    // spent waiting and no entry is taken.
                    if (!ToolboxGame.RealTimeNetworkBattle.IsPlayReceiveDataOk())
                    {
                        yield return null;
                        continue;
                    }
                }

                // Playback is strictly ordered: if the last played sequence is 7, only entry 8 is
                // taken. When 8 has not arrived, nothing plays, even if 9 is already stocked.
                var frontData = stockReceiveMessageMgr.FindData(stockReceiveMessageMgr.SequenceAlreadyNumber + 1);
                if (frontData != null && _networkReplayBattleMgr != null && _networkReplayBattleMgr.isStopReplay)
                {
                    // While paused, entries are held unless fast-forward is on. In that case the
                    // current entry still plays, and ResetForwardReplay ends forward mode unless
                    // it is a turn-end or load message.
                    if (!_networkReplayBattleMgr.isForwardReplay)
                    {
                        yield return null;
                        continue;
                    }

                    ResetForwardReplay(frontData);
                }

                if (frontData != null)
                {
                    var isPlayer = isOwner(frontData[DATA_PARAM_VID].ToString());
                    var key = frontData.FirstOrDefault(f => f.Key == DATA_PARAM_URI).Value.ToString();
                    // Enum.Parse throws if the uri string is not a NetworkBattleURI name.
                    var uri = (NetworkBattleDefine.NetworkBattleURI) Enum.Parse(typeof(NetworkBattleDefine.NetworkBattleURI), key);

                    // 選択肢はPlayerの場合のみWaitを入れる
                    if (isPlayer && uri == NetworkBattleDefine.NetworkBattleURI.SelectSkill)
                    {
                        // Only the owner's skill-selection steps are delayed; for the visitor's
                        // steps there is no delay.
                        var waitTime = GetWaitTimeForSelectSkill(frontData);
                        yield return new WaitForSeconds(waitTime);
                    }

                    // ターン終了を受け取ったタイミングでスキップ解除
                    if (_networkReplayBattleMgr != null && _networkReplayBattleMgr.isSkipReplay)
                    {
                        // Skip mode ends when one of these turn or battle boundary messages is
                        // reached; that message is still dispatched below in the same step.
                        if (uri == NetworkBattleDefine.NetworkBattleURI.TurnEnd ||
                            uri == NetworkBattleDefine.NetworkBattleURI.TurnEndFinal ||
                            uri == NetworkBattleDefine.NetworkBattleURI.JudgeResult ||
                            uri == NetworkBattleDefine.NetworkBattleURI.BattleFinish ||
                            uri == NetworkBattleDefine.NetworkBattleURI.ReplayFinish)
                        {
                            _networkReplayBattleMgr.ResetSkipStatus();
                        }
                    }

                    // 結果表示中に不必要に実行してしまうとおかしな挙動になる処理はここで除外する
                    if (!_networkReplayBattleMgr.BattleResultControl.IsResultOn && !ReplayExceptUriList.Contains(uri))
                    {
                        // Excluded or result-screen entries are not dispatched but still fall
                        // through to the sequence update, so they are consumed and never retried.
                        _networkBattleMgr.GetNetworkBattleReceiver().ReceivedMessage(uri, true, frontData, isPlayer, this);
                    }

                    // required to call this after received message was set.
                    stockReceiveMessageMgr.UpdateSequenceAlreadyNumber(frontData);
                    // Removing the entry after recording its sequence lets the next frame's lookup
                    // move on to the following number.
                    stockReceiveMessageMgr.RemoveSelectData(frontData);
                }

                yield return null;
            }
        }

        /// <summary>
        /// 早送り中、ターン終了・ロード以外のデータなら早送りを解除
        /// </summary>
        private void ResetForwardReplay(Dictionary<string, object> frontData)
        {
            var key = frontData.FirstOrDefault(f => f.Key == DATA_PARAM_URI).Value.ToString();
            var uri = (NetworkBattleDefine.NetworkBattleURI) Enum.Parse(typeof(NetworkBattleDefine.NetworkBattleURI), key);
            // Fast-forward continues through TurnEnd, TurnEndActions and Loaded, and stops on the
            // first entry of any other kind.
            if (uri != NetworkBattleDefine.NetworkBattleURI.TurnEnd &&
                uri != NetworkBattleDefine.NetworkBattleURI.TurnEndActions &&
                uri != NetworkBattleDefine.NetworkBattleURI.Loaded)
            {
                _networkReplayBattleMgr.isForwardReplay = false;
            }
        }

        /// <summary>
        /// リプレイ再生速度を変更しても選択肢の操作は一定
        /// </summary>
        /// <param name="frontData"></param>
        /// <returns></returns>
        private float GetWaitTimeForSelectSkill(Dictionary<string, object> frontData)
        {
            var waitTime = 0.0f;

            // val0=Status(Enum)
            var val = frontData[DATA_PARAM_VALUE] as List<object>;
            // The first value holds the operation name. A name outside the eight cases leaves the
            // wait at 0; for example, CompleteSelect gives 1.0 and SelectChoiceCard gives 0.2.
            switch ((NetworkBattleSender.SELECT_SKILL_OPERATION) Enum.Parse(typeof(NetworkBattleSender.SELECT_SKILL_OPERATION), val[0].ToString()))
            {
                case NetworkBattleSender.SELECT_SKILL_OPERATION.StartSelect:
                    waitTime = WAIT_TIME_SKILL_SELECT_START;
                    break;
                case NetworkBattleSender.SELECT_SKILL_OPERATION.SelectCard:
                    waitTime = WAIT_TIME_SKILL_SELECT_CARD;
                    break;
                case NetworkBattleSender.SELECT_SKILL_OPERATION.CancelSelect:
                    waitTime = WAIT_TIME_SKILL_SELECT_CANCEL;
                    break;
                case NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteSelect:
                    waitTime = WAIT_TIME_SKILL_SELECT_COMPLETE;
                    break;
                case NetworkBattleSender.SELECT_SKILL_OPERATION.StartChoiceSelect:
                    waitTime = WAIT_TIME_SKILL_CHOICE_START;
                    break;
                case NetworkBattleSender.SELECT_SKILL_OPERATION.SelectChoiceCard:
                    waitTime = WAIT_TIME_SKILL_CHOICE_SELECT;
                    break;
                case NetworkBattleSender.SELECT_SKILL_OPERATION.CancelChoiceSelect:
                    waitTime = WAIT_TIME_SKILL_CHOICE_CANCEL;
                    break;
                case NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteChoiceSelect:
                    waitTime = WAIT_TIME_SKILL_CHOICE_COMPLETE;
                    break;
            }

            return waitTime;
        }
    }
}
