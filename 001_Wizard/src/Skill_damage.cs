/*
 * Deals damage to each target and resolves deaths. The amount is the damage option plus the owner
 * side's AddDamage. The skill effect plays first, then each hit and any destruction, and the
 * battle result is judged once after all targets.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Deals the "damage" option (a number or formula) to each target; a target whose life reaches 0
/// is destroyed by its owner.
/// </summary>
public class Skill_damage : SkillBase
{
    public Skill_damage(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public int Damage { get { return OptionValue.GetInt(SkillFilterCreator.ContentKeyword.damage); } }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        // A damage option of 3 with AddDamage 1 deals 4 to every target.
        int damage = Damage + SkillPrm.selfBattlePlayer.AddDamage;
        var result = VfxWithLoadingSequential.Create();
        result.RegisterVfxWithLoading(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards));
        foreach (var target in parameter.targetCards.ToList())
        {
            result.RegisterToMainVfx(target.Damage(damage, true).Vfx);
            // Leaders are not destroyed here; a dead leader is left to JudgeBattleResult.
            if (target.IsInplay && target.IsDead && !target.IsClass)
            {
                result.RegisterToMainVfx(target.SelfBattlePlayer.CardManagement(target, parameter.skillProcessor, BattlePlayerBase.CARD_MANAGEMENT.DESTROY, UsedRandom));
            }
        }
        result.RegisterToMainVfx(SkillPrm.selfBattlePlayer.BattleMgr.JudgeBattleResult());
        return result;
    }
}
