/*
 * Keeps either only the owner card or every card except it, depending on the flag parsed in the
 * constructor.
 */
namespace Wizard {
    using Wizard.Battle;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// 選択したカードが自分自身であったか
    /// </summary>
    public class SkillIncludeSelfCardFilter : ISkillCardFilter
    {
        IReadOnlyBattleCardInfo _ownerCard;
        bool _includeSelf;

        public SkillIncludeSelfCardFilter(IReadOnlyBattleCardInfo card, string value)
        {
            this._ownerCard = card;
            // Only the exact, case-sensitive text "true" enables the flag, so "True", "1" or null
            // all mean exclude self.
            this._includeSelf = value == "true";
        }

        public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
        {
            // Both branches compare through the interface type, which is reference comparison, so
            // only the very same card object counts as self. The query is deferred.
            return cards.Where((s) =>
            {
                if (this._includeSelf)
                {
                    // 自分が含まれている
                    return (s == this._ownerCard) ? true : false;
                }
                else
                {
                    // 自分が含まれていない
                    return (s != this._ownerCard) ? true : false;
                }
            });
        }
    }
}
