/*
 * Turns a prerelease purchase JSON object into the current and maximum purchase counts, a
 * remaining time, and a list of bonus tiers keyed by purchase count. Each tier holds its reward
 * items, a localized label and a received flag.
 */
using System.Collections.Generic;
using LitJson;
using static Wizard.Data;

namespace Wizard
{
	/// <summary>
	/// プレリリース特典用のデータ
	/// </summary>
	public class PrereleasePurchaseInfo
	{
		public PrereleasePurchaseInfo(JsonData json, double serverTime)
		{
			CurrentCount = json["purchase_count"].ToInt();
			LimitCount = json["purchase_limit_count"].ToInt();
			// The end time comes from the Prerelease singleton, not from this JSON, and is paired
			// with the serverTime argument.
			this.RemainTime = new RemainTime(Prerelease.Instance.EndTime.ToString(), serverTime);
			RewardsList = new List<PurchaseRewardInfo>();

			JsonData purchaseRewardList = json["purchase_reward_list"];
			// Builds one PurchaseRewardInfo per tier, keeping the order of purchase_reward_list.
			// Each tier's ShopCommonRewardInfo items are added in array order.
			for (int i = 0; i < purchaseRewardList.Count; ++i)
			{
				JsonData purchaseReward = purchaseRewardList[i];
				var purchaseRewardInfo = new PurchaseRewardInfo();

				JsonData rewardList = purchaseReward["reward_list"];
				for (int j = 0; j < rewardList.Count; ++j)
				{
					var rewardInfo = new ShopCommonRewardInfo();
					rewardInfo.Type = rewardList[j]["reward_type"].ToInt();
					rewardInfo.UserGoodsId = rewardList[j]["reward_detail_id"].ToLong();
					rewardInfo.Num = rewardList[j]["reward_number"].ToInt();
					purchaseRewardInfo.RewardInfoList.Add(rewardInfo);
				}

				int purchaseCount = purchaseReward["purchase_count"].ToInt();
				// The label is the Shop_0182 system text with the tier's purchase count as its
				// single argument, for example the count 3 passed as "3".
				purchaseRewardInfo.PurchaseNthText = Data.SystemText.Get("Shop_0182", new string[] { purchaseCount.ToString() });
				purchaseRewardInfo.IsGet = purchaseReward["is_received"].ToBoolean();
				RewardsList.Add(purchaseRewardInfo);
			}
		}

		/// <summary>
		/// 現在の購入回数
		/// </summary>
		public int CurrentCount { get; private set; }

		/// <summary>
		/// 購入回数の上限
		/// </summary>
		public int LimitCount { get; private set; }

		public RemainTime RemainTime { get; private set; }

		/// <summary>
		/// 購入回数ごとの特典一覧
		/// </summary>
		public List<PurchaseRewardInfo> RewardsList { get; private set; }

		/// <summary>
		/// あと何パック購入できるか
		/// </summary>
		public int GetAbleBuyPackNum()
		{
			// Not clamped. With a limit of 5 and a count of 3 the result is 2, and a count above
			// the limit gives a negative number.
			return LimitCount - CurrentCount;
		}
	}
}
