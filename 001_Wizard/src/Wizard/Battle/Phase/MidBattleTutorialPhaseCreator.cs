/*
 * Tutorial phase creator that keeps the standard tutorial's loading and main phases and replaces
 * only the opening. It builds the battle log manager and then starts a mid-battle tutorial opening
 * phase on the cast tutorial manager.
 */
using Wizard.Battle.Tutorial;
using Wizard.Battle.UI;

namespace Wizard.Battle.Phase
{
    /// <summary>
    /// 途中参加チュートリアル
    /// </summary>
    public class MidBattleTutorialPhaseCreator : StandardTutorialPhaseCreator
    {
        /// <summary>
        /// MidBattleTutorialPhaseCreatorクラスのコンストラクタ
        /// </summary>
        /// <param name="battleMgr"></param>
        public MidBattleTutorialPhaseCreator(BattleMgrBase battleMgr) : base(battleMgr)
        {
        }

        /// <summary>
        /// オープニングフェーズ作成
        /// </summary>
        /// <returns>生成したオープニングフェーズ</returns>
        public override IPhase CreateOpeningPhase()
        {
            CreateBattleLogManager();
            return new MidBattleTutorialOpeningPhase(_tutorialBattleMgr);
        }
    }
}
