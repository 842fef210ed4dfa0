using Wizard.Battle.View;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// A follower: it has attack and life, attacks once a turn from the turn after it came into play
	/// (at once with storm, followers only with rush) and evolves.
	/// </summary>
	public class UnitBattleCard : BattleCardBase
	{
		public UnitBattleCard(BuildInfo buildInfo) : base(buildInfo) { }

		public override bool IsUnit { get { return true; } }

		protected override BattleCardView CreateView(BattleCardView.BuildInfo buildInfo, bool isNullView)
		{
			return isNullView ? (BattleCardView)new NullBattleCardView(buildInfo) : new UnitBattleCardView(buildInfo);
		}

		protected override ICardVfxCreator CreateVfxCreator(bool isPlayer, BattleCardView battleCardView, bool isNullView)
		{
			return isNullView ? (ICardVfxCreator)NullCardVfxCreator.GetInstance() : new UnitCardVfxCreator(isPlayer, battleCardView, ResourceMgr);
		}
	}
}
