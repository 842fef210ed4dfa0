/*
 * Matchmaking front ends for each play mode, built on the shared Matching base: colosseum, free,
 * ranked, room, room spectating, sealed and two-pick. Most modes override DoMatching the same way.
 * Each one calls the base first, builds its own matching task from the chosen deck and sends it
 * through ConnectAPI. It then calls onFinished from the response callback. GetBattleFinishTask
 * gives each mode its end-of-battle task, and the scene overrides decide where a player lands on
 * leaving. The room class also tracks alive signals from both sides with a per-frame coroutine and
 * raises its public callbacks on disconnects, returns and opponent timeouts.
 */
using Cute;
using System.Collections;
using Wizard;
using Wizard.RoomMatch;
using static Wizard.ToolboxGame;

/// <summary>
/// MonoBehaviour用コルーチン
/// </summary>
public class MatchingCoroutine : UnityEngine.MonoBehaviour
{
}

/// <summary>
/// コロシアムのマッチング
/// </summary>
public class Matching_Colosseum : Matching
{
    public Matching_Colosseum()
		:base()
    {
        base.errorDialogReturnText = Data.SystemText.Get("Battle_0489");
    }

    protected override void DoMatching(System.Action onFinished, int need_init, Matching.DO_MATCHING_LOG log)
	{
		base.DoMatching(onFinished, need_init, log);

		var task = new ColosseumDoMatchingTask();
		// When a default deck is chosen, the class id is sent offset by 90 in place of a deck id;
		// for example, class 3 sends 93. Otherwise selectDeckID goes as is. need_init and the log
		// enum (cast to int) pass through unchanged.
		task.SetParameter(isSelectDefaultDeck == false ? selectDeckID : (selectDefaultDeckClassId + 90), need_init, (int)log);
		// The callback ignores its error argument: the result is always applied and onFinished
		// always called, whatever the response was.
		ConnectAPI(task, (error) => {
			this.DoMatchingResultSetting();
			onFinished.Call();
		});
	}

    protected override void TimeOutMessageToRetry()
    {
        ErrorDialogWithRetry(Data.SystemText.Get("Battle_0461"), Data.SystemText.Get("Battle_0412"));
		// After a timeout, the colosseum data stops marking a rank match as running, alongside the
		// retry dialog.
		Data.ArenaData.ColosseumData.IsRankMatching = false;
	}

	protected override FinishTaskBase GetBattleFinishTask()
    {
        return new ColosseumBattleFinishTask();
    }

	override protected void OnFailed(int code)
	{
		//キャンセルは無視
		if (code == 3)
		{
			// Code 3 returns here, so the base failure handling never runs for it.
			return;
		}
		// Every other code falls through to the base failure handling.
		base.OnFailed(code);
	}

	/// <summary>
	/// コロシアム画面へ戻る
	/// </summary>
	protected override void GotoDeckSelectScene()
	{
		var param = new UIManager.ChangeViewSceneParam();
		// Both loading overlays close only once the colosseum view has finished changing, so they
		// stay up through the transition.
		param.OnFinishChangeView = () => {
			UIManager.GetInstance().CloseInSceneLoadingMatching();
			UIManager.GetInstance().CloseInSceneLoadingBattle();
		};
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Colosseum, param);
	}
}

/// <summary>
/// フリーバトルのマッチング
/// </summary>
public class Matching_Free : Matching
{
	public Matching_Free()
		:base()
    {
    }

	protected override void DoMatching(System.Action onFinished, int need_init, Matching.DO_MATCHING_LOG log)
	{
		base.DoMatching(onFinished, need_init, log);

		var task = new FreeBattleDoMatchingTask();
		// Same deck argument rule as colosseum: a default deck sends its class id plus 90.
		task.SetParameter(isSelectDefaultDeck == false ? selectDeckID : (selectDefaultDeckClassId + 90), need_init, (int)log);
		ConnectAPI(task, (error) => {
			this.DoMatchingResultSetting();
			onFinished.Call();
		});
	}

	public override void ReturnScene()
	{
		base.ReturnScene();
	}

    protected override FinishTaskBase GetBattleFinishTask()
    {
        return new FreeBattleFinishTask();
    }
}

/// <summary>
/// ランクマッチのマッチング
/// </summary>
public class Matching_RankMatch : Matching
{
	public Matching_RankMatch()
		:base()
    {
    }

