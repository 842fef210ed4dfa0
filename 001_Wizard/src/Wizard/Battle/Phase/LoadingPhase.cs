using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
	/// <summary>
	/// Loads what the battle shows (the cards of both sides); the opening follows once the battle
	/// scene has loaded.
	/// </summary>
	public class LoadingPhase : IPhase
	{
		protected readonly BattleMgrBase _battleMgr;

		public LoadingPhase(BattleMgrBase battleMgr)
		{
			_battleMgr = battleMgr;
		}

		public virtual VfxBase Setup()
		{
			return ParallelVfxPlayer.Create(_battleMgr.BattlePlayer.LoadResources(), _battleMgr.BattleEnemy.LoadResources());
		}

		protected virtual bool IsLoadEnd
		{
			get { return _battleMgr.SBattleLoad == null || _battleMgr.SBattleLoad.isLoadEnd; }
		}

		public virtual VfxWith<IPhase> Update(float dt)
		{
			_battleMgr.VfxMgr.Update(dt);
			if (!IsLoadEnd)
			{
				return new VfxWith<IPhase>(NullVfx.GetInstance(), this);
			}
			return new VfxWith<IPhase>(NullVfx.GetInstance(), _battleMgr.PhaseCreator.CreateOpeningPhase());
		}

		public virtual VfxBase Teardown()
		{
			return NullVfx.GetInstance();
		}

		public virtual void Pause()
		{
		}
	}
}
