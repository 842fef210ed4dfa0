/*
 * Reports finished battles to the server and sets up the result screen's buttons for each kind of
 * battle. Each reporter makes its own hidden GameObject with a small MonoBehaviour agent, because
 * a MonoBehaviour is needed to run the network coroutine and to hold the completion flag. Report
 * starts the request on that agent. The success callback calls Finished, which turns IsEnd true,
 * and only after that do the story reporter's server-backed getters reflect this battle. Destroy
 * then removes the GameObject. The selectors fill in labels and click handlers on
 * BattleResultNewControl's buttons in Setup, and slide its button grid into place in Show.
 */
using System;
using System.Collections.Generic;
using Cute;
using LitJson;
using UnityEngine;
using Wizard;
using static Wizard.Data;
using Wizard.Lottery;
using Wizard.Battle.Tutorial;
using Data = Wizard.Data;

/// <summary>
/// Reports a story-mode result to the server. Class experience, achievements, missions and mission
/// rewards come from Data.StoryFinish.data, so read them only after IsEnd is true. Rank experience,
/// win count, bonus and the three totals stay fixed at 0.
/// </summary>
public class StoryResultReporter : IBattleResultReporter
{
    /// <summary>
    /// This object exists only to carry the agent component; Destroy removes it, and the agent goes
    /// with it.
    /// </summary>
    private readonly GameObject m_reportEndAgentObj;
    /// <summary>
    /// Runs the finish request's coroutine and holds the IsEnd flag that this reporter exposes.
    /// </summary>
    private readonly StoryReportEndAgent m_reportEndAgent;

	// 一括報酬smessageの保管場所
    private List<string> _totalBpRewardMessages = new List<string>();
    
    /// <summary>
    /// Every constructor call adds a new GameObject to the scene, so each reporter must be paired
    /// with a Destroy call or that object stays behind.
    /// </summary>
    public StoryResultReporter()
    {
        m_reportEndAgentObj = new GameObject();
        m_reportEndAgent = m_reportEndAgentObj.AddComponent<StoryReportEndAgent>();
    }

    /// <summary>
    /// Stays false until the finish request's success callback runs Finished. The failure callbacks
    /// passed to Connect come from BaseTask and do not set it here.
    /// </summary>
    public bool IsEnd { get { 
            return this.m_reportEndAgent.IsEnd; } 
    }

    public int RankExp { 
        get { 
            return GetRankExp();
        } 
    }

    public int AfterRankExp { 
        get { 
            return GetAfterRankExp();
        } 
    }

    public int ClassExp { 
        get { 
            return GetClassExp();
        } 
    }

    public int WinCount { 
        get { 
            return GetWinCount();
        } 
    }

    public int RankExpBonus { 
        get { 
            return GetRankExpBonus();
        } 
    }
	//一括配布が廃止されたのでここから
	public int TotalBpBefore
	{
		get
		{
			return 0;
		}
	}
	
	public int TotalBpAfter
	{
		get
		{
			return 0;
		}
	}
	
	public int TotalBpMax
	{
		get
		{
			return 0;
		}
	}
	//ここまで
    public List<UserAchievement> UserAchievement { 
        get { 
            return GetUserAchievementList();
        } 
    }

    public List<UserMission> UserMission { 
        get { 
            return GetUserMissionList();
        } 
    }

	public List<string> TotalBpRewardMessages
	{
		get
		{
			return _totalBpRewardMessages; 
		}
	}

	public List<ReceivedReward> MissionRewards
	{
		get
		{
			return GetRewardsList();
		}
	}

	/// <summary>
	/// Unlike MissionRewards, this is null rather than an empty list, so callers must handle null.
	/// </summary>
	public List<ReceivedReward> VictoryRewards
	{
		get
		{
			return null;
		}
	}

	public LotteryApplyData LotteryData
	{
		get
		{
			// Returns a fresh empty lottery object on each read instead of null.
			return LotteryApplyData.EmptyData();
		}
	}

