using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;
using Wizard.Battle.Resource;

/// <summary>
/// What a skill is built with: its owner card and the two sides, the resources for its effect, and
/// the texts of its card data.
/// </summary>
public class SkillParameter
{
    public SkillParameter(BattleCardBase ownerCard, BattlePlayerBase selfBattlePlayer, BattlePlayerBase opponentBattlePlayer, IBattleResourceMgr resourceMgr, SkillCreator.BuildInfo buildInfo)
    {
        this.ownerCard = ownerCard;
        this.selfBattlePlayer = selfBattlePlayer;
        this.opponentBattlePlayer = opponentBattlePlayer;
        this.resourceMgr = resourceMgr;
        this.buildInfo = buildInfo;
    }

    public readonly BattleCardBase ownerCard;
    public readonly BattlePlayerBase selfBattlePlayer;
    public readonly BattlePlayerBase opponentBattlePlayer;
    public readonly IBattleResourceMgr resourceMgr;
    public readonly SkillCreator.BuildInfo buildInfo;

    /// <summary>
    /// The card the skill's text came from.
    /// </summary>
    public int baseEffectId { get { return ownerCard != null ? ownerCard.BaseParameter.BaseCardId : 0; } }

    /// <summary>
    /// The token cards the skill makes, from the summon_token or token_draw option.
    /// </summary>
    public IEnumerable<int> TokenIds
    {
        get
        {
            var option = new SkillOptionValue(buildInfo.Option);
            foreach (var keyword in new[] { SkillFilterCreator.ContentKeyword.summon_token, SkillFilterCreator.ContentKeyword.token_draw })
            {
                if (option.HasOption(keyword))
                {
                    return SkillOptionValue.ParseOptionTokenID(option.GetOption(keyword));
                }
            }
            return Enumerable.Empty<int>();
        }
    }
}
