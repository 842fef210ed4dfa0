/*
 * Lowers the damage the targets take while the skill lasts. Start adds the cut_amount option to
 * each target's DamageCut and records it. Stop subtracts each recorded amount and clears the
 * records.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The targets take the "cut_amount" option less from each damage while it lasts.
/// </summary>
public class Skill_damage_cut : SkillBase
{
    public Skill_damage_cut(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        int cut = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.cut_amount);
        foreach (var target in parameter.targetCards)
        {
            target.DamageCut += cut;
            buffInfoContainer.Add(new BuffInfoContainer(target, null, cut));
        }
        return NullVfxWithLoading.GetInstance();
    }

    public override VfxWithLoading Stop()
    {
        foreach (var container in buffInfoContainer)
        {
            // With a cut of 2, a target at DamageCut 1 goes to 3 on Start and back to 1 here.
            container._targetCard.DamageCut -= container._intValue;
        }
        buffInfoContainer.Clear();
        return base.Stop();
    }
}
