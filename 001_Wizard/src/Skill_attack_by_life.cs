using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The targets deal damage equal to their life instead of their attack while it lasts: their attack
/// is set to their life.
/// </summary>
public class Skill_attack_by_life : SkillBase
{
    public Skill_attack_by_life(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var result = ParallelVfxPlayer.Create();
        foreach (var target in parameter.targetCards.ToList())
        {
            buffInfoContainer.Add(new BuffInfoContainer(target, null, target.Atk));
            result.Register(target.SetParameter(target.Life, -1));
        }
        return VfxWithLoading.Create(result);
    }

    public override VfxWithLoading Stop()
    {
        var result = ParallelVfxPlayer.Create();
        foreach (var container in buffInfoContainer)
        {
            result.Register(container._targetCard.SetParameter(container._intValue, -1));
        }
        buffInfoContainer.Clear();
        base.Stop();
        return VfxWithLoading.Create(result);
    }
}
