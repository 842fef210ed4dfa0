/*
 * Phase creator for resuming a battle after the mulligan. The opening phase is a
 * RecoveryAfterMulliganPhase that replays the saved state, and the main phase is built by that
 * recovery phase only once the replay ends, which is why CreateMainPhase returns null.
 */
using Wizard.Battle.Recovery;
using Wizard.Battle.UI;

namespace Wizard.Battle.Phase
{
    /// <summary>
    /// 対戦バトルフェイズの再開を行うためのクラス
    /// </summary>
    public class RecoveryBattleMainPhaseCreatorBase : PhaseCreatorBase
    {
        /// <summary>
        /// 復帰情報管理クラス
        /// </summary>
        protected readonly IRecoveryManager _recoveryManager;

        /// <summary>
        /// RecoveryBattleMainPhaseCreatorBaseクラスのコンストラクタ
        /// </summary>
        /// <param name="battleMgr">バトルマネージャー</param>
        /// <param name="recoveryManager">復帰情報管理クラス</param>
        protected RecoveryBattleMainPhaseCreatorBase(BattleMgrBase battleMgr, IRecoveryManager recoveryManager)
            : base(battleMgr)
        {
            _recoveryManager = recoveryManager;
        }

        /// <summary>
        /// 復帰用オープニングフェーズ作成
        /// </summary>
        /// <returns>生成した復帰用オープニングフェーズ</returns>
        public override IPhase CreateOpeningPhase()
        {
            //復帰オープニングで表示するバトルログを生成する
            var battleLogManager = CreateBattleLogManager();

            // The lambda captures the log manager created just above, so the main phase later uses
            // the same instance that the recovery opening built.
            return new RecoveryAfterMulliganPhase(_recoveryManager, _battleMgr, () => { return new MainPhase(_battleMgr, battleLogManager); });
        }

        /// <summary>
        /// メインフェーズは復帰フェーズから生成するので null を返す
        /// </summary>
        public override IPhase CreateMainPhase()
        {
            return null;
        }
    }
}
