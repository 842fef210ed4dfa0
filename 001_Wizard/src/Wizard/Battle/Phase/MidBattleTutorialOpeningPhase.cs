/*
 * Builds the opening visuals for a tutorial that begins mid-battle. It plays the mid-battle
 * opening over the background, then the player-and-enemy ready effect, then refreshes both sides'
 * evolve-point displays. Update comes from StandardTutorialOpeningPhase, so the battle starts
 * without a mulligan phase.
 */
using Wizard.Battle.Tutorial;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    public class MidBattleTutorialOpeningPhase : StandardTutorialOpeningPhase
    {
        public MidBattleTutorialOpeningPhase(TutorialBattleMgrBase tutorialBattleMgr) : base(tutorialBattleMgr)
        {
        }

        public override VfxBase Setup()
        {
            var battlePlayer = _battleMgr.BattlePlayer;
            var battleEnemy = _battleMgr.BattleEnemy;
            
            // The lambdas read the evolve counts when the vfx runs, not when Setup is called, so
            // the displays show the values current at that moment.
            var updateEp = ParallelVfxPlayer.Create(
                InstantVfx.Create(() =>
                {
                    battlePlayer.StatusPanelControl.SetEp(
                        battlePlayer.EvolveWaitTurnCount, battlePlayer.EvolCount);
                }),
                InstantVfx.Create(() =>
                {
                    battleEnemy.StatusPanelControl.SetEp(
                        battleEnemy.EvolveWaitTurnCount, battleEnemy.EvolCount);
                }));
            
            // These run in order, so the EP panels update only after the ready effect finishes.
            return SequentialVfxPlayer.Create(
                new MidBattleOpeningVfx(_battleMgr.BackGround),
                new PlayerAndEnemyReadyVfx(battlePlayer, battleEnemy),
                updateEp
            );
        }
    }
}
