/*
 * Logs a discard skill from its condition, timing and specific-card text, and adds a phrase only
 * when the cards are picked by a random select filter.
 */
using Wizard;

public class BattleLogTextBuilderAttachDiscard : BattleLogTextBuilderAttachSkill
{
  //----------------------------------
  public BattleLogTextBuilderAttachDiscard()
  {

  }

  //----------------------------------
  public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
  {
    string condition = _GetSkillCondition(attachedSkill, isBuffText);
    string timing = _GetSkillTiming(attachedSkill, isBuffText);
    string card = _GetSpecificCard(attachedSkill, isBuffText);
    // The random-selection phrase here uses its own text key rather than the one used by the
    // damage, guard and power-up builders.
    var selectFilter = attachedSkill.ApplySelectFilter is SkillRandomSelectFilter ? Data.SystemText.Get("BattleLog_0224") : string.Empty;
    return Data.SystemText.Get("BattleLog_0094", condition, timing, card, selectFilter);
  }
}