	protected override void DoMatching(System.Action onFinished, int need_init, Matching.DO_MATCHING_LOG log)
	{
		base.DoMatching(onFinished, need_init, log);

		var task = new RankBattleDoMatchingTask();
		task.SetParameter(isSelectDefaultDeck == false ? selectDeckID : (selectDefaultDeckClassId + 90), need_init, (int)log);
		ConnectAPI(task, (error) => {
			this.DoMatchingResultSetting();
			onFinished.Call();
		});
	}

	public override void ReturnScene()
	{
		base.ReturnScene();
	}

    protected override FinishTaskBase GetBattleFinishTask()
    {
        return new RankBattleFinishTask();
    }
}

/// <summary>
/// ルームマッチのマッチング
/// </summary>
public class Matching_Room : Matching
{
    /// <summary>
    /// Tick count of the last moment our own client was confirmed alive. CheckSelfDisconnect
    /// measures elapsed seconds from it, and UpdateSelfAliveTimer moves it forward.
    /// </summary>
    private long _emitSelfAliveTimer;
    /// <summary>
    /// Seconds without a self alive before the self-disconnect display flag is raised by
    /// CheckSelfDisconnect.
    /// </summary>
    private const int OFFLINE_TIME = 16;
    private const int DISCONNECT_TIME_DEFAULT = 180;
    private const int DISCONNECT_TIME_CONVENTION = 180;
    //不戦勝までの時間(秒)
    private int _disconnectTime = DISCONNECT_TIME_DEFAULT;
    private UnityEngine.Coroutine aliveOpponentCheckCoroutine;
    /// <summary>
    /// Handle of the CheckSelfDisconnect coroutine. RoomStopAliveCheck removes the event handlers
    /// only while this is non-null.
    /// </summary>
    private UnityEngine.Coroutine aliveSelfCheckCoroutine;
    private bool isDispOpponentDisconnet = false;

    /// <summary>
    ///  相手の回線切断状態の通知
    /// </summary>
    public System.Action OnOpponentDispDisconnect = null;

    /// <summary>
    /// 不戦勝になった時の通知
    /// </summary>
    public System.Action OnOpponentTimeOut = null;

    /// <summary>
    ///  相手の回線切断状態から戻ってきたかどうか?
    /// </summary>
    public System.Action OnOpponentDispDisconnectErase = null;

    /// <summary>
    ///  自分が回線切断状態になった通知
    /// </summary>
    public System.Action OnSelfDispDisconnect = null;
    /// <summary>
    ///  自分が回線切断状態から戻ってきたかどうか？
    /// </summary>
    public System.Action OnSelfDispDisconnectErase = null;

    /// <summary>
    /// 自分の回線切断状態の通知
    /// </summary>
    public System.Action OnSelfDisconnect = null;

    /// <summary>
    /// 部屋に戻ってきた時のアライブ通知
    /// </summary>
    public System.Action OnReceiveAliveRoom = null;

    /// <summary>
    /// Battle state reported by the room matching API. OnFinishedDoMatching connects the client
    /// only when it is WAIT or a value not listed in GAME_STATE.
    /// </summary>
    protected Matching_Room.GAME_STATE gameState = Matching_Room.GAME_STATE.WAIT;

    //---相手が回線切断状態かどうか---
    public bool IsDispOpponentDisconnect
    {
        get { return isDispOpponentDisconnet; }
        // Every assignment fires a callback, even one that repeats the current value, so listeners
        // see each update rather than only changes.
        set
        {
            isDispOpponentDisconnet = value;
            if (value)
            {
                OnOpponentDispDisconnect.Call();
            }
            else
            {
                OnOpponentDispDisconnectErase.Call();
            }
        }
    }

    //---自分が回線切断状態かどうか---
    private bool isSelfOpponentDisconnect = false;
    public bool IsSelfOpponentDisconnect
    {
        get { return isSelfOpponentDisconnect; }
        // Like the opponent flag, each set fires a callback. Past the offline mark
        // CheckSelfDisconnect sets it true every frame, and each self alive sets it false again.
        set
        {
            isSelfOpponentDisconnect = value;
            if (value)
            {
                OnSelfDispDisconnect.Call();
            }
            else
            {
                OnSelfDispDisconnectErase.Call();
            }
        }
    }

