/*
 * Holds one achievement record read from a LitJson object. The empty constructor leaves every
 * field at its default; the other constructor fills each field from its matching key.
 */
using LitJson;

/// <summary>
/// 実績1件
/// </summary>
public class UserAchievement
{
	public int achievement_id;
	public int achievement_type;
	public int level;
	public string achievement_name;
	public int require_number;
	public int total_count;
	public int reward_type;
	public long RewardUserGoodsId;
	public int reward_number;
	public string achieved_message;

	public UserAchievement()
	{
	}

	/// <summary>
	/// achieved_info の achievements の1件. Keys the answer leaves out keep their default.
	/// </summary>
	public UserAchievement(JsonData data)
	{
		// Each key is checked before it is read, so an answer may send any subset of the fields.
		var keys = data.Keys;
		if (keys.Contains("achievement_id")) { achievement_id = data["achievement_id"].ToInt(); }
		if (keys.Contains("achievement_type")) { achievement_type = data["achievement_type"].ToInt(); }
		if (keys.Contains("level")) { level = data["level"].ToInt(); }
		if (keys.Contains("achievement_name")) { achievement_name = data["achievement_name"].ToString(); }
		if (keys.Contains("require_number")) { require_number = data["require_number"].ToInt(); }
		if (keys.Contains("total_count")) { total_count = data["total_count"].ToInt(); }
		if (keys.Contains("reward_type")) { reward_type = data["reward_type"].ToInt(); }
		// The reward_detail_id key fills RewardUserGoodsId and is read as a long, while every
		// other key fills the field of the same name.
		if (keys.Contains("reward_detail_id")) { RewardUserGoodsId = data["reward_detail_id"].ToLong(); }
		if (keys.Contains("reward_number")) { reward_number = data["reward_number"].ToInt(); }
		if (keys.Contains("achieved_message")) { achieved_message = data["achieved_message"].ToString(); }
	}
}
