/*
 * Joins the class and in-play cards of all given player infos and drops the owner card passed to
 * the constructor. Because == compares references, only that exact object is removed.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

public class SkillTargetInPlayOtherSelfFilter : ISkillTargetFilter {
  readonly IReadOnlyBattleCardInfo m_ownerCard;

  public SkillTargetInPlayOtherSelfFilter(IReadOnlyBattleCardInfo ownerCard) {
    m_ownerCard = ownerCard;
  }

  /// <summary>
  /// フィルタリング
  /// </summary>
  /// <param name="battlePlayerInfos"></param>
  /// <param name="option"></param>
  /// <returns></returns>
  public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
    var result = battlePlayerInfos.SelectMany(p => p.SkillInfoClassAndInPlayCards);
    return result.Where(c => c != m_ownerCard);
  }
}
