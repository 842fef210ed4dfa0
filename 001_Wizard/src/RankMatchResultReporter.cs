using System.Collections.Generic;
using Wizard;
using Wizard.Data;
using LitJson;
using MasterData.Value.Annotation;
using ClassEnum = CutscenesParameter.ClassEnum;
using Wizard.Lottery;

/// <summary>
/// Rank-match results. This is the only mode here with rank points, a win streak and victory
/// rewards.
/// </summary>
public class RankMatchResultReporter : IBattleResultReporter
{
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
    public List<string> TotalBpRewardMessages
    {
        get { return GetTotalBpRewardMessages(); }
    }
    public List<ReceivedReward> MissionRewards
    {
        get { return RankMatchFinish.data._missionRewards; }
    }
    public List<ReceivedReward> VictoryRewards
    {
        // This is the only mode that returns real victory rewards; every other mode returns null.
        get { return RankMatchFinish.data._victoryRewards; }
    }
    public Wizard.Lottery.LotteryApplyData LotteryData
    {
        get { return LotteryApplyData.EmptyData(); }
    }
    public bool IsDataExist
    {
        // Every getter dereferences RankMatchFinish.data, so check this first.
        get { return RankMatchFinish.data != null; }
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
        return RankMatchFinish.data._responseData;
    }

    public List<UserAchievement>  GetUserAchievementList()
    {
        return RankMatchFinish.data.achieved_achievement_list;
    }

    public List<UserMission> GetUserMissionList()
    {
        return RankMatchFinish.data.achieved_mission_list;
    }

    private List<string> GetTotalBpRewardMessages()
    {
        return RankMatchFinish.data.totalBpRewardMessages;
    }

    public int GetRankExp()
    {
        // Master-rank formats report master points and others report battle points; pair this with
        // AfterRankExp, which uses the same check, so the before and after values match.
        return Wizard.PlayerStaticData.IsMasterRankCurrentFormat() ? RankMatchFinish.data.master_point : RankMatchFinish.data.battle_point;
    }

    public int GetAfterRankExp()
    {
        return Wizard.PlayerStaticData.IsMasterRankCurrentFormat() ? RankMatchFinish.data.after_master_point : RankMatchFinish.data.after_battle_point;
    }

	public int GetClassExp()
	{
		return RankMatchFinish.data.get_class_chara_experience;
	}

	public int GetWinCount()
	{
		// The win streak and its bonus come straight from the server.
		return RankMatchFinish.data.successive_win_number;
	}

	public int GetRankExpBonus()
	{
		return RankMatchFinish.data.successive_win_bonus;
	}
}
