/*
 * Looks for the owner card passed to the constructor among the hand cards of the given player
 * infos. It yields that card only when it is in one of those hands, comparing by reference.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

public class SkillTargetHandSelfFilter : ISkillTargetFilter {
  readonly IReadOnlyBattleCardInfo _ownerCard;

  public SkillTargetHandSelfFilter(IReadOnlyBattleCardInfo ownerCard) {
    _ownerCard = ownerCard;
  }

  /// <summary>
  /// フィルタリング
  /// </summary>
  /// <param name="battlePlayerInfos"></param>
  /// <param name="option"></param>
  /// <returns></returns>
  public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
    var result = battlePlayerInfos.SelectMany(p => p.SkillInfoHandCards);
    return result.Where(c => c == _ownerCard);
  }
}
