using Wizard.Battle.UI;

/// <summary>
/// The targets cannot be attacked while the skill lasts.
/// </summary>
public class Skill_not_be_attacked : SkillAbilityGiveBase
{
    public Skill_not_be_attacked(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    protected override string AbilityName { get { return "not_be_attacked"; } }
    protected override SkillGainType GainType { get { return SkillGainType.NotBeAttacked; } }
}
