/*
 * Picks at most one card from the candidates, at the position that the skill option parses from
 * the stored parameter text, and reports a fixed count of one.
 */
using System.Collections.Generic;
using System.Linq;

public class SkillOnlyOneFilter : ISkillSelectFilter {

  readonly string _parameterText;

  public SkillOnlyOneFilter(string parameterText) {
    _parameterText = parameterText;
  }

  /// <summary>
  /// オプションから計算置数を計算.
  /// </summary>
  /// <param name="option">Option.</param>
  /// <returns></returns>
  public int CalcCount(SkillOptionValue option) {
    return 1;
  }

  /// <summary>
  ///  フィルタリング
  /// </summary>
  public IEnumerable<BattleCardBase> Filtering(IEnumerable<BattleCardBase> cards, SkillOptionValue option, SkillConditionCheckerOption checkerOption) {
    var index = option.ParseInt(_parameterText);
    var cardList = cards.ToList();
    var result = new List<BattleCardBase>();
    // An index of -1, or 3 when there are three cards, falls outside the list and returns an empty
    // result.
    if (index < 0 || cardList.Count <= index) {
      return result;
    }
    // A null entry at a valid position also leaves the result empty.
    if (cardList[index] != null) {
      result.Add(cardList[index]);
    }
    return result;
  }
}
