namespace Wizard.Battle
{
	/// <summary>
	/// Tells which alternative of an "or" target list a skill uses.
	/// </summary>
	public interface ISkillOrFilter
	{
		int Filtering();
	}
}
