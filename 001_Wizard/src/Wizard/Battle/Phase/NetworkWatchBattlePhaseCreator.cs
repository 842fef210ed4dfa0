/*
 * Builds the phases for watch mode by replacing the main, mulligan and result phases with watch
 * variants, while the rest come from PhaseCreatorBase. The watch manager is kept at its own type
 * because the mulligan and result phases require it. The main phase instead takes the general
 * battle manager and the shared battle log instance.
 */
using Wizard.Battle.Network;
using Wizard.Battle.UI;

namespace Wizard.Battle.Phase
{
    /// <summary>
    /// 対戦観戦モードのフェーズを生成するためのクラス
    /// </summary>
    public class NetworkWatchBattlePhaseCreator : PhaseCreatorBase
    {
        /// <summary>
        /// Holds the same object as the base battle manager, typed as the watch manager for the
        /// watch-specific phases.
        /// </summary>
        private readonly NetworkWatchBattleMgr _networkBattleManager;

        /// <summary>
        /// NetworkWatchBattlePhaseCreatorクラスのコンストラクタ
        /// </summary>
        /// <param name="battleMgr"></param>
        public NetworkWatchBattlePhaseCreator(NetworkWatchBattleMgr battleMgr) : base(battleMgr)
        {
            _networkBattleManager = battleMgr;
        }

        /// <summary>
        /// 対戦観戦モードのメインフェーズを生成する
        /// </summary>
        /// <returns>生成したメインフェーズ</returns>
        public override IPhase CreateMainPhase()
        {
            return new WatchMainPhase(_battleMgr, BattleLogManager.GetInstance());
        }

        /// <summary>
        /// 対戦観戦モードのマリガンフェーズを生成する
        /// </summary>
        /// <returns>生成したマリガンフェーズ</returns>
        public override IPhase CreateMulliganPhase()
        {
            return new WatchMulliganPhase(_networkBattleManager);
        }

        /// <summary>
        /// 対戦観戦モードのリザルトフェーズを生成する
        /// </summary>
        /// <returns>生成したリザルトフェーズ</returns>
        public override IResultPhase CreateResultPhase(bool winnerIsPlayer)
        {
            // winnerIsPlayer is passed unchanged to the watch result phase, which hands it on to
            // ResultPhase.
            return new WatchResultPhase(_networkBattleManager, winnerIsPlayer);
        }
    }
}
