using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.Mulligan;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
	/// <summary>
	/// The mulligan of a network battle: the server deals (asked for here outside a recovery, whose
	/// data handler asks when the server has not dealt) and the first cards are the ones dealt;
	/// this side's exchange is sent to it when submitted, and both sides' new hands come from it;
	/// the battle is in play once the server has ended the mulligan.
	/// </summary>
	public class NetworkMulliganPhase : MulliganPhaseBase
	{
		protected readonly NetworkBattleManagerBase _networkBattleMgr;
		protected readonly NetworkBattleSender _networkBattleSender;
		bool _isEndMulligan;

		public NetworkMulliganPhase(NetworkBattleManagerBase networkBattleMgr, NetworkBattleSender networkBattleSender) : base(networkBattleMgr)
		{
			_networkBattleMgr = networkBattleMgr;
			_networkBattleSender = networkBattleSender;
			Initialize(new SingleMulliganMgr());
			_mulliganMgr.OnSubmit += SendMulligan;
			_networkBattleMgr.OperateReceive.OnReceiveDeal += Deal;
			_networkBattleMgr.OperateReceive.OnReceivePlayerMulligan += ReceivePlayerMulligan;
			_networkBattleMgr.OperateReceive.OnReceiveOpponentMulligan += ReceiveOpponentMulligan;
			_networkBattleMgr.OperateReceive.OnEndMulligan += EndMulligan;
		}

		public override VfxBase Setup()
		{
			if (!_networkBattleMgr.IsRecovery)
			{
				_networkBattleSender.SendDeal();
			}
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// Each side's dealt cards go on top of its deck, and the first cards are drawn.
		/// </summary>
		VfxBase Deal(List<int> playerDealIdxList, List<int> oppoDealIdxList)
		{
			foreach (var dealt in new[] { (deck: _battleMgr.BattlePlayer.DeckCardList, indexes: playerDealIdxList), (deck: _battleMgr.BattleEnemy.DeckCardList, indexes: oppoDealIdxList) })
			{
				foreach (var card in dealt.deck.Where(c => dealt.indexes.Contains(c.Index)).Reverse().ToList())
				{
					dealt.deck.Remove(card);
					dealt.deck.Insert(0, card);
				}
			}
			return base.Setup();
		}

		public override VfxWith<IPhase> Update(float dt)
		{
			if (_isEndMulligan)
			{
				return base.Update(dt);
			}
			_battleMgr.VfxMgr.Update(dt);
			if (_operateControl != null)
			{
				_battleMgr.VfxMgr.RegisterImmediateVfx(UpdateOperate());
			}
			return new VfxWith<IPhase>(NullVfx.GetInstance(), this);
		}

		public override VfxBase Teardown()
		{
			_networkBattleMgr.OperateReceive.OnReceiveDeal -= Deal;
			_networkBattleMgr.OperateReceive.OnReceivePlayerMulligan -= ReceivePlayerMulligan;
			_networkBattleMgr.OperateReceive.OnReceiveOpponentMulligan -= ReceiveOpponentMulligan;
			_networkBattleMgr.OperateReceive.OnEndMulligan -= EndMulligan;
			return base.Teardown();
		}

		void SendMulligan()
		{
			_networkBattleSender.SendMulligan(_mulliganMgr.PlayerMlgCtrl.AbandonList);
		}

		/// <summary>
		/// The user's hand after its exchange, by the opponent's rule.
		/// </summary>
		VfxBase ReceivePlayerMulligan(List<int> mulliganAfterCardIndexes)
		{
			var player = _mulliganMgr.PlayerMlgCtrl;
			player.SetMulliganAfterCardIndexList(mulliganAfterCardIndexes);
			List<BattleCardBase> abandonList = null;
			List<int> abandonListIndex = null;
			player.GetAbandonCardList(_battleMgr, ref abandonList, ref abandonListIndex);
			return player.SubmitMulliganVfx(abandonList);
		}

		/// <summary>
		/// The opponent's hand after its exchange: its first cards not in it go back to the bottom of
		/// the deck and the cards of it are drawn in their places.
		/// </summary>
		VfxBase ReceiveOpponentMulligan(List<int> mulliganAfterCardIndexes)
		{
			var opponent = _mulliganMgr.OpponentMlgCtrl;
			opponent.SetMulliganAfterCardIndexList(mulliganAfterCardIndexes);
			List<BattleCardBase> abandonList = null;
			List<int> abandonListIndex = null;
			opponent.GetAbandonCardList(_battleMgr, ref abandonList, ref abandonListIndex);
			return SequentialVfxPlayer.Create(opponent.DrawFirstMulliganCard(), opponent.SubmitMulliganVfx(abandonList));
		}

		VfxBase EndMulligan()
		{
			_isEndMulligan = true;
			ToolboxGame.RealTimeNetworkBattle?.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Play);
			return NullVfx.GetInstance();
		}
	}
}
