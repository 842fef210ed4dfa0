namespace Wizard
{
	/// <summary>
	/// The steps of the first battles a new user plays (the tutorial battles).
	/// </summary>
	public enum BattleStep
	{
		None = 0,
		Tutorial1 = 1,
		Tutorial2 = 2,
		Tutorial3 = 3,
	}
}
