using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

/// <summary>
/// Targets damaged cards on a given player's side.
/// </summary>
public class SkillTargetReceivedDamageCardFilter : ISkillTargetFilter {
  /// <summary>
  /// フィルタリング
  /// </summary>
  /// <param name="battlePlayerInfos"></param>
  /// <param name="option"></param>
  /// <returns></returns>
  public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
    IEnumerable<IReadOnlyBattleCardInfo> result = new IReadOnlyBattleCardInfo[0];
    // With no damaged cards recorded, the result is an empty array.
    if (option.DamageCards == null) {
      return result;
    }
    foreach (var info in battlePlayerInfos) {
      // Each pass adds the damaged cards on that player info's side to the result.
      result = result.Concat(option.DamageCards.Where(c => c.IsPlayer == info.IsPlayer));
    }
    return result;
  }
}
