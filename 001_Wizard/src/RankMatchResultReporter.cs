/*
 * Exposes Data.RankMatchFinish.data through IBattleResultReporter for ranked matches. It is the
 * only reporter in this set that fills rank experience, win streak, streak bonus and victory
 * rewards. Rank experience depends on the current format: in master rank both the before and after
 * values are master points, and otherwise both are battle points. The getters read the static data
 * at call time, so IsDataExist must be true first or each access throws NullReferenceException.
 * Report itself only writes a local log.
 */
using System.Collections.Generic;
using Wizard;
using static Wizard.Data;
using LitJson;
using ClassEnum = CutscenesParameter.ClassEnum;
using Wizard.Lottery;

public class RankMatchResultReporter : IBattleResultReporter
{
    /// <summary>
    /// Always true, because Report performs no request.
    /// </summary>
    public bool IsEnd
    {
        get { return true; }
    }
    public int RankExp
    {
        get { return GetRankExp(); }
    }
	public int AfterRankExp
	{
		get { return GetAfterRankExp(); }
	}
	public int ClassExp
	{
		get { return GetClassExp(); }
	}
	public int WinCount
	{
		get { return GetWinCount(); }
	}
	public int RankExpBonus
	{
		get { return GetRankExpBonus(); }
	}
	public int TotalBpBefore
	{
		get { return 0; }
	}
	public int TotalBpAfter
	{
		get { return 0; }
	}
	public int TotalBpMax
	{
		get { return 0; }
	}
    public List<UserAchievement> UserAchievement
    {
        get { return GetUserAchievementList(); }
    }
    public List<UserMission> UserMission
    {
        get { return GetUserMissionList(); }
    }
    /// <summary>
    /// Passes through the reward messages from the finish data rather than returning an empty list.
    /// </summary>
    public List<string> TotalBpRewardMessages
    {
        get { return GetTotalBpRewardMessages(); }
    }
    public List<ReceivedReward> MissionRewards
    {
        get { return Data.RankMatchFinish.data._missionRewards; }
    }
    public List<ReceivedReward> VictoryRewards
    {
        // The only reporter here that returns real victory rewards; the others return null.
        get { return Data.RankMatchFinish.data._victoryRewards; }
    }
    public Wizard.Lottery.LotteryApplyData LotteryData
    {
        get { return LotteryApplyData.EmptyData(); }
    }
    public bool IsDataExist
    {
        get { return Data.RankMatchFinish.data != null; }
    }
    public void Report(bool isWin)
    {
        LocalLog.RecordCheckLog(LocalLog.RecordType.HADES, isWin);
    }
    public void Destroy()
    {
    }

    public JsonData GetFinishResponseData()
    {
        return Data.RankMatchFinish.data._responseData;
    }

    public List<UserAchievement>  GetUserAchievementList()
    {
        return Data.RankMatchFinish.data.achieved_achievement_list;
    }

    public List<UserMission> GetUserMissionList()
    {
        return Data.RankMatchFinish.data.achieved_mission_list;
    }

    private List<string> GetTotalBpRewardMessages()
    {
        return Data.RankMatchFinish.data.totalBpRewardMessages;
    }

    /// <summary>
    /// Example: with master rank active and master_point 150, this returns 150 even if battle_point
    /// is 3000; with master rank inactive it returns 3000.
    /// </summary>
    public int GetRankExp()
    {
        return Wizard.PlayerStaticData.IsMasterRankCurrentFormat() ? Data.RankMatchFinish.data.master_point : Data.RankMatchFinish.data.battle_point;
    }

    /// <summary>
    /// Repeats the format check from GetRankExp, so the before and after values are the same kind
    /// of point as long as the format does not change between the two calls.
    /// </summary>
    public int GetAfterRankExp()
    {
        return Wizard.PlayerStaticData.IsMasterRankCurrentFormat() ? Data.RankMatchFinish.data.after_master_point : Data.RankMatchFinish.data.after_battle_point;
    }

	public int GetClassExp()
	{
		return Data.RankMatchFinish.data.get_class_chara_experience;
	}

	/// <summary>
	/// Unlike the other modes, which return 0, the streak count and its bonus are read from the
	/// finish data.
	/// </summary>
	public int GetWinCount()
	{
		return Data.RankMatchFinish.data.successive_win_number;
	}

	public int GetRankExpBonus()
	{
		return Data.RankMatchFinish.data.successive_win_bonus;
	}
}
