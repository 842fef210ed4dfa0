/*
 * Restores a network battle that was cut off, using the saved Data.BattleRecoveryInfo. The
 * constructor picks a Matching object for the battle type and starts SetUpBattle on UIManager.
 * SetUpBattle creates the realtime agent, then turns the saved info into self and opponent data,
 * decks and DataMgr settings, and starts recovery on the agent. Three coroutines then run side by
 * side: connect to the node, send RecoveryStart once the socket opens, and wait for the battle
 * scene to load. When loading ends, the player either retires back to MyPage, with an ack or a
 * timeout, or resumes the battle through RecoveryDataHandler.
 */
using Cute;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.RoomMatch;

namespace Wizard.Battle.Recovery
{
	public class RecoveryController
	{
		/// <summary>
		/// Passed by value to RecoveryDataHandler when the opening starts, so only handlers
		/// attached before that moment are called.
		/// </summary>
		public event Action OnFinishRecoveringData;

		/// <summary>
		/// Captured in the same way as OnFinishRecoveringData, when the opening starts.
		/// </summary>
		public event Action OnFinishRecoveryLogSync;

		public RecoveryController()
		{
			// Rank textures use the high rank format only when the current format is Format.Max
			// and DataMgr says the high rank format is shown.
			Format format = Data.CurrentFormat;
			bool flag = format == Format.Max && GameMgr.GetIns().GetDataMgr().IsDipslayHighRankFormat();
			if (flag)
			{
				format = PlayerStaticData.HighRankFormat();
			}
			PlayerStaticData.LoadUserRankTexture(format);
			// Free, rank, colosseum, two pick and sealed types create their Matching here, and the
			// three room types create it in ResetRoomInfo. The room TwoPick rules pass Format.Max,
			// while a normal room keeps the format saved in the recovery info.
			switch (GameMgr.GetIns().GetDataMgr().m_BattleType)
			{
			case DataMgr.BattleType.FREEBATTLE:
				this._matchingInstance = new Matching_Free();
				break;
			case DataMgr.BattleType.RANKBATTLE:
				this._matchingInstance = new Matching_RankMatch();
				break;
			case DataMgr.BattleType.COLOSSEUM_NORMAL:
			case DataMgr.BattleType.COLOSSEUM_TWOPICK:
			case DataMgr.BattleType.COLOSSEUM_HOF:
			case DataMgr.BattleType.COLOSSEUM_WIND_FALL:
				this._matchingInstance = new Matching_Colosseum();
				break;
			case DataMgr.BattleType.ROOMBATTLE:
				this.ResetRoomInfo(Data.BattleRecoveryInfo, RoomConnectController.eRule.Normal, Data.BattleRecoveryInfo._format);
				break;
			case DataMgr.BattleType.ROOMTWOPICK:
				this.ResetRoomInfo(Data.BattleRecoveryInfo, RoomConnectController.eRule.TwoPick, Format.Max);
				break;
			case DataMgr.BattleType.TWOPICKBACKDRAFT:
				this.ResetRoomInfo(Data.BattleRecoveryInfo, RoomConnectController.eRule.TwoPickBackDraft, Format.Max);
				break;
			case DataMgr.BattleType.TWO_PICK:
				this._matchingInstance = new Matching_TwoPick();
				break;
			case DataMgr.BattleType.SEALED:
				this._matchingInstance = new Matching_Sealed();
				break;
			}
			// This class derives from nothing, so its coroutines are hosted on UIManager.
			UIManager.GetInstance().StartCoroutine(this.SetUpBattle());
		}

		/// <summary>
		/// Stays null until the battle opening starts on the resume path, and is never set on the
		/// retire path.
		/// </summary>
		public RecoveryDataHandler RecoveryDataHandlerInstance { get; private set; }

		public bool IsMariganFinished
		{
			get
			{
				return Data.BattleRecoveryInfo.IsMulliganEnd;
			}
		}

