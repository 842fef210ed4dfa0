using Wizard.Battle.Network;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    /// <summary>
    /// ネットワークバトルで、マリガンを提出した後のフェーズ
    /// </summary>
    public class RecoveryNetworkAfterSubmitMulliganPhase : RecoveryNetworkBeforeSubmitMulliganPhase
    {
        public RecoveryNetworkAfterSubmitMulliganPhase(NetworkBattleManagerBase networkBattleMgr, NetworkBattleSender networkBattleSender) : base(networkBattleMgr, networkBattleSender)
        {
        }

        /// <summary>
        /// Runs the base setup for its work but discards its effect, since the redraw was already
        /// submitted: the battle starts once the replay has ended the mulligan.
        /// </summary>
        public override VfxBase Setup()
        {
            _isSubmitted = true;
            base.Setup();
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// Same for teardown: the base work runs, the base effect is dropped.
        /// </summary>
        public override VfxBase Teardown()
        {
            base.Teardown();
            return NullVfx.GetInstance();
        }
    }
}
