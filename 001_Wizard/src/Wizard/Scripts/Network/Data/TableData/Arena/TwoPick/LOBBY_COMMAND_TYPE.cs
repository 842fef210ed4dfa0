namespace Wizard.Scripts.Network.Data.TableData.Arena.TwoPick
{
	/// <summary>
	/// ロビーのコマンド種別 (送る番号)
	/// </summary>
	public static class LOBBY_COMMAND_TYPE
	{
		public const int Undefined = 0;
	}
}
