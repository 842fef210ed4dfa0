/*
 * Filters cards by class, comparing each card's clan with the stored one as ints.
 */
namespace Wizard
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Wizard.Battle;

    /// <summary>
    /// Keeps the cards of one class ("=") or of every other class ("!=").
    /// </summary>
    public class SkillClanFilter : ISkillCardFilter
    {
        public readonly CardBasePrm.ClanType _clan;

        public SkillClanFilter(string optionText, CardBasePrm.ClanType clan)
        {
            OptionText = optionText;
            _clan = clan;
        }

        public string OptionText { get; private set; }

        public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
        {
            // Any option text other than NOTEQUAL, null included, keeps the matching clan;
            // NOTEQUAL keeps every other clan.
            bool isEqual = OptionText != SkillFilterCreator.NOTEQUAL;
            return cards.Where(c => ((int)c.BaseParameter.Clan == (int)_clan) == isEqual);
        }
    }
}
