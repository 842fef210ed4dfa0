/*
 * Mulligan phase that uses a SingleMulliganMgr with a tutorial-specific operate control.
 */
using Wizard.Battle.Mulligan;
using Wizard.Battle.Tutorial;

namespace Wizard.Battle.Phase
{
    public class TutorialMulliganPhase : MulliganPhaseBase
    {
        readonly TutorialBattleMgrBase _tutorialBattleMgrBase;

        public TutorialMulliganPhase(TutorialBattleMgrBase tutorialBattleMgrBase) : base(tutorialBattleMgrBase)
        {
            _tutorialBattleMgrBase = tutorialBattleMgrBase;
            var mulliganMgr = new SingleMulliganMgr();
            Initialize(mulliganMgr);
        }

        protected override MulliganOperateControl CreateMulliganOperateControl()
        {
            // Wraps the player's mulligan control together with the tutorial manager, in place of
            // the base control.
            return new TutorialMulliganOperateControl(_mulliganMgr.PlayerMlgCtrl, _tutorialBattleMgrBase);
        }
    }
}
