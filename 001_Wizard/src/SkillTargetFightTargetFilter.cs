/*
 * Returns the other card in the owner card's current fight. That is the attacker when the owner is
 * not the attacker, or else the card being attacked.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetFightTargetFilter : ISkillTargetFilter {
  readonly IReadOnlyBattleCardInfo _ownerCard;

  public SkillTargetFightTargetFilter(IReadOnlyBattleCardInfo ownerCard) {
    _ownerCard = ownerCard;
  }

  /// <summary>
  /// フィルタリング
  /// </summary>
  /// <param name="battlePlayerInfos"></param>
  /// <param name="option"></param>
  /// <returns></returns>
  public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
    var result = new List<IReadOnlyBattleCardInfo>();
    // The result is empty only when both fight cards are absent; otherwise exactly one entry is
    // added.
    if (option.AttackTargetCard == null && option.AttackerCard == null) {
      return result;
    }
    result.Add(_ownerCard != option.AttackerCard ? option.AttackerCard : option.AttackTargetCard);
    return result;
  }
}