    public bool IsDataExist
    {
        get
        {
            // True even before Report has been called or the request has returned.
            return true;
        }
    }
    
	/// <summary>
	/// The outcome is read from BattleMgrBase inside StartFinishStory. Completion is signalled
	/// through the agent so that IsEnd turns true.
	/// </summary>
	public void Report(bool isWin)
	{
		StartFinishStory(() =>
			{
				this.m_reportEndAgent.Finished();
			});
	}

	// コールバック付きのStartFinishStory
	public void StartFinishStory(System.Action callback)
	{
        NetworkManager NetManageInstance = Toolbox.NetworkManager;
        StoryFinishTask finishTask = new StoryFinishTask();
		BattleMgrBase battleMgr = BattleMgrBase.GetIns();
        // With no battle manager, the story is treated as successful with zero evolutions, and the
        // lose counter in the callback is left untouched.
        bool IsbattleMgrNull = battleMgr == null;

        int isStorySuccessful = (IsbattleMgrNull) ? 1 : battleMgr.isStorySuccessful;

        // Convert.ToBoolean counts any nonzero value as success. AreaSelectUI keeps this in a
        // static field, so the choice outlives this reporter.
        if (Convert.ToBoolean(isStorySuccessful))
        {
            AreaSelectUI._selectStoryType = AreaSelectUI.StoryType.AfterBattle;
        }
        else
        {
            AreaSelectUI._selectStoryType = AreaSelectUI.StoryType.BeforeBattle;
        }

        int evoCount = (IsbattleMgrNull) ? 0 : battleMgr.BattlePlayer._cumulativeEvolutionCount;
        // Full battle details are sent only when a story battle existed and was not skipped;
        // otherwise the request carries just the story id.
        if (AreaSelectUI._isExistStoryBattle && !AreaSelectUI._isUsingBattleSkip)
        {
            // The log receives true only for exactly 1, not for any other nonzero value.
            LocalLog.RecordCheckLog(LocalLog.RecordType.CERBERUS, isStorySuccessful == 1);
            DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
            // If the selected deck is empty or a default deck, the class id plus 90 is sent in
            // place of a deck id; for example, class id 4 sends 94.
            int deckID = (dataMgr.IsSelectEmptyDeck() || dataMgr.GetSelectDefDeck()) ?
                                        dataMgr.GetPlayerClassId() + 90 : dataMgr.GetSelectDeckId();
            finishTask.SetParameter(
                AreaSelectUI._selectStoryId,
                isStorySuccessful,
                evoCount,
                deckID,
                AreaSelectUI.LastBattleIsPreBuildDeck,
                dataMgr.GetSelectDeckFormat(),
                dataMgr.GetPlayerClassId());
        }
        else
        {
            finishTask.SetParameterNoBattle(AreaSelectUI._selectStoryId);
        }
		
		// The coroutine lives on the agent, so calling Destroy before the response arrives stops
		// it along with its GameObject, and IsEnd never turns true.
		this.m_reportEndAgent.StartCoroutine(NetManageInstance.Connect(
            finishTask,
            (ResultCode) => {
                // This uses the captured manager and rereads isStorySuccessful when the response
                // arrives, not the value taken earlier.
                if(battleMgr != null)
                {
                    if(battleMgr.isStorySuccessful == 0)
                    {
                        // 敗戦によるデッキレンタル連敗カウンター
                        int nCount = StoryNextSceneSelector.GetDeckRentalLoseCount() + 1;
                        StoryNextSceneSelector.SetDeckRentalLoseCount( nCount );
                    }
                    else
                    {
                        StoryNextSceneSelector.SetDeckRentalLoseCount(0);
                    }
                }
                // Runs after the counter update; from Report, this is what marks the agent
                // finished.
                callback.Call();
            },
            BaseTask.OnRequestFailed,
            BaseTask.OnFailedErrorCode,
			true,false));
	}	

	public void Destroy()
	{
		// Destroying the GameObject also removes the agent, so read IsEnd and the results before
		// calling this.
		UnityEngine.Object.Destroy( m_reportEndAgentObj );
	}
	
