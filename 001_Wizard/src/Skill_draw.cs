using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The owner's side (or the opponent's, with character=op in the target) draws the "count" option
/// of cards (1 by default).
/// </summary>
public class Skill_draw : SkillBase
{
    public Skill_draw(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public override bool IsTargetIndicate { get { return false; } }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        int count = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.count, 1);
        var player = ApplyBattlePlayerFilter is OpponentBattlePlayerFilter ? SkillPrm.opponentBattlePlayer : SkillPrm.selfBattlePlayer;
        return VfxWithLoading.Create(player.Draw(count, parameter.skillProcessor));
    }
}
