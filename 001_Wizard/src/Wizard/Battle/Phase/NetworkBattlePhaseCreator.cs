/*
 * Phase creator for network battles that changes only the mulligan phase. Every other phase comes
 * from PhaseCreatorBase.
 */
using Wizard.Battle.Network;

namespace Wizard.Battle.Phase
{
    public class NetworkBattlePhaseCreator : PhaseCreatorBase
    {
        /// <summary>
        /// ネットワーク通信を使用するためのクラス
        /// </summary>
        protected readonly NetworkBattleManagerBase _networkBattleManager;

        /// <summary>
        /// NetworkBattlePhaseCreatorクラスのコンストラクタ
        /// </summary>
        /// <param name="battleMgr"></param>
        public NetworkBattlePhaseCreator(NetworkBattleManagerBase battleMgr) : base(battleMgr)
        {
            // Stored at its network type so this creator and its subclasses can reach
            // NetworkSender when they build mulligan phases.
            _networkBattleManager = battleMgr;
        }

        /// <summary>
        /// マリガンフェーズ作成
        /// </summary>
        /// <returns>生成したマリガンフェーズ</returns>
        public override IPhase CreateMulliganPhase()
        {
            // The mulligan phase receives both the manager and that manager's sender.
            return new NetworkMulliganPhase(_networkBattleManager, _networkBattleManager.NetworkSender);
        }
    }
}
