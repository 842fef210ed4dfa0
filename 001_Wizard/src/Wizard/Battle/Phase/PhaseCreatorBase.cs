using Wizard.Battle.Mulligan;
using Wizard.Battle.Network;
using Wizard.Battle.UI;

namespace Wizard.Battle.Phase
{
	/// <summary>
	/// The phases of a plain battle: loading, opening, mulligan, main and result. Each kind of
	/// battle replaces the phases that differ.
	/// </summary>
	public class PhaseCreatorBase : IPhaseCreator
	{
		protected readonly BattleMgrBase _battleMgr;

		public PhaseCreatorBase(BattleMgrBase battleMgr)
		{
			_battleMgr = battleMgr;
		}

		/// <summary>
		/// The battle log of the scene; it logs the battle from now on.
		/// </summary>
		protected BattleLogManager CreateBattleLogManager()
		{
			var logManager = BattleLogManager.GetInstance();
			if (logManager != null)
			{
				logManager.Clear();
			}
			return logManager;
		}

		public virtual IPhase CreateFirstPhase()
		{
			return new LoadingPhase(_battleMgr);
		}

		public virtual IPhase CreateOpeningPhase()
		{
			CreateBattleLogManager();
			return new OpeningPhase(_battleMgr);
		}

		public virtual IPhase CreateMulliganPhase()
		{
			return new SingleMulliganPhase(_battleMgr);
		}

		public virtual IPhase CreateMainPhase()
		{
			return new MainPhase(_battleMgr, BattleLogManager.GetInstance());
		}

		public virtual IResultPhase CreateResultPhase(bool winnerIsPlayer)
		{
			return new ResultPhase(_battleMgr, winnerIsPlayer);
		}
	}
}
