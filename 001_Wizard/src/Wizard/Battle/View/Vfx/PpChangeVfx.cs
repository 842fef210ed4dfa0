/*
 * Shows a PP change. Current and total PP are read when the vfx is built and written to the status
 * panel when it plays. For the player only, hand card costs are updated next, and a 0.1 second
 * wait ends the sequence.
 */
namespace Wizard.Battle.View.Vfx
{
    public class PpChangeVfx : SequentialVfxPlayer
    {
        public PpChangeVfx(BattlePlayerBase battlePlayer)
        {
            // Captured now, so any change made after construction but before play is not shown by
            // this vfx.
            var currentPp = battlePlayer.Pp;
            var maxPp = battlePlayer.PpTotal;

            Register(
                InstantVfx.Create(
                    delegate { battlePlayer.StatusPanelControl.SetPp(currentPp, maxPp); }));
            if (battlePlayer.IsPlayer)
            {
                Register(battlePlayer.UpdateHandCardsCost(true));
            }

            Register(WaitVfx.Create(0.1f));
        }
    }
}
