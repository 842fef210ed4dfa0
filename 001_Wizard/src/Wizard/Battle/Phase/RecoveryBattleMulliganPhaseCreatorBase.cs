/*
 * Phase creator for resuming a battle interrupted before the mulligan. It builds the battle log
 * manager, then replaces the opening with a RecoveryBeforeMulliganPhase; other phases come from
 * PhaseCreatorBase.
 */
using Wizard.Battle.Recovery;

namespace Wizard.Battle.Phase
{
    public class RecoveryBattleMulliganPhaseCreatorBase : PhaseCreatorBase
    {
        /// <summary>
        /// 復帰情報管理クラス
        /// </summary>
        protected readonly IRecoveryManager _recoveryManager;

        /// <summary>
        /// RecoveryBattleMulliganPhaseCreatorBaseクラスのコンストラクタ
        /// </summary>
        /// <param name="battleMgr">バトルマネージャー</param>
        /// <param name="recoveryManager">復帰情報管理クラス</param>
        public RecoveryBattleMulliganPhaseCreatorBase(BattleMgrBase battleMgr, IRecoveryManager recoveryManager)
            : base(battleMgr)
        {
            _recoveryManager = recoveryManager;
        }

        /// <summary>
        /// 復帰用オープニングフェーズ
        /// </summary>
        /// <returns>生成したオープニングフェーズ</returns>
        public override IPhase CreateOpeningPhase()
        {
            CreateBattleLogManager();
            // Constructing this phase already calls RecoveryBeforeMulligan on the recovery
            // manager.
            return new RecoveryBeforeMulliganPhase(_recoveryManager, _battleMgr);
        }
    }
}
