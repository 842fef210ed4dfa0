using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Burial rite: before the skill, a follower chosen from the side's hand is summoned and
/// destroyed at once. It needs a follower in hand other than the skill's card, and room in play.
/// </summary>
public class SkillPreprocessBurialRite : SkillPreprocessBase
{
    readonly BattleCardBase _ownerCard;

    public SkillPreprocessBurialRite(BattleCardBase ownerCard)
    {
        _ownerCard = ownerCard;
    }

    /// <summary>
    /// The followers of the hand that the card can bury.
    /// </summary>
    public static IEnumerable<BattleCardBase> GetBurialRiteTarget(BattlePlayerBase battlePlayer, BattleCardBase ownerCard)
    {
        return battlePlayer.HandCardList.Where(c => c != ownerCard && c.IsUnit).ToList();
    }

    public override bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        var player = _ownerCard.SelfBattlePlayer;
        return player.InPlayCards.Count() < BattlePlayerBase.MAX_INPLAY_COUNT && GetBurialRiteTarget(player, _ownerCard).Any();
    }

    /// <summary>
    /// The card buried is the first chosen target that the rite can take.
    /// </summary>
    public override VfxBase Start(BattlePlayerPair playerPair, SkillBase skill, SkillProcessor skillProcessor, SkillOptionValue optionValue, SkillConditionCheckerOption checkerOption)
    {
        var targets = GetBurialRiteTarget(playerPair.Self, _ownerCard);
        var buried = checkerOption == null ? null
            : checkerOption.SelectedCards.Select(s => s.SelectCard).FirstOrDefault(c => targets.Contains(c));
        if (buried == null)
        {
            return NullVfx.GetInstance();
        }
        return SequentialVfxPlayer.Create(
            playerPair.Self.CardManagement(buried, skillProcessor, BattlePlayerBase.CARD_MANAGEMENT.SUMMON, false),
            playerPair.Self.CardManagement(buried, skillProcessor, BattlePlayerBase.CARD_MANAGEMENT.DESTROY, false));
    }
}
