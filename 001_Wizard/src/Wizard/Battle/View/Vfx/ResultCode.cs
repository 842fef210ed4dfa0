namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Why the client itself failed, as its fatal error log records it.
	/// </summary>
	public enum ResultCode
	{
		SYSTEM_FAILED_LOADING = 1,
	}
}
