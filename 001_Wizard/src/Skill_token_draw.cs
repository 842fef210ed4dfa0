/*
 * Creates the token cards named by the token_draw option for the opponent when the filter targets
 * the opponent, and for its own side otherwise. It repeats that creation TokenDrawMultiply times,
 * moves every card to that player's hand in one call, and returns that move's effect.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.Extension;

/// <summary>
/// Puts the token cards of the "token_draw" option into the hand of the owner's side.
/// </summary>
public class Skill_token_draw : SkillBase
{
    public Skill_token_draw(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public override bool IsTargetIndicate { get { return false; } }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var player = ApplyBattlePlayerFilter is OpponentBattlePlayerFilter ? SkillPrm.opponentBattlePlayer : SkillPrm.selfBattlePlayer;
        var cards = SkillBaseSummon.CreateTokens(player, OptionValue.GetOption(SkillFilterCreator.ContentKeyword.token_draw));
        int multiply = player.TokenDrawMultiply;
        var drawn = new List<BattleCardBase>();
        for (int i = 0; i < multiply; i++)
        {
            // Pass 0 reuses the set made above and each later pass creates a fresh set, so a
            // multiply of 3 adds three sets and a multiply of 0 adds none.
            drawn.AddRange(i == 0 ? cards : SkillBaseSummon.CreateTokens(player, OptionValue.GetOption(SkillFilterCreator.ContentKeyword.token_draw)));
        }
        return VfxWithLoading.Create(player.MoveToHand(drawn));
    }
}