		/// <summary>
		/// Builds a Matching_Room from the convention-room flag and gives it the rule and format.
		/// It then records the opponent shown in the room UI, passing the negated is_owner as the
		/// first argument.
		/// </summary>
		private void ResetRoomInfo(BattleRecoveryInfo battleRecoveryInfo, RoomConnectController.eRule roomRule, Format format)
		{
			this._matchingInstance = new Matching_Room(battleRecoveryInfo._isConventionRoom);
			Matching_Room matching_Room = this._matchingInstance as Matching_Room;
			matching_Room.SetRoomRule(roomRule, format);
			RoomBase.SettingOpponentDispData(!Data.BattleRecoveryInfo.is_owner, Data.BattleRecoveryInfo.opponent_name, Data.BattleRecoveryInfo.opponent_emblem_id, Data.BattleRecoveryInfo.opponent_degree_id, Data.BattleRecoveryInfo.opponent_country_code, Data.BattleRecoveryInfo.opponent_rank, Data.BattleRecoveryInfo.IsOpponentOfficialUser, Data.BattleRecoveryInfo.OpponentHighFormatRank);
		}

		/// <summary>
		/// The agent must exist before SetupRecoveryData, because everything after it uses
		/// ToolboxGame.RealTimeNetworkBattle. The agent is also marked not to play received data
		/// while recovering.
		/// </summary>
		private IEnumerator SetUpBattle()
		{
			yield return UIManager.GetInstance().StartCoroutine(ToolboxGame.CreateRealTimeNetworkBattleAgent());
			ToolboxGame.RealTimeNetworkBattle._isNotPlayReceivingData = true;
			this.SetupRecoveryData();
			yield break;
		}

		private void SetupRecoveryData()
		{
			// Parsing must come before OnRecoveryReady, because that method reads the decks stored
			// here through SetSelfDeck and SetOppoDeck.
			this.ParseRecoveryData();
			this.OnRecoveryReady();
			ToolboxGame.RealTimeNetworkBattle.StartRecovery(Data.BattleRecoveryInfo.battle_id.ToString(), Data.BattleRecoveryInfo.play_seq, Data.BattleRecoveryInfo.pub_seq);
			// Kept in a list so that ReturnTitle can stop all three if the connection fails.
			this._recoveryCoroutineList.Add(UIManager.GetInstance().StartCoroutine(this.ConnectNode()));
			this._recoveryCoroutineList.Add(UIManager.GetInstance().StartCoroutine(this.RealtimeOpenToRecoveryStart()));
			this._recoveryCoroutineList.Add(UIManager.GetInstance().StartCoroutine(this.WaitTillBattleCreate()));
		}

		/// <summary>
		/// Sends RecoveryStart only after the socket is open, and never when the player is
		/// retiring.
		/// </summary>
		private IEnumerator RealtimeOpenToRecoveryStart()
		{
			while (!ToolboxGame.RealTimeNetworkBattle.isOpen())
			{
				yield return null;
			}
			if (!UIManager.GetInstance().isRecoveryRetire)
			{
				ToolboxGame.RealTimeNetworkBattle.EmitMsgPack(NetworkBattleDefine.NetworkBattleURI.RecoveryStart, null, null, true, -1, true);
			}
			yield break;
		}

		/// <summary>
		/// Waits until the battle manager exists, its loader has finished and the socket is open,
		/// so both branches of RecoveryEndToChangeBattleScene can use all three.
		/// </summary>
		private IEnumerator WaitTillBattleCreate()
		{
			while (BattleMgrBase.GetIns() == null || BattleMgrBase.GetIns().SBattleLoad == null || !BattleMgrBase.GetIns().SBattleLoad.isLoadEnd || !ToolboxGame.RealTimeNetworkBattle.isOpen())
			{
				yield return null;
			}
			this.RecoveryEndToChangeBattleScene();
			yield break;
		}