    //---ルームルール---
    public RoomConnectController.eRule Rule { private get; set; }
    /// <summary>
    /// Read together with Rule by DoMatching and GetBattleFinishTask to pick the task family; it is
    /// set only through SetRoomRule.
    /// </summary>
    private Format Format { get; set; }
    private bool _isConvention = false;
    public bool IsStopChangeScene { get; set; }
    /// <summary>
    /// True once SettingOwnerToMatchingState has run. GotoHomeScene then returns to the room view,
    /// and to My Page otherwise.
    /// </summary>
    private bool _isInitRoomBattle = false;

    public Matching_Room(bool isConvention)
		:base()
	{
        _isConvention = isConvention;
        base.errorDialogReturnText = Data.SystemText.Get("Battle_0434");
        isDisplayCancelButton = false;
        IsStopChangeScene = false;
    }

    public override void FirstSetting(int classId, int selDeck, bool def, bool isRecovery = false)
	{
        // Cleared for each new matching, so leaving before owner setup goes to My Page.
        _isInitRoomBattle = false;
        // ルームは、戻るときはディレクションが違うため、リトライ表示ダイアログを個別に設定
        base.errorDialogReturnText = Data.SystemText.Get("Battle_0202");
		base.FirstSetting(classId, selDeck, def, isRecovery);
	}

	public void SetRoomRule(RoomConnectController.eRule rule, Format format)
	{
		this.Rule = rule;
        this.Format = format;
	}

    //大会用の不戦勝までの時間の設定
    public void SetConventionTimeOutSetting()
    {
        // DISCONNECT_TIME_CONVENTION has the same value as the default, so the window stays 180
        // seconds after this call.
        _disconnectTime = DISCONNECT_TIME_CONVENTION;
    }

    /// <summary>
    /// マッチング
    /// </summary>
    /// <param name="onFinished"></param>
    protected override void DoMatching(System.Action onFinished, int init, Matching.DO_MATCHING_LOG log)
	{
		//APIに渡すinitは必ず0にしておく(キャッシュを使うかどうかはRoom系のAPIからアクセスしているかどうかで決めてるから)
		base.DoMatching(onFinished, 0, log);

        RoomBattleDoMatchingTask task;
        // Format wins over Rule: the HoF-only format always uses its own task. Otherwise Rule
        // picks the normal task, which carries the convention flag, or the two-pick task, which is
        // told whether draft applies. GetBattleFinishTask must choose the same way.
        if (Format == Format.HoFOnlyMenu)
            task = new RoomBattleDoMatchingTaskHOF();
        else if (RoomConnectController.IsNormalMatchingAPI(Rule))
            task = new RoomBattleDoMatchingTask(_isConvention);
        else
            task = new RoomBattle2PickDoMatchingTask(RoomConnectController.IsTwoPickDraftMatchingAPI(Rule));

        // Deck argument as in the other modes, but init is 0 whatever the caller passed.
        task.SetParameter(isSelectDefaultDeck == false ? selectDeckID : (selectDefaultDeckClassId + 90), 0, (int)log);
		ConnectAPI(task, (error) => {
            // matching_state = 3009のときサーバー側でエラーが発生しているので本来あるべきBattle情報は空になっている
            // そのとき個々で例外を吐くので3009以外のときに例外を吐かないようなチェックを予防線として加えておく
            if (Data.RoomBattleMatching.data.matching_state != 3009)
            {
                // Nothing below runs when the state is 3009. onFinished is then never called, and
                // gameState keeps its previous value.
                RealTimeNetworkBattle.InitStockReceive();
                // The server's battle_state is cast straight into GAME_STATE, so 0 to 3 map to
                // WAIT through RESULT.
                gameState = (Matching_Room.GAME_STATE)Data.RoomBattleMatching.data.battle_state;

                doMatchingResultKind = (DoMatchingResult)Data.RoomBattleMatching.data.matching_state;
                onFinished.Call();

                // Set after onFinished returns, so code inside onFinished still sees the old
                // value; GotoHomeScene clears it again.
                RoomBase.IsMatchingFinish = true;
            }
        });
	}

