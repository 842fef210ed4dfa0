using Wizard.Battle.UI;

/// <summary>
/// Drain: damage the targets deal in a fight heals their leader by as much.
/// </summary>
public class Skill_drain : SkillAbilityGiveBase
{
    public Skill_drain(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    protected override string AbilityName { get { return "drain"; } }
    protected override SkillGainType GainType { get { return SkillGainType.Drain; } }
}
