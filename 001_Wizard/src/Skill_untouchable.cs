/*
 * Makes each target card untouchable for the card type read from the skill option, adds a buff
 * record and collects the gain effects to play in parallel after the skill's own effect. Each
 * target also gets a one-time lose-skill handler that removes its buff, drops its record from
 * buffInfoContainer and force-deprives the effect, so Stop no longer sees that card. Stop undoes
 * the records still stored with the ordinary deprive call and returns those effects played
 * together.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

public class Skill_untouchable : SkillBase
{
    private String _cardType;

    public const String UNTOUCHBLE_TYPE_ALL = "all";
    public const String UNTOUCHBLE_TYPE_SPELL = "spell";

    public Skill_untouchable(SkillParameter skillPrm, String option)
        : base(skillPrm, option)
    {

    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        String buffText = IsBattleLog ? BattleLogUtility.BuildTextGain(SkillGainType.Untouchable, SkillPrm.ownerCard) : string.Empty;
        // Defaults to "all" when the option has no type; kept in a field because both Stop and the
        // lose-skill handlers read it later.
        _cardType = OptionValue.GetString(SkillFilterCreator.ContentKeyword.type, UNTOUCHBLE_TYPE_ALL);

        var mainVfx = ParallelVfxPlayer.Create();
        foreach (var target in parameter.targetCards)
        {
            VfxBase gainUntouchableVfx = target.SkillApplyInformation.GiveUntouchable(_cardType);
            var targetCard = target;
            var buff = AddBuffInfoIfNeeded(target, buffText);
            var contant = new BuffInfoContainer(targetCard, buff);
            buffInfoContainer.Add(contant);
            // The handler captures this iteration's card, buff and container entry, so it removes
            // exactly the record added for this card.
            target.OnLoseSkillOneTime += (SkillBase loseSkill) =>
            {
                targetCard.RemoveBuffInfo(buff);
                buffInfoContainer.Remove(contant);
                return targetCard.SkillApplyInformation.FourceDepriveUntouchable(_cardType);
            };
            mainVfx.Register(gainUntouchableVfx);
        }

        if (IsBattleLog)
        {
            BattleLogManager.GetInstance().AddLogSkillGain(parameter.targetCards.ToList(), this, SkillGainType.Untouchable);
        }

        // The skill's own effect is registered first, and the parallel gain effects are attached
        // as the main effect.
        var result = VfxWithLoadingSequential.Create();
        result.RegisterVfxWithLoading(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards));
        result.RegisterToMainVfx(mainVfx);
        return result;
    }

    public override VfxWithLoading Stop()
    {
        base.Stop();
        var vfx = ParallelVfxPlayer.Create();
        foreach (var buffContainer in buffInfoContainer)
        {
            // Uses the ordinary deprive call here, while the lose-skill handler uses the forced
            // variant for the same card type.
            VfxBase depriveUntouchableVfx = buffContainer._targetCard.SkillApplyInformation.DepriveUntouchable(_cardType);
            buffContainer._targetCard.RemoveBuffInfo(buffContainer._buffInfo);
            vfx.Register(depriveUntouchableVfx);
        }
        buffInfoContainer.Clear();
        return VfxWithLoading.Create(vfx);
    }
}
