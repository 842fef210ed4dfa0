/*
 * Logs a token-summon skill as one appended line per distinct summoned card name. It first
 * resolves the skill's variable options and writes nothing when a random or repeat count reads
 * other than -1. A cost-limited summon from destroyed cards gets its own line. Otherwise card
 * names from the owner card, the summon_token option or the skill's token IDs are grouped into
 * SummonTokenLogInfo entries. Each entry then fills a template with its count and a counter word
 * for units or other cards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Wizard;

public class BattleLogTextBuilderAttachSummonToken : BattleLogTextBuilderAttachSkill
{
  /// <summary>
  /// There is one entry per distinct card name. Count starts at zero and rises by one per matching
  /// token, and Piece picks a counter word from whether the card is a unit.
  /// </summary>
  public class SummonTokenLogInfo
  {
    public int Count { get; private set; }
    public string CardName { get; private set; }
    public string Piece { get; private set; }

    //----------------------------------
    public SummonTokenLogInfo(string cardName, bool isUnit)
    {
      CardName = cardName;
      Piece = Data.SystemText.Get(isUnit ? "BattleLog_0211" : "BattleLog_0212");
    }

    //----------------------------------
    public void IncrementCount()
    {
      ++Count;
    }
  }

  //----------------------------------
  public BattleLogTextBuilderAttachSummonToken()
  {

  }

  //----------------------------------
  List<SummonTokenLogInfo> CreateSummonDicByTokenIDs(IEnumerable<int> tokenIds)
  {
    List<SummonTokenLogInfo> list = new List<SummonTokenLogInfo>();
    string cardName = string.Empty;
    CardMaster cardMaster = CardMaster.GetInstanceForBattle();
    // サモンカード名のリストを取得
    foreach (var element in tokenIds)
    {
      var cardParameter = cardMaster.GetCardParameterFromId(element);
      cardName = cardParameter.CardName;
      var same = list.FirstOrDefault(c => c.CardName == cardName);
      if (same == null)
      {
        same = new SummonTokenLogInfo(cardName, cardParameter.CharType == CardBasePrm.CharaType.NORMAL);
        list.Add(same);
      }
      same.IncrementCount();
    }
    return list;
  }

  //----------------------------------
  List<SummonTokenLogInfo> CreateSummonDicBySelf()
  {
    List<SummonTokenLogInfo> list = new List<SummonTokenLogInfo>();
    string cardName = Data.SystemText.Get("BattleLog_0095");
    var c = new SummonTokenLogInfo(cardName, true);
    c.IncrementCount();
    list.Add(c);
    return list;
  }

  //----------------------------------
  public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
  {
    // This call comes before the option reads below, supplying the owner card and both players for
    // variable option values.
    attachedSkill.OptionValue.SetupFilterVariable(new BattlePlayerReadOnlyInfoPair(attachedSkill.SkillPrm.ownerCard.SelfBattlePlayer, attachedSkill.SkillPrm.ownerCard.OpponentBattlePlayer), null, attachedSkill.SkillPrm.ownerCard);
    var count = attachedSkill.OptionValue.GetInt(SkillFilterCreator.ContentKeyword.random_count);
    var repeatCount = attachedSkill.OptionValue.GetOption(SkillFilterCreator.ContentKeyword.repeat_count);
    var repeatCountInt = attachedSkill.OptionValue.GetInt(SkillFilterCreator.ContentKeyword.repeat_count);
    // Logging continues only when both integer reads return -1; any other value makes this builder
    // return an empty string.
    if (count != -1 || repeatCountInt != -1)
    {
      return string.Empty;
    }

    string timing = _GetSkillTiming(attachedSkill, isBuffText);
    string condition = _GetSkillCondition(attachedSkill, isBuffText);
    // サモン数に出力文言を変える可変値がないか確認
    string option = attachedSkill.OptionValue.GetOption(SkillFilterCreator.ContentKeyword.summon_token);
          
    List<SummonTokenLogInfo> list = null;
    // 死亡時参照より高いログ文言描画を優先
    var costFilter = attachedSkill.ApplyCardFilterList.FirstOrDefault(f => f is SkillParameterCostFilter) as SkillParameterCostFilter;
    // A cost filter with the "<:=" option on a destroyed-card-list target overrides every other
    // form and logs only the timing and the cost parameter text.
    if (costFilter != null && costFilter.GetParameterOptionText() == "<:=" && attachedSkill.ApplyingTargetFilter is SkillTargetDestroyedCardListFilter)
    {
      return Data.SystemText.Get("BattleLog_0184", timing, costFilter.GetParameterText());
    }
    if (attachedSkill.ApplyingTargetFilter is SkillTargetSelfFilter)
    {
      list = CreateSummonDicBySelf();
    }
    else if (SkillFilterCreator.ContentKeyword.OPT_NULL.ToStringCustom() != option)
    {
      list = CreateSummonDicByTokenIDs(SkillOptionValue.ParseOptionTokenID(option));
    }
    else
    {
      list = CreateSummonDicByTokenIDs(attachedSkill.SkillPrm.TokenIds);
    }

    StringBuilder builder = new StringBuilder();

    // Because of the early return above, this branch is reached only when the integer read of
    // repeat_count gave -1 while its raw text holds a variable.
    bool isVariableRepeatCount = SkillOptionValue.IsContainVariableValue(repeatCount);
    string additionalText = string.Empty;
    if (isVariableRepeatCount)
    {
      // The extra text goes only into buff text, with an additional base-cost phrase when the
      // repeat count refers to base_cost.
      if (isBuffText)
      {
        string c = string.Empty;
        if (repeatCount.Contains(SkillFilterCreator.ContentKeyword.base_cost.ToString()))
        {
          c = Data.SystemText.Get("BattleLog_0139");
        }
        additionalText = Data.SystemText.Get("BattleLog_0170", c);
      }
    }

    foreach (SummonTokenLogInfo info in list)
    {
      // A variable repeat count shows a fixed phrase instead of the grouped count. Lines are
      // appended with no separator between them.
      string summonCount = !isVariableRepeatCount ? info.Count.ToString() : Data.SystemText.Get("BattleLog_0152");
      builder.Append(Data.SystemText.Get("BattleLog_0058", new string[]{timing, info.CardName, summonCount, additionalText, condition, info.Piece}));
    }
    return builder.ToString();
  }
}
