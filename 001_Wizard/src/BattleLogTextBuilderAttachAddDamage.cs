/*
 * Formats the log line for an add-damage skill by putting a plus sign before the skill's
 * add-damage option, so "2" becomes "+2".
 */
using Wizard;

public class BattleLogTextBuilderAttachAddDamage : BattleLogTextBuilderAttachSkill
{
  //----------------------------------
  public BattleLogTextBuilderAttachAddDamage()
  {

  }

  //----------------------------------
  public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
  {
    string addDamage = _GetSkillOptionAddDamage(attachedSkill);
    return Data.SystemText.Get("BattleLog_0122", "+" + addDamage);
  }
}
