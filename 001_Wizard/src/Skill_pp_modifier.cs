using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Changes the play points of the owner's side (or the opponent's) by "add_pp"; with "add" the
/// maximum rises too.
/// </summary>
public class Skill_pp_modifier : SkillBase
{
    public Skill_pp_modifier(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public override bool IsTargetIndicate { get { return false; } }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var player = ApplyBattlePlayerFilter is OpponentBattlePlayerFilter ? SkillPrm.opponentBattlePlayer : SkillPrm.selfBattlePlayer;
        int addPp = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add_pp);
        int addTotal = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add);
        if (addTotal != 0)
        {
            int pp = player.Pp;
            player.SetPpTotal(player.PpTotal + addTotal);
            player.Pp = pp;
        }
        return VfxWithLoading.Create(player.UsePp(-addPp));
    }
}
