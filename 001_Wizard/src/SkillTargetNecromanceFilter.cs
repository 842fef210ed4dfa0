/*
 * Lazily yields the necromance card from the checker option, if one is set. The player infos are
 * ignored, so no side filtering takes place.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetNecromanceFilter : ISkillTargetFilter {
  /// <summary>
  /// フィルタリング
  /// </summary>
  /// <param name="battlePlayerInfos"></param>
  /// <param name="option"></param>
  /// <returns></returns>
  public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
    if (option.NecromanceCard == null) {
      yield break;
    }
    yield return option.NecromanceCard;
    yield break;
  }
}
