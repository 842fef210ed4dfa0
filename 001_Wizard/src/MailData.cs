/*
 * Builds one present from a JSON object and sets each field only when its key is present, so
 * absent keys leave 0 or null. Numbers go through ToInt and ToLong, which also accept numeric
 * strings and booleans.
 */
using LitJson;

/// <summary>
/// プレゼント (メール) 1件
/// limit_type 1 is a present with a deadline (reward_limit_time, a unix time).
/// </summary>
public class MailData
{
	public long present_id;
	public int reward_type;
	public long reward_detail_id;
	public int reward_number;
	public string message;
	public string create_time;
	public int limit_type;
	public long reward_limit_time;

	public MailData(JsonData data)
	{
		var keys = data.Keys;
		if (keys.Contains("present_id")) { present_id = data["present_id"].ToLong(); }
		if (keys.Contains("reward_type")) { reward_type = data["reward_type"].ToInt(); }
		if (keys.Contains("reward_detail_id")) { reward_detail_id = data["reward_detail_id"].ToLong(); }
		if (keys.Contains("reward_number")) { reward_number = data["reward_number"].ToInt(); }
		// Text fields also skip a null value, which leaves message and create_time null.
		if (keys.Contains("message") && data["message"] != null) { message = data["message"].ToString(); }
		if (keys.Contains("create_time") && data["create_time"] != null) { create_time = data["create_time"].ToString(); }
		if (keys.Contains("limit_type")) { limit_type = data["limit_type"].ToInt(); }
		if (keys.Contains("reward_limit_time")) { reward_limit_time = data["reward_limit_time"].ToLong(); }
	}
}
