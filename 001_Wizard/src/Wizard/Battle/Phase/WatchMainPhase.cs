/*
 * Main phase for watching a battle; it differs from MainPhase only in that ResetInput does
 * nothing.
 */
using Wizard.Battle.UI;

namespace Wizard.Battle.Phase
{
    public class WatchMainPhase : MainPhase
    {
        public WatchMainPhase(BattleMgrBase battleManager, BattleLogManager logManager) : base(battleManager, logManager) { }

        protected override void ResetInput() { }
    }
}
