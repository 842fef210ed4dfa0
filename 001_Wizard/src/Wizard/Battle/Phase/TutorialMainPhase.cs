/*
 * Main phase for tutorials. Setup refreshes both players, then sets each side's PP total to its
 * current value in parallel, and enables touch last. ResetInput and SetTouchable are overridden to
 * do nothing.
 */
using Wizard.Battle.View.Vfx;
using Wizard.Battle.UI;

namespace Wizard.Battle.Phase
{
    public class TutorialMainPhase : MainPhase
    {
        public TutorialMainPhase(BattleMgrBase battleManager, BattleLogManager logManager) : base(battleManager, logManager) { }

        public override VfxBase Setup()
        {
            // Touch is enabled only after the refresh and PP vfx have finished, because the player
            // is allowed to act only from that point.
            var setupSeq = SequentialVfxPlayer.Create(
                CreateUpdateBattlePlayersVfx(),
                ParallelVfxPlayer.Create(
                    _battlePlayer.SetPpTotal(_battlePlayer.PpTotal),
                    _battleEnemy.SetPpTotal(_battleEnemy.PpTotal)),
                InstantVfx.Create(() => _enableTouch = true));
            return setupSeq;
        }

        protected override void ResetInput() { }
        protected override void SetTouchable(bool enable) { }
    }
}
