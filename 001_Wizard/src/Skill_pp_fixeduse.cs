using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Enhance: the card may be played for the "set" option of play points instead of its cost.
/// </summary>
public class Skill_pp_fixeduse : SkillBase
{
    public Skill_pp_fixeduse(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {
        skillPrm.ownerCard.AddFixedUseCost(OptionValue.GetInt(SkillFilterCreator.ContentKeyword.set, -1));
    }

    public override bool IsTargetIndicate { get { return false; } }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        return NullVfxWithLoading.GetInstance();
    }
}
