namespace Wizard
{
	public enum PackCategory
	{
		/// <summary>
		/// None is 0, the value of an unset category.
		/// </summary>
		None,
		LegendCardPack,
		SpecialCardPack
	}
}
