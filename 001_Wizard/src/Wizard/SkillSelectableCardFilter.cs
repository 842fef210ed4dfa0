/*
 * Limits which cards the owner card's effect may pick. Cards on the owner's side always pass,
 * while opposing cards pass only if they are not marked CantBeFocusedSkill.
 * SpellSelectableCardFilter overrides Filtering to also reject opposing cards marked
 * CantBeFocusedSpell, and shares the stored owner card through the protected field.
 */
namespace Wizard
{
    using Wizard.Battle;
    using System.Collections.Generic;
    using System.Linq;

    public class SkillSelectableCardFilter : ISkillCardFilter
    {
        protected IReadOnlyBattleCardInfo _card;

        public SkillSelectableCardFilter(IReadOnlyBattleCardInfo card)
        {
            this._card = card;
        }

        public virtual IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
        {
            return cards.Where((IReadOnlyBattleCardInfo c) =>
            {
                // The same-side test comes first, so CantBeFocusedSkill only ever matters for
                // cards on the other side.
                return this._card.IsPlayer == c.IsPlayer || !c.SkillApplyInformation.CantBeFocusedSkill;
            });
        }

    }

    public class SpellSelectableCardFilter : SkillSelectableCardFilter
    {
        public SpellSelectableCardFilter(IReadOnlyBattleCardInfo card) : base(card)
        {
        }

        public override IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
        {
            return cards.Where((IReadOnlyBattleCardInfo c) =>
            {
                // Example: an opposing card with only CantBeFocusedSpell set passes the base
                // filter but is dropped here.
                return this._card.IsPlayer == c.IsPlayer || (!c.SkillApplyInformation.CantBeFocusedSkill && !c.SkillApplyInformation.CantBeFocusedSpell);
            });
        }
    }
}
