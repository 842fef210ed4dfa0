/*
 * Builds the mission-list response from JSON: both lists are filled entry by entry, and the
 * receive type is read when present. Any missing key leaves its list empty, and a missing receive
 * type stays Auto (0).
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// ミッション一覧の応答 (user_mission_list, user_achievement_list, mission_receive_type)
	/// </summary>
	public class MissionInfoDetail
	{
		/// <summary>
		/// ミッション報酬の受け取り方
		/// </summary>
		public enum eMissionReceiveType
		{
			Auto = 0,
			Manual = 1,
		}

		public List<UserMission> user_mission_list = new List<UserMission>();
		public List<UserAchievement> user_achievement_list = new List<UserAchievement>();
		public eMissionReceiveType mission_receive_type;

		public MissionInfoDetail(JsonData data)
		{
			var keys = data.Keys;
			// The key check is in the loop condition, so a missing list ends the loop before
			// data["user_mission_list"] is read.
			for (int i = 0; keys.Contains("user_mission_list") && i < data["user_mission_list"].Count; i++)
			{
				user_mission_list.Add(new UserMission(data["user_mission_list"][i]));
			}
			for (int i = 0; keys.Contains("user_achievement_list") && i < data["user_achievement_list"].Count; i++)
			{
				user_achievement_list.Add(new UserAchievement(data["user_achievement_list"][i]));
			}
			if (keys.Contains("mission_receive_type"))
			{
				mission_receive_type = (eMissionReceiveType)data["mission_receive_type"].ToInt();
			}
		}
	}
}
