/*
 * Sends a practice battle result to the server and exposes Data.PracticeFinish.data through
 * IBattleResultReporter. The constructor creates a new GameObject carrying a
 * PracticeReportEndAgent, which both runs the network coroutine and holds the completion flag.
 * Report builds a PracticeFinishTask and runs it on that agent, and the request's success handler
 * calls the agent's Finished, which sets IsEnd. Callers wait for IsEnd before reading results,
 * then call Destroy to remove the GameObject.
 */
using UnityEngine;
using Wizard;
using static Wizard.Data;
using LitJson;
using DeckFormat = CutscenesParameter.DeckFormat;
using ClassEnum = CutscenesParameter.ClassEnum;
using Wizard.Lottery;
using System.Collections.Generic;

public class PracticeResultReporter : IBattleResultReporter
{
    /// <summary>
    /// Owned by this reporter. Destroy removes it, and with it the agent and any coroutine still
    /// running on it.
    /// </summary>
    private readonly GameObject m_reportEndAgentObj;
    private readonly PracticeReportEndAgent m_reportEndAgent;

    public PracticeResultReporter()
    {
        m_reportEndAgentObj = new GameObject();
        m_reportEndAgent = m_reportEndAgentObj.AddComponent<PracticeReportEndAgent>();
    }

    /// <summary>
    /// Stays false until the finish request's success handler runs, so the finish data should not
    /// be read before this turns true.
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
	/// Always empty for practice, and returned as the same instance on every read.
	/// </summary>
	private List<string> _totalBpRewardMessages = new List<string>();
	public List<string> TotalBpRewardMessages
	{
		get { return _totalBpRewardMessages; }
	}
    public List<ReceivedReward> MissionRewards
    {
        get { return GetRewardsList(); }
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
        get { return true; }
    }
    public void Report(bool isWin)
    {
        // The task takes the outcome as 1 or 0 rather than as a bool.
        int pIsWin = isWin ? 1 : 0;
        StartFinishPractice(pIsWin, () =>
            {
                m_reportEndAgent.Finished();
            });
    }

    /// <summary>
    /// Builds and sends the practice finish request; callback runs only from the success handler,
    /// which ignores the result code.
    /// </summary>
    public void StartFinishPractice(int is_win, System.Action callback)
    {
        //  user_practice_unlock_foregroundおよびuser_practice_battle_foreground登録用引数設定
        DataMgr dm = GameMgr.GetIns().GetDataMgr();
        Cute.NetworkManager net = Cute.Toolbox.NetworkManager;
        // When the default deck is selected, the deck argument is the player class id plus 90
        // (class 3 sends 93); otherwise it is the chosen deck id. The remaining arguments are the
        // win flag, evolution count, enemy class, AI difficulty, deck format and player class.
        PracticeFinishTask task = new PracticeFinishTask();

        // Logged before the request is sent, so the entry exists whether or not the request
        // succeeds.
        LocalLog.RecordCheckLog(LocalLog.RecordType.CERBERUS, is_win == 1);

        //  ネットワーク通信
        task.SetParameter(
            (dm.GetSelectDefDeck() == true) ? dm.GetPlayerClassId() + 90 : dm.GetSelectDeckId(),
            is_win, 
            BattleMgrBase.GetIns().BattlePlayer._cumulativeEvolutionCount, 
            dm.GetEnemyClassId(),
            dm.m_EnemyAIDifficulty,
            dm.GetSelectDeckFormat(),
            dm.GetPlayerClassId()
        );
		// The coroutine runs on the agent because this class is not a MonoBehaviour. Failures go
		// to the shared BaseTask handlers, and only the success lambda calls callback, so in this
		// code IsEnd is set only on success.
		m_reportEndAgent.StartCoroutine( net.Connect(
			task,
			(Cute.NetworkTask.ResultCode ResultCode) => 
            {
                Cute.EventExtension.Call(callback);
            },
			Wizard.BaseTask.OnRequestFailed,
			Wizard.BaseTask.OnFailedErrorCode,
			true,
			false,
			true));
	}

    /// <summary>
    /// Destroys the GameObject made in the constructor; without this call it stays in the scene.
    /// </summary>
    public void Destroy()
    {
        Object.Destroy(m_reportEndAgentObj);
    }

    public JsonData GetFinishResponseData()
    {
        return Data.PracticeFinish.data._responseData;
    }

    public List<UserAchievement> GetUserAchievementList()
    {
        return Data.PracticeFinish.data.achieved_achievement_list;
    }

    public List<UserMission> GetUserMissionList()
    {
        return Data.PracticeFinish.data.achieved_mission_list;
    }

    /// <summary>
    /// Practice mission rewards come from the Rewards list, not from _missionRewards as in the
    /// other modes.
    /// </summary>
    public List<ReceivedReward> GetRewardsList()
    {
        return Data.PracticeFinish.data.Rewards;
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
        return Data.PracticeFinish.data.get_class_chara_experience;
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
