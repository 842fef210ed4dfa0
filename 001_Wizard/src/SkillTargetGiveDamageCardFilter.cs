/*
 * Returns the owner card of the skill that dealt the fixed damage, as a one-element array, when
 * some player info is on that card's side. Otherwise it returns an empty array.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetGiveDamageCardFilter : ISkillTargetFilter {
  /// <summary>
  /// フィルタリング
  /// </summary>
  /// <param name="battlePlayerInfos"></param>
  /// <param name="option"></param>
  /// <returns></returns>
  public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
    if (option.FixedDamage.Skill == null) {
      return new IReadOnlyBattleCardInfo[0];
    }
    var card = option.FixedDamage.Skill.SkillPrm.ownerCard;
    // The return inside the loop stops at the first matching info, so the card appears at most
    // once.
    foreach (var info in battlePlayerInfos) {
      if (card.IsPlayer == info.IsPlayer) {
        return new IReadOnlyBattleCardInfo[] { card };
      }
    }
    return new IReadOnlyBattleCardInfo[0];
  }
}
