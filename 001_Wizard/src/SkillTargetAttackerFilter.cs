/*
 * Returns the attacking card from the checker option once for each player info on the attacker's
 * side. The list is empty when no attacker is set or no info matches its side.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetAttackerFilter : ISkillTargetFilter {
  /// <summary>
  /// フィルタリング
  /// </summary>
  /// <param name="battlePlayerInfos"></param>
  /// <param name="option"></param>
  /// <returns></returns>
  public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
    var result = new List<IReadOnlyBattleCardInfo>();
    if (option.AttackerCard == null) {
      return result;
    }
    foreach (var info in battlePlayerInfos) {
      if (option.AttackerCard.IsPlayer == info.IsPlayer) {
        result.Add(option.AttackerCard);
      }
    }
    return result;
  }
}
