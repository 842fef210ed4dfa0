/*
 * Grants each target card the turn-start fixed PP effect, attaches a new buff record to it and
 * stores the card-buff pair in buffInfoContainer. Stop walks those stored pairs to deprive the
 * effect and remove the same BuffInfo objects, refreshes class buffs the same way Start did, then
 * empties the container.
 */
using System;
using System.Linq;

using UnityEngine;

using Wizard.Battle.View.Vfx;
using Wizard.Battle.UI;

public class Skill_turn_start_fixed_pp : SkillBase
{
    public Skill_turn_start_fixed_pp(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {

    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        foreach (var target in parameter.targetCards)
        {
            target.SkillApplyInformation.GiveTurnStartFixedPP();
            // The gain text is only built when battle logging is on; otherwise the buff carries an
            // empty string.
            String gainText = IsBattleLog ? BattleLogUtility.BuildTextGain(SkillGainType.TurnStartFixedPP, SkillPrm.ownerCard) : string.Empty;
            BuffInfo buffInfo = new BuffInfo(SkillPrm.ownerCard.BaseParameter.BaseCardId, gainText, this);
            target.AddBuffInfo(buffInfo);
            // Keeping this exact BuffInfo instance lets Stop remove the same object it added here.
            buffInfoContainer.Add(new BuffInfoContainer(target, buffInfo));
            if (target.IsClass)
            {
                UpdateClassBuffIfActive(target);
            }
        }
        // No log entry is written when there are no targets.
        if (IsBattleLog && parameter.targetCards.Count() > 0)
        {
            BattleLogManager.GetInstance().AddLogSkillGain(parameter.targetCards.ToList(), this, SkillGainType.TurnStartFixedPP);
        }
        return NullVfxWithLoading.GetInstance();
    }

    public override VfxWithLoading Stop()
    {
        base.Stop();
        foreach (var buffInfoSet in buffInfoContainer)
        {
            buffInfoSet._targetCard.SkillApplyInformation.DepriveTurnStartFixedPP();
            buffInfoSet._targetCard.RemoveBuffInfo(buffInfoSet._buffInfo);
            if (buffInfoSet._targetCard.IsClass)
            {
                UpdateClassBuffIfActive(buffInfoSet._targetCard);
            }
        }
        buffInfoContainer.Clear();
        return NullVfxWithLoading.GetInstance();
    }
}
