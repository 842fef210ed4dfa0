/*
 * Hides a card's side-log entry, waits 0.2 s and then removes it; nothing is registered in
 * recovery or for a null card.
 */
namespace Wizard.Battle.View.Vfx
{
	public class StopSideLogVfx : SequentialVfxPlayer
	{
		public StopSideLogVfx(BattleCardBase card, SideLogControl sideLogControl)
		{
			if (BattleMgrBase.GetIns().IsRecovery) return;

			if (card == null) return;
			Register<InstantVfx>(InstantVfx.Create(() =>
			{
				sideLogControl.HideLog(card);
			}));

			Register<WaitVfx>(WaitVfx.Create(0.2f));
			Register<InstantVfx>(InstantVfx.Create(() =>
			{
				sideLogControl.RemoveLog(card);
			}));
		}
	}
}
