/*
 * Plays back a recorded battle on top of the network-watch battle flow, swapping in
 * replay-specific receiver, card-setup, operation-collection and operate-receive objects. It also
 * adds on-screen controls to pause, step forward and fast-skip the replay. The constructor builds
 * the pause and forward buttons at once, then starts a coroutine that waits for the turn-end
 * button before attaching the skip button to it. Pause and forward requests are exposed as
 * isStopReplay and isForwardReplay. Skipping raises Time.timeScale, which ResetSkipStatus, the
 * retire handler and disposal set back to normal speed.
 */
using Wizard;
using static Wizard.Data;
using Wizard.Replay;
using System.Collections;
using UnityEngine;

public class NetworkReplayBattleMgr : NetworkWatchBattleMgr
{
    public UIButton StopReplayBtn;
    public UIButton ReplayForwardBtn;
    public UIButton ReplaySkipBtn;

    /// <summary>
    /// Assigned only once WaitTillTurnEndUIReady has created the skip button, so it stays null
    /// until then.
    /// </summary>
    private UISprite ReplaySkipBtnSprite;

    private const int NORMAL_SPEED = 1;
    private const int SKIP_SPEED = 5;

    private const string PLAY_BUTTON_NAME = "btn_replay_play";
    private const string PAUSE_BUTTON_NAME = "btn_replay_pause";
    private const string SKIP_BUTTON_NAME = "btn_replay_turn_end";

    public bool isStopReplay { get; private set; }

    /// <summary>
    /// Set to true only by the forward button here; nothing in this class sets it back to false.
    /// </summary>
    public bool isForwardReplay { get; set; }

    public ReplayController ReplayController;
    public NetworkReplayBattleMgr(Wizard.BattleMgr.IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
    {
        networkReceiver = new NetworkReplayBattleReceiver(this);

        _networkBattleSetupCardEventBase = new NetworkReplayBattleSetupCardEvent(this, RegisterActionManager, networkBattleData);

        // Start/Stop replay button ------------------------------------------------
        GameMgr.GetIns().GetPrefabMgr().Load("Prefab/UI/Replay/BtnStopReplay");
        // Parented under the UI camera object and anchored to the UI container camera, then hidden
        // until something activates it.
        StopReplayBtn = NGUITools.AddChild(UIManager.GetInstance().getCamera().gameObject,
                                            GameMgr.GetIns().GetPrefabMgr().Get("Prefab/UI/Replay/BtnStopReplay"))
                                            .GetComponent<UIButton>();
        var StopReplayBtnSprite = StopReplayBtn.transform.GetChild(0).GetComponent<UISprite>();
        StopReplayBtn.GetComponent<UIAnchor>().uiCamera = GameMgr.GetIns().GetGameObjMgr().GetUIContainerCam();
        StopReplayBtn.gameObject.SetActive(false);

        // Clearing first makes this toggle the button's only click handler, whatever the prefab
        // carried.
        StopReplayBtn.onClick.Clear();
        StopReplayBtn.onClick.Add(new EventDelegate(() =>
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // Each click flips pause; while paused the sprite shows "play" and the forward button
            // is un-greyed, so forward only looks usable during a pause.
            isStopReplay = !isStopReplay;

            if (isStopReplay)
            {
                StopReplayBtnSprite.spriteName = PLAY_BUTTON_NAME;
                UIManager.SetObjectToGrey(ReplayForwardBtn.gameObject, false);
            }
            else
            {
                StopReplayBtnSprite.spriteName = PAUSE_BUTTON_NAME;
                UIManager.SetObjectToGrey(ReplayForwardBtn.gameObject, true);
            }

        }));

        // Forward replay button ------------------------------------------------
        GameMgr.GetIns().GetPrefabMgr().Load("Prefab/UI/Replay/BtnReplayForward");
        ReplayForwardBtn = NGUITools.AddChild(UIManager.GetInstance().getCamera().gameObject,
                                              GameMgr.GetIns().GetPrefabMgr().Get("Prefab/UI/Replay/BtnReplayForward"))
                                              .GetComponent<UIButton>();
        // Anchoring to the stop button keeps the forward button positioned relative to it.
        ReplayForwardBtn.GetComponent<UIAnchor>().container = StopReplayBtn.gameObject;
        ReplayForwardBtn.gameObject.SetActive(false);

        ReplayForwardBtn.onClick.Clear();
        ReplayForwardBtn.onClick.Add(new EventDelegate(() =>
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            isForwardReplay = true;

        }));
        // Starts greyed because the replay starts unpaused.
        UIManager.SetObjectToGrey(ReplayForwardBtn.gameObject, true);

