namespace Wizard.Battle
{
	/// <summary>
	/// A stand-in card that holds a place in a zone (a card whose identity this client does not know);
	/// target filters leave it out.
	/// </summary>
	public class NullBattleCard : BattleCardBase
	{
		public NullBattleCard(BuildInfo buildInfo) : base(buildInfo)
		{
		}
	}
}