		/// <summary>
		/// Assumes the loaded battle manager is a NetworkStandardBattleMgr, and hands it to the
		/// agent before either branch runs.
		/// </summary>
		private void RecoveryEndToChangeBattleScene()
		{
			this._networkBattleMgr = (BattleMgrBase.GetIns() as NetworkStandardBattleMgr);
			ToolboxGame.RealTimeNetworkBattle.SetNetworkBattleMgr(this._networkBattleMgr);
			if (UIManager.GetInstance().isRecoveryRetire)
			{
				this._networkBattleMgr.IsRecovery = false;
				// OnAck is subscribed before SendRetire so that a fast ack is not missed. The
				// 10-second timer covers the case where no ack arrives.
				ToolboxGame.RealTimeNetworkBattle.OnAck += this.AckEmitRecoveryRetire;
				this._networkBattleMgr.SendRetire();
				this.StartRetireTimeOut(10);
			}
			else
			{
				// Subscribed before StartBattleScene so that the handler exists when the opening
				// fires. It links the manager back to this controller and replays the received
				// battle data.
				BattleMgrBase.GetIns().OnStartOpening += delegate(bool flag)
				{
					this._networkBattleMgr._recoveryController = this;
					this.RecoveryDataHandlerInstance = new RecoveryDataHandler(this._networkBattleMgr, this.OnFinishRecoveringData, this.OnFinishRecoveryLogSync);
					this.RecoveryDataHandlerInstance.OnBattleReceived();
				};
				this._matchingInstance.GotoBattle();
				BattleMgrBase.GetIns().SBattleLoad.StartBattleScene();
			}
		}

		/// <summary>
		/// Reached from either the ack or the timeout, where objs is null. It stops the timer and
		/// unsubscribes first, so the scene return runs once per retire.
		/// </summary>
		private void AckEmitRecoveryRetire(Dictionary<string, object> objs)
		{
			this.RetireStopTimeOut();
			ToolboxGame.RealTimeNetworkBattle.OnAck -= this.AckEmitRecoveryRetire;
			this.RecoveryReturnScene();
		}

		/// <summary>
		/// The network agent is destroyed before the scene changes, and the stored room opponent is
		/// cleared for room matches.
		/// </summary>
		private void RecoveryReturnScene()
		{
			if (!this._matchingInstance.GetMatchingDataReady())
			{
				UIManager.GetInstance().OffViewAll();
			}
			ToolboxGame.DestroyNetworkAgent();
			if (this._matchingInstance is Matching_Room)
			{
				RoomBase.ResetOpponentData();
			}
			// When matching data is ready and a battle controller exists, the battle is ended
			// first and only then does the scene change to MyPage. Otherwise the scene changes at
			// once.
			if (this._matchingInstance.GetMatchingDataReady() && GameMgr.GetIns().GetBattleCtrl() != null)
			{
				UIManager.GetInstance().StartCoroutine(this.BattleEndCoroutin(new Action(this.ChangeScene)));
			}
			else
			{
				UIManager.GetInstance().CloseInSceneLoadingMatching();
				this.ChangeScene();
			}
		}

		private void ChangeScene()
		{
			UIManager.ChangeViewSceneParam changeViewSceneParam = new UIManager.ChangeViewSceneParam();
			changeViewSceneParam.OnFinishChangeView = delegate()
			{
				UIManager.GetInstance().CloseInSceneLoadingMatching();
				UIManager.GetInstance().CloseInSceneLoadingBattle();
			};
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, changeViewSceneParam);
		}

		/// <summary>
		/// Waits for the battle manager and for its load to end before BattleEnd, so BattleEnd
		/// never runs against a scene that is half loaded.
		/// </summary>
		private IEnumerator BattleEndCoroutin(Action callback)
		{
			while (BattleMgrBase.GetIns() == null)
			{
				yield return null;
			}
			SBattleLoad battleLoad = BattleMgrBase.GetIns().SBattleLoad;
			while (!battleLoad.isLoadEnd)
			{
				yield return null;
			}
			yield return GameMgr.GetIns().GetBattleCtrl().BattleEnd(null);
			callback();
			yield break;
		}

		/// <summary>
		/// Stops any timer already running first, so at most one retire timer is active.
		/// </summary>
		private void StartRetireTimeOut(int timer)
		{
			this.RetireStopTimeOut();
			this._retireTimeOutCoroutine = UIManager.GetInstance().StartCoroutine(this.StartTimeOutCorutine(timer));
		}

