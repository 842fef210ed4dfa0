/*
 * Updates a player's EP display and animates the change in usable EP, then waits briefly. During
 * recovery nothing is registered at all.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class EpChangeVfx : SequentialVfxPlayer
    {
        public EpChangeVfx(BattlePlayerBase battlePlayer, int oldUsableEpAmount, int newUsableEpAmount, int maxEp)
        {
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return;
            }

            int evolveWaitTurn = battlePlayer.EvolveWaitTurnCount;

            int difference = newUsableEpAmount - oldUsableEpAmount;

            Register(InstantVfx.Create(() =>
            {
                battlePlayer.StatusPanelControl.SetEp(evolveWaitTurn, newUsableEpAmount);
            }));

            // A difference of zero or more takes the increase path, for example 1 to 3 adds 2. A
            // drop passes its size as a positive count, for example 3 to 1 passes 2.
            if (difference >= 0)
            {
                Register(battlePlayer.StatusPanelControl.PlayIncreaseUsableEpAnimation(oldUsableEpAmount, difference, maxEp));
            }
            else
            {
                Register(battlePlayer.StatusPanelControl.PlayDecreaseUsableEpAnimation(oldUsableEpAmount, -difference));
            }

            Register(WaitVfx.Create(0.1f));
        }
    }
}
