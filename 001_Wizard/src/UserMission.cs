/*
 * Holds one mission record read from a LitJson object, filled only from the keys that are present,
 * with the same reward fields as UserAchievement.
 */
using LitJson;

/// <summary>
/// ミッション1件 (達成したもの、または進行中のもの)
/// </summary>
public class UserMission
{
	/// <summary>
	/// Unlike achievements, a mission record has no type or level.
	/// </summary>
	public int mission_id;
	public string mission_name;
	public int require_number;
	public int total_count;
	public int reward_type;
	public long RewardUserGoodsId;
	public int reward_number;
	public string achieved_message;

	public UserMission()
	{
	}

	/// <summary>
	/// achieved_info の missions の1件. Keys the answer leaves out keep their default.
	/// </summary>
	public UserMission(JsonData data)
	{
		var keys = data.Keys;
		if (keys.Contains("mission_id")) { mission_id = data["mission_id"].ToInt(); }
		if (keys.Contains("mission_name")) { mission_name = data["mission_name"].ToString(); }
		if (keys.Contains("require_number")) { require_number = data["require_number"].ToInt(); }
		if (keys.Contains("total_count")) { total_count = data["total_count"].ToInt(); }
		if (keys.Contains("reward_type")) { reward_type = data["reward_type"].ToInt(); }
		// Read from reward_detail_id as a long, as in UserAchievement, while the other keys match
		// their field names.
		if (keys.Contains("reward_detail_id")) { RewardUserGoodsId = data["reward_detail_id"].ToLong(); }
		if (keys.Contains("reward_number")) { reward_number = data["reward_number"].ToInt(); }
		if (keys.Contains("achieved_message")) { achieved_message = data["achieved_message"].ToString(); }
	}
}
