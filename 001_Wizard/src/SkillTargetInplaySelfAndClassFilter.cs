/*
 * Builds a list with each player info's class card, followed by the owner card passed to the
 * constructor. The result has one more entry than there are infos.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetInplaySelfAndClassFilter : ISkillTargetFilter {
  readonly IReadOnlyBattleCardInfo _ownerCard;

  public SkillTargetInplaySelfAndClassFilter(IReadOnlyBattleCardInfo ownerCard) {
    _ownerCard = ownerCard;
  }

  /// <summary>
  /// フィルタリング
  /// </summary>
  /// <param name="battlePlayerInfos"></param>
  /// <param name="option"></param>
  /// <returns></returns>
  public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
    var result = new List<IReadOnlyBattleCardInfo>();
    foreach (var pl in battlePlayerInfos) {
      result.Add(pl.SkillInfoClass);
    }
    // The owner card is added last, even when no player infos are given.
    result.Add(_ownerCard);
    return result;
  }
}
