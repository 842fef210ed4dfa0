/*
 * Joins the hand cards of all given player infos and drops the owner card passed to the
 * constructor, compared by reference. Every other hand card is kept.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

public class SkillTargetHandOtherSelfFilter : ISkillTargetFilter {
  readonly IReadOnlyBattleCardInfo _ownerCard;

  public SkillTargetHandOtherSelfFilter(IReadOnlyBattleCardInfo ownerCard) {
    _ownerCard = ownerCard;
  }

  /// <summary>
  /// フィルタリング
  /// </summary>
  /// <param name="battlePlayerInfos"></param>
  /// <param name="option"></param>
  /// <returns></returns>
  public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
    return battlePlayerInfos.SelectMany(p => p.SkillInfoHandCards).Where(c => c != _ownerCard);
  }
}