    protected override void OnFinishedDoMatching()
    {
        // Without a real-time battle object, neither a dialog nor a connection happens.
        if (RealTimeNetworkBattle == null)
        {
            return;
        }
        // A room that is already loading, fighting or decided shows its own message with a return
        // button. WAIT and any unlisted state go on to ConnectClient.
        switch (gameState)
        {
            case Matching_Room.GAME_STATE.LOADING: // 読み込み中
                ErrorDialogWithReturn(Data.SystemText.Get("Battle_0401"), Data.SystemText.Get("Battle_0411"));
                break;
            case Matching_Room.GAME_STATE.BATTLE: // バトル中
                ErrorDialogWithReturn(Data.SystemText.Get("Battle_0402"), Data.SystemText.Get("Battle_0411"));
                break;
            case Matching_Room.GAME_STATE.RESULT: // 決着済み
                ErrorDialogWithReturn(Data.SystemText.Get("Battle_0403"), Data.SystemText.Get("Battle_0411"));
                break;
            default:
                ConnectClient();
                break;
        }
    }

    protected override void SettingOwnerToMatchingState()
    {
        // From here on, leaving returns to the room view instead of My Page, and the return text
        // goes back to the constructor's key.
        _isInitRoomBattle = true;
        base.errorDialogReturnText = Data.SystemText.Get("Battle_0434");
        base.SettingOwnerToMatchingState();

        // Ownership comes from the matching result. OWNER success makes this client owner, plain
        // success makes it a guest, and the in-battle phase keeps the current isOwner. Every other
        // result shows an error dialog with a return button.
        switch (doMatchingResultKind)
        {
            case DoMatchingResult.RC_BATTLE_MATCHING_SUCCEEDED_OWNER:
                isOwner = true;
                break;
            case DoMatchingResult.RC_BATTLE_MATCHING_SUCCEEDED:
                isOwner = false;
                break;
            case DoMatchingResult.RC_BATTLE_MATCHING_IN_BATTLE_PHASE:
                break;
            //エラー
            case DoMatchingResult.COLOSSEUM_BATTLE_MATCHING_RETRY:
            case DoMatchingResult.RC_BATTLE_MATCHING_RETRY_PERIOD_ERROR:
            case DoMatchingResult.RC_BATTLE_MATCHING_INIT:
            default:
                ErrorDialogWithReturn(Data.SystemText.Get("Battle_0404"), Data.SystemText.Get("Error_0002"));
                break;
        }
    }

    override protected NetworkBattleDefine.NetworkBattleURI GetInitBattleUri()
    {
        return NetworkBattleDefine.NetworkBattleURI.InitRoomBattle;
    }

