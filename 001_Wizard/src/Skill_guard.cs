using Wizard.Battle.UI;

/// <summary>
/// Ward: while it lasts, the opponent's followers must attack the targets first.
/// </summary>
public class Skill_guard : SkillAbilityGiveBase
{
    public Skill_guard(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    protected override string AbilityName { get { return "guard"; } }
    protected override SkillGainType GainType { get { return SkillGainType.Guard; } }
}
