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

		/// <summary>
		/// The battle's control gives no first player outside network battles: it is drawn from the
		/// battle's seed, apart from the draws of the battle's random (a story's special setting may
		/// still fix it).
		/// </summary>
		public override void StartOpening(int FirstAttack)
		{
			base.StartOpening(new System.Random(ContentsCreator != null ? ContentsCreator.RandomSeed : 0).Next(2));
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
