using System;
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle.Recovery;
using Wizard.Battle.View.Vfx;
using Wizard.RoomMatch;

/// <summary>
/// Takes the messages of the battle server and hands each to the battle manager: turn starts,
/// the opponent's operations, turn ends, retire, the judge of the result.
/// </summary>
public class NetworkBattleReceiver
{
	/// <summary>
	/// The result of a network battle as the server judges it.
	/// </summary>
	public enum RESULT_CODE
	{
		Default = 0,
		LifeWin,
		LifeLose,
		DeckoutWin,
		DeckoutLose,
		RetireWin,
		RetireLose,
		DisconnectWin,
		DisconnectLose,
		SpecialWin,
		SpecialLose,
		TurnstartWin,
		TurnstartLose,
		TurnendWin,
		TurnendLose,
		FirstcardWin,
		FirstcardLose,
		MaxTurnLose,
		NoContest,
		Invalid,
	}

	/// <summary>
	/// The data of one received message.
	/// </summary>
	public class ReceiveData
	{
		public ReceiveData()
		{
			targetIndexes = new List<string>();
			dealIndexes = new List<int>();
			oppoDealIndexes = new List<int>();
		}

		public ReceiveData(Dictionary<string, object> data) : this()
		{
			playCardIndex = GetInt(data, NetworkBattleDefine.NetworkParameter.playCardIndex, -1);
			actionType = GetInt(data, NetworkBattleDefine.NetworkParameter.actionType, 0);
			mutationAfterCardId = GetInt(data, NetworkBattleDefine.NetworkParameter.mutationAfterCardId, 0);
			resultCode = (RESULT_CODE)GetInt(data, NetworkBattleDefine.NetworkParameter.result, 0);
			isWin = GetInt(data, NetworkBattleDefine.NetworkParameter.isWin, 0) != 0;
			object list;
			if (data.TryGetValue(NetworkBattleDefine.NetworkParameter.targetIndexes, out list) && list is System.Collections.IEnumerable)
			{
				targetIndexes = ((System.Collections.IEnumerable)list).Cast<object>().Select(o => o.ToString()).ToList();
			}
			if (data.TryGetValue(NetworkBattleDefine.NetworkParameter.cards, out list) && list is List<object>)
			{
				// Dealt cards as the watch handler reads them: each {vid, idx, cardId}, the user's by its viewer id.
				var cards = ((List<object>)list).OfType<Dictionary<string, object>>();
				var selfViewerId = GameMgr.GetIns().GetNetworkUserInfoData().GetSelfViewerId();
				var indexesBySelf = cards.ToLookup(c => GetInt(c, NetworkBattleDefine.NetworkParameter.vid, 0) == selfViewerId, c => GetInt(c, NetworkBattleDefine.NetworkParameter.idx, -1));
				dealIndexes = indexesBySelf[true].ToList();
				oppoDealIndexes = indexesBySelf[false].ToList();
			}
			if (data.TryGetValue(NetworkBattleDefine.NetworkParameter.value, out list) && list is List<object>)
			{
				SetValue((List<object>)list, NetworkBattleGenericTool.FindDictionaryURI(data));
			}
		}

		/// <summary>
		/// The operation as the server passes it on: value[0] the operation (its number or its
		/// name), value[1] the acting card ("p" or "e" and its index, seen from the sender), then
		/// for a slide the target, for a skill selection the evolve flag and the targets.
		/// </summary>
		void SetValue(List<object> value, string uri)
		{
			var isSelectSkill = uri == NetworkBattleDefine.NetworkBattleURI.SelectSkill.ToString();
			if (value.Count > 0 && value[0] != null)
			{
				NetworkBattleSender.SELECT_SKILL_OPERATION operation;
				NetworkBattleSender.SLIDE_OBJECT_TYPE slideType;
				actionType = isSelectSkill && Enum.TryParse(value[0].ToString(), out operation) ? (int)operation
					: Enum.TryParse(value[0].ToString(), out slideType) ? (int)slideType : actionType;
			}
			var acting = value.Count > 1 && value[1] != null ? value[1].ToString() : string.Empty;
			int index;
			playCardIndex = acting.Length > 1 && int.TryParse(acting.Substring(1), out index) ? index : -1;
			isSelfCard = !acting.StartsWith("e");
			isEvolve = isSelectSkill && GetInt(value, 2, 0) != 0;
			var targets = isSelectSkill ? (value.Count > 3 ? value[3] as System.Collections.IEnumerable : null) : value.Skip(2).Take(1);
			targetIndexes = (targets ?? new object[0]).Cast<object>().Where(o => o != null && o.ToString() != string.Empty).Select(o => o.ToString()).ToList();
		}

		public int playCardIndex;
		public int actionType;
		public int mutationAfterCardId;
		public bool isSelfCard = true;
		public bool isEvolve;
		public bool isWin;
		public RESULT_CODE resultCode;
		public List<string> targetIndexes;
		public List<int> dealIndexes;
		public List<int> oppoDealIndexes;

		static int GetInt(Dictionary<string, object> data, string key, int defaultValue)
		{
			object value;
			return data != null && data.TryGetValue(key, out value) ? ToInt(value, defaultValue) : defaultValue;
		}

		static int GetInt(List<object> data, int index, int defaultValue)
		{
			return index < data.Count ? ToInt(data[index], defaultValue) : defaultValue;
		}

		static int ToInt(object value, int defaultValue)
		{
			if (value == null)
			{
				return defaultValue;
			}
			if (value is bool)
			{
				return (bool)value ? 1 : 0;
			}
			int result;
			return int.TryParse(value.ToString(), out result) ? result : defaultValue;
		}
	}

	protected readonly NetworkBattleManagerBase _battleMgr;

