/*
 * Attack target selection for watch mode; the empty SetupTouchProcessorEvents override means no
 * touch processor events are registered.
 */
namespace Wizard.Battle.Touch
{
	public class WatchAttackTargetSelectTouchProcessor : AttackTargetSelectTouchProcessor
	{
		//観戦では、TouchExプロセッサを設定をしない
		public WatchAttackTargetSelectTouchProcessor(BattleMgrBase battleMgr, BattleCardBase touchCard, InputMgr inputMgr, Prediction prediction) : base(battleMgr, touchCard, inputMgr,
		prediction)
		{
		}

		protected override void SetupTouchProcessorEvents()
		{
		}
	}
}
