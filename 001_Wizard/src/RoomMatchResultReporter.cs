/*
 * Exposes Data.RoomMatchFinish.data through IBattleResultReporter for room matches. Unlike the
 * other modes, it takes its lottery result from the finish data's AchievedInfo and reports zero
 * class experience. A RoomMatchReportEndAgent on a new GameObject holds the IsEnd flag, and Report
 * sets it right after logging, so completion needs no network wait. Destroy removes that
 * GameObject. The finish-data getters need IsDataExist to be true first, because each one
 * dereferences the static object.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using static Wizard.Data;
using Wizard.Lottery;
using LitJson;
using ClassEnum = CutscenesParameter.ClassEnum;

public class RoomMatchResultReporter : IBattleResultReporter
{
	/// <summary>
	/// Created in the constructor and destroyed only by Destroy.
	/// </summary>
	private readonly GameObject m_reportEndAgentObj;
	private readonly RoomMatchReportEndAgent m_reportEndAgent;

	public RoomMatchResultReporter()
	{
		m_reportEndAgentObj = new GameObject();
		m_reportEndAgent = m_reportEndAgentObj.AddComponent<RoomMatchReportEndAgent>();
	}

	/// <summary>
	/// False until Report runs, then true for the rest of this reporter's life.
	/// </summary>
	public bool IsEnd 
    {
		get { return m_reportEndAgent.IsEnd; }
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
    /// Always empty for room matches, and returned as the same instance on every read.
    /// </summary>
    private List<string> _totalBpRewardMessages = new List<string>();
    public List<string> TotalBpRewardMessages
    {
        get { return _totalBpRewardMessages; }
    }
    public List<ReceivedReward> MissionRewards
    {
        get { return Data.RoomMatchFinish.data._missionRewards; }
    }
    public List<ReceivedReward> VictoryRewards
    {
        get { return null;  }
    }
    public bool IsDataExist
    {
        get { return Data.RoomMatchFinish.data != null;}
    }
    public Wizard.Lottery.LotteryApplyData LotteryData
    {
        // Unlike the other modes, this returns the lottery result stored with the room finish data
        // rather than an empty one.
        get { return Data.RoomMatchFinish.data.AchievedInfo._lotteryData; }
    }
    public void Report(bool isWin) 
    {
        LocalLog.RecordCheckLog(LocalLog.RecordType.HADES, isWin);

        // Completion is marked right after logging, so IsEnd is already true when Report returns.
        m_reportEndAgent.Finished();
    }

    public JsonData GetFinishResponseData()
    {
        return Data.RoomMatchFinish.data._responseData;
    }

    public List<UserAchievement> GetUserAchievementList()
    {
        return Data.RoomMatchFinish.data.achieved_achievement_list;
    }

    public List<UserMission> GetUserMissionList()
    {
        return Data.RoomMatchFinish.data.achieved_mission_list;
    }

    /// <summary>
    /// Destroys the constructor's GameObject along with its agent.
    /// </summary>
    public void Destroy()
    {
        Object.Destroy(m_reportEndAgentObj);
    }

    public int GetRankExp()
    {
        return 0;
    }

    public int GetAfterRankExp()
    {
        return 0;
    }

    /// <summary>
    /// Returns zero without reading the finish data, unlike the other modes, which read
    /// get_class_chara_experience.
    /// </summary>
    public int GetClassExp()
    {
        return 0;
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
