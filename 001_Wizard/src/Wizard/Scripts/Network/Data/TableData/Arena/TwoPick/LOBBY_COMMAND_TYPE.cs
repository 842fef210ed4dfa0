namespace Wizard.Scripts.Network.Data.TableData.Arena.TwoPick
{
	/// <summary>
	/// ロビーのコマンド種別
	/// </summary>
	public enum LOBBY_COMMAND_TYPE
	{
		Undefined = 0,
	}
}
