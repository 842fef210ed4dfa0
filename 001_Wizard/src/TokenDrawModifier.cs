/// <summary>
/// Immutable pair of a card id and a multiply count. Equals compares both values, and it overloads
/// rather than overrides object.Equals.
/// </summary>
public class TokenDrawModifier
{
	int _cardId;
	int _multiplyCount;

	public int CardId
	{
		get { return _cardId; }
	}

	public int MultiplyCount
	{
		get { return _multiplyCount; }
	}

	public TokenDrawModifier(int cardId, int multiplyCount)
	{
		_cardId = cardId;
		_multiplyCount = multiplyCount;
	}

	public bool Equals(TokenDrawModifier modifier)
	{
		return this._cardId == modifier.CardId && this._multiplyCount == modifier._multiplyCount;
	}
}
