/*
 * Routes UI-driven server requests through the shared network manager and hands control back to
 * whichever object asked. Each Start method stores a target GameObject and a message name in
 * shared fields, builds and sets up a task, and starts the network coroutine. The matching finish
 * callback then calls Unity's SendMessage with that name on that target. The story battle path
 * instead stores an end flag; on completion it fades out, ends the current battle, loads enemy and
 * tutorial settings and switches to the battle view. The class also keeps a persisted my-page flag
 * in PlayerPrefs and builds error text keys from numeric codes.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

using Wizard;
using static Wizard.Data;

using Cute;
using Wizard.Scripts.Network.Task.Arena;
using Wizard.Scripts.Network.Task.Arena.TwoPick;

public class TaskManager : MonoBehaviour
{
    public const int DEFAULT_DECK_ID_OFFSET = 90;

    /// <summary>
    /// Filled on first use by getNetworkManager and read nowhere else.
    /// </summary>
    Cute.NetworkManager networkManager;
    /// <summary>
    /// Together with returnSendObj, holds the target of the request started most recently; a second
    /// Start call before the first finishes overwrites both, so the first callback messages the
    /// second caller's target.
    /// </summary>
    string returnMsg = string.Empty;
    GameObject returnSendObj;

    /// <summary>
    /// Set in Awake, so GetInstance returns null until an instance has woken, and a later instance
    /// replaces an earlier one.
    /// </summary>
    private static TaskManager main;
    /// <summary>
    /// PlayerPrefs key under which the my-page flag is stored as 1 or 0.
    /// </summary>
    private const string mypageSendTraceFlag_Key = "mypageSendTraceFlag";


    void Awake()
    {
        //シングルトンかつ、break_pointで文脈を止めずに参照する為の変数
        main = this;

    }

    public static TaskManager GetInstance()
    {
        return main;
    }

    /// <summary>
    /// Looks up Cute.Toolbox.NetworkManager once and reuses the cached reference afterwards.
    /// </summary>
    Cute.NetworkManager getNetworkManager()
    {
        if (networkManager == null)
        {
            networkManager = Cute.Toolbox.NetworkManager;
        }
        return networkManager;
    }

    /// <summary>
    /// The message is sent only when the network manager calls mailtop, not when this method
    /// returns.
    /// </summary>
    public void StartMailTop(GameObject sendObj, string msg , bool isTutorial)
    { 
        returnMsg = msg;
        returnSendObj = sendObj;  
         
        MailTopTask task = new MailTopTask();
        task.SetParameter(isTutorial); 
        // Connect gives the request coroutine; the second argument is this class's finish callback
        // and the last two are BaseTask's shared failure handlers.
        StartCoroutine(
                getNetworkManager().Connect(task, mailtop, Wizard.BaseTask.OnRequestFailed, Wizard.BaseTask.OnFailedErrorCode)
            );
    }

    /// <summary>
    /// The result code is not inspected; each call sends the stored message to the stored target.
    /// </summary>
    void mailtop(Cute.NetworkTask.ResultCode error)
    {
        returnSendObj.SendMessage(returnMsg);
    }

    public void StartReadMail(GameObject sendObj, string msg, System.Collections.Generic.List<long> presentIdList, bool isTutorial)
    {
        returnMsg = msg;
        returnSendObj = sendObj;

        MailReadTask task = new MailReadTask();
        task.SetParameter(presentIdList, isTutorial);
        StartCoroutine(
                getNetworkManager().Connect(task, ReadMail, Wizard.BaseTask.OnRequestFailed, Wizard.BaseTask.OnFailedErrorCode)
            );
    }

    void ReadMail(Cute.NetworkTask.ResultCode error)
    {
        returnSendObj.SendMessage(returnMsg);
    }

    void UserData(Cute.NetworkTask.ResultCode error)
    {
        returnSendObj.SendMessage(returnMsg);
    }

    public void StartArenaTopTaskData(GameObject sendObj, string msg, int mode)
    {
        returnMsg = msg;
        returnSendObj = sendObj;

        // GetTaskInstance picks the arena top task class from mode, so one method serves every
        // mode that factory supports.
        var arenaTask = ArenaTopTaskBase.GetTaskInstance(mode);
        arenaTask.SetParameter();
        StartCoroutine(
                getNetworkManager().Connect(arenaTask, ArenaTopTaskData, Wizard.BaseTask.OnRequestFailed, Wizard.BaseTask.OnFailedErrorCode)
            );
    }

    void ArenaTopTaskData(Cute.NetworkTask.ResultCode error)
    {
        returnSendObj.SendMessage(returnMsg);
    }

    public void StartArenaPrepareData(GameObject sendObj, string msg, int mode, int payType)
    {
        returnMsg = msg;
        returnSendObj = sendObj;

        // The entry task class is chosen by mode, and payType goes into its parameters.
        var task = ArenaEntryTaskBase.GetTaskInstance(mode);
        task.SetParameter(payType);
        StartCoroutine(
                getNetworkManager().Connect(task, ArenaPrepareData, Wizard.BaseTask.OnRequestFailed, Wizard.BaseTask.OnFailedErrorCode)
            );
    }

    void ArenaPrepareData(Cute.NetworkTask.ResultCode error)
    {
        returnSendObj.SendMessage(returnMsg);
    }

    public void StartArenaClassCharaChooseData(GameObject sendObj, string msg, int classId)
    {
        returnMsg = msg;
        returnSendObj = sendObj;

        var arenaClassCharaChooseTaskData = new ClassCharaChooseTask();
        arenaClassCharaChooseTaskData.SetParameter(classId);
        StartCoroutine(
                getNetworkManager().Connect(arenaClassCharaChooseTaskData, ArenaClassCharaChooseData, Wizard.BaseTask.OnRequestFailed, Wizard.BaseTask.OnFailedErrorCode)
            );
    }

    void ArenaClassCharaChooseData(Cute.NetworkTask.ResultCode error)
    {
        returnSendObj.SendMessage(returnMsg);
    }

    public void StartArenaCardChooseTaskData(GameObject sendObj, string msg, int mode, int selectedId)
    {
        returnMsg = msg;
        returnSendObj = sendObj;

        var cardChooseTask = new CardChooseTask();
        cardChooseTask.SetParameter(selectedId);
        StartCoroutine(
                getNetworkManager().Connect(cardChooseTask, ArenaCardChooseTaskData, Wizard.BaseTask.OnRequestFailed, Wizard.BaseTask.OnFailedErrorCode)
            );
    }

    void ArenaCardChooseTaskData(Cute.NetworkTask.ResultCode error)
    {
        returnSendObj.SendMessage(returnMsg);
    }

    public void StartArenaRetireTaskData(GameObject sendObj, string msg, int mode)
    {
        returnMsg = msg;
        returnSendObj = sendObj;

        // The retire task class is chosen by mode in the same way as the top and entry tasks.
        var arenaTask = ArenaRetireTaskBase.GetTaskInstance(mode);
        arenaTask.SetParameter();
        StartCoroutine(
                getNetworkManager().Connect(arenaTask, ArenaRetireTaskData, Wizard.BaseTask.OnRequestFailed, Wizard.BaseTask.OnFailedErrorCode)
            );
    }

    void ArenaRetireTaskData(Cute.NetworkTask.ResultCode error)
    {
        returnSendObj.SendMessage(returnMsg);
    }

    public void StartArenaFinishTaskData(GameObject sendObj, string msg,int mode)
    {

        returnMsg = msg;
        returnSendObj = sendObj;

        var arenaTask = new FinishTask();       
        arenaTask.SetParameter();
        StartCoroutine(
                getNetworkManager().Connect(arenaTask, ArenaFinishTaskData, Wizard.BaseTask.OnRequestFailed, Wizard.BaseTask.OnFailedErrorCode)
            );
    }

    void ArenaFinishTaskData(Cute.NetworkTask.ResultCode error)
    {
        returnSendObj.SendMessage(returnMsg);
    }


    /// <summary>
    /// Set on each StartStoryBattle call and read when that request finishes.
    /// </summary>
    private bool _isStoryBattleEnd;
    /// <summary>
    /// The task arrives already built and parameterized; this method decides only whether
    /// completion should move on into battle.
    /// </summary>
    public void StartStoryBattle(Wizard.StoryStartTask QSTask, bool isBattleEnd)
    {
        _isStoryBattleEnd = isBattleEnd;

        StartCoroutine(
                Cute.Toolbox.NetworkManager.Connect(QSTask, OnStoryBattleRequestFinished
                , Wizard.BaseTask.OnRequestFailed, Wizard.BaseTask.OnFailedErrorCode)
            );
       
    }

    /// <summary>
    /// With the flag false, the request finishes with no further action.
    /// </summary>
    void OnStoryBattleRequestFinished(Cute.NetworkTask.ResultCode successcode)
    {
        // Order matters: BGM fades out over 0.5 seconds, the screen fades closed, then the running
        // battle is ended before the next one is prepared.
        if (_isStoryBattleEnd)
        {
            // BGM停止
            GameMgr.GetIns().GetSoundMgr().StopAllBGM(0.5f);

            // フェードしてから戦闘開始
            UIManager.GetInstance().CreatFadeClose(() => {
                // BattleEnd runs as a coroutine on UIManager, and its callback reopens the fade
                // and prepares the next battle.
                UIManager.GetInstance().StartCoroutine(GameMgr.GetIns().GetBattleCtrl().BattleEnd(() => {
                    UIManager.GetInstance().CreatFadeOpen(null);
                    //戦闘に必要なデータをセットする
                    SetRematchParameter();
                    // Enemy data and any tutorial battle manager are set before
                    // ChangeSceneToBattle, so both are in place when the view switches.
                    SetTutorialBattleManager();
                    ChangeSceneToBattle();
                }));
            });
        }
    }

    /// <summary>
    /// Opens the battle view with IsShow_CardIntroduction turned on.
    /// </summary>
    private void ChangeSceneToBattle(){
        var p = new UIManager.ChangeViewSceneParam();
        p.IsShow_CardIntroduction = true;
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Battle,p);
    }

    private void SetRematchParameter()
    {
        DataMgr DataMgr = GameMgr.GetIns().GetDataMgr();
        //選択したクエストの敵キャラIDを指定する
        DataMgr.SetEnemyCharaId(AreaSelectUI._selectStoryEnemyCharaId);
        // Enemy AI logic and deck come from the class and AI ids chosen in AreaSelectUI.
        DataMgr.SetStoryAILogicAndDeckData(AreaSelectUI._selectStoryEnemyClassId, AreaSelectUI._selectStoryEnemyAIId);

        DataMgr.SetEnemySleeveId(3000011L);

        //クエストのClassPrm相当を作っている
        DataMgr.LoadEnemyClassData();
    }

    /// <summary>
    /// チュートリアルの場合にバトルモジュールを入れ替える
    /// </summary>
    private void SetTutorialBattleManager()
    {
        // Outside a class tutorial, the battle manager already set is left unchanged.
        if (AreaSelectUI.IsClassTutorial)
        {
            // The selected class id is cast to ClanType; MIN picks the Elf manager, each other
            // listed clan its own, and any other value returns with no change. Every tutorial
            // manager gets a mid-battle tutorial contents creator holding a
            // NullRecoveryRecordManager.
            switch((CardBasePrm.ClanType)AreaSelectUI.SelectStoryClassId)
            {
                case CardBasePrm.ClanType.MIN:
                    GameMgr.GetIns().SetBattleMgr(new Wizard.Battle.Tutorial.StoryTutorialElfBattleMgr(new Wizard.BattleMgr.MidBattleTutorialBattleMgrContentsCreator(new Wizard.Battle.Recovery.NullRecoveryRecordManager())));
                    return;
                case CardBasePrm.ClanType.ROYAL:
                    GameMgr.GetIns().SetBattleMgr(new Wizard.Battle.Tutorial.StoryTutorialRoyalBattleMgr(new Wizard.BattleMgr.MidBattleTutorialBattleMgrContentsCreator(new Wizard.Battle.Recovery.NullRecoveryRecordManager())));
                    return;
                case CardBasePrm.ClanType.WITCH:
                    GameMgr.GetIns().SetBattleMgr(new Wizard.Battle.Tutorial.StoryTutorialWitchBattleMgr(new Wizard.BattleMgr.MidBattleTutorialBattleMgrContentsCreator(new Wizard.Battle.Recovery.NullRecoveryRecordManager())));
                    return;
                case CardBasePrm.ClanType.DRAGON:
                    GameMgr.GetIns().SetBattleMgr(new Wizard.Battle.Tutorial.StoryTutorialDragonBattleMgr(new Wizard.BattleMgr.MidBattleTutorialBattleMgrContentsCreator(new Wizard.Battle.Recovery.NullRecoveryRecordManager())));
                    return;
                case CardBasePrm.ClanType.NECRO:
                    GameMgr.GetIns().SetBattleMgr(new Wizard.Battle.Tutorial.StoryTutorialNecromancerBattleMgr(new Wizard.BattleMgr.MidBattleTutorialBattleMgrContentsCreator(new Wizard.Battle.Recovery.NullRecoveryRecordManager())));
                    return;
                case CardBasePrm.ClanType.VAMPIRE:
                    GameMgr.GetIns().SetBattleMgr(new Wizard.Battle.Tutorial.StoryTutorialVampireBattleMgr(new Wizard.BattleMgr.MidBattleTutorialBattleMgrContentsCreator(new Wizard.Battle.Recovery.NullRecoveryRecordManager())));
                    return;
                case CardBasePrm.ClanType.BISHOP:
                    GameMgr.GetIns().SetBattleMgr(new Wizard.Battle.Tutorial.StoryTutorialBishopBattleMgr(new Wizard.BattleMgr.MidBattleTutorialBattleMgrContentsCreator(new Wizard.Battle.Recovery.NullRecoveryRecordManager())));
                    return;
                case CardBasePrm.ClanType.NEMESIS:
                    GameMgr.GetIns().SetBattleMgr(new Wizard.Battle.Tutorial.StoryTutorialNemesisBattleMgr(new Wizard.BattleMgr.MidBattleTutorialBattleMgrContentsCreator(new Wizard.Battle.Recovery.NullRecoveryRecordManager())));
                    return;
                default:
                    return;

            }
        }

    }

    //ステータス取得の時にエラー
    public static void GetErrorMsgFromCode(int code, out string msg, out string title)
    {
        // The code is zero-padded to four digits: code 7 gives "Error_0007" and
        // "ErrorHeader_0007", while 12345 stays "Error_12345".
        string errorId = "Error_" + code.ToString("0000");
        string errorHeaderId = "ErrorHeader_" + code.ToString("0000");
        msg = Wizard.Data.SystemText.Get(errorId);
        title = Wizard.Data.SystemText.Get(errorHeaderId);
    }

    public void ClearLastLogKey()
    {
        Wizard.LocalLog.ClearLastLogKey();
        // Clearing the log key also stores 0 for the my-page flag.
        this.NotMyPageSend();
    }

    public void MyPageSend()
    {
        PlayerPrefs.SetInt(mypageSendTraceFlag_Key, 1);
    }

    public void NotMyPageSend()
    {
        PlayerPrefs.SetInt(mypageSendTraceFlag_Key, 0);
    }

    public bool IsMyPageSend()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so this reads false until MyPageSend
        // stores 1.
        return PlayerPrefs.GetInt(mypageSendTraceFlag_Key) == 1 ? true : false;
    }

    /// <summary>
    /// マイページに戻る処理
    /// </summary>
    void BackToHome()
    {
        // Ends the battle with the my-page view as the destination and no completion callback.
        GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.MyPage, null);
    }

    // MEMO: メンテナンスで使用されないが、レスポンスを確認する為に、デバッグ実装
    /*
       * @brief   ストーリー座標取得
       */
    public void StartLoadQuestDataDebug()
    {
        //ネットワークマネージャーに渡すタスク情報を作成する
        Wizard.StoryInfoTask tmpQSTask = new Wizard.StoryInfoTask();
        // OnRequestFinishedEmpty is the finish callback, so no TaskManager field is read or
        // written when this request completes.
        StartCoroutine(
                Cute.Toolbox.NetworkManager.Connect(tmpQSTask
                , Wizard.BaseTask.OnRequestFinishedEmpty
                , Wizard.BaseTask.OnRequestFailed
                , Wizard.BaseTask.OnFailedErrorCode)
            );
    }
}
