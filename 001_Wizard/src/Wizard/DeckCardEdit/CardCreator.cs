namespace Wizard.DeckCardEdit
{
	/// <summary>
	/// Makes the card objects of the deck edit lists (the card bundle asks it for each card).
	/// </summary>
	public class CardCreator
	{
	}
}
