/*
 * Mulligan phase whose constructor creates a SingleMulliganMgr and passes it to the base
 * Initialize.
 */
using Wizard.Battle.Mulligan;

namespace Wizard.Battle.Phase
{
    public class SingleMulliganPhase : MulliganPhaseBase
    {
        public SingleMulliganPhase(BattleMgrBase battleMgr) : base(battleMgr)
        {
            var mulliganMgr = new SingleMulliganMgr();
            Initialize(mulliganMgr);
        }
    }
}
