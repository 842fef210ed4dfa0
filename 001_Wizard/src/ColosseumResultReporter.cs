/*
 * Maps Data.ColosseumBattleFinish.data onto IBattleResultReporter for the colosseum mode. It
 * forwards class experience, achievements, missions, mission rewards, the raw finish response, and
 * the total battle-point values before, after and at maximum together with their reward messages.
 * Each getter reads the shared static object when called, so the values follow whatever finish
 * data is current. Rank experience, win count and streak bonus stay zero, and victory rewards are
 * null. Every data getter other than IsDataExist dereferences that object, so IsDataExist must be
 * checked first to avoid a NullReferenceException.
 */
using Wizard;
using static Wizard.Data;
using Wizard.Lottery;
using System.Collections.Generic;
using LitJson;
using ClassEnum = CutscenesParameter.ClassEnum;

public class ColosseumResultReporter : IBattleResultReporter
{
	/// <summary>
	/// Always true, because Report only logs and starts no request.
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
		get { return GetTotalBpBefore(); }
	}
	public int TotalBpAfter
	{
		get { return GetTotalBpAfter(); }
	}
	public int TotalBpMax
	{
		get { return GetTotalBpMax(); }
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
	/// Unlike the arena, free match, practice and room reporters, which return empty lists, this
	/// passes through the messages stored in the finish data.
	/// </summary>
	public List<string> TotalBpRewardMessages
	{
		get { return GetTotalBpRewardMessages(); }
	}
    public List<ReceivedReward> MissionRewards
    {
        get { return Data.ColosseumBattleFinish.data._missionRewards; }
    }
    public List<ReceivedReward> VictoryRewards
    {
        get { return null; }
    }
    public Wizard.Lottery.LotteryApplyData LotteryData
    {
        get { return LotteryApplyData.EmptyData(); }
    }
    public bool IsDataExist
    {
        get { return Data.ColosseumBattleFinish.data != null; }
    }
    /// <summary>
    /// Records the outcome in the local check log only and does not touch the finish data.
    /// </summary>
    public void Report(bool isWin)
    {
        LocalLog.RecordCheckLog(LocalLog.RecordType.HADES, isWin);
    }
    public void Destroy()
    {
    }

    public JsonData GetFinishResponseData()
    {
        return Data.ColosseumBattleFinish.data._responseData;
    }

    public List<UserAchievement> GetUserAchievementList()
    {
        return Data.ColosseumBattleFinish.data.achieved_achievement_list;
    }

    public List<UserMission> GetUserMissionList()
    {
        return Data.ColosseumBattleFinish.data.achieved_mission_list;
    }

    private List<string> GetTotalBpRewardMessages()
    {
        return Data.ColosseumBattleFinish.data.totalBpRewardMessages;
    }

    public int GetRankExp()
    {
        return 0;
    }

    public int GetAfterRankExp()
    {
        return 0;
    }

	public int GetClassExp()
	{
		return Data.ColosseumBattleFinish.data.get_class_chara_experience;
	}

	public int GetWinCount()
	{
		return 0;
	}

	public int GetRankExpBonus()
	{
		return 0;
	}

	/// <summary>
	/// The three battle-point getters are private and are reached only through the TotalBp
	/// properties, each returning the finish-data field unchanged.
	/// </summary>
	private int GetTotalBpBefore()
	{
		return Data.ColosseumBattleFinish.data._totalBpBefore;
	}

	private int GetTotalBpAfter()
	{
		return Data.ColosseumBattleFinish.data._totalBpAfter;
	}

	private int GetTotalBpMax()
	{
		return Data.ColosseumBattleFinish.data._totalBpMax;
	}
}
