using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Marks the owner card as triggered, for the conditions that ask whether it was.
/// </summary>
public class Skill_trigger : SkillBase
{
    public Skill_trigger(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public override bool IsTargetIndicate { get { return false; } }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        SkillPrm.ownerCard.SkillApplyInformation.IsTrigger = true;
        return NullVfxWithLoading.GetInstance();
    }
}
