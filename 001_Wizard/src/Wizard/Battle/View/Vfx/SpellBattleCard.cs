/*
 * Supplies the spell-specific parts that the base card builds: a skill collection, a view and an
 * effect maker, using the Null view and Null effect maker when isNullView is true.
 */
using Wizard.Battle.View;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// A spell: played from the hand, its skills act at once and it goes to the cemetery.
	/// </summary>
	public class SpellBattleCard : BattleCardBase
	{
		public SpellBattleCard(BuildInfo buildInfo) : base(buildInfo) { }

		public override bool IsSpell { get { return true; } }

		protected override SkillCollectionBase CreateSkillCollection(System.Collections.Generic.IEnumerable<SkillBase> skills)
		{
			// Any Skill_spell_charge skill among them selects SpellSkillCollection; otherwise the
			// plain collection holds the same skills.
			var collection = System.Linq.Enumerable.Any(skills, s => s is Skill_spell_charge) ? new SpellSkillCollection(this) : new SkillCollectionBase(this);
			collection.AddRange(skills);
			return collection;
		}

		protected override BattleCardView CreateView(BattleCardView.BuildInfo buildInfo, bool isNullView)
		{
			return isNullView ? (BattleCardView)new NullBattleCardView(buildInfo) : new SpellBattleCardView(buildInfo);
		}

		protected override ICardVfxCreator CreateVfxCreator(bool isPlayer, BattleCardView battleCardView, bool isNullView)
		{
			// The lambda is evaluated on each call, so it reports whether the card is in the
			// player's hand at that moment.
			return isNullView ? (ICardVfxCreator)NullCardVfxCreator.GetInstance() : new SpellCardVfxCreator(isPlayer, battleCardView, ResourceMgr, () => IsInHand && IsPlayer);
		}
	}
}
