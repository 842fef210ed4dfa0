/*
 * Mulligan phase for a resumed network battle before submission. It adds nothing to
 * NetworkMulliganPhase and is the base of the after-submit variant.
 */
using Wizard.Battle.Network;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    /// <summary>
    /// ネットワークバトルで、マリガンを提出する前のフェーズ
    /// </summary>
    public class RecoveryNetworkBeforeSubmitMulliganPhase : NetworkMulliganPhase
    {
        public RecoveryNetworkBeforeSubmitMulliganPhase(NetworkBattleManagerBase networkBattleMgr, NetworkBattleSender networkBattleSender) : base(networkBattleMgr, networkBattleSender)
        {
        }
    }
}
