/*
 * Ignores the incoming cards and returns the target list stored on the owner card's
 * SkillApplyInformation. Its output depends on what was saved there earlier, not on preceding
 * filters.
 */
namespace Wizard {
    using Wizard.Battle;
    using System.Collections.Generic;

    /// <summary>
    /// 保持している対象を返す
    /// </summary>
    public class SkillLoadTargetFilter : ISkillCardFilter
    {
        IReadOnlyBattleCardInfo _ownerCard;

        public SkillLoadTargetFilter(IReadOnlyBattleCardInfo card)
        {
            this._ownerCard = card;
        }

        public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
        {
           return this._ownerCard.SkillApplyInformation.LoadTargetList();
        }
    }
}
