namespace Wizard.Scripts.Network.Data.TableData.Arena
{
	/// <summary>
	/// ダイアログ等の表示順 (パネルのdepth)
	/// </summary>
	public enum UIDepth
	{
		MESSAGE_BOX_MESSAGE_POP = 100,
	}
}
