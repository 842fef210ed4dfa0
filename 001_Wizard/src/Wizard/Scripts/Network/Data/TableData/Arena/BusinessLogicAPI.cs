namespace Wizard.Scripts.Network.Data.TableData.Arena
{
	/// <summary>
	/// サーバー処理の結果
	/// </summary>
	public static class BusinessLogicAPI
	{
		/// <summary>
		/// エラー番号 (APP0016: ルームがもうない)
		/// </summary>
		public enum eERRORNO
		{
			APP0016 = 16,
		}
	}
}
