using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
	/// <summary>
	/// The turns of the battle: the effects play, the user acts through the touch control, and the
	/// result phase follows when the battle is decided.
	/// </summary>
	public class MainPhase : IPhase
	{
		protected readonly BattleMgrBase _battleMgr;
		protected readonly BattleLogManager _logManager;
		protected readonly BattlePlayer _battlePlayer;
		protected readonly BattleEnemy _battleEnemy;
		protected bool _enableTouch;

		public MainPhase(BattleMgrBase battleManager, BattleLogManager logManager)
		{
			_battleMgr = battleManager;
			_logManager = logManager;
			_battlePlayer = battleManager.BattlePlayer;
			_battleEnemy = battleManager.BattleEnemy;
		}

		/// <summary>
		/// Both sides' hands show what can be played now.
		/// </summary>
		protected VfxBase CreateUpdateBattlePlayersVfx()
		{
			return InstantVfx.Create(() =>
			{
				_battlePlayer.UpdateHandCardsPlayability(_battlePlayer.IsSelfTurn);
				_battleEnemy.UpdateHandCardsPlayability(false);
			});
		}

		public virtual VfxBase Setup()
		{
			return SequentialVfxPlayer.Create(
				CreateUpdateBattlePlayersVfx(),
				InstantVfx.Create(() =>
				{
					_enableTouch = true;
					SetTouchable(true);
				}));
		}

		public virtual VfxWith<IPhase> Update(float dt)
		{
			_battleMgr.VfxMgr.Update(dt);
			if (_battleMgr.IsBattleEnd)
			{
				_enableTouch = false;
				return new VfxWith<IPhase>(NullVfx.GetInstance(), this);
			}
			// The user's touches act only while the phase allows them and nothing stops operation.
			if (_enableTouch && !_battleMgr.IsStopOperate && _battleMgr.TouchControl != null)
			{
				_battleMgr.VfxMgr.RegisterImmediateVfx(_battleMgr.TouchControl.Update(dt));
			}
			return new VfxWith<IPhase>(NullVfx.GetInstance(), this);
		}

		public virtual VfxBase Teardown()
		{
			_enableTouch = false;
			SetTouchable(false);
			ResetInput();
			return NullVfx.GetInstance();
		}

		public virtual void Pause()
		{
			ResetInput();
		}

		/// <summary>
		/// A touch in progress is dropped.
		/// </summary>
		protected virtual void ResetInput()
		{
			if (_battleMgr.TouchControl != null)
			{
				_battleMgr.TouchControl.Exit();
			}
		}

		protected virtual void SetTouchable(bool enable)
		{
			_battleMgr.IsStopOperate = !enable;
		}
	}
}