	/// <summary>
	/// ホーム画面に戻る
	/// </summary>
	protected override void GotoHomeScene()
	{
        // Cleared before the IsStopChangeScene check, so it resets even when the scene change is
        // suppressed.
        RoomBase.IsMatchingFinish = false;
        if (IsStopChangeScene == false)
        {
            var param = new UIManager.ChangeViewSceneParam();
            param.OnChange = () => {
                UIManager.GetInstance().CloseInSceneLoadingBattle();
            };
            // For example, a failure after owner setup lands back in the room, while one before it
            // goes to My Page with the card motion flag set.
            if (_isInitRoomBattle)
            {
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Room, param);
            }
            else
            {
                //マイページに戻る時は、カードモーション入れとく
                param.IsCutCardMotion = true;
                param.OnFinishChangeView = () => {
                    UIManager.GetInstance().CloseInSceneLoadingMatching();
                    UIManager.GetInstance().CloseInSceneLoadingBattle();
                };
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
            }
        }
	}

	/// <summary>
	/// ホーム画面に戻る : ルーム選択に移動する
	/// </summary>
	protected override void GotoDeckSelectScene()
	{
        // Deck-select exits use the same routing as home exits, including the IsStopChangeScene
        // check.
        GotoHomeScene();
    }

    protected override FinishTaskBase GetBattleFinishTask()
    {
        // Mirrors the task choice in DoMatching, so the finish task belongs to the same API family
        // as the matching task.
        if (Format == Format.HoFOnlyMenu)
            return new RoomBattleFinishTaskHOF();
        else if (RoomConnectController.IsNormalMatchingAPI(Rule))
            return new RoomBattleFinishTask(_isConvention);
        else
            return new RoomBattle2PickFinishTask(RoomConnectController.IsTwoPickDraftMatchingAPI(Rule));
    }

	protected override void ErrorDialog(string text, string title)
	{
		// Shows a single OK button labelled with errorDialogReturnText that always calls
		// ReturnScene; no retry path is offered here.
		var dialog = CreateDialogBase();
		dialog.SetTitleLabel(title);
		dialog.SetText(text, false);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dialog.SetButtonText(errorDialogReturnText, null, null);
		dialog.SetFadeButtonEnabled(false);
		dialog.SetPanelDepth(5400);
		dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;

		var btn1 = new EventDelegate(ReturnScene);

		dialog.SetButtonDelegate(btn1, null, null, null);
	}
	public override void TimeOutAction()
	{
        ErrorDialogWithRetry(Data.SystemText.Get("Error_0006"), Data.SystemText.Get("ErrorHeader_0006"));
	}

    /// <summary>
    /// 相手の回線切断の監視処理開始
    /// </summary>
    public void RoomStartAliveCheck()
    {
        // Stopping first removes handlers left by an earlier start, so calling this twice doesn't
        // subscribe each handler twice.
        RoomStopAliveCheck();

        //初期化
        _emitSelfAliveTimer = Cute.TimeUtil.GetAbsoluteTime().Ticks;

        var rtn = RealTimeNetworkBattle;
        //自分のAliveを見て処理する
        rtn.OnAck += AckAliveCallback;
        rtn.OnPlayerAlive += UpdateSelfAliveTimer;
        aliveSelfCheckCoroutine = BattleCoroutine.GetInstance().StartCoroutine(CheckSelfDisconnect());

        // Resetting both flags fires both erase callbacks, so listeners start from a cleared
        // display.
        IsDispOpponentDisconnect = false;
        IsSelfOpponentDisconnect = false;
        //---相手のAliveを受信するとイベントが発生します---
        rtn.OnOpponentAlive += OpponentAliveCallback;
        //回線切断のイベントを監視の初期化
        rtn.OnOpponentReceiveDisconnect += OpponentDisconnectCallback;
        // A received disconnect and an offline report both lead to the same opponent-disconnect
        // display.
        rtn.OnOpponentOffLine += OpponentDisconnectCallback;
        rtn.OnOpponentTimeOut += OpponentTimeOutCallback;
    }

    public void RoomStopAliveCheck()
    {
        if (aliveOpponentCheckCoroutine != null)
        {
            BattleCoroutine.GetInstance().StopCoroutine(aliveOpponentCheckCoroutine);
            aliveOpponentCheckCoroutine = null;
        }
        // Handlers are removed only when the self-check coroutine was running, which is exactly
        // when RoomStartAliveCheck added them.
        if (aliveSelfCheckCoroutine != null)
        {
            BattleCoroutine.GetInstance().StopCoroutine(aliveSelfCheckCoroutine);
            aliveSelfCheckCoroutine = null;

            RealTimeNetworkBattle.OnAck -= AckAliveCallback;
            RealTimeNetworkBattle.OnPlayerAlive -= UpdateSelfAliveTimer;
            RealTimeNetworkBattle.OnOpponentAlive -= OpponentAliveCallback;
            RealTimeNetworkBattle.OnOpponentReceiveDisconnect -= OpponentDisconnectCallback;
            RealTimeNetworkBattle.OnOpponentOffLine -= OpponentDisconnectCallback;
            RealTimeNetworkBattle.OnOpponentTimeOut -= OpponentTimeOutCallback;
        }
    }

    private void AckAliveCallback(System.Collections.Generic.Dictionary<string, object> data)
    {
        UpdateSelfAliveTimer();
    }

    private void OpponentAliveCallback()
    {
        // Opponent alive signals outside the room view are ignored, and the disconnect flag stays
        // as it was.
        if(UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Room)
        {
            IsDispOpponentDisconnect = false;
            OnReceiveAliveRoom.Call();
        }
    }

    private void UpdateSelfAliveTimer()
    {
        IsSelfOpponentDisconnect = false;
        _emitSelfAliveTimer = Cute.TimeUtil.GetAbsoluteTime().Ticks;
    }

    /// <summary>
    /// 相手の回線切断が確認された時に呼ばれる関数
    /// </summary>
    private void OpponentDisconnectCallback()
    {
        IsDispOpponentDisconnect = true;
    }

    /// <summary>
    /// 相手の不戦勝が確認された時に呼ばれる関数
    /// </summary>
    private void OpponentTimeOutCallback()
    {
        // Unsubscribes itself, so the timeout is reported at most once per RoomStartAliveCheck.
        RealTimeNetworkBattle.OnOpponentTimeOut -= OpponentTimeOutCallback;
        OnOpponentTimeOut.Call();
    }

    /// <summary>
    /// 自分の回線切断を監視するコルーチン
    /// </summary>
    /// <returns></returns>
    private IEnumerator CheckSelfDisconnect()
    {
        // Runs each frame while fewer than _disconnectTime seconds have passed since the last self
        // alive. With 180: at 10 s nothing changes, at 20 s the self flag is set and the opponent
        // flag cleared, and at 180 s the loop ends.
        while(_disconnectTime - NetworkUtility.GetTimeSpanSecond(_emitSelfAliveTimer) > 0)
        {
            if(NetworkUtility.GetTimeSpanSecond(_emitSelfAliveTimer) > OFFLINE_TIME)
            {
                IsSelfOpponentDisconnect = true;
                // While our own link is down, the opponent's disconnect display is cleared, so
                // only our state is shown.
                IsDispOpponentDisconnect = false;
            }
            yield return null;
        }
        //ここに来たら、自分が回線切断しています。
        OnSelfDisconnect.Call();
        // The coroutine ends after OnSelfDisconnect, so later alive signals only reset the timer
        // and flag until RoomStartAliveCheck runs again.
        yield break;
    }

    public override void GotoBattle()
    {
        base.GotoBattle();

        // The flag is set only when a room connect controller exists; otherwise only the base
        // battle start runs.
        if(RoomBase.ConnectController != null)
        {
            RoomBase.ConnectController.isStartBeforeBattle = true;
        }
    }

    public enum GAME_STATE
    {
        WAIT = 0,					// 待機中
        LOADING = 1,				// 読み込み中
        BATTLE = 2,					// バトル中
        RESULT = 3,					// 決着済み
    };
}

