/*
 * Collects the returned cards from the checker option whose side matches each player info, adding
 * one group per info in info order. A null card set gives an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

public class SkillTargetReturnCardFilter : ISkillTargetFilter {
  /// <summary>
  /// フィルタリング
  /// </summary>
  /// <param name="battlePlayerInfos"></param>
  /// <param name="option"></param>
  /// <returns></returns>
  public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
    var result = new List<IReadOnlyBattleCardInfo>();
    if (option.ReturnCards == null) {
      return result;
    }
    foreach (var info in battlePlayerInfos) {
      result.AddRange(option.ReturnCards.Where(c => c.IsPlayer == info.IsPlayer));
    }
    return result;
  }
}
