/*
 * Lazily yields the played card from the checker option once per player info on that card's side.
 * Nothing is yielded when no played card is set.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetPlayedCardFilter : ISkillTargetFilter {
  /// <summary>
  /// フィルタリング
  /// </summary>
  /// <param name="battlePlayerInfos"></param>
  /// <param name="option"></param>
  /// <returns></returns>
  public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
    if (option.PlayedCard == null) {
      yield break;
    }
    foreach (var info in battlePlayerInfos) {
      if (option.PlayedCard.IsPlayer == info.IsPlayer) {
        yield return option.PlayedCard;
      }
    }
    yield break;
  }
}
