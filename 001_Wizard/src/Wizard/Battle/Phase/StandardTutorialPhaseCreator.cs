/*
 * Phase creator for the basic tutorial, whose loading, opening and main phases are tutorial
 * versions; mulligan and result phases come from PhaseCreatorBase. The manager is cast to
 * TutorialBattleMgrBase once in the constructor, so any other manager type throws
 * InvalidCastException there. Subclasses replace the opening and can add a mulligan.
 */
using Wizard.Battle.Tutorial;
using Wizard.Battle.UI;

namespace Wizard.Battle.Phase
{
    /// <summary>
    /// 基本チュートリアル
    /// </summary>
    public class StandardTutorialPhaseCreator : PhaseCreatorBase
    {
        /// <summary>
        /// Protected so that subclasses can build their own tutorial openings and mulligans from
        /// the same cast manager.
        /// </summary>
        protected TutorialBattleMgrBase _tutorialBattleMgr;

        /// <summary>
        /// StandardTutorialPhaseCreatorクラスのコンストラクタ
        /// </summary>
        /// <param name="battleMgr"></param>
        public StandardTutorialPhaseCreator(BattleMgrBase battleMgr) : base(battleMgr)
        {
            _tutorialBattleMgr = (TutorialBattleMgrBase)battleMgr;
        }

        /// <summary>
        /// ロードフェーズを作る
        /// </summary>
        /// <returns>生成したフェーズ</returns>
        public override IPhase CreateFirstPhase()
        {
            return new TutorialLoadingPhase(_tutorialBattleMgr);
        }

        /// <summary>
        /// オープニングフェーズ作成
        /// </summary>
        /// <returns>生成したオープニングフェーズ</returns>
        public override IPhase CreateOpeningPhase()
        {
            CreateBattleLogManager();
            // The battle log manager is created before the opening phase is returned, and
            // subclasses repeat this order.
            return new StandardTutorialOpeningPhase(_tutorialBattleMgr);
        }

        /// <summary>
        /// メインフェーズ作成
        /// </summary>
        /// <returns>生成したメインフェーズ</returns>
        public override IPhase CreateMainPhase()
        {
            // The main phase takes the general battle manager and the shared battle log instance
            // rather than the tutorial cast.
            return new TutorialMainPhase(_battleMgr, BattleLogManager.GetInstance());
        }
    }
}
