/*
 * Adapts the arena finish data in ArenaBattleFinish.data to IBattleResultReporter, so result
 * screens can read class experience, achievements, missions, mission rewards and the raw response
 * without knowing the mode. Each getter reads that shared static object when called and caches
 * nothing. Rank experience, win count, streak bonus and battle-point values are fixed at zero, and
 * victory rewards are null. IsDataExist must be true before the other data getters are used,
 * because each of them dereferences ArenaBattleFinish.data and throws NullReferenceException when
 * it is null.
 */
using Wizard;
using static Wizard.Data;
using Wizard.Lottery;
using System.Collections.Generic;
using LitJson;
using ClassEnum = CutscenesParameter.ClassEnum;

public class ArenaResultReporter : IBattleResultReporter
{
    /// <summary>
    /// Always true, because Report only writes a local log and starts no request that would need to
    /// be awaited.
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
    /// Stays an empty list for this mode, and the same instance is returned on every read.
    /// </summary>
    private List<string> _totalBpRewardMessages = new List<string>();
    public List<string> TotalBpRewardMessages
    {
        get { return _totalBpRewardMessages; }
    }
    public List<ReceivedReward> MissionRewards
    {
        get { return ArenaBattleFinish.data._missionRewards; }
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
        get { return ArenaBattleFinish.data != null; }
    }
    /// <summary>
    /// Only records the outcome in the local check log; this class never writes the finish data it
    /// reads.
    /// </summary>
    public void Report(bool isWin)
    {
        LocalLog.RecordCheckLog(LocalLog.RecordType.HADES, isWin);
    }
    /// <summary>
    /// Nothing to release, since this reporter creates no objects.
    /// </summary>
    public void Destroy()
    {
    }

    public JsonData GetFinishResponseData()
    {
        return ArenaBattleFinish.data._responseData;
    }

    public List<UserAchievement> GetUserAchievementList()
    {
        return ArenaBattleFinish.data.achieved_achievement_list;
    }

    public List<UserMission> GetUserMissionList()
    {
        return ArenaBattleFinish.data.achieved_mission_list;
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
        return ArenaBattleFinish.data.get_class_chara_experience;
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