	public NetworkBattleReceiver(NetworkBattleManagerBase battleMgr)
	{
		_battleMgr = battleMgr;
	}

	/// <summary>
	/// One message of the server; isPlayer tells whose operation it is.
	/// </summary>
	public virtual void ReceivedMessage(NetworkBattleDefine.NetworkBattleURI uri, bool hasSequenceNumber, Dictionary<string, object> data, bool isPlayer = false, WatchDataHandler dataHandler = null)
	{
		var receiveData = new ReceiveData(data);
		_battleMgr.networkBattleData.SetReceiveData(receiveData);
		var standardBattleMgr = _battleMgr as NetworkStandardBattleMgr;
		if (standardBattleMgr != null && !isPlayer)
		{
			standardBattleMgr._lastReceivedData = data;
		}
		var vfxMgr = _battleMgr.VfxMgr;
		switch (uri)
		{
			case NetworkBattleDefine.NetworkBattleURI.Deal:
				_battleMgr.OperateReceive.ReceiveDeal(receiveData, isPlayer);
				break;
			case NetworkBattleDefine.NetworkBattleURI.TurnStart:
				vfxMgr.RegisterSequentialVfx(isPlayer ? _battleMgr.ControlTurnStartPlayer() : _battleMgr.ControlTurnStartOpponent());
				break;
			case NetworkBattleDefine.NetworkBattleURI.SlideObject:
				_battleMgr.CreateOperationCollection(receiveData, isPlayer).SlideObject();
				break;
			case NetworkBattleDefine.NetworkBattleURI.SelectObject:
				_battleMgr.CreateOperationCollection(receiveData, isPlayer).SelectObjectOperation();
				break;
			case NetworkBattleDefine.NetworkBattleURI.SelectSkill:
				_battleMgr.CreateOperationCollection(receiveData, isPlayer).SelectSkillOperation();
				break;
			case NetworkBattleDefine.NetworkBattleURI.PlayCard:
				_battleMgr.CreateOperationCollection(receiveData, isPlayer).PlayActionOperation(PlayActionType.Play);
				break;
			case NetworkBattleDefine.NetworkBattleURI.Attack:
				_battleMgr.CreateOperationCollection(receiveData, isPlayer).PlayActionOperation(PlayActionType.Attack);
				break;
			case NetworkBattleDefine.NetworkBattleURI.Evolve:
				_battleMgr.CreateOperationCollection(receiveData, isPlayer).PlayActionOperation(PlayActionType.Evolve);
				break;
			case NetworkBattleDefine.NetworkBattleURI.TurnEndReady:
				_battleMgr.CreateOperationCollection(receiveData, isPlayer).TurnEndReady();
				break;
			case NetworkBattleDefine.NetworkBattleURI.TurnEndActions:
				_battleMgr.networkBattleData.isReceiveTurnEndAction = true;
				break;
			case NetworkBattleDefine.NetworkBattleURI.TurnEnd:
			case NetworkBattleDefine.NetworkBattleURI.TurnEndFinal:
				vfxMgr.RegisterSequentialVfx(_battleMgr.OperateMgr.TurnEndOperation(false));
				break;
			case NetworkBattleDefine.NetworkBattleURI.Retire:
				_battleMgr.ReceiveRetire(receiveData.isWin);
				break;
			case NetworkBattleDefine.NetworkBattleURI.SpecialWin:
				_battleMgr.ReceiveSpecialWin(receiveData.isWin);
				break;
			case NetworkBattleDefine.NetworkBattleURI.JudgeResult:
			case NetworkBattleDefine.NetworkBattleURI.BattleFinish:
				// A judge result of 0 decides nothing; a battle finish keeps the code judged before it.
				if (receiveData.resultCode == RESULT_CODE.Default && uri == NetworkBattleDefine.NetworkBattleURI.JudgeResult)
				{
					break;
				}
				_battleMgr.JudgeResultReceiveCode = receiveData.resultCode != RESULT_CODE.Default ? receiveData.resultCode : _battleMgr.JudgeResultReceiveCode;
				if (ToolboxGame.RealTimeNetworkBattle != null && _battleMgr is Wizard.Battle.Recovery.NetworkStandardBattleMgr)
				{
					// The result goes to the game server; its answer ends the battle (FinishResultSuccses).
					ToolboxGame.RealTimeNetworkBattle.FinishBattleTask();
					break;
				}
				_battleMgr.ReceiveBattleFinish();
				break;
			case NetworkBattleDefine.NetworkBattleURI.OppoDisconnect:
				_battleMgr.opponentDisconnectToDispChecker.SetIsDisconnect(true);
				break;
			case NetworkBattleDefine.NetworkBattleURI.Resume:
				_battleMgr.opponentDisconnectToDispChecker.SetIsDisconnect(false);
				break;
		}
	}

	/// <summary>
	/// A touch of the watched user (the owner's or the guest's): the spectators see the hand card
	/// of that index lifted, or the lifted one lowered when no card of the hand has it.
	/// </summary>
	public virtual void ReceivedTouchData(NetworkBattleDefine.NetworkBattleURI uri, bool hasSequenceNumber, Dictionary<string, object> data, bool isOwner, WatchDataHandler dataHandler)
	{
		var receiveData = new ReceiveData(data);
		_battleMgr.networkBattleData.SetReceiveData(receiveData);
		var watchMgr = _battleMgr as NetworkWatchBattleMgr;
		if (watchMgr != null)
		{
			watchMgr.ToggleSelectHandCardMove(_battleMgr.GetBattlePlayer(isOwner).HandCardList.FirstOrDefault(c => c.Index == receiveData.playCardIndex), isOwner);
		}
	}
}
