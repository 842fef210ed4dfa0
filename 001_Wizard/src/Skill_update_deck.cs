/*
 * Makes the option's token cards for the owner's side and moves them into its deck with
 * MoveToDeck, then shifts each token to a new place; the skill returns the effect from that move.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.Extension;

/// <summary>
/// Puts the token cards of the "token_draw" option into the deck of the owner's side at random
/// places.
/// </summary>
public class Skill_update_deck : SkillBase
{
    public Skill_update_deck(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public override bool IsTargetIndicate { get { return false; } }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var player = SkillPrm.selfBattlePlayer;
        var cards = SkillBaseSummon.CreateTokens(player, OptionValue.GetOption(SkillFilterCreator.ContentKeyword.token_draw));
        int before = player.DeckCardList.Count;
        var vfx = player.MoveToDeck(cards);
        foreach (var card in cards)
        {
            // Each token is taken out before its place is picked, so the count given to
            // StableRandom is the other cards plus one slot for the token itself.
            player.DeckCardList.Remove(card);
            player.DeckCardList.Insert(player.BattleMgr.StableRandom(player.DeckCardList.Count + 1), card);
        }
        return VfxWithLoading.Create(vfx);
    }
}
