/*
 * Receives battle messages in watch mode, stores them by sequence number and replays them strictly
 * in order. OnBattleReceived restarts the disconnect checker and passes "Watch" messages to
 * ParseBattleWatchData. That method tracks the highest seq seen, stocks each playlist entry in
 * StockReceiveMgr, and takes the opening hands from the first Deal entry. A coroutine started in
 * Setup on the room's NetworkAgent takes, each frame, the entry numbered one above the last one
 * played. It updates the leave and interval checkers, hands the entry to the battle receiver, then
 * marks it played and removes it. Stop ends that coroutine, which otherwise loops forever.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace Wizard.RoomMatch
{
    /// <summary>
    /// バトルデータ受け取り時処理クラス
    /// </summary>
    public class WatchDataHandler
    {

        protected bool isEmitEnterRoom = false;

        #region メンバ変数

        protected NetworkWatchBattleMgr _networkBattleMgr = null;
        protected RoomConnectController _room = null;

        protected Coroutine _coroutineInBattle = null;

        /// <summary>
        /// Keys of the parsed message dictionaries. The vid value is compared with the viewer id,
        /// and the uri value is parsed into a NetworkBattleURI.
        /// </summary>
        protected const string DATA_PARAM_VID = "vid";
        protected const string DATA_PARAM_URI = "uri";
        protected const string DATA_PARAM_TIME = "time";
        protected const string DATA_PARAM_VALUE = "value";

        protected float ConstWaitTime;

        /// <summary>
        /// Holds entries keyed by their "seq" field until the player coroutine reaches their
        /// number.
        /// </summary>
        protected StockReceiveMgr stockReceiveMessageMgr = new StockReceiveMgr("seq");

    	#endregion

    	#region プロパティ

    	/// <summary>
    	///  受け取ったデータの中で最大のシーケンス番号を保持する
    	/// </summary>
    	public int receivedMaxSequenceNum { get; protected set; }

        /// <summary>
        /// Stays false until a Deal entry supplies the opening hands. After that, parsing stops
        /// offering entries to SetFirstCardsFromDeal.
        /// </summary>
        public bool IsSetFirstCards { get; private set; }

    	#endregion

    	#region コンストラクタ

    	/// <summary>
    	/// 引数付きのコンストラクタ
    	/// </summary>
    	/// <param name="nBattleMgr">Networkのバトル管理用のクラス</param>
    	public WatchDataHandler(NetworkWatchBattleMgr nBattleMgr, RoomConnectController room, float waitTime)
        {
    		// Setup is virtual and is called from this constructor, so a subclass override runs
    		// before the subclass constructor body.
    		Setup(nBattleMgr,room, waitTime);
        }

    	#endregion

    	#region 生成セットアップ

    	/// <summary>
    	/// 生成直後のセットアップ
    	/// </summary>
    	/// <param name="nBattleMgr">Networkのバトル管理用のクラス</param>
    	protected virtual void Setup(NetworkWatchBattleMgr nBattleMgr, RoomConnectController room, float waitTime)
    	{
            IsSetFirstCards = false;

            _networkBattleMgr = nBattleMgr;
    		_room = room;
            ConstWaitTime = waitTime;

    		// The coroutine belongs to the room's NetworkAgent, which is why Stop stops it on that
    		// same component.
    		_coroutineInBattle = _room.NetworkAgent.StartCoroutine(this.StockDataPlayer());
    	}

    	/// <summary>
    	/// 停止
    	/// </summary>
    	public virtual void Stop()
    	{
    		// The coroutine is stopped on NetworkAgent when a room is set, and on UIManager's
    		// instance otherwise.
    		if( _room != null)
    		{
    			_room.NetworkAgent.StopCoroutine(_coroutineInBattle);
    		}
    		else{
    			UIManager.GetInstance().StopCoroutine(_coroutineInBattle);
    		}
    	}

    	#endregion

    	#region バトルデータ受信(ワンショットのイベント検出)

    	/// <summary>
    	/// 接続チェック
    	/// </summary>
    	protected virtual void CheckConnection()
    	{
    		// Hides any disconnect notice already shown, then restarts the checker, so every
    		// incoming message restarts disconnect detection.
    		if(_networkBattleMgr.watcherDisconnectChecker.isDisp)
    		{
    			_networkBattleMgr.watcherDisconnectChecker.EraseDisp();
    		}
    		
    		_networkBattleMgr.watcherDisconnectChecker.StartChecker();

    	}


    	/// <summary>
    	/// バトルデータ受信
    	/// </summary>
    	/// <param name="received">受け取ったJSONをパースして変換したDictionary</param>
    	public void OnBattleReceived(Dictionary<string, object> received)
        {
            CheckConnection();

            // Every message must carry a uri. Messages whose uri is not "Watch" are ignored after
            // the connection check.
            string uri = received[DATA_PARAM_URI].ToString();
            switch (uri)
            {
                case "Watch":
                    this.ParseBattleWatchData(received);
                    break;
            }
        }

        /// <summary>
        /// 観戦バトルデータの変換
        /// </summary>
        /// <param name="received"></param>
        protected virtual void ParseBattleWatchData(Dictionary<string, object> received)
        {

            object value;
            // Only the playlist array is handled. Each of its elements must be a dictionary with a
            // numeric seq.
            if (received.TryGetValue("playlist", out value))
            {
                List<object> playlist = value as List<object>;
                if (playlist != null)
                {
                    for (int i = 0; i < playlist.Count; i++)
                    {
                        Dictionary<string, object> jsonData = playlist[i] as Dictionary<string, object>;

                        int seq = System.Convert.ToInt32(jsonData["seq"]);
                        // The highest seq is tracked for every entry, including entries that
                        // CheckStockData rejects.
                        if (receivedMaxSequenceNum < seq)
                        {
                            receivedMaxSequenceNum = System.Convert.ToInt32(jsonData["seq"]);
                        }

                        // Only entries that CheckStockData accepts are stored for playback.
                        if (stockReceiveMessageMgr.CheckStockData(jsonData))
                        {
                            stockReceiveMessageMgr.StockData(jsonData);
                        }

                        // Until the opening hands are set, every entry is offered, because the
                        // Deal entry can be anywhere in a batch.
                        if(IsSetFirstCards == false)
                        {
                            SetFirstCardsFromDeal(jsonData);
                        }
                    }
                }

                return;
            }
        }

        private void SetFirstCardsFromDeal(Dictionary<string, object> received)
        {
            object value;
            if (received.TryGetValue(DATA_PARAM_URI, out value))
            {
    			string uri = value.ToString();
    			// Enum.Parse throws for any uri string that is not a NetworkBattleURI name.
    			NetworkBattleDefine.NetworkBattleURI networkURI = (NetworkBattleDefine.NetworkBattleURI)Enum.Parse(typeof(NetworkBattleDefine.NetworkBattleURI), uri);

    			// 最初に来るのは、配布要求
    			if (networkURI != NetworkBattleDefine.NetworkBattleURI.Deal)
    			{
    				// IsSetFirstCards stays false here, so the next entry is checked as well.
    				return;
    			}

    			object value2;
    			if (received.TryGetValue("cards", out value2))
    			{
    				List<object> playlist = value2 as List<object>;
    				if (playlist != null)
    				{
    					// Each card goes to the own or opponent list depending on whether its vid
    					// matches this viewer's id. The capacity of 6 is only an initial size.
    					List<CardDataModel> selfFirstCards = new List<CardDataModel>(6);
    					List<CardDataModel> oppoFirstCards = new List<CardDataModel>(6);

    					for (int i = 0; i < playlist.Count; i++)
    					{
    						CardDataModel cardData = new CardDataModel();
    						Dictionary<string, object> jsonData = playlist[i] as Dictionary<string, object>;
    						bool isSend = isOwner(jsonData[DATA_PARAM_VID].ToString());
    						int index = Convert.ToInt32(jsonData["idx"]);
    						int id = Convert.ToInt32(jsonData["cardId"]);
    						cardData.Index = index;
    						cardData.CardId = id;
    						if (isSend)
    						{
    							selfFirstCards.Add(cardData);
    						}
    						else
    						{
    							oppoFirstCards.Add(cardData);
    						}
    					}
    					// Both hands are stored before ReplaceFirstCardData runs. Setting
    					// IsSetFirstCards makes later Deal entries be ignored. If "cards" is
    					// missing, the flag stays false.
    					GameMgr.GetIns().GetNetworkUserInfoData()._selfFirstCards = selfFirstCards;
    					GameMgr.GetIns().GetNetworkUserInfoData()._oppoFirstCards = oppoFirstCards;
    					GameMgr.GetIns().GetNetworkUserInfoData().ReplaceFirstCardData();
    					IsSetFirstCards = true;
    				}
    			}

    		}

        }

        /// <summary>
        /// Highest sequence number currently in stock. GetCurrentSequenceNumber returns the last
        /// number already played.
        /// </summary>
        public int GetWatchSequenceNum()
        {
            return stockReceiveMessageMgr.GetMaxSequenceNumber();
        }

        public int GetCurrentSequenceNumber()
        {
            return stockReceiveMessageMgr.SequenceAlreadyNumber;
        }

        public bool IsIncludedUri(string uri)
        {
            return stockReceiveMessageMgr.IsIncludedUri(uri);
        }
        #endregion

        #region バトルデータ再生(常時ループ処理)

        /// <summary>
        ///  ストックされたバトルデータを再生するコルーチンループ
        /// </summary>
    	protected virtual IEnumerator StockDataPlayer()
        {
            while (true)
            {
                if (ToolboxGame.RealTimeNetworkBattle != null)
    			{
    				// When received data is not ready to play, the watcher disconnect checker is
    				// restarted.
    				if(ToolboxGame.RealTimeNetworkBattle.IsPlayReceiveDataOk(null, true) == false)
    				{
    					_networkBattleMgr.watcherDisconnectChecker.StartChecker();
    				}
    			}


    			// While received data is not ready to play, this frame ends without playing
    			// anything.
    			if ( ( ToolboxGame.RealTimeNetworkBattle != null ) 
    				&& ( ToolboxGame.RealTimeNetworkBattle.IsPlayReceiveDataOk() == false ) )
    			{
                    // 受けたデータの最大のシーケンスより上の場合は、ネットワークから受け取り中 or 受け取ってから順次再生中
                    yield return null;
                    continue;
                }
                

                Dictionary<string, object> frontData;

    		    // Only the entry numbered exactly one above the last played is taken, so a gap
    		    // stalls playback. For example, with 41 played and only 43 in stock, nothing plays
    		    // until 42 is stored.
    		    frontData = stockReceiveMessageMgr.FindData(stockReceiveMessageMgr.SequenceAlreadyNumber+1);

                if( frontData != null )
                {
    				_networkBattleMgr.watcherDisconnectChecker.StartChecker();

    				bool isOwner;
    				isOwner = this.isOwner(frontData[DATA_PARAM_VID].ToString());

                    string uri = frontData[DATA_PARAM_URI].ToString();
                    NetworkBattleDefine.NetworkBattleURI networkBattleURI =
                        (NetworkBattleDefine.NetworkBattleURI)Enum.Parse(typeof(NetworkBattleDefine.NetworkBattleURI), uri);

    				// The leave checker starts on the first OppoDisconnect, and a repeat does not
    				// restart it. Any other message finishes it.
    				if (NetworkBattleDefine.NetworkBattleURI.OppoDisconnect == networkBattleURI)
    				{
    					if (_networkBattleMgr.watcherLeaveChecker.IsStarted() == false)
    					{
    						_networkBattleMgr.watcherLeaveChecker.StartChecker();
    					}
    				}
    				else{
    					_networkBattleMgr.watcherLeaveChecker.FinishChecker();
    				}

                    switch (networkBattleURI)
                    {
                        // Battle-ending messages stop the interval checker.
                        case NetworkBattleDefine.NetworkBattleURI.BattleFinish:
                        case NetworkBattleDefine.NetworkBattleURI.JudgeResult:
                        case NetworkBattleDefine.NetworkBattleURI.Retire:
                            this._networkBattleMgr.BattleFinishToStopIntervalChecker();
                            break;
                        default:
                            break;
                    }

                    // Touch and all other messages go to different receiver methods. Both get the
                    // parsed uri, the entry, ownership and this handler.
                    if (networkBattleURI == NetworkBattleDefine.NetworkBattleURI.Touch)
                    {
                        //自分・相手問わず、TouchはReceiverで処理を分ける
                        _networkBattleMgr.GetNetworkBattleReceiver().ReceivedTouchData(networkBattleURI, true, frontData, isOwner, this);
                    }
                    else
                    {

                        _networkBattleMgr.GetNetworkBattleReceiver().ReceivedMessage(networkBattleURI, true, frontData, isOwner, this);
                    }

                    // After dispatch, the entry is recorded as played and removed, so the next
                    // frame looks for the next number.
                    stockReceiveMessageMgr.UpdateSequenceAlreadyNumber(frontData);

                    stockReceiveMessageMgr.RemoveSelectData(frontData);
                    
                }

                // At most one entry is played per frame.
                yield return null;
            }
        }


    	/// <summary>
    	/// Convert.ToInt32 throws if the vid string is not numeric.
    	/// </summary>
    	public bool isOwner(string idStr)
    	{
    		if (System.Convert.ToInt32(idStr) == GameMgr.GetIns().GetNetworkUserInfoData().GetSelfViewerId())
    		{
    			return true;
    		}
    		return false;
    	}

        #endregion
    }
}
