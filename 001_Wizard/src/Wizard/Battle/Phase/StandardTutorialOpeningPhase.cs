/*
 * Tutorial opening that plays the default opening, then the player-and-enemy ready effect. Update
 * skips the mulligan: it returns the vfx from StartBattle and gives no next phase.
 */
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    public class StandardTutorialOpeningPhase : OpeningPhase
    {
        /// <summary>
        /// Holds the same object as the base _battleMgr, typed as the tutorial manager.
        /// </summary>
        protected readonly Tutorial.TutorialBattleMgrBase _tutorialBattleMgr;

        public StandardTutorialOpeningPhase(Tutorial.TutorialBattleMgrBase tutorialBattleMgr) : base(tutorialBattleMgr)
        {
            _tutorialBattleMgr = tutorialBattleMgr;
        }

        public override VfxBase Setup()
        {
            return SequentialVfxPlayer.Create(
                base.Setup(),
                new PlayerAndEnemyReadyVfx(_battleMgr.BattlePlayer, _battleMgr.BattleEnemy)
            );
        }

        public override VfxWith<IPhase> Update(float dt)
        {
            return new VfxWith<IPhase>(_battleMgr.StartBattle(), null);
        }
    }
}
