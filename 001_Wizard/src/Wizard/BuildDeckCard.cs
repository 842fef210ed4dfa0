/*
 * Parses a row's first three columns, in order, into _id, _cardId and _number via the incrementing
 * _index.
 */
namespace Wizard
{
[System.Serializable]
public class BuildDeckCard
{
	public int _id;
	public int _cardId;
	public int _number;
	int _index;

	public BuildDeckCard(string[] columns)
	{
		_id = int.Parse( columns[_index++] );
		_cardId = int.Parse( columns[_index++] );
		_number = int.Parse( columns[_index++] );
	}
}
}
