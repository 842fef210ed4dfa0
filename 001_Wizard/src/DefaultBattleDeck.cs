/// <summary>
/// DefaultDeckクラス.
/// </summary>
public class DefaultBattleDeck : DefaultDeck
{
	/// <summary>
	/// Adds no members to DefaultDeck; it exists as a distinct type.
	/// </summary>
	public DefaultBattleDeck()
	{
	}
}
