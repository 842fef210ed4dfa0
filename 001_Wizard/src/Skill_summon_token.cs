using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.Extension;

/// <summary>
/// Summons the token cards of the "summon_token" option ("id:id", "|n" for n copies of each) into
/// the owner's side; cards beyond five in play are banished.
/// </summary>
public class Skill_summon_token : SkillBaseSummon
{
    public Skill_summon_token(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public override bool IsTargetIndicate { get { return false; } }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var player = ApplyBattlePlayerFilter is OpponentBattlePlayerFilter ? SkillPrm.opponentBattlePlayer : SkillPrm.selfBattlePlayer;
        string tokenText = OptionValue.GetOption(SkillFilterCreator.ContentKeyword.summon_token);
        var cards = CreateTokens(player, tokenText);
        return VfxWithLoading.Create(Summon(player, cards, parameter.skillProcessor).Vfx);
    }
}
