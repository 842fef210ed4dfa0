/*
 * Network phase creator for resuming before the mulligan was submitted. Its mulligan phase is
 * RecoveryNetworkBeforeSubmitMulliganPhase, built with the network manager and its sender.
 */
using Wizard.Battle.Network;

namespace Wizard.Battle.Phase
{
    /// <summary>
    /// ネットワークバトルのマリガン復帰用のフェーズ生成クラス
    /// </summary>
    public class RecoveryNetworkBattleMulliganPhaseCreator : NetworkBattlePhaseCreator
    {
        public RecoveryNetworkBattleMulliganPhaseCreator(NetworkBattleManagerBase battleMgr) : base(battleMgr)
        {
        }

        public override IPhase CreateMulliganPhase()
        {
            return new RecoveryNetworkBeforeSubmitMulliganPhase(_networkBattleManager, _networkBattleManager.NetworkSender);
        }
    }
}
