using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

/// <summary>
/// フィルター
/// </summary>
public class SkillTargetNullFilter : ISkillTargetFilter {
  /// <summary>
  /// フィルタリング
  /// </summary>
  /// <param name="battlePlayerInfos"></param>
  /// <param name="option"></param>
  /// <returns></returns>
  public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
    return Enumerable.Empty<IReadOnlyBattleCardInfo>();
  }
}
