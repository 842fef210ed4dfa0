/*
 * Lazily yields the destroyed card from the checker option once per player info on that card's
 * side. Nothing is yielded when no destroyed card is set, and the check runs only on enumeration.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetDestroyedCardFilter : ISkillTargetFilter {
  /// <summary>
  /// フィルタリング
  /// </summary>
  /// <param name="battlePlayerInfos"></param>
  /// <param name="option"></param>
  /// <returns></returns>
  public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
    if (option.DestroyedCard == null) {
      yield break;
    }
    foreach (var info in battlePlayerInfos) {
      if (info.IsPlayer == option.DestroyedCard.IsPlayer) {
        yield return option.DestroyedCard;
      }
    }
    yield break;
  }
}
