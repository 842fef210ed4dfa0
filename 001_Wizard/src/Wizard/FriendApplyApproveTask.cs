/**
 *  @file FriendApplyApproveTask.cs
 *	@brief フレンド申請許可
 */

using UnityEngine;
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// フレンド申請許可
	/// </summary>
	public class FriendApplyApproveTask : Wizard.BaseTask
	{
		public class FriendApplyApproveTaskParam : Wizard.BaseParam
		{
			public int apply_id;	// 申請ID
		};

		/// <summary>
		/// Null until a response with a rewards key is parsed; each such parse replaces it with a
		/// new list.
		/// </summary>
		public List<ReceivedReward> RewardList { get; private set; }

		public FriendApplyApproveTask()
		{
			// タスクの種類を記載
			type = global::ApiType.Type.FriendApplyApprove;
		}

		/// パラメータ設定
		public void SetParameter(int apply_id)
		{
			FriendApplyApproveTaskParam param1 = new FriendApplyApproveTaskParam();
			param1.apply_id	= apply_id;
			Params	= param1;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != (int)RequestCommands.Ret.Success) {
				return ret;
			}
			JsonData data = ResponseData["data"];
			// An empty data object ends parsing here, so RewardList stays as it was and goods
			// counts are not updated.
			if (data.Count <= 0) {
				return ret;
			}
			if (data.Keys.Contains("rewards")) {
				RewardList = new List<ReceivedReward>();
				foreach (JsonData rewardData in data["rewards"]) {
					// 付与された報酬データをモデルに格納
					int reward_type = rewardData["reward_type"].ToInt();
					// The detail id is read as a long, while type and number are read as int.
					long reward_id = rewardData["reward_detail_id"].ToLong();
					int reward_num = rewardData["reward_number"].ToInt();
					RewardList.Add(new ReceivedReward(reward_type, reward_id, reward_num));
				}
			}
			// reward_list is separate from rewards: it updates the player's held goods counts
			// rather than this task's list.
			if (data.Keys.Contains("reward_list")) {
				PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);
			}
			return ret;
		}
	};
}
