using Wizard.Battle.UI;

/// <summary>
/// The targets take no damage while the skill lasts.
/// </summary>
public class Skill_shield : SkillAbilityGiveBase
{
    public Skill_shield(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    protected override string AbilityName { get { return "shield"; } }
    protected override SkillGainType GainType { get { return SkillGainType.ShieldAll; } }
}
