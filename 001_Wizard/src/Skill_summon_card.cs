using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.Extension;

/// <summary>
/// Puts the targets (cards in the deck or hand) into play on their owner's side.
/// </summary>
public class Skill_summon_card : SkillBaseSummon
{
    public Skill_summon_card(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    /// <summary>
    /// Whether the skill summons cards from its owner's own deck.
    /// </summary>
    public bool IsDeckSelfSummon { get { return ApplyingTargetFilter is SkillTargetDeckSelfFilter || (ApplyingTargetFilter is SkillTargetDeckFilter && ApplyBattlePlayerFilter is SelfBattlePlayerFilter); } }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var result = SequentialVfxPlayer.Create();
        foreach (var group in parameter.targetCards.ToList().GroupBy(c => c.SelfBattlePlayer))
        {
            result.Register(Summon(group.Key, group.ToList(), parameter.skillProcessor).Vfx);
        }
        return VfxWithLoading.Create(result);
    }
}
