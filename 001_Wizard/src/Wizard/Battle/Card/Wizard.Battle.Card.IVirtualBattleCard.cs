/*
 * Lets a virtual battle card read and set its UsedRandomSkill flag.
 */
namespace Wizard.Battle.Card
{
	public interface IVirtualBattleCard
	{
		bool UsedRandomSkill
		{
			get;
			set;
		}
	}
}
