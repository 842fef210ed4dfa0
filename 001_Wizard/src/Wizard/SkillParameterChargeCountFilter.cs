/*
 * Keeps cards that have spell charge and whose SpellChargeCount passes a comparison against
 * Parameter. The comparison is built once, at construction, by SkillCompareFuncCreator from the
 * operator text and ChantCount.
 */
namespace Wizard {
    using Wizard.Battle;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// チャージカウントのフィルター
    /// </summary>
    public class SkillParameterChargeCountFilter : ISkillCardFilter
    {
        public SkillParameterChargeCountFilter(int parameter, string op)
        {
            Parameter = parameter;
            Option = op;
            _compareFunc = SkillCompareFuncCreator.Create(op, SkillCompareFuncCreator.ChantCount);
        }

        public int Parameter { get; private set; }
        public string Option { get; private set; }
        readonly Func<int, int, IReadOnlyBattleCardInfo, IEnumerable<IReadOnlyBattleCardInfo>, bool> _compareFunc = null;

        public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
        {
            return cards.Where((c) =>
            {
                // The && short-circuits, so the compare function runs only for cards with spell
                // charge. It also receives the card and the whole input sequence.
                return c.HasSpellCharge && _compareFunc(c.SpellChargeCount, Parameter, c, cards);
            });
        }
    }
}
