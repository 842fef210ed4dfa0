/*
 * Builds one result of missions, achievements and rewards from a JSON object. Each array that is
 * present becomes a list of parsed entries, and a "lottery" entry replaces the empty lottery data.
 */
using System.Collections.Generic;
using LitJson;
using Wizard.Lottery;

/// <summary>
/// 対戦等で達成したミッション・実績とその報酬 (achieved_info: missions, achievements, rewards, lottery)
/// </summary>
public class AchievedInfo
{
	public List<UserMission> _missions = new List<UserMission>();
	public List<UserAchievement> _achievements = new List<UserAchievement>();
	public List<ReceivedReward> _rewards = new List<ReceivedReward>();
	public LotteryApplyData _lotteryData = LotteryApplyData.EmptyData();

	public AchievedInfo()
	{
	}

	public AchievedInfo(JsonData data)
	{
		// A null or non-object answer leaves all three lists empty and the lottery data empty.
		if (data == null || !data.IsObject)
		{
			return;
		}
		var keys = data.Keys;
		// The key check sits in the loop condition, so a missing key ends the loop before
		// data["missions"] is read. The same holds for the two loops below.
		for (int i = 0; keys.Contains("missions") && i < data["missions"].Count; i++)
		{
			_missions.Add(new UserMission(data["missions"][i]));
		}
		for (int i = 0; keys.Contains("achievements") && i < data["achievements"].Count; i++)
		{
			_achievements.Add(new UserAchievement(data["achievements"][i]));
		}
		for (int i = 0; keys.Contains("rewards") && i < data["rewards"].Count; i++)
		{
			_rewards.Add(new ReceivedReward(data["rewards"][i]));
		}
		if (keys.Contains("lottery"))
		{
			_lotteryData = new LotteryApplyData(data["lottery"]);
		}
	}
}
