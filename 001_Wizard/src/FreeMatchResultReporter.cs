/*
 * Exposes the free match finish data in Data.FreeMatchFinish.data through IBattleResultReporter,
 * so shared result screens can read class experience, achievements, missions, mission rewards and
 * the raw response. Each getter reads the static object at call time. Rank experience, win count,
 * streak bonus and battle points are fixed at zero, victory rewards are null and the lottery is
 * empty. IsDataExist must be true first, because every data getter dereferences
 * Data.FreeMatchFinish.data and throws NullReferenceException when it is null.
 */
using Wizard;
using static Wizard.Data;
using Wizard.Lottery;
using System.Collections.Generic;
using LitJson;
using ClassEnum = CutscenesParameter.ClassEnum;

public class FreeMatchResultReporter : IBattleResultReporter
{
    /// <summary>
    /// Always true, because reporting is only a local log write with nothing to wait for.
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
    /// An empty list that is never filled, returned as the same instance on every read.
    /// </summary>
    private List<string> _totalBpRewardMessages = new List<string>();
    public List<string> TotalBpRewardMessages
    {
        get { return _totalBpRewardMessages; }
    }
    public List<ReceivedReward> MissionRewards
    {
        get { return Data.FreeMatchFinish.data._missionRewards; }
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
        get { return Data.FreeMatchFinish.data != null; }
    }
    /// <summary>
    /// Logs the outcome locally; the finish data is neither sent nor changed here.
    /// </summary>
    public void Report(bool isWin)
    {
        LocalLog.RecordCheckLog(LocalLog.RecordType.HADES, isWin);
    }
    /// <summary>
    /// Empty, since no objects are created by this reporter.
    /// </summary>
    public void Destroy()
    {
    }

    public JsonData GetFinishResponseData()
    {
        return Data.FreeMatchFinish.data._responseData;
    }

    public List<UserAchievement> GetUserAchievementList()
    {
        return Data.FreeMatchFinish.data.achieved_achievement_list;
    }

    public List<UserMission> GetUserMissionList()
    {
        return Data.FreeMatchFinish.data.achieved_mission_list;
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
        return Data.FreeMatchFinish.data.get_class_chara_experience;
    }

    public int GetWinCount()
    {
        return 0;
    }

    public int GetRankExpBonus()
    {
        return 0;
    }
}
