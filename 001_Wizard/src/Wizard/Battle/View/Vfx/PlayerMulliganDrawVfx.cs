/*
 * Opens the player's mulligan. It draws the cards through PlayerMulliganDrawCardVfx and waits 0.5
 * s. Then it shows the mulligan UI, shows the timer UI after another 0.1 s, and ends with a 0.4 s
 * wait. The waits add 1.0 s after the draw.
 */
namespace Wizard.Battle.View.Vfx
{
    using System.Collections.Generic;
    using UnityEngine;
    using Wizard.Battle.Mulligan;

    public class PlayerMulliganDrawVfx : SequentialVfxPlayer
    {
        private const float MULLIGAN_WAIT_TIME = 1f;

        private const float TIMER_WAIT_TIME = 0.1f;

        public PlayerMulliganDrawVfx(IEnumerable<BattleCardBase> cardsDrawn, MulliganInfoControl mulliganInfoControl)
        {
            var drawVfxPlayer = new PlayerMulliganDrawCardVfx(cardsDrawn);
            this.Register(drawVfxPlayer);

            this.Register(WaitVfx.Create(0.5f));
            this.Register(InstantVfx.Create(() =>
            {
                mulliganInfoControl.ShowMulliganUI();
            }));
            this.Register(WaitVfx.Create(TIMER_WAIT_TIME));
            this.Register(InstantVfx.Create(() =>
            {
                mulliganInfoControl.ShowTimerUI();
            }));

            this.Register(WaitVfx.Create(0.4f));
        }
    }
}