		private IEnumerator StartTimeOutCorutine(int timer)
		{
			// The start is taken as absolute-time ticks, and NetworkUtility measures the seconds
			// elapsed since them.
			DateTime nowTimer = TimeUtil.GetAbsoluteTime();
			long oldTimer = nowTimer.Ticks;
			// Loops until the seconds since the start tick reach the timer; on expiry it acts as if
			// the retire had been acknowledged, so the return to MyPage still happens when no ack
			// arrives.
			while (timer - NetworkUtility.GetTimeSpanSecond(oldTimer) > 0)
			{
				yield return null;
			}
			this.RetireStopTimeOut();
			this.AckEmitRecoveryRetire(null);
			yield break;
		}

		private void RetireStopTimeOut()
		{
			if (this._retireTimeOutCoroutine != null)
			{
				UIManager.GetInstance().StopCoroutine(this._retireTimeOutCoroutine);
				this._retireTimeOutCoroutine = null;
			}
		}

		/// <summary>
		/// Rooms connect by roomId and all other battles by battle_id. The agent calls the failure
		/// delegate once per failed attempt.
		/// </summary>
		private IEnumerator ConnectNode()
		{
			int connectFailCount = 0;
			string connectionId = Data.BattleRecoveryInfo.battle_id.ToString();
			if (GameMgr.GetIns().GetDataMgr().IsRoomBattleType())
			{
				connectionId = Data.BattleRecoveryInfo.roomId.ToString();
			}
			yield return ToolboxGame.RealTimeNetworkBattle.Connect(PlayerStaticData.UserViewerID, connectionId, delegate()
			{
				connectFailCount++;
			}, this._matchingInstance, false);
			while (!ToolboxGame.RealTimeNetworkBattle.isOpen())
			{
				// The fourth counted failure before the socket opens ends the wait. For example,
				// if connectFailCount reaches 4 while isOpen is still false, ReturnTitle shows the
				// error dialog.
				if (connectFailCount >= 4)
				{
					this.ReturnTitle();
					yield break;
				}
				yield return null;
			}
			yield break;
		}

		/// <summary>
		/// Stops every recovery coroutine, ConnectNode included, which exits right after this call.
		/// It then shows a close dialog that can only send the player back to title.
		/// </summary>
		public void ReturnTitle()
		{
			for (int i = 0; i < this._recoveryCoroutineList.Count; i++)
			{
				Coroutine coroutine = this._recoveryCoroutineList[i];
				UIManager.GetInstance().StopCoroutine(coroutine);
				coroutine = null;
			}
			this._recoveryCoroutineList.Clear();
			SystemText systemText = Data.SystemText;
			DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(true);
			dialogBase.SetSize(DialogBase.Size.M);
			dialogBase.SetTitleLabel(systemText.Get("ErrorHeader_0012"));
			dialogBase.SetText(systemText.Get("Error_0012"), false);
			dialogBase.AddButton(DialogBase.ButtonType.BackToTitle, true, null);
			dialogBase.SetPanelDepth(6000);
			dialogBase.SetFadeButtonEnabled(false);
			dialogBase.onPushButton1 += delegate()
			{
				// As in RecoveryReturnScene, an open battle is ended before the software reset
				// runs.
				if (this._matchingInstance.GetMatchingDataReady() && GameMgr.GetIns().GetBattleCtrl() != null)
				{
					UIManager.GetInstance().StartCoroutine(this.BattleEndCoroutin(new Action(this.SoftwareReset)));
				}
				else
				{
					this.SoftwareReset();
				}
			};
		}

		private void SoftwareReset()
		{
			Wizard.SoftwareReset.exec(null);
		}

