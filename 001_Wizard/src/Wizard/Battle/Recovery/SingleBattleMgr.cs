using Wizard.Battle.View.Vfx;
using Wizard.BattleMgr;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// A battle against the AI on this device (practice, story ...); it is recorded so that it can be
	/// recovered.
	/// </summary>
	public class SingleBattleMgr : BattleMgrBase
	{
		public SingleBattleMgr(IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
		{
			TouchControl = CreateTouchControl();
			OperateMgr.SetTouchControl(TouchControl);
		}

		/// <summary>
		/// On this device the end of one side's turn starts the other side's.
		/// </summary>
		protected override void SetupEvent()
		{
			base.SetupEvent();
			BattlePlayer.OnTurnEndFinish += ControlTurnStartOpponent;
			BattleEnemy.OnTurnEndFinish += ControlTurnStartPlayer;
		}

		public override VfxBase StartBattle()
		{
			var recorder = ContentsCreator != null ? ContentsCreator.RecoveryRecordManager : null;
			if (recorder != null)
			{
				var dataMgr = GameMgr.GetIns().GetDataMgr();
				recorder.SetupRecording(this, dataMgr.m_BattleType, ContentsCreator.RandomSeed, CreateBackgroundId(), -1);
			}
			return base.StartBattle();
		}

		/// <summary>
		/// The AI plays the opponent's side, with the battle state it buffered.
		/// </summary>
		public override void SetupEnemyAI()
		{
			SetupBattlePlayers();
			var enemyAI = new EnemyAI();
			enemyAI.LoadBufferedBattleState();
			EnemyAI = enemyAI;
			EnemyAI.InitOnGame(BattleEnemy, BattlePlayer);
			BattleEnemy.EnableEnemyAI = true;
		}
	}
}
