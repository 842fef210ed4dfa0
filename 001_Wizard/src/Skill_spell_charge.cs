using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Spellboost: the targets in hand gain one charge (each charge may lower their cost or raise their
/// effect).
/// </summary>
public class Skill_spell_charge : SkillBase
{
    /// <summary>
    /// From this many charges at once the effect shows one summary instead of each charge.
    /// </summary>
    public const int SPELL_CHARGE_SUMMARY_COUNT = 5;

    public Skill_spell_charge(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        int count = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add, 1);
        var result = ParallelVfxPlayer.Create();
        foreach (var target in parameter.targetCards.ToList())
        {
            result.Register(target.AddSpellCharge(count));
        }
        return VfxWithLoading.Create(result);
    }
}
