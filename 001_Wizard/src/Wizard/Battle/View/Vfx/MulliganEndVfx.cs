/*
 * Ends the mulligan phase. It hides the central mulligan UI, brings both hands to their ready
 * state, then waits 1.5 s. Both players are stored in the constructor, and the hand steps are
 * built from them at once.
 */
namespace Wizard.Battle.View.Vfx
{
    using System.Linq;
    using UnityEngine;
    using Wizard.Battle.Mulligan;

    /// <summary>
    /// マリガン終了時Vfx
    /// </summary>
    public class MulliganEndVfx : SequentialVfxPlayer
    {
        private readonly MulliganInfoControl m_MlgInfoCtrl;

        private readonly BattlePlayerBase _battlePlayer;
        private readonly BattlePlayerBase _battleEnemy;
        public MulliganEndVfx(
            MulliganInfoControl mulliganControl,
            BattlePlayerBase battlePlayer,
            BattlePlayerBase battleEnemy)
        {
            this.m_MlgInfoCtrl = mulliganControl;

            _battlePlayer = battlePlayer;
            _battleEnemy = battleEnemy;

            // Order matters: the UI is hidden before any hand card moves, and the 1.5 s wait comes
            // after all hand steps.
            this.Register(HideMulliganCenterUI());
            this.Register(HandCardReady());
            this.Register(WaitVfx.Create(1.5f));
        }

        /// <summary>
        /// 中心のマリガンUIを非表示にするVfx
        /// </summary>
        /// <returns></returns>
        private VfxBase HideMulliganCenterUI()
        {
            return InstantVfx.Create(() =>
            {
                this.m_MlgInfoCtrl.HideMulliganTitle();
                this.m_MlgInfoCtrl.HideMulliganCenterUI();
                this.m_MlgInfoCtrl.HideMulliganOpponentCenterUI();
            });
        }

        private VfxBase HandCardReady()
        {
            var EndMulliganHandDeckVfx = SequentialVfxPlayer.Create();

            // First the player's draw-end animation for the whole hand, then each hand card's cost
            // vfx in hand order. CalcHandCost runs while building, not when the step plays.
            EndMulliganHandDeckVfx.Register(new PlayerEndDrawVfx(_battlePlayer.HandCardList));
            foreach (var card in _battlePlayer.HandCardList)
            {
                EndMulliganHandDeckVfx.Register(card.CalcHandCost(true).Vfx);
            }

            // A 0.4 s pause separates the player's hand from the opponent's.
            EndMulliganHandDeckVfx.Register(WaitVfx.Create(0.4f));
            EndMulliganHandDeckVfx.Register(InstantVfx.Create(() =>
            {
                // The enemy hand is read only when this step plays. Each card's load vfx is
                // registered onto this same sequence.
                foreach (var card in _battleEnemy.HandCardList)   
                {
                    var vfx = card.LoadResource();
                    EndMulliganHandDeckVfx.Register(vfx);
                }
            }));
            // The opponent's hand is copied with ToList at build time, so later changes to the
            // list do not affect which cards animate.
            EndMulliganHandDeckVfx.Register(new OpponentDrawCardToHandVfx(_battleEnemy.HandCardList.ToList(), 0.3f, false));
            return EndMulliganHandDeckVfx;
        }
    }
}
