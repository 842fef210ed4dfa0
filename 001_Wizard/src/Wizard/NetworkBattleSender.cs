namespace Wizard
{
	using System.Collections.Generic;
	using System.Linq;
	using Wizard.Battle;
	using Wizard.Battle.View.Vfx;

	/// <summary>
	/// Sends the operations of this client's side of a network battle to the battle server, one
	/// message a URI, through the real time network agent.
	/// </summary>
	public class NetworkBattleSender
	{
		public enum SELECT_SKILL_OPERATION
		{
			StartSelect,
			SelectCard,
			CompleteSelect,
			CancelSelect,
			StartChoiceSelect,
			SelectChoiceCard,
			CompleteChoiceSelect,
			CancelChoiceSelect,
		}

		/// <summary>
		/// The number URIs of the hand data (messages about cards still in hand).
		/// </summary>
		public enum HAND_URI_TYPE
		{
			SELECT_SKILL_URI = 2,
			SLIDE_OBJECT_URI = 5,
		}

		public enum SLIDE_OBJECT_TYPE
		{
			Play,
			Attack,
			Evolve,
			Cancel,
		}

		/// <summary>
		/// Why a judge result is sent.
		/// </summary>
		public enum JUDGE_RESULT_STATUS
		{
			Normal,
			RecoveryBattleFinishToJudge,
			RecoveryError,
			ReplayRetireDiff,
		}

		/// <summary>
		/// A message: its URI and its data.
		/// </summary>
		public class EmitData
		{
			public EmitData(string uri, Dictionary<string, object> data) : this(uri, data, -1)
			{
			}

			/// <summary>
			/// With the sequence number of the last message sent before it (-1: none).
			/// </summary>
			public EmitData(string uri, Dictionary<string, object> data, int sequenceNumber)
			{
				Uri = uri;
				Data = data;
				SequenceNumber = sequenceNumber;
			}

			public string Uri { get; private set; }
			public Dictionary<string, object> Data { get; private set; }
			public int SequenceNumber { get; private set; }
		}

		/// <summary>
		/// A log of the play actions, kept for trace logs.
		/// </summary>
		public static string PlayActionLogMsg = string.Empty;

		readonly NetworkBattleManagerBase _battleMgr;
		readonly List<EmitData> _sentData = new List<EmitData>();

		public NetworkBattleSender(NetworkBattleManagerBase battleMgr)
		{
			_battleMgr = battleMgr;
		}

		/// <summary>
		/// The messages sent so far, oldest first.
		/// </summary>
		public IEnumerable<EmitData> SentData { get { return _sentData; } }

		public void Send(NetworkBattleDefine.NetworkBattleURI uri, Dictionary<string, object> data = null)
		{
			var emit = new EmitData(uri.ToString(), data ?? new Dictionary<string, object>());
			_sentData.Add(emit);
			// The agent numbers it and keeps it until acknowledged, sending it once connected.
			var agent = ToolboxGame.RealTimeNetworkBattle;
			if (agent != null)
			{
				agent.EmitMsgPack(uri, new Dictionary<string, object>(emit.Data));
			}
		}

		public void SendDeal()
		{
			Send(NetworkBattleDefine.NetworkBattleURI.Deal);
		}

		/// <summary>
		/// The user's cards to return, in the deal's shape: each {vid, idx, cardId}.
		/// </summary>
		public void SendMulligan(IEnumerable<BattleCardBase> abandonCards)
		{
			var viewerId = GameMgr.GetIns().GetNetworkUserInfoData().GetSelfViewerId();
			Send(NetworkBattleDefine.NetworkBattleURI.Deal, new Dictionary<string, object>
			{
				{ NetworkBattleDefine.NetworkParameter.cards, abandonCards.Select(c => (object)new Dictionary<string, object>
				{
					{ NetworkBattleDefine.NetworkParameter.vid, viewerId },
					{ NetworkBattleDefine.NetworkParameter.idx, c.Index },
					{ NetworkBattleDefine.NetworkParameter.cardId, c.CardId },
				}).ToList() },
			});
		}

		public void SendTurnStart()
		{
			Send(NetworkBattleDefine.NetworkBattleURI.TurnStart);
		}

		public void SendTurnEnd(bool isTimeOut, bool isFinal)
		{
			Send(isFinal ? NetworkBattleDefine.NetworkBattleURI.TurnEndFinal : NetworkBattleDefine.NetworkBattleURI.TurnEnd,
				new Dictionary<string, object> { { NetworkBattleDefine.NetworkParameter.isTimeOut, isTimeOut } });
		}

		public void SendRetire()
		{
			Send(NetworkBattleDefine.NetworkBattleURI.Retire);
		}

		public void SendJudge()
		{
			Send(NetworkBattleDefine.NetworkBattleURI.Judge);
		}

		/// <summary>
		/// The client's result of the battle; isWin says which side it counts as the winner, and
		/// isNotRetry that the server is not to offer a retry.
		/// </summary>
		public void SendJudgeResult(JUDGE_RESULT_STATUS status, bool isWin = false, bool isNotRetry = false)
		{
			Send(NetworkBattleDefine.NetworkBattleURI.JudgeResult, new Dictionary<string, object>
			{
				{ NetworkBattleDefine.NetworkParameter.result, (int)_battleMgr.JudgeCurrentFinishStatus() },
				{ NetworkBattleDefine.NetworkParameter.errorType, (int)status },
				{ NetworkBattleDefine.NetworkParameter.isWin, isWin ? 1 : 0 },
				{ NetworkBattleDefine.NetworkParameter.isNotRetry, isNotRetry ? 1 : 0 },
			});
		}

		public void SendRecoveryEnd()
		{
			Send(NetworkBattleDefine.NetworkBattleURI.RecoveryEnd);
		}

		/// <summary>
		/// The user's decided play (on the cards picked for it), attack (on its target) or evolve:
		/// one message each, under the next sequence number, as the recorder stamps them.
		/// </summary>
		public void SendPlayAction(PlayActionType actionType, BattleCardBase card, IEnumerable<BattleCardBase> targetCards)
		{
			var uri = actionType == PlayActionType.Attack ? NetworkBattleDefine.NetworkBattleURI.Attack
				: actionType == PlayActionType.Evolve ? NetworkBattleDefine.NetworkBattleURI.Evolve : NetworkBattleDefine.NetworkBattleURI.PlayCard;
			Send(uri, new Dictionary<string, object>
			{
				{ NetworkBattleDefine.NetworkParameter.playCardIndex, card.Index },
				{ NetworkBattleDefine.NetworkParameter.actionType, (int)actionType },
				{ NetworkBattleDefine.NetworkParameter.targetIndexes, (targetCards ?? Enumerable.Empty<BattleCardBase>()).Select(c => (object)NetworkBattleGenericTool.CardToIndexText(c)).ToList() },
			});
		}

		/// <summary>
		/// Tells the server a received action was played; the next messages wait for its ack.
		/// </summary>
		public void SendEcho(int playCardIndex, int actionType)
		{
			_battleMgr.StartEchoWait();
			Send(NetworkBattleDefine.NetworkBattleURI.Echo, new Dictionary<string, object>
			{
				{ NetworkBattleDefine.NetworkParameter.playCardIndex, playCardIndex },
				{ NetworkBattleDefine.NetworkParameter.actionType, actionType },
			});
		}
	}
}
