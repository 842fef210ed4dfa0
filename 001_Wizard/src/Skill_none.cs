using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// A skill with no effect (the card text only names a timing or a keyword).
/// </summary>
public class Skill_none : SkillBase
{
    public Skill_none(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public override bool IsTargetIndicate { get { return false; } }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        return NullVfxWithLoading.GetInstance();
    }
}
