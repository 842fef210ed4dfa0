/*
 * Logs a stat-change skill. Additive offense and life changes use one template; when both are "0"
 * it falls back to the multiplier values with a period text.
 */
using Wizard;
using Wizard.Battle.UI;

public class BattleLogTextBuilderAttachPowerUp : BattleLogTextBuilderAttachSkill
{
  //----------------------------------
  public BattleLogTextBuilderAttachPowerUp()
  {

  }

  //----------------------------------
  public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
  {
    string period = _GetSkillPeriod(attachedSkill, isNow);
    string timing = _GetSkillTiming(attachedSkill, isBuffText);
    string target = _GetSkillTarget(attachedSkill, isBuffText);
    string addoffense = _GetSkillOptionAddOffense(attachedSkill);
    string addlife = _GetSkillOptionAddLife(attachedSkill);
    string selectFilter = attachedSkill.ApplySelectFilter is SkillRandomSelectFilter ? Data.SystemText.Get("BattleLog_0151") : string.Empty;

    // Both helpers must return integer text here, because int.Parse runs before the utility
    // rewrites them in place through the ref arguments. For example, "2" and "0" take this branch.
    if(addoffense != "0" || addlife != "0")
    {
      string condition = _GetSkillCondition(attachedSkill, isBuffText);
      BattleLogUtility.GetBuffValueStringFormatted(int.Parse(addoffense), int.Parse(addlife), ref addoffense, ref addlife);
      
      string specificCardCost = _GetSpecificCardCostInformation(attachedSkill);
      // Outside buff text, any cost detail is replaced by one generic phrase.
      if (specificCardCost != string.Empty && !isBuffText)
      {
        specificCardCost = Data.SystemText.Get("BattleLog_0225");
      }
      return Data.SystemText.Get("BattleLog_0119", timing, target, addoffense, addlife, condition, selectFilter, specificCardCost);
    }

    addoffense = _GetSkillOptionMultiplyOffense(attachedSkill);
    addlife = _GetSkillOptionMultiplyLife(attachedSkill);
    return Data.SystemText.Get("BattleLog_0090", period, timing, target, addoffense, addlife);
  }
}
