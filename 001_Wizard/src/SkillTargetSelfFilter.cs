/*
 * Lazily yields only the owner card given to the constructor, ignoring the player infos and the
 * checker option. The sequence always has exactly one entry.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetSelfFilter : ISkillTargetFilter {
  readonly IReadOnlyBattleCardInfo _ownerCard;

  public SkillTargetSelfFilter(IReadOnlyBattleCardInfo ownerCard) {
    _ownerCard = ownerCard;
  }

  /// <summary>
  /// フィルタリング
  /// </summary>
  /// <param name="battlePlayerInfos"></param>
  /// <param name="option"></param>
  /// <returns></returns>
  public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
    yield return _ownerCard;
  }
}
