namespace Wizard.Scripts.Network.Data.TableData.Arena.TwoPick
{
	/// <summary>
	/// ロビーのコマンド種別 (送る番号): Undefined fixes none, so the agent sends under the next
	/// sequence number.
	/// </summary>
	public static class LOBBY_COMMAND_TYPE
	{
		public const int Undefined = -1;
	}
}
