/*
 * Lazily yields the burial rite cards from the checker option that match each player info's side,
 * grouped by info in the order the infos arrive.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetBurialRiteCardFilter : ISkillTargetFilter {
  /// <summary>
  /// フィルタリング
  /// </summary>
  /// <param name="battlePlayerInfos"></param>
  /// <param name="option"></param>
  /// <returns></returns>
  public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
    // A null card set yields nothing.
    if (option.BurialRiteCards == null) {
      yield break;
    }
    foreach (var info in battlePlayerInfos) {
      foreach (var card in option.BurialRiteCards) {
        if (info.IsPlayer == card.IsPlayer) {
          yield return card;
        }
      }
    }
    yield break;
  }
}
