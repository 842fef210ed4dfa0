/*
 * One entry of the item acquisition history, read from a JSON object with the reward type, id,
 * count, optional message and acquire time.
 */
using System;
using LitJson;

namespace Wizard.Scripts.Network.Data.TableData
{
	/// <summary>
	/// アイテム獲得履歴1件 (reward_type, reward_detail_id, reward_number, message, acquire_time)
	/// </summary>
	public class ItemAcquireHistory
	{
		public UserGoods.Type RewardType { get; private set; }
		public long RewardId { get; private set; }
		public int RewardNum { get; private set; }
		public string Message { get; private set; }
		public DateTime AcquireTime { get; private set; }

		public ItemAcquireHistory(JsonData data)
		{
			RewardType = (UserGoods.Type)data["reward_type"].ToInt();
			RewardId = data["reward_detail_id"].ToLong();
			RewardNum = data["reward_number"].ToInt();
			// A missing message becomes an empty string.
			Message = data.Keys.Contains("message") ? data["message"].ToString() : string.Empty;
			// DateTime.Parse uses the current culture and throws on text it can't read.
			AcquireTime = DateTime.Parse(data["acquire_time"].ToString());
		}
	}
}
