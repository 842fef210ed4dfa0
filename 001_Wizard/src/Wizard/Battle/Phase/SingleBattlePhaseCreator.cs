/*
 * Single-battle phase creator that uses every PhaseCreatorBase phase unchanged.
 */
using Wizard.Battle.Tutorial;

namespace Wizard.Battle.Phase
{
    public class SingleBattlePhaseCreator : PhaseCreatorBase
    {
        public SingleBattlePhaseCreator(BattleMgrBase battleMgr) : base(battleMgr)
        {
        }
    }
}
