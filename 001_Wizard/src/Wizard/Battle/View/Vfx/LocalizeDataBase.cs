namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// A text shown to the player, named by its key: the fatal error log writes it next to the
	/// error.
	/// </summary>
	public class LocalizeDataBase
	{
		private readonly string _key;

		public LocalizeDataBase(string key)
		{
			_key = key;
		}

		public override string ToString()
		{
			return _key;
		}
	}
}
