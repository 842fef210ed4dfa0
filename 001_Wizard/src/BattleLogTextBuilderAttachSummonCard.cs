/*
 * Logs a summon-card skill. A cost-no-duplication random select filter gives a timing-only line;
 * otherwise target and target count are added.
 */
using Wizard;

public class BattleLogTextBuilderAttachSummonCard : BattleLogTextBuilderAttachSkill
{
  //----------------------------------
  public BattleLogTextBuilderAttachSummonCard()
  {

  }

  //----------------------------------
  public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
  {
    string timing = _GetSkillTiming(attachedSkill, isBuffText);
    // Timing is built before this check because both branches use it.
    if (attachedSkill.ApplySelectFilter is SkillCostNoDuplicationRandomSelectFilter)
    {
      return Data.SystemText.Get("BattleLog_0148", timing);
    }

    string target = _GetSkillTarget(attachedSkill, isBuffText);
    string count = _GetSkillTargetCount(attachedSkill);
    return Data.SystemText.Get("BattleLog_0099", timing, target, count);
  }
}