		/// <summary>
		/// The loading screen change is skipped when retiring. The rest fills DataMgr with the
		/// parsed decks and with chara, sleeve and format IDs, then runs the first Matching setup
		/// in recovery mode.
		/// </summary>
		private void OnRecoveryReady()
		{
			if (!UIManager.GetInstance().isRecoveryRetire)
			{
				UIManager.GetInstance().createInSceneLoadingMatching(true, false);
				UIManager.GetInstance().closeInSceneLoading(true);
			}
			DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
			IEnumerable<int> collection = from i in GameMgr.GetIns().GetNetworkUserInfoData().GetSelfDeck()
			select i.CardId;
			List<int> userDeckId = collection.ToList<int>();
			dataMgr.SetCurrentDeckData(userDeckId);
			dataMgr.SetPlayerCharaId(Data.BattleRecoveryInfo.chara_id);
			dataMgr.SetPlayerSleeveId(Data.BattleRecoveryInfo.sleeve_id);
			dataMgr.SetSelectDeckFormat(Data.BattleRecoveryInfo.deck_format);
			collection = (from i in GameMgr.GetIns().GetNetworkUserInfoData().GetOpponentDeck()
			select i.CardId);
			List<int> enemyDeckId = collection.ToList<int>();
			dataMgr.SetCurrentEnemyDeckData(enemyDeckId);
			dataMgr.SetEnemyCharaId(Data.BattleRecoveryInfo.opponent_chara_id);
			dataMgr.SetEnemySleeveId(Data.BattleRecoveryInfo.opponent_sleeve_id);
			int playerClassId = dataMgr.GetPlayerClassId();
			int selectDeckId = dataMgr.GetSelectDeckId();
			bool selectDefDeck = dataMgr.GetSelectDefDeck();
			this._matchingInstance.FirstSetting(playerClassId, selectDeckId, selectDefDeck, true);
			// Two pick battles have no saved deck, so one is built with deck ID 0 from the
			// recovered card list and the player's class. It is then copied into the room two pick
			// info and marked complete.
			if (dataMgr.IsTwoPickBattleType())
			{
				DeckData deckData = new DeckData(Format.Max, false);
				deckData.SetDeckID(0);
				deckData.SetDeckClassID(playerClassId);
				deckData.SetDeckSleeveID(3000011L);
				deckData.SetDeckName(GameMgr.GetIns().GetDataMgr().GetClanNameByKey(playerClassId));
				deckData.SetCardIdList(userDeckId);
				dataMgr.SetSelectDeckId(deckData.GetDeckID());
				dataMgr.SetSelectDefDeck(false);
				dataMgr.SetPlayerCharaIdBySkinId(deckData.GetSkinId(false));
				dataMgr._roomTwoPickDeckData = deckData;
				// In backdraft the deck's class becomes the enemy's class and not the player's
				// own.
				if (dataMgr.m_BattleType == DataMgr.BattleType.TWOPICKBACKDRAFT)
				{
					Data.RoomTwoPickInfo.deckData.classId = dataMgr.GetEnemyClassId();
					dataMgr._roomTwoPickDeckData.SetDeckClassID(dataMgr.GetEnemyClassId());
				}
				else
				{
					Data.RoomTwoPickInfo.deckData.classId = playerClassId;
				}
				Data.RoomTwoPickInfo.deckData.entryId = 0;
				Data.RoomTwoPickInfo.deckData.isSelectCompleted = true;
				Data.RoomTwoPickInfo.deckData.cardIds = deckData.GetCardIdList().ToArray();
				Data.RoomTwoPickBeforeBattleInfo.SetSelfClassIdTwoPickDraftData(playerClassId);
			}
			// The node server URL is saved, and the matching status is set to Prepared, only when
			// the agent is present.
			if (ToolboxGame.RealTimeNetworkBattle)
			{
				CustomPreference.SetNodeServerURL(Data.BattleRecoveryInfo.node_server_url);
				ToolboxGame.RealTimeNetworkBattle.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Prepared);
			}
		}

		/// <summary>
		/// Maps the first-turn viewer ID to a turn state: 0 when it is the player's own ID, and 1
		/// otherwise.
		/// </summary>
		private int DecideFirstUser(int id)
		{
			bool flag = id == PlayerStaticData.UserViewerID;
			int result;
			if (flag)
			{
				result = 0;
			}
			else
			{
				result = 1;
			}
			return result;
		}

		/// <summary>
		/// True only for the player's own viewer ID.
		/// </summary>
		private bool IsPlayer(int id)
		{
			return id == PlayerStaticData.UserViewerID;
		}

		/// <summary>
		/// Turn state is set before the info dictionaries are applied. The decks are stored last,
		/// where OnRecoveryReady reads them.
		/// </summary>
		private void ParseRecoveryData()
		{
			int first_turn = Data.BattleRecoveryInfo.first_turn;
			GameMgr.GetIns().GetNetworkUserInfoData().TurnState = this.DecideFirstUser(first_turn);
			Dictionary<string, object> data = this.ParseData(true);
			Dictionary<string, object> data2 = this.ParseData(false);
			GameMgr.GetIns().SettingSelfInfo(data, true);
			GameMgr.GetIns().SettingOpponentInfo(data2, true);
			GameMgr.GetIns().GetNetworkUserInfoData().SetSelfDeck(Data.BattleRecoveryInfo.deck);
			GameMgr.GetIns().GetNetworkUserInfoData().SetOppoDeck(Data.BattleRecoveryInfo.opponent_deck);
		}

		/// <summary>
		/// Both dictionaries carry the same field and seed. The player side adds oppoId, and the
		/// opponent side adds battle point and master rank data.
		/// </summary>
		private Dictionary<string, object> ParseData(bool isPlayer)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("fieldId", Data.BattleRecoveryInfo.field_id);
			dictionary.Add("seed", Data.BattleRecoveryInfo.seed);
			if (isPlayer)
			{
				dictionary.Add("viewerId", Data.BattleRecoveryInfo.viewer_id);
				dictionary.Add("oppoId", Data.BattleRecoveryInfo.opponent_viewer_id);
				dictionary.Add("charaId", Data.BattleRecoveryInfo.chara_id);
				dictionary.Add("classId", Data.BattleRecoveryInfo.class_id);
				dictionary.Add("sleeveId", Data.BattleRecoveryInfo.sleeve_id);
				dictionary.Add("rank", Data.BattleRecoveryInfo.rank);
				dictionary.Add("degreeId", Data.BattleRecoveryInfo.degree_id);
				dictionary.Add("emblemId", Data.BattleRecoveryInfo.emblem_id);
				dictionary.Add("country_code", Data.BattleRecoveryInfo.country_code);
				dictionary.Add("userName", Data.BattleRecoveryInfo.name);
				dictionary.Add("isOfficial", Data.BattleRecoveryInfo.IsOfficialUser);
			}
			else
			{
				dictionary.Add("viewerId", Data.BattleRecoveryInfo.viewer_id);
				dictionary.Add("charaId", Data.BattleRecoveryInfo.opponent_chara_id);
				dictionary.Add("classId", Data.BattleRecoveryInfo.opponent_class_id);
				dictionary.Add("sleeveId", Data.BattleRecoveryInfo.opponent_sleeve_id);
				dictionary.Add("rank", Data.BattleRecoveryInfo.opponent_rank);
				dictionary.Add("degreeId", Data.BattleRecoveryInfo.opponent_degree_id);
				dictionary.Add("emblemId", Data.BattleRecoveryInfo.opponent_emblem_id);
				dictionary.Add("country_code", Data.BattleRecoveryInfo.opponent_country_code);
				dictionary.Add("userName", Data.BattleRecoveryInfo.opponent_name);
				dictionary.Add("battlePoint", Data.BattleRecoveryInfo.opponent_battle_point);
				dictionary.Add("isMasterRank", Data.BattleRecoveryInfo.is_opponent_master_rank);
				dictionary.Add("masterPoint", Data.BattleRecoveryInfo.opponent_master_point);
				dictionary.Add("isOfficial", Data.BattleRecoveryInfo.IsOpponentOfficialUser);
			}
			return dictionary;
		}

		/// <summary>
		/// Set once the battle scene has loaded, and used by the retire and resume paths.
		/// </summary>
		private NetworkStandardBattleMgr _networkBattleMgr;

		/// <summary>
		/// Filled by SetupRecoveryData and emptied by ReturnTitle.
		/// </summary>
		private List<Coroutine> _recoveryCoroutineList = new List<Coroutine>();

		/// <summary>
		/// Null when no retire timer is running.
		/// </summary>
		private Coroutine _retireTimeOutCoroutine;

		/// <summary>
		/// Matches the literal 10 passed to StartRetireTimeOut.
		/// </summary>
		private const int RETIRE_TIMEOUT_TIME = 10;

		/// <summary>
		/// Chosen by battle type in the constructor or in ResetRoomInfo.
		/// </summary>
		private Matching _matchingInstance;
	}
}
