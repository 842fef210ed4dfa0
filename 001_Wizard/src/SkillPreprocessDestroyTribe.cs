using System.Linq;
using Wizard;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The skill destroys one of its owner's cards of a tribe in play first (a white ritual uses up one
/// of its amulets), and may start only when there is one.
/// </summary>
public class SkillPreprocessDestroyTribe : SkillPreprocessBase
{
    readonly CardBasePrm.TribeType _tribe;

    public SkillPreprocessDestroyTribe(CardBasePrm.TribeType tribe)
    {
        _tribe = tribe;
    }

    public bool IsWhiteRitual { get { return _tribe == CardBasePrm.TribeType.WHITE_RITUAL; } }

    public override bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        return playerInfoPair.ReadOnlySelf.SkillInfoInPlayCards.Any(c => c.Tribe == _tribe);
    }

    public override VfxBase Start(BattlePlayerPair playerPair, SkillBase skill, SkillProcessor skillProcessor, SkillOptionValue optionValue, SkillConditionCheckerOption checkerOption)
    {
        var card = playerPair.Self.InPlayCards.FirstOrDefault(c => c.Tribe == _tribe);
        if (card == null)
        {
            return NullVfx.GetInstance();
        }
        card.DeathTypeInfo.BurialRite = IsWhiteRitual;
        return playerPair.Self.CardManagement(card, skillProcessor, BattlePlayerBase.CARD_MANAGEMENT.DESTROY, false);
    }
}
