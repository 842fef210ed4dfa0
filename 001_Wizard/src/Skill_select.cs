/*
 * Start does nothing and returns the shared empty effect, whatever targets it is given.
 */
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

public class Skill_select : SkillBase {
	public Skill_select(SkillParameter skillPrm, string option) : base(skillPrm, option) {}

	public override VfxWithLoading Start(SkillBase.CallParameter parameter) {
		return NullVfxWithLoading.GetInstance();
	}
}
