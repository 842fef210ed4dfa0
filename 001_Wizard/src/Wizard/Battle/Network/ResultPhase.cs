/*
 * Ends the battle as a phase. Setup stops operation at once and returns an effect that, when
 * played, finishes the battle, starts the result screen for the winner and raises OnSetupEnd.
 * Update then only advances the running effects.
 */
using System;
using Wizard.Battle.Phase;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Network
{
	/// <summary>
	/// The end of the battle: input stops and the result is shown.
	/// </summary>
	public class ResultPhase : IResultPhase
	{
		protected readonly BattleMgrBase _battleMgr;
		protected readonly bool _winnerIsPlayer;

		public ResultPhase(BattleMgrBase battleMgr, bool winnerIsPlayer)
		{
			_battleMgr = battleMgr;
			_winnerIsPlayer = winnerIsPlayer;
		}

		public event Action OnSetupEnd;

		public bool WinnerIsPlayer { get { return _winnerIsPlayer; } }

		public virtual VfxBase Setup()
		{
			_battleMgr.IsStopOperate = true;
			return InstantVfx.Create(() =>
			{
				_battleMgr.FinishBattle();
				// With no result control the screen is skipped, but the battle is still finished
				// and OnSetupEnd still raised.
				_battleMgr.BattleResultControl?.StartUI(_winnerIsPlayer, _battleMgr.Camera);
				if (OnSetupEnd != null)
				{
					OnSetupEnd();
				}
			});
		}

		public virtual VfxWith<IPhase> Update(float dt)
		{
			_battleMgr.VfxMgr.Update(dt);
			// Returns this phase as the next one, so the battle stays here.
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