//---ルーム観戦用のマッチング処理クラス---
public class Matching_RoomWatch : Matching
{
    public Matching_RoomWatch()
        : base()
    {
        base.errorDialogReturnText = Data.SystemText.Get("Battle_0434");
        //マッチング画面が消えないように、ここはfalseにする。
        isDisplayCancelButton = false;
    }

    public override void FirstSetting(int classId, int selDeck, bool def, bool isRecovery = false)
    {
        // isRecovery is always passed as false when spectating, whatever the caller gives.
        base.FirstSetting(classId, selDeck, def, false);
        //ここで観戦用フラグを立てます。
        GameMgr.GetIns().IsWatchBattle = true;
        //ローディングは開始します。
        StartBattleLoad();

        // No matching timeout keeps running once spectating setup has begun loading.
        StopTimeOut();
    }

    public override void GotoBattle()
    {
        //試合を開始できる状態まで持ってくる
        SettingOpponentClassDataAndLoadObject();
        NetworkBattleManagerBase nbm = BattleMgrBase.GetIns() as NetworkBattleManagerBase;
        //自分側の通信系通知を再開
        nbm.IsStopIntervalCheck = false;

        // The load-wait coroutine is started before DestroyCoroutineObject is called.
        _coroutineMonoBehaviour.StartCoroutine(GotoBattleAfterLoad());
        DestroyCoroutineObject();
    }

    /// <summary>
    /// 試合初手ロード終了後、ローディング画面を閉じます。
    /// </summary>
    /// <returns></returns>
    private IEnumerator GotoBattleAfterLoad()
    {
        while (BattleMgrBase.GetIns() == null || BattleMgrBase.GetIns().SBattleLoad == null || BattleMgrBase.GetIns().SBattleLoad.isLoadEnd == false) yield return null;
        // Reached only after the battle manager exists and its first load reports isLoadEnd. The
        // Prepared status is sent only when a real-time battle object is present.
        if(RealTimeNetworkBattle)
        {
            RealTimeNetworkBattle.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Prepared);
        }
        UIManager.GetInstance().OffViewAllOutside(UIManager.ViewScene.Battle);
        ToolboxGame.UIManager.CloseInSceneLoadingBattle();
    }

    protected override void GotoHomeScene()
    {
        // Spectators always return to the room view, with no scene parameters.
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Room, null);
    }

    /// <summary>
    /// 観戦時は、API送らないので、nullを返す処理にします。
    /// </summary>
    /// <returns></returns>
    protected override FinishTaskBase GetBattleFinishTask()
    {
        return null;
    }

    public override void SettingRealTimeNetworkEvent()
    {
        // Clears both handlers instead of calling the base, so a spectator neither handles
        // matching URIs nor emits.
        ToolboxGame.RealTimeNetworkBattle.OnMatchingReceiveUri = null;
        ToolboxGame.RealTimeNetworkBattle.OnEmit = null;
    }
}

