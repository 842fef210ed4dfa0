using LitJson;

/// <summary>
/// 受け取った報酬1件 (reward_type, reward_detail_id, reward_number, reward_message)
/// Type is the number of UserGoods.Type.
/// </summary>
public class ReceivedReward
{
	public int Type { get; private set; }
	public long UserGoodsId { get; private set; }
	public int Num { get; private set; }

	/// <summary>
	/// 報酬の見出し (勝利報酬等に付くもの、なければ空)
	/// </summary>
	public string reward_message { get; private set; }

	public ReceivedReward(int type, long userGoodsId, int num)
	{
		Type = type;
		UserGoodsId = userGoodsId;
		Num = num;
		reward_message = string.Empty;
	}

	public ReceivedReward(JsonData data)
		: this(data["reward_type"].ToInt(), data.Keys.Contains("reward_detail_id") ? data["reward_detail_id"].ToLong() : 0, data["reward_number"].ToInt())
	{
		if (data.Keys.Contains("reward_message") && data["reward_message"] != null)
		{
			reward_message = data["reward_message"].ToString();
		}
	}
}
