/*
 * Changes the cost of each target and can undo the change. Start uses the set option when it is
 * present and add otherwise. For each target it records either the added amount or a "set" marker.
 * Stop reverts from those records only when OnResidentStart or OnHandResidentStart is non-zero,
 * and it drops the records either way.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Changes the cost of the targets (in hand) by "add", or sets it to "set".
/// </summary>
public class Skill_cost_change : SkillBase
{
    public Skill_cost_change(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var result = ParallelVfxPlayer.Create();
        bool isSet = OptionValue.HasOption(SkillFilterCreator.ContentKeyword.set);
        int value = isSet ? OptionValue.GetInt(SkillFilterCreator.ContentKeyword.set) : OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add);
        foreach (var target in parameter.targetCards.ToList())
        {
            result.Register(isSet ? target.SetCost(value) : target.AddCost(value));
            // A set stores 0 and "set". An add of -2 stores -2 and "add", so Stop later adds 2
            // back.
            buffInfoContainer.Add(new BuffInfoContainer(target, null, isSet ? 0 : value, isSet ? "set" : "add"));
        }
        return VfxWithLoading.Create(result);
    }

    public override VfxWithLoading Stop()
    {
        var result = ParallelVfxPlayer.Create();
        if (OnResidentStart != 0 || OnHandResidentStart != 0)
        {
            foreach (var container in buffInfoContainer)
            {
                result.Register(container._stringValue == "set" ? container._targetCard.SetCost(null) : container._targetCard.AddCost(-container._intValue));
            }
        }
        buffInfoContainer.Clear();
        base.Stop();
        return VfxWithLoading.Create(result);
    }
}
