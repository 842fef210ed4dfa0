/*
 * Plays the status panel's PP increase animation from oldPp to newPp, then waits 0.1 seconds
 * before the sequence ends.
 */
namespace Wizard.Battle.View.Vfx
{
    public class PpIncreaseVfx : SequentialVfxPlayer
    {
        public PpIncreaseVfx(BattlePlayerBase battlePlayerBase, int oldPp, int newPp)
        {
            Register(InstantVfx.Create(delegate
            {
                battlePlayerBase.StatusPanelControl.PlayIncreasePpAnimation(oldPp, newPp);
                return;
            }));
            Register(WaitVfx.Create(0.1f));
        }
    }
}
