/*
 * Returns the card being attacked, taken from the checker option, once for each player info on
 * that card's side. With no attack target set, or no info on its side, the list stays empty.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetBeAttackedFilter : ISkillTargetFilter {
  /// <summary>
  /// フィルタリング
  /// </summary>
  /// <param name="battlePlayerInfos"></param>
  /// <param name="option"></param>
  /// <returns></returns>
  public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
    var result = new List<IReadOnlyBattleCardInfo>();
    if (option.AttackTargetCard == null) {
      return result;
    }
    foreach (var info in battlePlayerInfos) {
      if (option.AttackTargetCard.IsPlayer == info.IsPlayer) {
        result.Add(option.AttackTargetCard);
      }
    }
    return result;
  }
}
