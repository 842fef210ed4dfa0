namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Kept by a network battle for the recovery of its display after a reconnection; the watch
	/// battle makes its own. Nothing calls on it.
	/// </summary>
	public class RecoveryToDispChecker
	{
	}
}
