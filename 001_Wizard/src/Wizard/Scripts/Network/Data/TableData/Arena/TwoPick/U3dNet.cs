namespace Wizard.Scripts.Network.Data.TableData.Arena.TwoPick
{
	/// <summary>
	/// 通信の設定値
	/// </summary>
	public static class U3dNet
	{
		/// <summary>
		/// 再戦等を許すか
		/// </summary>
		public enum AllowType
		{
			DENY = 0,
			ALLOW = 1,
		}
	}
}
