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

		public override VfxBase StartBattle()
		{
			var recorder = ContentsCreator != null ? ContentsCreator.RecoveryRecordManager : null;
			if (recorder != null)
			{
				var dataMgr = GameMgr.GetIns().GetDataMgr();
				recorder.SetupRecording(this, dataMgr.m_BattleType, ContentsCreator.RandomSeed, CreateBackgroundId(), -1);
			}
			SetupEnemyAI();
			return base.StartBattle();
		}
	}
}
