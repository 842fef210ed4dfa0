namespace Cute
{
	/// <summary>
	/// Marks the framework's managers, the components that register themselves in Toolbox.
	/// </summary>
	public interface IManager
	{
	}
}
