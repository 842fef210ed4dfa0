using Wizard.Battle.UI;

/// <summary>
/// Bane: a follower the targets deal damage to in a fight is destroyed.
/// </summary>
public class Skill_killer : SkillAbilityGiveBase
{
    public Skill_killer(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    protected override string AbilityName { get { return "killer"; } }
    protected override SkillGainType GainType { get { return SkillGainType.Killer; } }
}
