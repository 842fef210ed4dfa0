/*
 * Records a skill to repeat along with its timing and target strings. It can also rebuild that
 * skill for another card, so the copy keeps the buff info and the removal flag.
 */
using System.Linq;
using Wizard.Battle;
using Wizard.Battle.View.Vfx;

public class RepeatSkillInfo
{
	public RepeatSkillInfo(string timing, string target, SkillBase skill)
	{
		Timing = timing;
		Target = target;
		Skill = skill;
		IsRemoveReservation = false;
	}

	public string Timing { get; private set; }

	public string Target { get; private set; }

	public SkillBase Skill { get; private set; }

	public bool IsRemoveReservation { get; set; }

	/// <summary>
	/// The new skill is built from the old skill's build info through the given card's own skill
	/// creator, so it belongs to that card's players and resources. Buff info is then cloned from
	/// the old skill across all of that player's cards.
	/// </summary>
	public RepeatSkillInfo CloneAndRebuildSkill(BattleCardBase card)
	{
		SkillCreator skillCreator;

		skillCreator = card.CreateSkillCreator(card.SelfBattlePlayer, card.OpponentBattlePlayer, card.ResourceMgr);
		var skill = skillCreator.Create(Skill.SkillPrm.buildInfo, null, false);
		skill.CloneBuffInfoContainer(card.SelfBattlePlayer.AllCards.ToList(), Skill);
		var newInfo = new RepeatSkillInfo(Timing, Target, skill);
		newInfo.IsRemoveReservation = this.IsRemoveReservation;
		return newInfo;
	}
}
