using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The targets lose all their skills and the abilities skills gave them.
/// </summary>
public class Skill_lose : SkillBase
{
    public Skill_lose(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var result = ParallelVfxPlayer.Create();
        foreach (var target in parameter.targetCards.ToList())
        {
            result.Register(target.LoseSkills());
        }
        return VfxWithLoading.Create(result);
    }
}