	public JsonData GetFinishResponseData()
	{
		// Raw JSON of the last story finish response, as held in the shared data.
		return Data.StoryFinish.data._responseData;
	}
	
	public List<UserAchievement> GetUserAchievementList()
	{
		return Data.StoryFinish.data.achieved_achievement_list;
	}
	
	public List<UserMission> GetUserMissionList()
	{
		return Data.StoryFinish.data.achieved_mission_list;
	}
	
	public List<ReceivedReward> GetRewardsList()
	{
		return Data.StoryFinish.data.Rewards;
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
		// Class experience is the only number here that comes from the server response.
		return Data.StoryFinish.data.get_class_chara_experience;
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
/// <summary>
/// Only ever set to true and never reset, so each agent, and therefore each reporter, serves one
/// report.
/// </summary>
public class StoryReportEndAgent : MonoBehaviour
{
	public bool IsEnd
	{
		get;
		private set;
	}
	
	public void Finished()
	{
		IsEnd = true;
	}
}




/// <summary>
/// Reports a tutorial battle by sending only the next tutorial progress step. Every result value it
/// exposes is zero, empty or null, with nothing read from a server response.
/// </summary>
public class TutorialResultReporter : IBattleResultReporter
{
    private readonly GameObject m_reportEndAgentObj;
    private readonly TutorialReportEndAgent m_reportEndAgent;

	/// <summary>
	/// Never filled in this class, so TotalBpRewardMessages returns an empty list.
	/// </summary>
	private List<string> _totalBpRewardMessages = new List<string>();
	
    public TutorialResultReporter()
    {
        this.m_reportEndAgentObj = new GameObject();
        this.m_reportEndAgent = this.m_reportEndAgentObj.AddComponent<TutorialReportEndAgent>();
    }

    public bool IsEnd { 
        get {
            return this.m_reportEndAgent.IsEnd; 
        } 
    }

    public int RankExp { 
        get { 
            return GetRankExp();
        } 
    }

    public int AfterRankExp { 
        get { 
            return GetAfterRankExp();
        } 
    }

    public int ClassExp { 
        get { 
            return GetClassExp();
        } 
    }

    public int WinCount { 
        get { 
            return GetWinCount();
        } 
    }

    public int RankExpBonus { 
        get { 
            return GetRankExpBonus();
        } 
    }
	//ここから
	public int TotalBpBefore
	{
		get
		{
			return 0;
		}
	}
	public int TotalBpAfter
	{
		get
		{
			return 0;
		}
	}
	public int TotalBpMax
	{
		get
		{
			return 0;
		}
	}
	//ここまで
    public List<UserAchievement> UserAchievement { 
        get { 
            return GetUserAchievementList();
        } 
    }

    public List<UserMission> UserMission { 
        get { 
            return GetUserMissionList();
        } 
    }

	public List<string> TotalBpRewardMessages
	{
		get
		{
			return _totalBpRewardMessages; 
		}
	}

	public List<ReceivedReward> MissionRewards
	{
		get
		{
			// Null here, whereas the story reporter reads mission rewards from the server
			// response.
			return null;
		}
	}

	public List<ReceivedReward> VictoryRewards
	{
		get
		{
			return null;
		}
	}

	public LotteryApplyData LotteryData
	{
		get
		{
			return LotteryApplyData.EmptyData();
		}
	}

    public bool IsDataExist
    {
        get
        {
            return true;
        }
    }

	public void Report(bool isWin)
	{
		// チュートリの進行度のみ更新する
		int tutorial_step = 0;
		// A loss, or a win in tutorial replay mode, finishes at once without any request.
		if (isWin && AreaSelectUI.AREASELECT_MODE != AreaSelectUI.AreaSelectMode.TutorialReplay)
		{
			// Moves the stored step forward one stage: BEF_BATTLE to AFT_BATTLE, AFT_BATTLE to
			// BEF_CARDCOMP, BEF_CARDCOMP to AFT_CARDCOMP, AFT_CARDCOMP to BEF_LAST, and BEF_LAST
			// to 100. A stored step that matches none of these leaves 0 to be sent.
			if (Data.Load.data.user_tutorial.tutorial_step == (int)UserTutorial.TUTORIAL_STEP.BEF_BATTLE)
			{
				tutorial_step = (int)UserTutorial.TUTORIAL_STEP.AFT_BATTLE;
			}
			else if (Data.Load.data.user_tutorial.tutorial_step == (int)UserTutorial.TUTORIAL_STEP.AFT_BATTLE)
			{
				tutorial_step = (int)UserTutorial.TUTORIAL_STEP.BEF_CARDCOMP;
			}
			else if (Data.Load.data.user_tutorial.tutorial_step == (int)UserTutorial.TUTORIAL_STEP.BEF_CARDCOMP)
			{
				tutorial_step = (int)UserTutorial.TUTORIAL_STEP.AFT_CARDCOMP;
				// カード進化見たときにくじ引きチュートリアルを出して、くじ引きで突然ローテーション実装されることを回避する
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.FIRST_TIPS_AFTER_ROTATION_USER_FLAG, (int)PlayerPrefsWrapper.FirstTipsAfterRotationUserFlag.NEW);
			}
			else if (Data.Load.data.user_tutorial.tutorial_step == (int)UserTutorial.TUTORIAL_STEP.AFT_CARDCOMP)
			{
				tutorial_step = (int)UserTutorial.TUTORIAL_STEP.BEF_LAST;
			}
			else if (Data.Load.data.user_tutorial.tutorial_step == (int)UserTutorial.TUTORIAL_STEP.BEF_LAST)
			{
				// A plain literal is sent here instead of an enum member.
				tutorial_step = 100;
			}
			
			// The cast yields null when there is no manager or it is not a tutorial manager, and
			// then isSkip is false.
			Wizard.Battle.Tutorial.TutorialBattleMgrBase t_mgr = BattleMgrBase.GetIns() as Wizard.Battle.Tutorial.TutorialBattleMgrBase;
            bool isSkip = (t_mgr != null) && t_mgr.IsUseTutorialSkip;
			
			StartTutorialUpdateTaskData(
                tutorial_step,
                isSkip,
                () => {
                    this.m_reportEndAgent.Finished();
                });
		}
		else
		{
			this.m_reportEndAgent.Finished();
		}
	}
		
	public void StartTutorialUpdateTaskData(int tutorial_step, bool isSkip, System.Action callback)
	{
		// Runs before the request is sent, so the event fires even if the update later fails.
		FinishTutorialFoxReport(tutorial_step);
		
        TutorialUpdateTask tutorialUpdate = new TutorialUpdateTask();
        // The step and skip flag travel together in a single update request.
        tutorialUpdate.SetParameter(tutorial_step, isSkip);
        this.m_reportEndAgent.StartCoroutine(Toolbox.NetworkManager.Connect(
            tutorialUpdate,
            (ResultCode) => {
                // Only the success path reaches the callback, which in Report marks the agent
                // finished.
                callback.Call();
            },
            BaseTask.OnRequestFailed,
            BaseTask.OnFailedErrorCode,
			true,false));
    }
	
    public JsonData GetFinishResponseData()
    {
		// Returns null rather than empty JSON, so callers must check for it.
		return null;
    }
    
    public List<UserAchievement> GetUserAchievementList()
	{
        // A new empty list on each call, so changes made to a returned list are not kept.
        return new List<UserAchievement>();
    }
    
    public List<UserMission> GetUserMissionList()
    {
        return new List<UserMission>();
    }
    
    public void Destroy()
    {
        UnityEngine.Object.Destroy( m_reportEndAgentObj );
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
    
	/// <summary>
	/// Only a step value of 31 triggers the completion event; every other value does nothing.
	/// </summary>
	private void FinishTutorialFoxReport(int tutorial_step)
	{
		// 進捗終了
		if ( tutorial_step == 31 )
		{
				FoxManager.TutorialCompleteEvent();
		}
	}
}
/// <summary>
/// Same one-shot flag as StoryReportEndAgent: set true by Finished and never cleared.
/// </summary>
public class TutorialReportEndAgent : MonoBehaviour
{
	public bool IsEnd
	{
		get;
		private set;
	}
	
	public void Finished()
	{
		IsEnd = true;
	}
}




/// <summary>
/// Sets up the result buttons after arena-type battles: report, missions, home and a retry button
/// whose label and destination depend on the battle type.
/// </summary>
public class ArenaNextSceneSelector : INextSceneSelector
{
    /// <summary>
    /// All buttons are reached through this control, each using index 0 of its labels and buttons
    /// arrays.
    /// </summary>
    private BattleResultNewControl m_battleResultNewControl; 

    public ArenaNextSceneSelector(BattleResultNewControl battleResultControl)
    {
        this.m_battleResultNewControl = battleResultControl;
    }

    public void Setup(bool isWin, GameObject gameObject )
    {
        // The report button is only configured and shown when the flag is set; otherwise its state
        // is left as it was.
        if ( this.m_battleResultNewControl.resultMsgReportBtnFlag ) {
            this.m_battleResultNewControl.ReportBtnObj.labels[0].text = Data.SystemText.Get( "Con_Management_001_Button" );
            this.m_battleResultNewControl.ReportBtnObj.gameObject.SetActive( true );

            // Clearing before Add keeps repeated Setup calls from stacking duplicate handlers on
            // one button.
            this.m_battleResultNewControl.ReportBtnObj.buttons[0].onClick.Clear();
            this.m_battleResultNewControl.ReportBtnObj.buttons[0].onClick.Add( new EventDelegate(delegate(){
                ConsistencyReportButtonAction.CreateReportConfirmWindow();
            }) );
        }
        this.m_battleResultNewControl.MissionBtnObj.labels[0].text = Data.SystemText.Get("Battle_0200");
        this.m_battleResultNewControl.MissionBtnObj.buttons[0].onClick.Clear();
        this.m_battleResultNewControl.MissionBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate()
        {
            // ボタン押下時SE
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            // The loading overlay appears first, and CreateMissionList runs only in the mission
            // request's success callback.
            UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
            MissionInfoTask mission = GameMgr.GetIns().GetMissionInfoTask();
            mission.SetParameter();
            // The coroutine is hosted on the result control, so it stops if that control's
            // GameObject is destroyed.
            this.m_battleResultNewControl.StartCoroutine(Toolbox.NetworkManager.Connect(mission,
                (error) =>
            {
                this.m_battleResultNewControl.CreateMissionList();
            },
                Wizard.BaseTask.OnRequestFailed,
                Wizard.BaseTask.OnFailedErrorCode, true, false));

        }));

        this.m_battleResultNewControl.HomeBtnObj.labels[0].text = Data.SystemText.Get("Battle_0202");
        this.m_battleResultNewControl.HomeBtnObj.buttons[0].onClick.Clear();
        this.m_battleResultNewControl.HomeBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate()
        {
            // ボタン押下時SE
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL_TRANS);
            GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.MyPage);
        }));

        // The retry label is chosen by battle type: the four colosseum types share one text,
        // sealed has its own, and everything else (TWO_PICK included) gets the default.
        if (GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.COLOSSEUM_NORMAL ||
            GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.COLOSSEUM_TWOPICK  ||
            GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.COLOSSEUM_HOF  ||
            GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.COLOSSEUM_WIND_FALL ) {
                this.m_battleResultNewControl.RetryBtnObj.labels[0].text = Data.SystemText.Get("Battle_0489");
        }
        else if (GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.SEALED)
        {
            this.m_battleResultNewControl.RetryBtnObj.labels[0].text = Data.SystemText.Get("Sealed_BattleResult_0001");
        }
        else
        {
            this.m_battleResultNewControl.RetryBtnObj.labels[0].text = Data.SystemText.Get("Battle_0203");
        }
        this.m_battleResultNewControl.RetryBtnObj.buttons[0].onClick.Clear();
        this.m_battleResultNewControl.RetryBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate()
        {
            // ボタン押下時SE
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            // TWO_PICK and SEALED go straight to their scenes. Every other type first fetches the
            // colosseum top data and ends the battle to the Colosseum scene only on success, with
            // no failure callbacks given.
            if (GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.TWO_PICK )
            {
                GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.TwoPick);
            }
            else if( GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.SEALED )
            {
                GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.Sealed);
            }       
            else
            {
                this.m_battleResultNewControl.StartCoroutine(Toolbox.NetworkManager.Connect(
                    new ColosseumTopTask(),
                    (result) =>
                    {
                        GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.Colosseum);
                    },
                    null, null, true, false
                    ));
            }
        }));
    }

    public void Show()
    {
        // Slides the button grid to the local position stored under the "ButtonGrid" key over 0.5
        // seconds with easeOutExpo.
        iTween.MoveTo(this.m_battleResultNewControl.ButtonGrid.gameObject, iTween.Hash("position", this.m_battleResultNewControl.DefaultPosDict["ButtonGrid"], "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
    }
}
/// <summary>
/// Shared by the arena and network match selectors for the report button.
/// </summary>
public static class ConsistencyReportButtonAction
{
    public static void CreateReportConfirmWindow()
    {
        // The dialog is given the id of the current real-time network battle.
        UIManager.GetInstance().CreateReportToManagementDialog( Wizard.ToolboxGame.RealTimeNetworkBattle.GetBattleId() );
    }
}


/// <summary>
/// Sets up network match results with the same report and mission buttons as arena. Home clears
/// story state for story battles, and retry opens a single-format deck dialog.
/// </summary>
public class NetworkMatchNextSceneSelector : INextSceneSelector
{
    private BattleResultNewControl m_battleResultNewControl;

    public NetworkMatchNextSceneSelector(BattleResultNewControl battleResultControl)
    {
        this.m_battleResultNewControl = battleResultControl;
    }

    public void Setup(bool isWin, GameObject gameObject )
    {
        if ( this.m_battleResultNewControl.resultMsgReportBtnFlag ) {
            this.m_battleResultNewControl.ReportBtnObj.labels[0].text = Data.SystemText.Get( "Con_Management_001_Button" );
            this.m_battleResultNewControl.ReportBtnObj.gameObject.SetActive( true );

            this.m_battleResultNewControl.ReportBtnObj.buttons[0].onClick.Clear();
            this.m_battleResultNewControl.ReportBtnObj.buttons[0].onClick.Add( new EventDelegate(delegate(){
                ConsistencyReportButtonAction.CreateReportConfirmWindow();
            }) );
        }
        this.m_battleResultNewControl.MissionBtnObj.labels[0].text = Data.SystemText.Get("Battle_0200");
        this.m_battleResultNewControl.MissionBtnObj.buttons[0].onClick.Clear();
        this.m_battleResultNewControl.MissionBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate()
        {
            // ボタン押下時SE
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
            MissionInfoTask mission = GameMgr.GetIns().GetMissionInfoTask();
            mission.SetParameter();
            this.m_battleResultNewControl.StartCoroutine(Toolbox.NetworkManager.Connect(mission,
                (error) =>
            {
                this.m_battleResultNewControl.CreateMissionList();
            },
                Wizard.BaseTask.OnRequestFailed,
                Wizard.BaseTask.OnFailedErrorCode, true, false));

        }));

        this.m_battleResultNewControl.HomeBtnObj.labels[0].text = Data.SystemText.Get("Battle_0202");
        this.m_battleResultNewControl.HomeBtnObj.buttons[0].onClick.Clear();
        this.m_battleResultNewControl.HomeBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate()
        {
            // Story state is reset before leaving, so AreaSelectUI's static story values do not
            // carry over to the next visit.
            if (GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.STORY )
            {
                AreaSelectUI.ResetStoryParameters();
            }

            // ボタン押下時SE
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL_TRANS);    
        	GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.MyPage);
        }));

        this.m_battleResultNewControl.RetryBtnObj.labels[0].text = Data.SystemText.Get("Battle_0204");
        this.m_battleResultNewControl.RetryBtnObj.buttons[0].onClick.Clear();
        this.m_battleResultNewControl.RetryBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate()
        {
            // ボタン押下時SE
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            // What happens after a deck is chosen is handled entirely by
            // deckSelectEnd.OnSelectDeck.
            UIManager.GetInstance().CreateDeckDialogSingleFormat(null, true, null, deckSelectEnd.OnSelectDeck);
        }));
    }

    public void Show()
    {
        iTween.MoveTo(this.m_battleResultNewControl.ButtonGrid.gameObject, iTween.Hash("position", this.m_battleResultNewControl.DefaultPosDict["ButtonGrid"], "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
    }
}



/// <summary>
/// Like the network match selector but without a report button, and its retry opens the all-format
/// deck dialog.
/// </summary>
public class PracticeNextSceneSelector : INextSceneSelector
{
    private BattleResultNewControl m_battleResultNewControl;
    
    public PracticeNextSceneSelector(BattleResultNewControl battleResultControl)
    {
        this.m_battleResultNewControl = battleResultControl;
    }
    
    public void Setup(bool isWin, GameObject gameObject )
    {
      this.m_battleResultNewControl.MissionBtnObj.labels[0].text = Data.SystemText.Get("Battle_0200");
      this.m_battleResultNewControl.MissionBtnObj.buttons[0].onClick.Clear();
      this.m_battleResultNewControl.MissionBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate()
      {
          // ボタン押下時SE
          GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
          UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
          MissionInfoTask mission = GameMgr.GetIns().GetMissionInfoTask();
          mission.SetParameter();
          this.m_battleResultNewControl.StartCoroutine(Toolbox.NetworkManager.Connect(mission,
              (error) =>
          {
              this.m_battleResultNewControl.CreateMissionList();
          },
              Wizard.BaseTask.OnRequestFailed,
              Wizard.BaseTask.OnFailedErrorCode, true, false));
          
      }));

      this.m_battleResultNewControl.HomeBtnObj.labels[0].text = Data.SystemText.Get("Battle_0202");
      this.m_battleResultNewControl.HomeBtnObj.buttons[0].onClick.Clear();
      this.m_battleResultNewControl.HomeBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate()
      {
          if (GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.STORY )
          {
              AreaSelectUI.ResetStoryParameters();
          }
          // ボタン押下時SE
          GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL_TRANS);    
          GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.MyPage);
      }));

      this.m_battleResultNewControl.RetryBtnObj.labels[0].text = Data.SystemText.Get("Battle_0204");
      this.m_battleResultNewControl.RetryBtnObj.buttons[0].onClick.Clear();
      this.m_battleResultNewControl.RetryBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate()
      {
          // ボタン押下時SE
          GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
        // One argument is true only while Prerelease is in PRE_ROTATION; the deck choice again
        // goes to deckSelectEnd.OnSelectDeck.
        UIManager.GetInstance().CreateDeckDialogAllFormat(
            deckSelectEnd.OnSelectDeck,
            Data.SystemText.Get("Story_0017"),
            null,
            true,
            null,
            false,
            false,
            true,
            (Prerelease.Status == Prerelease.eStatus.PRE_ROTATION),
            true );
      }));

    }
    
    public void Show()
    {
        iTween.MoveTo(this.m_battleResultNewControl.ButtonGrid.gameObject, iTween.Hash("position", this.m_battleResultNewControl.DefaultPosDict["ButtonGrid"], "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

    }
}



/// <summary>
/// Every member is empty, so the result buttons keep whatever labels and handlers they already had,
/// and Show moves nothing.
/// </summary>
public class RoomMatchNextSceneSelector : INextSceneSelector
{
    public RoomMatchNextSceneSelector(BattleResultNewControl battleResultControl)
    {
    }
    
    public void Setup(bool isWin, GameObject gameObject )
    {
    }

    public void Show()
    {
    }
}
