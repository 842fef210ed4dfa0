/*
 * Removes each target through its owner's card management: a card in hand is discarded, and any
 * other card is destroyed. The skill's own effect is queued first, and the per-target management
 * effects follow as one parallel group.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Destroys each target: followers and amulets go to the cemetery (their last words start), a
/// card in hand is discarded.
/// </summary>
public class Skill_destroy : SkillBase
{
    public Skill_destroy(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public override bool IsAllowDestroyTarget { get { return true; } }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var effect = ParallelVfxPlayer.Create();
        foreach (var target in parameter.targetCards.ToList())
        {
            // Each target is flagged as destroyed by a skill before its owner handles it.
            target.FlagCardAsDestroyedBySkill();
            var management = target.IsInHand ? BattlePlayerBase.CARD_MANAGEMENT.DISCARD : BattlePlayerBase.CARD_MANAGEMENT.DESTROY;
            effect.Register(target.SelfBattlePlayer.CardManagement(target, parameter.skillProcessor, management, UsedRandom));
        }
        var result = VfxWithLoadingSequential.Create();
        result.RegisterVfxWithLoading(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards, false));
        result.RegisterToMainVfx(effect);
        return result;
    }
}
