using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// A skill that gives its targets an ability (ward, bane, drain, ambush ...) while it lasts. The
/// ability is taken back when the skill stops, or when a target loses its skills.
/// </summary>
public abstract class SkillAbilityGiveBase : SkillBase
{
    protected SkillAbilityGiveBase(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    /// <summary>
    /// The ability's name in the card's skill information.
    /// </summary>
    protected abstract string AbilityName { get; }
    protected abstract SkillGainType GainType { get; }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        string text = IsBattleLog ? BattleLogUtility.BuildTextGain(GainType, SkillPrm.ownerCard, 0) : string.Empty;
        var result = VfxWithLoadingSequential.Create();
        foreach (var targetCard in parameter.targetCards)
        {
            var card = targetCard;
            result.RegisterToMainVfx(card.SkillApplyInformation.GiveAbility(AbilityName));
            var buff = AddBuffInfoIfNeeded(card, text);
            var container = new BuffInfoContainer(card, buff);
            buffInfoContainer.Add(container);
            card.OnLoseSkillOneTime += loseSkill => {
                card.RemoveBuffInfo(buff);
                buffInfoContainer.Remove(container);
                return card.SkillApplyInformation.ForceDepriveAbility(AbilityName);
            };
        }
        result.RegisterVfxWithLoading(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards));
        if (IsBattleLog && parameter.targetCards.Any())
        {
            BattleLogManager.GetInstance().AddLogSkillGain(parameter.targetCards.ToList(), this, GainType);
        }
        return result;
    }

    public override VfxWithLoading Stop()
    {
        base.Stop();
        var player = ParallelVfxPlayer.Create();
        foreach (var container in buffInfoContainer)
        {
            player.Register(container._targetCard.SkillApplyInformation.DepriveAbility(AbilityName));
            container._targetCard.RemoveBuffInfo(container._buffInfo);
        }
        buffInfoContainer.Clear();
        return VfxWithLoading.Create(player);
    }
}
