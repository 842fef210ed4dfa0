using System.Collections.Generic;
using LitJson;
using Wizard;

/// <summary>
/// ユーザ実績情報
/// </summary>
public class AchievementInfo : HeaderData
{
	/// <summary>
	/// Null until filled; the list inside may also be null.
	/// </summary>
	public AchievementInfoDetail data;
}

/// <summary>
/// ユーザ実績リスト
/// </summary>
public class AchievementInfoDetail
{
	public List<UserAchievement> user_achievement_list;
}
