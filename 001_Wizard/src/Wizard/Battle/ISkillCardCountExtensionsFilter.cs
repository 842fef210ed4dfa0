namespace Wizard.Battle
{
	/// <summary>
	/// Turns a counted number of cards into the number a skill uses (an upper limit ...).
	/// </summary>
	public interface ISkillCardCountExtensionsFilter
	{
		int Filtering(int count);
	}
}
