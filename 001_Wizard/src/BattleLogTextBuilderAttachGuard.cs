/*
 * Logs a guard skill. A skill targeting itself gets a fixed line; otherwise the text combines
 * timing, the random-selection phrase, the side whose cards gain guard, the specific cards and the
 * in-play place.
 */
using Wizard;
using Wizard.Battle.UI;

public class BattleLogTextBuilderAttachGuard : BattleLogTextBuilderAttachSkill
{
  //----------------------------------
  public BattleLogTextBuilderAttachGuard()
  {

  }

  //----------------------------------
  public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
  {
    if (attachedSkill.ApplyingTargetFilter is SkillTargetSelfFilter)
    {
      return Data.SystemText.Get("BattleLog_0007");
    }
    string timing = _GetSkillTiming(attachedSkill, isBuffText);
    var selectFilter = attachedSkill.ApplySelectFilter is SkillRandomSelectFilter ? Data.SystemText.Get("BattleLog_0151") : string.Empty;

    // Only an opponent battle-player filter yields the opponent side. Any other filter, including
    // none, is logged as the owner's side.
    var playerSide = attachedSkill.ApplyBattlePlayerFilter is OpponentBattlePlayerFilter ? SkillFilterCreator.ContentKeyword.op : SkillFilterCreator.ContentKeyword.me;
    var conditionCharacter = _ConvertSkillConditionCharacter(playerSide.ToStringCustom());
    var specificCard = _GetSpecificCard(attachedSkill, isBuffText);

    string placeTarget = BattleLogUtility.GetPlayerAndPlace(attachedSkill, SkillFilterCreator.ContentKeyword.inplay);

    return Data.SystemText.Get("BattleLog_0233", timing, selectFilter, conditionCharacter, specificCard, placeTarget);
  }
}
