/*
 * Logs a heal skill by filling one template with condition, timing, target and healing amount,
 * each taken from base-class helpers.
 */
using Wizard;

public class BattleLogTextBuilderAttachHeal : BattleLogTextBuilderAttachSkill
{
  //----------------------------------
  public BattleLogTextBuilderAttachHeal()
  {

  }

  //----------------------------------
  public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
  {
    string condition = _GetSkillCondition(attachedSkill, isBuffText);
    string timing = _GetSkillTiming(attachedSkill, isBuffText);
    string target = _GetSkillTarget(attachedSkill, isBuffText);
    string heal = _GetSkillOptionHealing(attachedSkill);

    return Data.SystemText.Get("BattleLog_0116", condition, timing, target, heal);
  }
}
