/*
 * Returns one fixed localized battle-log line for this attached skill, ignoring the skill and both
 * flags.
 */
using Wizard;

public class BattleLogTextBuilderAttachAttackByLife : BattleLogTextBuilderAttachSkill
{
  //----------------------------------
  public BattleLogTextBuilderAttachAttackByLife()
  {

  }

  //----------------------------------
  public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
  {
    return Data.SystemText.Get("BattleLog_0135");
  }
}
