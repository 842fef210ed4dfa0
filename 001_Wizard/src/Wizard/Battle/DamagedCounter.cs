namespace Wizard.Battle
{
	/// <summary>
	/// How many times a card was damaged, in its owner's turns and in the opponent's.
	/// </summary>
	public class DamagedCounter
	{
		int _selfTurnCount;
		int _opponentTurnCount;

		public void Count(bool isSelfTurn)
		{
			if (isSelfTurn)
			{
				_selfTurnCount++;
			}
			else
			{
				_opponentTurnCount++;
			}
		}

		public DamagedCounter Clone()
		{
			return (DamagedCounter)MemberwiseClone();
		}

		public int GetDamageCount(bool isSelfTurn)
		{
			return isSelfTurn ? _selfTurnCount : _opponentTurnCount;
		}
	}
}
