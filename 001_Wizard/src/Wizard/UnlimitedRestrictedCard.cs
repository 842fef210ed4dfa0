/*
 * Immutable pair of a base card ID and a count, set at construction.
 */
namespace Wizard
{
	public class UnlimitedRestrictedCard
	{
		public readonly int BaseCardId;
		public readonly int Count;
		public UnlimitedRestrictedCard( int baseCardId, int count )
		{
			BaseCardId = baseCardId;
			Count = count;
		}
	}
}
