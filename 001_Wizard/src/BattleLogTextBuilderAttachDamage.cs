/*
 * Logs a damage skill. Special damage expressions in the "damage" option are replaced with fixed
 * phrases. Otherwise the damage value goes into a general template together with condition,
 * timing, target, random-selection phrase, call count and, for buff text, preprocess text.
 */
using Wizard;
using Wizard.Battle.UI;

public class BattleLogTextBuilderAttachDamage : BattleLogTextBuilderAttachSkill
{
  /// <summary>
  /// These placeholder strings are matched against the raw damage option. The first two must equal
  /// the whole option, while the third only has to appear somewhere inside it.
  /// </summary>
  private const string OFFENCE_OF_ATTACKED_ENEMY = "{op.be_attacked.offense}";
  private const string OFFENSE_OF_DESTROYED_ALLY = "{me.destroyed_card.offense}";
  private const string RETURN_CARD_MULTIPLE = "{both.return_card.count}";

  //----------------------------------
  public BattleLogTextBuilderAttachDamage()
  {

  }

  //----------------------------------
  public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
  {
    var damageRaw = attachedSkill.OptionValue.GetOption(SkillFilterCreator.ContentKeyword.damage, null);
    // A return-card-count expression anywhere in the option returns a single fixed line before any
    // other text is built.
    if (damageRaw.Contains(RETURN_CARD_MULTIPLE))
    {
      return Data.SystemText.Get("BattleLog_0263");
    }
    string condition = _GetSkillCondition(attachedSkill, isBuffText);
    string timing = _GetSkillTiming(attachedSkill, isBuffText);
    string target = _GetSkillTarget(attachedSkill, isBuffText);

    var selectFilter = attachedSkill.ApplySelectFilter is SkillRandomSelectFilter ? Data.SystemText.Get("BattleLog_0151") : string.Empty;
    string damage = GetDamageValue(attachedSkill);
    string callCount = _GetSkillCallCount(attachedSkill);
    // Preprocess text is built only for buff text; the normal log leaves that slot empty.
    string preprocess = !isBuffText ? string.Empty : _GetSkillPreProcessText(attachedSkill);
    return Data.SystemText.Get("BattleLog_0089", condition, timing, selectFilter, target, damage, callCount, preprocess);
  }

  private string GetDamageValue(SkillBase attachedSkill)
  {
    var damage = attachedSkill.OptionValue.GetOption(SkillFilterCreator.ContentKeyword.damage, null);
    if (damage == OFFENCE_OF_ATTACKED_ENEMY)
    {
      return Data.SystemText.Get("BattleLog_0255");
    }
    else if (damage == OFFENSE_OF_DESTROYED_ALLY)
    {
      return Data.SystemText.Get("BattleLog_0256");
    }
    return _GetSkillOptionDamage(attachedSkill);
  }
}
