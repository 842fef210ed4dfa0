/*
 * Tutorial phase creator that adds a mulligan step. Its opening becomes
 * WithMulliganTutorialOpening after the battle log manager is built, and its mulligan phase
 * becomes TutorialMulliganPhase. Loading and main phases come from the standard tutorial creator.
 */
using Wizard.Battle.Tutorial;
using Wizard.Battle.UI;

namespace Wizard.Battle.Phase
{
    /// <summary>
    /// マリガン付きチュートリアル
    /// </summary>
    public class WithMulliganTutorialPhaseCreator : StandardTutorialPhaseCreator
    {
        /// <summary>
        /// WithMulliganTutorialPhaseCreatorクラスのコンストラクタ
        /// </summary>
        /// <param name="battleMgr"></param>
        public WithMulliganTutorialPhaseCreator(BattleMgrBase battleMgr) : base(battleMgr)
        {
        }

        /// <summary>
        /// オープニングフェーズ作成
        /// </summary>
        /// <returns>生成したオープニングフェーズ</returns>
        public override IPhase CreateOpeningPhase()
        {
            CreateBattleLogManager();
            return new WithMulliganTutorialOpening(_tutorialBattleMgr);
        }

        public override IPhase CreateMulliganPhase()
        {
            return new TutorialMulliganPhase(_tutorialBattleMgr);
        }
    }
}
