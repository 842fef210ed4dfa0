/*
 * Returns the enhanced card from the checker option once for each player info on that card's side.
 * With no enhanced card set, or no info on its side, the list stays empty.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetEnhanceCardfilter : ISkillTargetFilter {
  /// <summary>
  /// フィルタリング
  /// </summary>
  /// <param name="battlePlayerInfos"></param>
  /// <param name="option"></param>
  /// <returns></returns>
  public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
    var result = new List<IReadOnlyBattleCardInfo>();
    if (option.EnhanceCard == null) {
      return result;
    }
    foreach (var info in battlePlayerInfos) {
      if (option.EnhanceCard.IsPlayer == info.IsPlayer) {
        result.Add(option.EnhanceCard);
      }
    }
    return result;
  }
}
