/*
 * Tutorial opening that keeps the default opening and mulligan handoff, but on Teardown has the
 * tutorial manager set up the next turn's actions before it returns the base teardown vfx.
 */
using Wizard.Battle.Tutorial;

namespace Wizard.Battle.Phase
{
    public class WithMulliganTutorialOpening : OpeningPhase
    {
        private readonly TutorialBattleMgrBase _tutorialBattleMgr;

        public WithMulliganTutorialOpening(TutorialBattleMgrBase tutorialBattleMgr) : base(tutorialBattleMgr)
        {
            _tutorialBattleMgr = tutorialBattleMgr;
        }

        public override View.Vfx.VfxBase Teardown()
        {
            _tutorialBattleMgr.SetupNextTurnActions();
            
            return base.Teardown();
        }
    }
}
