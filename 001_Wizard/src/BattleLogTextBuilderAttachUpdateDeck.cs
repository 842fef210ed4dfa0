/*
 * Logs a deck-update skill by showing its timing and how many cards are swapped, as counted by the
 * static helper.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;

public class BattleLogTextBuilderAttachUpdateDeck : BattleLogTextBuilderAttachSkill
{
  //----------------------------------
  public BattleLogTextBuilderAttachUpdateDeck()
  {

  }

  public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
  {
    string timing = _GetSkillTiming(attachedSkill, isBuffText);
    // 入れ替えるカードID数を取得
    string numberOfCards = _GetSkillUpdateIdCounts(attachedSkill);
    return Data.SystemText.Get("BattleLog_0132", timing, numberOfCards);
  }

  /// <summary>
  /// The count comes from the first source present: the token_draw option, then the select filter's
  /// computed count, then the skill's token IDs.
  /// </summary>
  protected static string _GetSkillUpdateIdCounts(SkillBase skill)
  {
    string numberOfCards;
    var option = skill.OptionValue.GetOption(SkillFilterCreator.ContentKeyword.token_draw);
    if (option != SkillFilterCreator.ContentKeyword.OPT_NULL.ToStringCustom())
    {
      IEnumerable<int> tokenIds = SkillOptionValue.ParseOptionTokenID(option);
      int swapCount = SkillOptionValue.ParseTokenOption(option);
      // When ParseTokenOption returns -1, the count falls back to the number of parsed IDs,
      // duplicates included, so an option listing three IDs gives "3".
      if (swapCount != -1)
      {
        numberOfCards = swapCount.ToString();
      }
      else
      {
        int count = tokenIds.Count();
        numberOfCards = count.ToString();
      }
    }
    else if (skill.ApplySelectFilter != null)
    {
      int selectCount = skill.ApplySelectFilter.CalcCount(skill.OptionValue);
      numberOfCards = selectCount.ToString();
    }
    else
    {
      numberOfCards = skill.SkillPrm.TokenIds.Count().ToString();
    }

    return numberOfCards;
  }
}
