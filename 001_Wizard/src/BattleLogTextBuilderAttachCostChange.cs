/*
 * Logs a cost-change skill with one of two templates, chosen by whether the skill sets the cost
 * outright.
 */
using Wizard;

public class BattleLogTextBuilderAttachCostChange : BattleLogTextBuilderAttachSkill
{
  public BattleLogTextBuilderAttachCostChange()
  {

  }

  public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
  {
    string target = _GetSkillTarget(attachedSkill, isBuffText);
    string actionText = _GetSkillOptionSetCost(attachedSkill);
    string condition = _GetSkillCondition(attachedSkill, isBuffText);

    // int.MinValue is the fallback when no "set" option is read. Any other value takes the shorter
    // template, which has no timing or random-selection text.
    if(attachedSkill.OptionValue.GetInt(SkillFilterCreator.ContentKeyword.set, int.MinValue) != int.MinValue)
    {
      return Data.SystemText.Get("BattleLog_0062", condition, target, actionText);
    }

    string timing = _GetSkillTiming(attachedSkill, isBuffText);
    // Only a random select filter adds the extra phrase; any other filter leaves that slot empty.
    var selectFilter = attachedSkill.ApplySelectFilter is SkillRandomSelectFilter ? Data.SystemText.Get("BattleLog_0151") : string.Empty;
    return Data.SystemText.Get("BattleLog_0261", timing, condition, selectFilter, target, actionText);
  }
}
