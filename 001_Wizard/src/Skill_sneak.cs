using Wizard.Battle.UI;

/// <summary>
/// Ambush: the targets cannot be attacked until they attack.
/// </summary>
public class Skill_sneak : SkillAbilityGiveBase
{
    public Skill_sneak(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    protected override string AbilityName { get { return "sneak"; } }
    protected override SkillGainType GainType { get { return SkillGainType.Sneak; } }
}
