namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// What a lasting skill gave one card (the buff shown in its details and the value or type given),
	/// so that the skill can take it back when it stops.
	/// </summary>
	public class BuffInfoContainer
	{
		public BattleCardBase _targetCard;
		public BuffInfo _buffInfo;
		public int _intValue;
		public string _stringValue;

		public BuffInfoContainer(BattleCardBase targetCard, BuffInfo buffInfo = null, int intValue = -1, string stringValue = null)
		{
			_targetCard = targetCard;
			_buffInfo = buffInfo;
			_intValue = intValue;
			_stringValue = stringValue;
		}
	}
}
