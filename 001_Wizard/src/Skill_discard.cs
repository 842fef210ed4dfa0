/*
 * Discards each target through its owner's card management after adding it to that owner's
 * SkillDiscards list. All the discard effects play together.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Discards the targets from the hand.
/// </summary>
public class Skill_discard : SkillBase
{
    public Skill_discard(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var result = ParallelVfxPlayer.Create();
        foreach (var target in parameter.targetCards.ToList())
        {
            // The card is listed before the discard call runs.
            target.SelfBattlePlayer.SkillDiscards.Add(target);
            result.Register(target.SelfBattlePlayer.CardManagement(target, parameter.skillProcessor, BattlePlayerBase.CARD_MANAGEMENT.DISCARD, UsedRandom));
        }
        return VfxWithLoading.Create(result);
    }
}
