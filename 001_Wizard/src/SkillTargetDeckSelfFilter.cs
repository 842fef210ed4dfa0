/*
 * Looks for the owner card passed to the constructor among the deck cards of the given player
 * infos. It yields that card only when it is in one of those decks.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

public class SkillTargetDeckSelfFilter : ISkillTargetFilter {
  readonly IReadOnlyBattleCardInfo _ownerCard;

  public SkillTargetDeckSelfFilter(IReadOnlyBattleCardInfo ownerCard) {
    _ownerCard = ownerCard;
  }

  /// <summary>
  /// フィルタリング
  /// </summary>
  /// <param name="battlePlayerInfos"></param>
  /// <param name="option"></param>
  /// <returns></returns>
  public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
    var result = battlePlayerInfos.SelectMany(p => p.SkillInfoDeckCards);
    // The interface-typed == compares references, so the same card object must be in the deck
    // list.
    return result.Where(c => c == _ownerCard);
  }
}
