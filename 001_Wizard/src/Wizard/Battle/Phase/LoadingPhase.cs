using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
	/// <summary>
	/// Loads what the battle shows (the cards of both sides). The phase lasts until the battle
	/// control, once the scene and the opponent's objects have loaded, starts the opening
	/// (BattleMgrBase.StartOpening).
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
			_battleMgr.SetupBattlePlayers();
			return ParallelVfxPlayer.Create(_battleMgr.BattlePlayer.LoadResources(), _battleMgr.BattleEnemy.LoadResources());
		}

		public virtual VfxWith<IPhase> Update(float dt)
		{
			_battleMgr.VfxMgr.Update(dt);
			return new VfxWith<IPhase>(NullVfx.GetInstance(), this);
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
