/*
 * Blocks card plays for the targets' side. Start builds one card-type filter from the type option,
 * using "all" when the option is absent. For each target it adds a CantPlayCardFilterInfo to that
 * side's leader and records the leader. Stop empties the filter list of each recorded leader and
 * then forgets the leaders.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The side of the targets (leaders) cannot play the cards the "type" option names while it lasts.
/// </summary>
public class Skill_cant_play : SkillBase
{
    public Skill_cant_play(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var cardFilter = SkillFilterCreator.CreateCardTypeFilter(OptionValue.GetString(SkillFilterCreator.ContentKeyword.type, "all"));
        foreach (var target in parameter.targetCards.ToList())
        {
            // The filter is placed on the target's leader, not on the target itself.
            var classCard = target.SelfBattlePlayer.Class;
            var info = new CantPlayCardFilterInfo(classCard, this, cardFilter);
            classCard.CantPlayFilters.Add(info);
            buffInfoContainer.Add(new BuffInfoContainer(classCard));
        }
        return NullVfxWithLoading.GetInstance();
    }

    public override VfxWithLoading Stop()
    {
        foreach (var container in buffInfoContainer)
        {
            container._targetCard.CantPlayFilters.Clear();
        }
        buffInfoContainer.Clear();
        return base.Stop();
    }
}
