namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// The shared effect with nothing to load and nothing to show.
	/// </summary>
	public static class NullVfxWithLoading
	{
		public static VfxWithLoading GetInstance()
		{
			return VfxWithLoading.Create(NullVfx.GetInstance(), NullVfx.GetInstance());
		}
	}
}
