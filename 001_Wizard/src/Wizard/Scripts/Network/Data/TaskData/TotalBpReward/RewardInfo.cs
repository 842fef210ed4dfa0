/*
 * Parses the battle-point reward page response into a period, a list of rewards and the season's
 * total BP. Both constructors run Initialize first, so the fields start as null, an empty list and
 * 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.TotalBpReward {
    /// <summary>
	/// 期間中のバトルポイント報酬一覧を表示しているページを開いたときのレスポンスのデータクラス
	/// </summary>
	public class RewardInfo
	{
		/// <summary>
		/// constructor
		/// </summary>
		public RewardInfo()
		{
			this.Initialize();
		}
	
		/// <summary>
		/// constructor
		/// </summary>
		public RewardInfo(JsonData data)
		{
			this.Initialize();
			
			// １件もデータがない場合は何もしない
			if(data.Count < 1)
			{
				// An object with no members keeps those defaults: period null, no rewards and
				// totalBp 0.
				return;
			}
			
			// 期間
			this.period = new Wizard.Scripts.Network.Data.TableData.TotalBpReward.Period(data: data["period"]);
			
			// 報酬リスト
			for(int i = 0;i < data["rewards"].Count;i++)
			{
				// Each element of the rewards array becomes one Reward in server order, and an
				// empty array leaves the list empty.
				JsonData		rewardJson	= data["rewards"][i];
				Wizard.Scripts.Network.Data.TableData.TotalBpReward.Reward	reward		= new Wizard.Scripts.Network.Data.TableData.TotalBpReward.Reward(rewardJson);
				
				// add
				this.rewards.Add(item:reward);
			}
			
			// シーズン合計獲得BP
			this.totalBp = data["total_bp"].ToInt();
		}
		
		/// <summary>
		/// 初期化
		/// </summary>
		private void Initialize()
		{
			this.period = null;
			this.rewards = new List<Wizard.Scripts.Network.Data.TableData.TotalBpReward.Reward>();
			this.totalBp = 0;
		}
	
		// 期間情報
		public Wizard.Scripts.Network.Data.TableData.TotalBpReward.Period period;
		
		// 報酬リスト
		public List<Wizard.Scripts.Network.Data.TableData.TotalBpReward.Reward> rewards;
		
		// シーズン合計獲得BP
		public int totalBp;
	}
}
