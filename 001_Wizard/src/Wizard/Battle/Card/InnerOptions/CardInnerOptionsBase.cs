namespace Wizard.Battle.Card.InnerOptions
{
	/// <summary>
	/// What differs for the cards of one kind of opponent (the AI's, a network opponent's); the
	/// common case changes nothing.
	/// </summary>
	public class CardInnerOptionsBase
	{
	}
}
