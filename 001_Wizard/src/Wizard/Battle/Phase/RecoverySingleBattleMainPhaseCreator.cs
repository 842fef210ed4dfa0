/*
 * Phase creator for resuming a single battle after the mulligan. It starts with a
 * RecoverySingleLoadingPhase and inherits the recovery opening, which replays the battle and then
 * builds the main phase itself.
 */
using Wizard.Battle.Recovery;

namespace Wizard.Battle.Phase
{
    /// <summary>
    /// シングルバトルフェイズの再開を行うためのクラス
    /// </summary>
    public class RecoverySingleBattleMainPhaseCreator : RecoveryBattleMainPhaseCreatorBase
    {
        /// <summary>
        /// RecoverySingleBattleMainPhaseCreatorクラスのコンストラクタ
        /// </summary>
        /// <param name="battleMgr">バトルマネージャー</param>
        /// <param name="recoveryManager">復帰情報管理クラス</param>
        public RecoverySingleBattleMainPhaseCreator(BattleMgrBase battleMgr, IRecoveryManager recoveryManager)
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
            // The loading phase receives the recovery manager passed to this creator's
            // constructor.
            return new RecoverySingleLoadingPhase(_recoveryManager, _battleMgr);
        }
    }
}
