/*
 * Logs a token-draw skill as one appended line per distinct card name with its count. It writes
 * nothing when a random or repeat count reads other than -1. Card names come from the owner card,
 * the token_draw option or the skill's token IDs, in that order of precedence.
 */
using System.Collections.Generic;
using System.Text;
using Wizard;

public class BattleLogTextBuilderAttachTokenDraw : BattleLogTextBuilderAttachSkill
{
  //----------------------------------
  public BattleLogTextBuilderAttachTokenDraw()
  {

  }

  //----------------------------------
  Dictionary<string, int> CreateTokenDrawDicByTokenIDs(IEnumerable<int> tokenIds)
  {
    Dictionary<string, int> dic = new Dictionary<string, int>();
    string cardName = string.Empty;
    // トークンカード名のリストを取得
    foreach (var element in tokenIds)
    {
      cardName = CardMaster.GetInstanceForBattle().GetCardParameterFromId(element).CardName;
      if (!dic.ContainsKey(cardName))
      {
        dic.Add(cardName, 0);
      }
      ++dic[cardName];
    }
    return dic;
  }

  //----------------------------------
  Dictionary<string, int> CreateSummonDicBySelf()
  {
    Dictionary<string, int> dic = new Dictionary<string, int>();
    string cardName = Data.SystemText.Get("BattleLog_0095");
    dic.Add(cardName, 1);
    return dic;
  }

  //----------------------------------
  public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
  {
    var count = attachedSkill.OptionValue.GetInt(SkillFilterCreator.ContentKeyword.random_count);
    var repeatCount = attachedSkill.OptionValue.GetInt(SkillFilterCreator.ContentKeyword.repeat_count);

    if(count != -1 || repeatCount != -1)
    {
      return string.Empty;
    }

    string timing = _GetSkillTiming(attachedSkill, isBuffText);
    string condition = _GetSkillCondition(attachedSkill, isBuffText);
    // サモン数に出力文言を変える可変値がないか確認
    string option = attachedSkill.OptionValue.GetOption(SkillFilterCreator.ContentKeyword.token_draw);
    Dictionary<string, int> dic = null;
    if (attachedSkill.ApplyingTargetFilter is SkillTargetSelfFilter)
    {
      dic = CreateSummonDicBySelf();
    }
    else if (SkillFilterCreator.ContentKeyword.OPT_NULL.ToStringCustom() != option)
    {
      dic = CreateTokenDrawDicByTokenIDs(SkillOptionValue.ParseOptionTokenID(option));
    }
    else
    {
      dic = CreateTokenDrawDicByTokenIDs(attachedSkill.SkillPrm.TokenIds);
    }

    StringBuilder builder = new StringBuilder();
    // Each entry fills the template with timing, card name, count and condition. Lines are
    // concatenated without a separator.
    foreach (var element in dic)
    {
      builder.Append(Data.SystemText.Get("BattleLog_0107", timing, element.Key, element.Value.ToString(), condition));
    }
    return builder.ToString();
  }
}
