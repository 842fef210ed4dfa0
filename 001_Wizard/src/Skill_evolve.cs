/*
 * Evolves each target through its owner's Evolve call with the flag set to true. The effects are
 * chained in sequence, so each evolution plays after the previous one.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Evolves the targets without using evolve points.
/// </summary>
public class Skill_evolve : SkillBase
{
    public Skill_evolve(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var result = SequentialVfxPlayer.Create();
        foreach (var target in parameter.targetCards.ToList())
        {
            result.Register(target.SelfBattlePlayer.Evolve(target, parameter.skillProcessor, true));
        }
        return VfxWithLoading.Create(result);
    }
}
