/*
 * Joins the deck card lists of all given player infos into one lazy sequence, in player order. The
 * checker option is not read.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

public class SkillTargetDeckFilter : ISkillTargetFilter {
  /// <summary>
  /// フィルタリング
  /// </summary>
  /// <param name="battlePlayerInfos"></param>
  /// <param name="option"></param>
  /// <returns></returns>
  public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option) {
    return battlePlayerInfos.SelectMany(p => p.SkillInfoDeckCards);
  }
}
