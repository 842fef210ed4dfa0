/*
 * Loading phases used when a battle is resumed. They behave like LoadingPhase except that their
 * teardown plays no effect.
 */
using Wizard.Battle.Recovery;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    public class RecoveryLoadingPhaseBase : LoadingPhase
    {
        public RecoveryLoadingPhaseBase(IRecoveryManager recoveryManager, BattleMgrBase battleMgr)
            : base(battleMgr)
        {
        }

        public override VfxBase Teardown()
        {
            // Replaces the base teardown effect with NullVfx, so leaving the loading screen shows
            // nothing.
            return NullVfx.GetInstance();
        }
    }

    /// <summary>
    /// シングルバトルの復帰ロード画面
    /// </summary>
    public class RecoverySingleLoadingPhase : RecoveryLoadingPhaseBase
    {
        public RecoverySingleLoadingPhase(IRecoveryManager recoveryManager, BattleMgrBase battleMgr)
            : base(recoveryManager, battleMgr)
        {
        }
    }
}
