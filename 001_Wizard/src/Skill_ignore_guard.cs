using Wizard.Battle.UI;

/// <summary>
/// The targets may attack past ward.
/// </summary>
public class Skill_ignore_guard : SkillAbilityGiveBase
{
    public Skill_ignore_guard(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    protected override string AbilityName { get { return "ignore_guard"; } }
    protected override SkillGainType GainType { get { return SkillGainType.IgnoreGuard; } }
}
