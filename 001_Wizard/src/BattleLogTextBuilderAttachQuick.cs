/*
 * Logs a quick skill. A skill targeting its own card gets a fixed line, and any other target gets
 * a template filled with only the timing text.
 */
using Wizard;

public class BattleLogTextBuilderAttachQuick : BattleLogTextBuilderAttachSkill
{
  //----------------------------------
  public BattleLogTextBuilderAttachQuick()
  {

  }

  //----------------------------------
  public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
  {
    if(attachedSkill.ApplyingTargetFilter is SkillTargetSelfFilter)
    {
      return Data.SystemText.Get("BattleLog_0011");
    }

    string timing = _GetSkillTiming(attachedSkill, isBuffText);
    return Data.SystemText.Get("BattleLog_0195", timing);
  }
}
