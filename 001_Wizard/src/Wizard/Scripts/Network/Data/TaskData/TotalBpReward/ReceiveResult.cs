using System.Collections.Generic;

namespace Wizard.Scripts.Network.Data.TaskData.TotalBpReward {
    /// <summary>
	/// 期間中のバトルポイント報酬を受け取ったレスポンスのデータクラス
	/// </summary>
	public class ReceiveResult
	{
		/// <summary>
		/// constructor
		/// </summary>
		public ReceiveResult()
		{
			this.Initialize();
		}
	
		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize()
		{
			// Replaces the list with a new one instead of clearing it, so any reference to the old
			// list keeps its entries.
			this.rewards = new List<ReceivedReward>();
		}
	
		// 報酬獲得結果
		public List<ReceivedReward> rewards;
	}
}
