/*
 * Lazily yields the banished card from the checker option once per player info on that card's
 * side. Nothing is yielded when no banished card is set, and the check runs only on enumeration.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetBanishedCardFilter : ISkillTargetFilter {
  /// <summary>
  /// フィルタリング
  /// </summary>
  /// <param name="battlePlayerInfos"></param>
  /// <param name="option"></param>
  /// <returns></returns>
  public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
    if (option.BanishedCard == null) {
      yield break;
    }
    foreach (var info in battlePlayerInfos) {
      if (info.IsPlayer == option.BanishedCard.IsPlayer) {
        yield return option.BanishedCard;
      }
    }
    yield break;
  }
}
