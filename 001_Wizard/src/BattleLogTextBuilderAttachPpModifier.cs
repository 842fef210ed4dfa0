/*
 * Logs a play-point modifier skill by filling one template with the period text (which depends on
 * isNow), the timing text and the added play-point amount.
 */
using Wizard;

public class BattleLogTextBuilderAttachPpModifier : BattleLogTextBuilderAttachSkill
{
  //----------------------------------
  public BattleLogTextBuilderAttachPpModifier()
  {

  }

  //----------------------------------
  public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
  {
    string period = _GetSkillPeriod(attachedSkill, isNow);
    string timing = _GetSkillTiming(attachedSkill, isBuffText);
    string countAdd = _GetSkillOptionAddPp(attachedSkill);
    return Data.SystemText.Get("BattleLog_0125", period, timing, countAdd);
  }
}
