namespace Wizard.Scripts.Network.Data.TableData.Arena
{
	/// <summary>
	/// 観戦時のリソースの準備
	/// </summary>
	public static class APPInitializer
	{
		/// <summary>
		/// 観戦するルームのサーバーが使うリソースのバージョン
		/// </summary>
		public static string ResourceVersion { get; private set; }

		/// <summary>
		/// 観戦先のリソースのバージョンに合わせる
		/// </summary>
		public static void ResourceUtilityInit(string resourceVersion)
		{
			ResourceVersion = resourceVersion;
		}
	}
}