        // ------------------------------------
        UIManager.GetInstance().StartCoroutine(WaitTillTurnEndUIReady());
    }

    private IEnumerator WaitTillTurnEndUIReady()
    {
        // Polls once per frame; if the turn-end button never appears, the skip button is never
        // created.
        while (!BattlePlayer.PlayerBattleView.TurnEndBtn)
        {
            yield return null;
        }
        GameMgr.GetIns().GetPrefabMgr().Load("Prefab/UI/Replay/BtnSkipReplay");

        ReplaySkipBtn = NGUITools.AddChild(BattlePlayer.PlayerBattleView.TurnEndButtonUI.GetTurnEndButton(),
                                           GameMgr.GetIns().GetPrefabMgr().Get("Prefab/UI/Replay/BtnSkipReplay"))
                                           .GetComponent<UIButton>();
        ReplaySkipBtnSprite = ReplaySkipBtn.transform.GetChild(0).GetComponent<UISprite>();
        ReplaySkipBtn.gameObject.SetActive(false);

        ReplaySkipBtn.onClick.Clear();
        ReplaySkipBtn.onClick.Add(new EventDelegate(() =>
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // Turning skip on scales game time by SKIP_SPEED (5), so time-scaled animation and
            // waits run five times faster; turning it off goes through ResetSkipStatus.
            isSkipReplay = !isSkipReplay;

            if (isSkipReplay)
            {
                ReplaySkipBtnSprite.spriteName = PAUSE_BUTTON_NAME;
                Time.timeScale = SKIP_SPEED;
            }
            else
            {
                ResetSkipStatus();
            }
        }));
    }

    public bool isSkipReplay { get; private set; }

    // Watch用の通信切断の条件があるので
    // Replayには必要ない。
    protected override void SetUpDisconnectCheck() { }

    /// <summary>
    /// Requires the skip button to exist, since it writes to ReplaySkipBtnSprite; restores the skip
    /// sprite and normal time scale.
    /// </summary>
    public void ResetSkipStatus()
    {
        isSkipReplay = false;
        ReplaySkipBtnSprite.spriteName = SKIP_BUTTON_NAME;
        Time.timeScale = NORMAL_SPEED;
    }

    // ====================================================================
    // 降参
    // ====================================================================
    protected override void SetUpRetireEvent()
    {
        BattlePlayer.PlayerBattleView.OnRetire += () =>
        {
            // Without a running network battle the retire request is ignored.
            if (Wizard.ToolboxGame.RealTimeNetworkBattle == null)
                return;

            // Normal speed is restored and replay data stopped before coroutines are killed and
            // the battle object destroyed, so the battle-end sequence runs at 1x.
            ResetSkipStatus();

            ReplayController._replayDataHandler.Stop();

            BattleCoroutine.GetInstance().StopAllCoroutines();
            Wizard.ToolboxGame.RealTimeNetworkBattle.DestroyObj();

            UIManager.GetInstance().StartCoroutine(GameMgr.GetIns().GetBattleCtrl().BattleEnd(() =>
            {
                // Returns to the scene and parameter stored with the replay info rather than a
                // fixed scene.
                var sceneTo
               = ReplayBattleInfo.ReplayEndBackScene;

                var param
                    = ReplayBattleInfo.ReplayEndBackSceneParam;

                UIManager.GetInstance().ChangeViewScene(sceneTo, param);
            }));
        };
    }

    public override void DisposeBattleGameObj()
    {
        base.DisposeBattleGameObj();
        ReplayController = null;
        // Resetting the time scale keeps later scenes from inheriting skip speed.
        Time.timeScale = NORMAL_SPEED;
        Object.Destroy(StopReplayBtn.gameObject);
        Object.Destroy(ReplayForwardBtn.gameObject);
    }

    protected override NetworkOperationCollectionBase CreateNetworkOperationCollection(NetworkBattleReceiver.ReceiveData receivedData, bool isPlayer)
    {
        return new ReplayOperationCollection(this, OperateMgr, receivedData, networkBattleData, isPlayer);
    }

    /**
     * 
     * 相手の降参
     * 
     */
    public override void ReceiveRetire(bool isWin)
    {
        // リプレイの保存と違う勝敗だったら
        if (isWin != ReplayBattleInfo.is_win)
        {
            FinishBattleSend(NetworkBattleSender.JUDGE_RESULT_STATUS.ReplayRetireDiff, ReplayBattleInfo.is_win,false);
            return;
        }
        base.ReceiveRetire(isWin);

    }

    //強制レポート
    protected override void FinishBattleSend(NetworkBattleSender.JUDGE_RESULT_STATUS log ,bool isWin = false , bool isNotRetry = false)
    {
        // Whatever the caller passes, the result reported is the one saved with the replay.
        isWin = ReplayBattleInfo.is_win;
        base.FinishBattleSend(log, isWin,isNotRetry);
    }

    /// <summary>
    /// A replay always reports the network as open.
    /// </summary>
    protected override bool isNetworkOepn()
    {
        return true;
    }

    protected override OperateReceive CreateOperateReceive()
    {
        return new ReplayOperateReceive(this, RegisterActionManager, OperateMgr, networkBattleData);
    }
}
