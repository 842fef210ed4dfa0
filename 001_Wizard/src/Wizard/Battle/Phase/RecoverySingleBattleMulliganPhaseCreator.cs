/*
 * Phase creator for resuming a single battle before the mulligan. Loading uses
 * RecoverySingleLoadingPhase, and the opening, inherited from the mulligan recovery base, replays
 * the pre-mulligan state.
 */
using Wizard.Battle.Recovery;

namespace Wizard.Battle.Phase
{
    public class RecoverySingleBattleMulliganPhaseCreator : RecoveryBattleMulliganPhaseCreatorBase
    {
        /// <summary>
        /// RecoverySingleBattleMulliganPhaseCreatorクラスのコンストラクタ
        /// </summary>
        /// <param name="battleMgr">バトルマネージャー</param>
        /// <param name="recoveryManager">復帰情報管理クラス</param>
        public RecoverySingleBattleMulliganPhaseCreator(BattleMgrBase battleMgr, IRecoveryManager recoveryManager)
            : base(battleMgr, recoveryManager)
        {
        }

        /// <summary>
        /// ロードフェーズを作る
        /// シングルの復帰時演出が走る
        /// </summary>
        /// <returns>生成したフェーズ</returns>
        public override IPhase CreateFirstPhase()
        {
            // This is the same loading phase as the after-mulligan single-battle creator; only the
            // inherited opening differs.
            return new RecoverySingleLoadingPhase(_recoveryManager, _battleMgr);
        }
    }
}
