/*
 * Holds the match-finish results every mode shares. The mission, achievement and reward properties
 * are views onto AchievedInfo, which the constructor creates. Assigning a new AchievedInfo changes
 * what all three return.
 */
using System.Collections.Generic;

/// <summary>
/// 対戦終了の結果のうち各モードに共通のもの。クラスの経験値とレベル、勝敗、
/// 達成したミッションと実績、ミッションと勝利の報酬。
/// </summary>
public class MatchFinishBase
{
	/// <summary>
	/// The raw finish response, kept as JsonData alongside the parsed fields.
	/// </summary>
	public LitJson.JsonData _responseData;

	public int get_class_chara_experience;
	public int class_chara_experience;
	public int class_chara_level;

	public BattleMgrBase.BATTLE_RESULT_TYPE battleResult;

	public List<ReceivedReward> _missionRewards = new List<ReceivedReward>();
	public List<ReceivedReward> _victoryRewards = new List<ReceivedReward>();
	public List<string> totalBpRewardMessages = new List<string>();

	public List<UserMission> achieved_mission_list { get { return this.AchievedInfo._missions; } }
	public List<UserAchievement> achieved_achievement_list { get { return this.AchievedInfo._achievements; } }
	public List<ReceivedReward> Rewards { get { return this.AchievedInfo._rewards; } }
	public AchievedInfo AchievedInfo { get; set; }

	public MatchFinishBase()
	{
		this.AchievedInfo = new AchievedInfo();
	}
}
