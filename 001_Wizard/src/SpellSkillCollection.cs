/*
 * Skill collection for spells. It builds the when-played process info with a comparison against
 * the past state, and decides playability from the when-play skills other than the charge skill.
 */
using System.Linq;
using Wizard;
using Wizard.Battle.View.Vfx;

public class SpellSkillCollection : SkillCollectionBase
{
	public SpellSkillCollection(BattleCardBase ownerCard) : base(ownerCard)
	{
	}

	public override VfxWith<SkillProcessor.ProcessInfo> CreateWhenPlayInfo(BattleCardBase playCard,
		SkillProcessor skillProcessor,
		BattlePlayerReadOnlyInfoPair playerInfoPair,
		BattlePlayerReadOnlyInfoPair pastPlayerInfoPair,
		SkillConditionCheckerOption option)
	{
		var processInfo = CreateProcessInfoWithPast(s => s.OnWhenPlayStart, skillProcessor, playerInfoPair, pastPlayerInfoPair, option);
		// NullVfx means this step adds no visual of its own; only the process info carries work.
		var vfxWith = new VfxWith<SkillProcessor.ProcessInfo>(NullVfx.GetInstance(), processInfo);

		return vfxWith;
	}

	public override bool CheckWhenPlayCondition(BattlePlayerReadOnlyInfoPair playerInfoPair, bool isPrePlay)
	{
		var skills = _skillList.Where(s => s.OnWhenPlayStart != 0).ToList();


		// First throws if no when-play skill is a Skill_spell_charge, so every spell using this
		// collection needs one. Only that first match is dropped.
		var skill = skills.First(s => s is Skill_spell_charge);

		skills.Remove(skill);
		// True if any other when-play skill's condition holds; if none remain, the result is
		// false.
		return skills.Any(s => s.CheckCondition(playerInfoPair, null, new SkillConditionCheckerOption(), isPrePlay));
	}
}
