namespace Wizard
{
    using System.Collections.Generic;
    using System.Linq;
    using Wizard.Battle;

    /// <summary>
    /// One chain of filters: side(s), zone, card filters in order, then the choice among the cards.
    /// </summary>
    public class SkillFilterCollectionBase
    {
        public SkillFilterCollectionBase()
        {
            CardFilterList = new List<ISkillCardFilter>();
        }

        public ISkillBattlePlayerFilter BattlePlayerFilter { get; set; }
        public ISkillTargetFilter TargetFilter { get; set; }
        public List<ISkillCardFilter> CardFilterList { get; private set; }
        public ISkillSelectFilter SelectFilter { get; set; }
        public SkillCardCountFilter CardCountFilter { get; set; }
        public ISkillParameterSelectFilter ParameterSelectFilter { get; set; }

        /// <summary>
        /// The cards left after the side, zone and card filters (the select filter is not applied).
        /// </summary>
        public IEnumerable<IReadOnlyBattleCardInfo> Filtering(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption checkerOption, SkillOptionValue optionValue)
        {
            if (BattlePlayerFilter == null || TargetFilter == null)
            {
                return new IReadOnlyBattleCardInfo[0];
            }
            var players = BattlePlayerFilter.Filtering(playerInfoPair);
            var cards = TargetFilter.Filtering(players, checkerOption ?? new SkillConditionCheckerOption());
            foreach (var filter in CardFilterList)
            {
                cards = filter.Filtering(cards, optionValue);
            }
            return cards.ToList();
        }
    }
}
