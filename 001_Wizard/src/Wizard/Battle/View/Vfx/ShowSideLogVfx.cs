/*
 * Queues a skill's side-log entry for a card. When time is positive it then waits that long and
 * hides the entry through StopSideLogVfx. Nothing is queued in recovery, for a card in the deck,
 * or for a null description.
 */
namespace Wizard.Battle.View.Vfx
{
	public class ShowSideLogVfx : SequentialVfxPlayer
	{
		public ShowSideLogVfx(BattleCardBase card, SkillBase skill, SideLogControl sideLogControl, string skillDescription, float time, bool isEvol = false)
		{
			if (BattleMgrBase.GetIns().IsRecovery || card.IsInDeck) return;

			if (skillDescription != null)
			{
				WaitVfx waitVfx = WaitVfx.Create(time);
				StopSideLogVfx stopVfx = new StopSideLogVfx(card, sideLogControl);
				Register<InstantVfx>(InstantVfx.Create(() =>
				{
					// If the description equals the system text Battle_0496, a unit card shows its
					// long skill description instead.
					if (card is UnitBattleCard && skillDescription == Data.SystemText.Get("Battle_0496") )
					{
						UnitBattleCard unitBattleCard = card as UnitBattleCard;
						skillDescription = unitBattleCard.SkillDescription(longVersion: true);
					}

					bool visible = sideLogControl.ShowLog(card, skill, skillDescription, isEvol, time == 0f);
					// If ShowLog reports the entry is not visible, the queued wait and stop steps
					// are removed so nothing is hidden later.
					if(!visible)
					{
						Remove(waitVfx);
						Remove(stopVfx);
					}
				}));

				if (time > 0.0f)
				{
					Register<WaitVfx>(waitVfx);
					Register<StopSideLogVfx>(stopVfx);
				}
			}
		}
	}
}
