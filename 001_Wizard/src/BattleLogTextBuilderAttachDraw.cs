/*
 * Logs a draw skill in one of four forms. Two cover random selection with a variable count, one
 * covers draws restricted by card filters, and the last is a plain count form.
 */
using System.Linq;
using Wizard;

public class BattleLogTextBuilderAttachDraw : BattleLogTextBuilderAttachSkill
{
  const string DIFF_BY_HAND_COUNT = "-{me.hand.count}";

  //----------------------------------
  public BattleLogTextBuilderAttachDraw()
  {

  }

  //----------------------------------
  public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
  {
    string timing = _GetSkillTiming(attachedSkill, isBuffText);
    SkillRandomSelectFilter randomSelectFilter = null;
    if (attachedSkill.ApplySelectFilter != null && attachedSkill.ApplySelectFilter is SkillRandomSelectFilter)
    {
      randomSelectFilter = attachedSkill.ApplySelectFilter as SkillRandomSelectFilter;
    }

    // A variable count that subtracts the hand size has that suffix removed and the rest shown, so
    // a context of "5-{me.hand.count}" becomes "5". Any other variable count shows only the
    // timing.
    if (randomSelectFilter != null && randomSelectFilter.IsContainVariableValue())
    {
      var context = randomSelectFilter.Context;
      if (context.Contains(DIFF_BY_HAND_COUNT))
      {
        var condition = _GetSkillCondition(attachedSkill, isBuffText);
        context = context.Replace(DIFF_BY_HAND_COUNT, string.Empty);
        return Data.SystemText.Get("BattleLog_0185", timing, condition, context);
      }
      return Data.SystemText.Get("BattleLog_0136", timing);
    }
    string count = _GetSkillTargetCount(attachedSkill);
    // Filter types are compared exactly, so subclasses of the null or all-card filters still count
    // as restricting filters. Any restricting filter switches the line to the specific-card text.
    var numFilters = attachedSkill.ApplyCardFilterList.Where(f => f.GetType() != typeof(SkillNullFilter) && f.GetType() != typeof(SkillAllCardFilter)).Count();
    if (numFilters >= 1)
    {
      string specificCard = _GetSpecificCard(attachedSkill, isBuffText);
      return Data.SystemText.Get("BattleLog_0061", timing, specificCard);
    }

    string condition_ = _GetSkillCondition(attachedSkill, isBuffText);
    return Data.SystemText.Get("BattleLog_0110", condition_, timing, count);
  }
}
