/*
 * Collects the evolution cards from the checker option whose side matches each player info, adding
 * one group per info in info order. A null card set gives an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

public class SkillTargetEvolutionCardFilter : ISkillTargetFilter {
  /// <summary>
  /// フィルタリング
  /// </summary>
  /// <param name="battlePlayerInfos"></param>
  /// <param name="option"></param>
  /// <returns></returns>
  public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
    var result = new List<IReadOnlyBattleCardInfo>();
    if (option.EvolutionCards == null) {
      return result;
    }
    foreach (var info in battlePlayerInfos) {
      result.AddRange(option.EvolutionCards.Where(c => c.IsPlayer == info.IsPlayer));
    }
    return result;
  }
}
