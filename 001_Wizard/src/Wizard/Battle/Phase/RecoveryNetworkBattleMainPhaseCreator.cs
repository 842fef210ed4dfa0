/*
 * Network phase creator for resuming after the mulligan was submitted. Its mulligan phase is the
 * after-submit variant, which sets the submitted flag and returns no setup or teardown effect.
 */
using Wizard.Battle.Network;

namespace Wizard.Battle.Phase
{
    public class RecoveryNetworkBattleMainPhaseCreator : NetworkBattlePhaseCreator
    {
        public RecoveryNetworkBattleMainPhaseCreator(NetworkBattleManagerBase battleMgr) : base(battleMgr)
        {
        }

        public override IPhase CreateMulliganPhase()
        {
            return new RecoveryNetworkAfterSubmitMulliganPhase(_networkBattleManager, _networkBattleManager.NetworkSender);
        }
    }
}
