/*
 * Keeps cards whose HasAnySkill equals a flag from the constructor text. Exactly "true" keeps
 * cards that have skills; anything else, including "True" or null, keeps cards without skills.
 */
namespace Wizard {
    using Wizard.Battle;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// スキルを持っているかで判別するフィルター
    /// </summary>
    public class SkillParameterHasSkillFilter : ISkillCardFilter
    {
        private bool _hasSkill;

        public SkillParameterHasSkillFilter(string value)
        {
            _hasSkill = (value == "true") ? true : false;
        }

        public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
        {
            return cards.Where((c) =>
            {
                return c.HasAnySkill == _hasSkill;
            });
        }
    }
}
