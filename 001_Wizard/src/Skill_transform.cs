using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Transforms the targets into the card of the "card_id" option (see Skill_metamorphose).
/// </summary>
public class Skill_transform : Skill_metamorphose
{
    public Skill_transform(SkillParameter skillPrm, string option) : base(skillPrm, option) { }
}
