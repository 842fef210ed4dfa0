using System.Collections.Generic;
using Wizard.Battle.Mulligan;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
	/// <summary>
	/// The mulligan of a network battle: the server deals, this side's exchange is sent to it, and
	/// the opponent's comes from it.
	/// </summary>
	public class NetworkMulliganPhase : MulliganPhaseBase
	{
		protected readonly NetworkBattleManagerBase _networkBattleMgr;
		protected readonly NetworkBattleSender _networkBattleSender;

		public NetworkMulliganPhase(NetworkBattleManagerBase networkBattleMgr, NetworkBattleSender networkBattleSender) : base(networkBattleMgr)
		{
			_networkBattleMgr = networkBattleMgr;
			_networkBattleSender = networkBattleSender;
			Initialize(new SingleMulliganMgr());
			_networkBattleMgr.OperateReceive.OnReceiveDeal += StartDeal;
		}

		public override VfxBase Setup()
		{
			_networkBattleSender.SendDeal();
			return base.Setup();
		}

		public override VfxBase Teardown()
		{
			_networkBattleMgr.OperateReceive.OnReceiveDeal -= StartDeal;
			var abandoned = _mulliganMgr.PlayerMlgCtrl != null ? _mulliganMgr.PlayerMlgCtrl.AbandonList : new List<BattleCardBase>();
			_networkBattleSender.SendMulligan(System.Linq.Enumerable.Select(abandoned, c => c.Index));
			return base.Teardown();
		}
	}
}
