/*
 * Heals each target by the healing option after the skill effect plays. Each card that actually
 * regained life is reported to the target's side.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Restores the "healing" option of life to each target, up to its max life.
/// </summary>
public class Skill_heal : SkillBase
{
    public Skill_heal(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        int healing = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.healing);
        var result = VfxWithLoadingSequential.Create();
        result.RegisterVfxWithLoading(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards));
        foreach (var target in parameter.targetCards)
        {
            var healed = target.Heal(healing);
            // A target at full life heals 0 and is not reported; a target healed by 2 is reported.
            if (healed.Value > 0)
            {
                target.SelfBattlePlayer.AddHealingCard(target);
            }
            result.RegisterToMainVfx(healed.Vfx);
        }
        return result;
    }
}
