/*
 * Looks for the owner card passed to the constructor among the class and in-play cards of the
 * given player infos. It yields that card only when it is present, compared by reference.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

public class SkillTargetInPlaySelfFilter : ISkillTargetFilter {
  IReadOnlyBattleCardInfo m_ownerCard;

  public SkillTargetInPlaySelfFilter(IReadOnlyBattleCardInfo ownerCard) {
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
    return result.Where(c => c == m_ownerCard);
  }
}
