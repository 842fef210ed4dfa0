/*
 * Lazily yields the summoned card from the checker option if it is set and at least one player
 * info is on its side. Because Any is used, it is yielded at most once, even if several infos
 * match.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

public class SkillTargetSummonedCardFilter : ISkillTargetFilter {
  /// <summary>
  /// フィルタリング
  /// </summary>
  /// <param name="battlePlayerInfos"></param>
  /// <param name="option"></param>
  /// <returns></returns>
  public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
    var summonedCard = option.SummonedCard;
    if (option.SummonedCard == null) {
      yield break;
    }
    if (battlePlayerInfos.Any(c => c.IsPlayer == summonedCard.IsPlayer)) {
      yield return option.SummonedCard;
    }
    yield break;
  }
}
