using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Status
{
	/// <summary>
	/// An amulet: it stays in play with no attack or life; a countdown amulet is destroyed when its
	/// count reaches 0 at the end of its owner's turn.
	/// </summary>
	public class FieldBattleCard : BattleCardBase
	{
		public FieldBattleCard(BuildInfo buildInfo) : base(buildInfo) { }

		public override bool IsField { get { return true; } }

		protected override BattleCardView CreateView(BattleCardView.BuildInfo buildInfo, bool isNullView)
		{
			return isNullView ? (BattleCardView)new NullFieldBattleCardView(buildInfo) : new FieldBattleCardView(buildInfo);
		}

		protected override ICardVfxCreator CreateVfxCreator(bool isPlayer, BattleCardView battleCardView, bool isNullView)
		{
			return isNullView ? (ICardVfxCreator)NullCardVfxCreator.GetInstance() : new FieldCardVfxCreator(isPlayer, battleCardView, ResourceMgr);
		}
	}
}
