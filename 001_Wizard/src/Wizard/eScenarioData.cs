namespace Wizard
{
	/// <summary>
	/// The kind of a line of a scenario file (its first column); the lines of messages name their
	/// voices.
	/// </summary>
	public enum eScenarioData
	{
		MESSAGE,
	}
}