namespace Wizard
{

/// <summary>
/// 制圧戦のマッチング
/// </summary>
public class Matching_Sealed : Matching
{
	public Matching_Sealed()
		:base()
    {
        base.errorDialogReturnText = Data.SystemText.Get("Sealed_BattleResult_0001");      // ホームへ戻る

        // The card master use type is reset to Default whenever this object is built.
        CardMaster.SetBattleCardMasterUseType(CardMaster.UseType.Default);
    }

	protected override void DoMatching(System.Action onFinished, int need_init, Matching.DO_MATCHING_LOG log)
	{
		base.DoMatching(onFinished, need_init, log);

		// Unlike the other modes, selectDeckID is passed straight to the task constructor, with no
		// default-deck class offset.
		var task = new SealedBattleDoMatchingTask(selectDeckID, need_init, (int)log);
		// The result code is ignored; the result is applied and onFinished called in every case.
		ConnectAPI(task, (resultCode) => {
			this.DoMatchingResultSetting();
			onFinished.Call();
		});
	}

    protected override void TimeOutMessageToRetry()
    {
        var sys = Data.SystemText;

        ErrorDialogWithRetry(sys.Get("Battle_0461"), sys.Get("Battle_0412"));
    }

    protected override FinishTaskBase GetBattleFinishTask()
    {
        return new SealedBattleFinishTask();
    }

	protected override void GotoDeckSelectScene()
	{
        var uiMgr = UIManager.GetInstance();

		var param = new UIManager.ChangeViewSceneParam
        {
            OnFinishChangeView = () =>
            {
				uiMgr.CloseInSceneLoadingMatching();
				uiMgr.CloseInSceneLoadingBattle();
			}
		};

        // The loading overlays close only after the sealed view finishes changing.
        uiMgr.ChangeViewScene(UIManager.ViewScene.Sealed, param);
	}
}
}


/// <summary>
/// 2pick戦のマッチング
/// </summary>
public class Matching_TwoPick : Matching
{
    public Matching_TwoPick()
        : base()
    {
        base.errorDialogReturnText = Wizard.Data.SystemText.Get("Battle_0429");

        // As with sealed play, the card master use type is set to Default at construction.
        Wizard.CardMaster.SetBattleCardMasterUseType(Wizard.CardMaster.UseType.Default);
    }

    protected override void DoMatching(System.Action onFinished, int need_init, Matching.DO_MATCHING_LOG log)
    {
        base.DoMatching(onFinished, need_init, log);

        var task = new Wizard.Scripts.Network.Task.Arena.TwoPick.TwoPickDoMatchingTask();
        // Deck argument follows the shared rule: a default deck sends its class id plus 90, and
        // otherwise selectDeckID is sent.
        task.SetParameter(isSelectDefaultDeck == false ? selectDeckID : (selectDefaultDeckClassId + 90), need_init, (int)log);
        ConnectAPI(task, (error) => {
            this.DoMatchingResultSetting();
            onFinished.Call();
        });
    }

    protected override void TimeOutMessageToRetry()
    {
        ErrorDialogWithRetry(Wizard.Data.SystemText.Get("Battle_0461"), Wizard.Data.SystemText.Get("Battle_0412"));
    }

    protected override FinishTaskBase GetBattleFinishTask()
    {
        return new Wizard.Scripts.Network.Task.Arena.TwoPick.TwoPickFinishBattleTask();
    }

    protected override void GotoDeckSelectScene()
    {
        var param = new UIManager.ChangeViewSceneParam();
        param.OnFinishChangeView = () =>
        {
            UIManager.GetInstance().CloseInSceneLoadingMatching();
            UIManager.GetInstance().CloseInSceneLoadingBattle();
        };
        // The loading overlays close only after the two-pick view finishes changing.
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.TwoPick, param);
    }
}
