/*
 * Logs a banish skill by filling one template with the skill's timing text and target text, both
 * taken from base-class helpers that receive isBuffText.
 */
using Wizard;

public class BattleLogTextBuilderAttachBanish : BattleLogTextBuilderAttachSkill
{
  //----------------------------------
  public BattleLogTextBuilderAttachBanish()
  {

  }

  //----------------------------------
  public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
  {
    string timing = _GetSkillTiming(attachedSkill, isBuffText);
    string target = _GetSkillTarget(attachedSkill, isBuffText);
    return Data.SystemText.Get("BattleLog_0081", timing, target);
  }
}
