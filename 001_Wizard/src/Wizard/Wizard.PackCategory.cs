namespace Wizard
{
	public enum PackCategory
	{
		/// <summary>
		/// None is 0, the value of an unset category.
		/// </summary>
		None,
		LegendCardPack,
		SpecialCardPack,
		/// <summary>
		/// Drawn as a gacha with bonus points (the gauge on the shop screen).
		/// </summary>
		NORMALIZED
	}
}
