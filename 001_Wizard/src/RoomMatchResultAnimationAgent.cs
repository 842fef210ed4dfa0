/*
 * Plays the room-match result presentation and then sends the player, spectator or replay viewer
 * back to where they came from. RunUI can preload a lottery texture first. It then animates the
 * draw, win or lose title, background and arcane rings with sounds and effects. After that it
 * waits for the lottery and reward dialogs, reports completion and calls returnRoom. returnRoom
 * branches on replay, spectating and playing. Its player path falls back to PrepareRoom when
 * ending the battle throws, and its spectator path polls through StartCheckState. _loadPath is
 * shared between the texture load and its later release.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ルームマッチ用リザルト演出担当クラス
/// </summary>
public class RoomMatchResultAnimationAgent : ResultAnimationAgent
{
	/// <summary>
	/// Path of the lottery texture loaded by LoadLotteryImage, kept so RunUI can remove that asset
	/// after the lottery dialog closes; reset to empty once released.
	/// </summary>
	private string _loadPath = string.Empty;

	#region Method
	/// <summary>
	/// Resolves the lottery texture path, records it in _loadPath, and waits for the asynchronous
	/// load so the image is ready before the lottery dialog is created later in RunUI.
	/// </summary>
	private IEnumerator LoadLotteryImage(Wizard.Lottery.LotteryApplyData data)
	{
		string path = Wizard.Lottery.LotteryApplyDialog.GetLotteryTexturePath(data, false);
		_loadPath = path;
		yield return Cute.Toolbox.ResourcesManager.LoadAssetAsync(path, null);
	}

	/// <summary>
	/// リザルト演出_UIパートの表示処理を行う
	/// </summary>
	/// <param name="battleResultControl">バトルリザルト画面操作用コントロール</param>
	/// <param name="isWin">該当ユーザーが勝者かどうか</param>
	public override IEnumerator RunUI(BattleResultNewControl battleResultControl, INextSceneSelector nextSceneSelector, bool isWin)
	{
		// Spectators never get a lottery, even when the reporter's lottery data is enabled.
		bool needLottery = false;
		if (!GameMgr.GetIns().IsWatchBattle)
		{
			needLottery = battleResultControl.ResultReporter.LotteryData.IsEnable;
		}

		if (needLottery)
		{
			yield return LoadLotteryImage(battleResultControl.ResultReporter.LotteryData);
		}

		m_BattleCamera.m_CutInCamera.gameObject.SetActive(false);

		// Each branch activates only the title for its outcome at ten times size and alpha 0, so
		// the later tween shrinks it to 1x while fading in. The background gets an outcome tint
		// with alpha 0 so it can fade in, and a draw reuses the lose top sprite.
		if (battleResultControl.isDraw)
		{
			battleResultControl.TitleWin.gameObject.SetActive(false);
			battleResultControl.TitleLose.gameObject.SetActive(false);
			battleResultControl.TitleDraw.gameObject.SetActive(true);
			battleResultControl.TitleDraw.transform.localScale = Vector3.one * 10.0f;
			battleResultControl.TitleDraw.alpha = 0.0f;
			battleResultControl.Bg.color = new Color32(0, 48, 16, 0);
			battleResultControl.ResultTitle.spriteName = "result_top_lose";
		}
		else if(isWin)
		{
			battleResultControl.TitleWin.transform.localScale = Vector3.one * 10.0f;
			battleResultControl.TitleWin.gameObject.SetActive(true);
			battleResultControl.TitleLose.gameObject.SetActive(false);
			battleResultControl.TitleDraw.gameObject.SetActive(false);
			battleResultControl.TitleWin.alpha = 0.0f;
			battleResultControl.Bg.color = new Color32(32, 24, 0, 0);
			battleResultControl.ResultTitle.spriteName = "result_top_win";
		}
		else
		{
			battleResultControl.TitleLose.transform.localScale = Vector3.one * 10.0f;
			battleResultControl.TitleWin.gameObject.SetActive(false);
			battleResultControl.TitleLose.gameObject.SetActive(true);
			battleResultControl.TitleDraw.gameObject.SetActive(false);
			battleResultControl.TitleLose.alpha = 0.0f;
			battleResultControl.Bg.color = new Color32(0, 24, 48, 0);
			battleResultControl.ResultTitle.spriteName = "result_top_lose";
		}

		battleResultControl.MainPanel.alpha = 1.0f;

		// Short pause so the title setup and the visible main panel take effect before the entry
		// tweens start.
		yield return new WaitForSeconds(0.1f);

		// Titles fade in and shrink from 10x to 1x over 0.2 seconds with outcome sounds; only a
		// win or loss prepares the achievement log.
		if (battleResultControl.isDraw)
		{
			TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 1.0f);
			iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash(
				"scale", Vector3.one,
				"time", 0.2f,
				"islocal", true,
				"easetype", iTween.EaseType.easeInQuad
				));
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
		}
		else
		{
			battleResultControl.PrepareAchievementLog();
			if (isWin)
			{
				TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 1.0f);
				iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash(
					"scale", Vector3.one,
					"time", 0.2f,
					"islocal", true,
					"easetype", iTween.EaseType.easeInQuad
					));
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOUWIN);
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_WIN);
			}
			else
			{
				TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 1.0f);
				iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash(
					"scale", Vector3.one,
					"time", 0.2f,
					"islocal", true,
					"easetype", iTween.EaseType.easeInQuad
					));
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
			}
		}

		// The background fades to 0.75 alpha over 0.5 seconds rather than fully opaque.
		TweenAlpha.Begin(battleResultControl.Bg.gameObject, 0.5f, 0.75f);

		// The 0.2 second wait matches the title entry tween, so the title has reached full size
		// before the next stage resets and regrows it.
		yield return new WaitForSeconds(0.2f);

		// Both arcane layers fade in over 0.5 seconds and ease out to normal scale over 2 seconds.
		TweenAlpha.Begin(battleResultControl.ArcaneIn.gameObject, 0.5f, 1.0f);
		TweenAlpha.Begin(battleResultControl.ArcaneOut.gameObject, 0.5f, 1.0f);
		iTween.ScaleTo(battleResultControl.ArcaneIn.gameObject, iTween.Hash(
			"scale", Vector3.one,
			"time", 2.0f,
			"islocal", true,
			"easetype", iTween.EaseType.easeOutExpo
			));
		iTween.ScaleTo(battleResultControl.ArcaneOut.gameObject, iTween.Hash(
			"scale", Vector3.one,
			"time", 2.0f,
			"islocal", true,
			"easetype", iTween.EaseType.easeOutExpo
			));

		// After the entry tween, each branch starts its outcome effect, snaps the title to 1x and
		// grows it linearly to 1.1x over 2 seconds.
		if (battleResultControl.isDraw)
		{
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_3, Vector3.zero);
			battleResultControl.TitleDraw.transform.localScale = Vector3.one;
			iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash(
				"scale", Vector3.one * 1.1f,
				"time", 2.0f,
				"islocal", true,
				"easetype", iTween.EaseType.linear
				));
		}
		else if(isWin)
		{
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_1, Vector3.zero);
			battleResultControl.TitleWin.transform.localScale = Vector3.one;
			iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash(
				"scale", Vector3.one * 1.1f,
				"time", 2.0f,
				"islocal", true,
				"easetype", iTween.EaseType.linear
				));
		}
		else
		{
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_2, Vector3.zero);
			battleResultControl.TitleLose.transform.localScale = Vector3.one;
			iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash(
				"scale", Vector3.one * 1.1f,
				"time", 2.0f,
				"islocal", true,
				"easetype", iTween.EaseType.linear
				));
		}

		if (battleResultControl.resultMsgWindowFlag)
		{
			// Started as a separate coroutine and not awaited, so it runs alongside the remaining
			// result steps.
			StartCoroutine(battleResultControl.ShowSpecialResultInfo());
		}

		// Waiting 2 seconds lets the 2 second title and arcane tweens finish before any dialog
		// appears.
		yield return new WaitForSeconds(2.0f);

		if (needLottery)
		{
			// Polls each frame until the dialog's OnClose sets the flag, then releases the texture
			// loaded earlier and clears the stored path.
			var dialog = Wizard.Lottery.LotteryApplyDialog.Create(battleResultControl.ResultReporter.LotteryData);

			bool finishLotteryDialog = false;
			dialog.OnClose += () => { finishLotteryDialog = true; };

			while (!finishLotteryDialog)
			{
				yield return null;
			}

			Cute.Toolbox.ResourcesManager.RemoveAsset(_loadPath);
			_loadPath = string.Empty;
		}

		// When ShowRewardDialog returns true, the result waits frame by frame until isRewardWait
		// clears before finishing.
		if (ShowRewardDialog(battleResultControl, false))
		{
			// 報酬が未表示であれば表示
			while (battleResultControl.isRewardWait)
			{
				yield return null;
			}
		}

		// リザルトが完了したことを知らせる
		battleResultControl.FinishResult();

		// 元の部屋に戻る
		returnRoom();
	}

	/// <summary>
	/// Ends the battle by one of three paths: a replay returns to its stored scene, a spectator
	/// waits for the next battle count, and a player returns to the room.
	/// </summary>
	private void returnRoom()
	{
		if (GameMgr.GetIns().IsWatchBattle)
		{
			if (GameMgr.GetIns().IsReplayBattle)
			{
				// BattleEnd runs as a coroutine on UIManager; its callback then switches to the
				// scene and parameters stored in ReplayBattleInfo.
				UIManager.GetInstance().StartCoroutine(GameMgr.GetIns().GetBattleCtrl().BattleEnd(
					() => 
					{
						UIManager.ViewScene viewSceneId = Wizard.Data.ReplayBattleInfo.ReplayEndBackScene;
						UIManager.ChangeViewSceneParam param = Wizard.Data.ReplayBattleInfo.ReplayEndBackSceneParam;
						UIManager.GetInstance().ChangeViewScene(viewSceneId, param);
					}
				));
				return;
			}
			// watching
			var ownCtrl = Wizard.RoomMatch.RoomBase.ConnectController.OwnCtrl as Wizard.RoomMatch.PlayerControllerForWatching;
			var oppoCtrl = Wizard.RoomMatch.RoomBase.ConnectController.OppoCtrl as Wizard.RoomMatch.PlayerControllerForWatching;
			ownCtrl.ResetWatchHandler();
			oppoCtrl.ResetWatchHandler();
			StartCoroutine(StartCheckState(ownCtrl, oppoCtrl));
		}
		else
		{
			try
			{
				// The battle count rises before BattleEnd; if anything here throws, the catch
				// rebuilds the room and repeats the increment in its callback.
				Wizard.RoomMatch.RoomBase.ConnectController.TotalBattleNum++;
				GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.Room);
			}
			catch (System.Exception)
			{
				// Recovery path: mode comes from is_owner, rule and watch permissions from saved
				// prefs, and room id, format and convention from BattleRecoveryInfo. The callback
				// restores the opponent viewer id and flags the room as recovered once BattleEnd
				// completes.
				PrepareRoom(Wizard.Data.BattleRecoveryInfo.is_owner ? Wizard.RoomMatch.RoomConnectController.eMODE.OWNER : Wizard.RoomMatch.RoomConnectController.eMODE.VISITOR,
														  (Wizard.RoomMatch.RoomConnectController.eRule)Wizard.PlayerPrefsWrapper.GetValue(Wizard.PlayerPrefsWrapper.ROOM_MATCH_RULE),
														  Wizard.Data.BattleRecoveryInfo.roomId,
														  Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.ROOM_MATCH_FRIEND_WATCH_PERMIT),
														  Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.ROOM_MATCH_GUILD_WATCH_PERMIT),
														  Wizard.Data.BattleRecoveryInfo._format,
														  Wizard.Data.BattleRecoveryInfo.ConventionInfo,
														  () => {
														  	Wizard.RoomMatch.RoomBase.OnAlreadySetup();
														  	Wizard.RoomMatch.RoomBase.ConnectController.TotalBattleNum++;
														  	Wizard.RoomMatch.RoomBase.ConnectController.OppoCtrl.Target.ViewerId = Wizard.Data.BattleRecoveryInfo.opponent_viewer_id;
														  	GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.Room, () => {
														  		Wizard.RoomMatch.RoomBase.GetInstance().isRecoveryRoom = true;
														  	});
														  }
														);
			}
		}
	}

	/// <summary>
	/// Builds a fresh RoomConnectController from the given settings behind a loading indicator,
	/// then closes the indicator and invokes the callback. Turn selection and the saved display
	/// room id are applied only when conventionInfo is not null.
	/// </summary>
	public void PrepareRoom(Wizard.RoomMatch.RoomConnectController.eMODE mode, Wizard.RoomMatch.RoomConnectController.eRule rule, string roomId, bool isPermitFriendWatch, bool isPermitGuildWatch, Wizard.Format format, ConventionInfo conventionInfo, System.Action callback)
	{
		UIManager.GetInstance().createInSceneCenterLoading(true, false, true, null);

		var initParam = new Wizard.RoomMatch.RoomConnectController.InitializeParameter(mode, rule, roomId, format);
		initParam.IsPermitFriendWatch = isPermitFriendWatch;
		initParam.IsPermitGuildWatch = isPermitGuildWatch;
		initParam.ConventionInfo = conventionInfo;
		if (conventionInfo != null)
		{
			initParam.IsEnableTurnSelect = conventionInfo.IsSelectableTurn;
		}

		var connectController = new Wizard.RoomMatch.RoomConnectController(initParam);
		connectController.InitPlayerController();
		connectController.IsEnableGuildInviteButton = Wizard.Data.BattleRecoveryInfo.IsEnableGuildInviteButton;
		if (conventionInfo != null)
		{
			connectController.DisplayRoomID = Wizard.PlayerPrefsWrapper.GetValue(Wizard.PlayerPrefsWrapper.ROOM_MATCH_DISPLAY_ID);
		}

		UIManager.GetInstance().closeInSceneCenterLoading(true, false);
		callback();
	}

	private IEnumerator StartCheckState(Wizard.RoomMatch.PlayerControllerForWatching pcontroller, Wizard.RoomMatch.PlayerControllerForWatching ocontroller)
	{
		// Waits while no controller exists or the watched count still equals the battle count.
		// Example: watch 3 and total 3 keeps waiting; when total becomes 4 the loop exits and
		// watch is set to 4.
		while (Wizard.RoomMatch.RoomBase.ConnectController == null || Wizard.RoomMatch.RoomBase.ConnectController.TotalWatchBattleNum == Wizard.RoomMatch.RoomBase.ConnectController.TotalBattleNum)
		{
			yield return null;
		}
		//残りの対戦数と1ゲーム目の前の対戦数を合わせる
		Wizard.RoomMatch.RoomBase.ConnectController.TotalWatchBattleNum = Wizard.RoomMatch.RoomBase.ConnectController.TotalBattleNum;

		//戻り後、受け取ったバトルイベントを反映させる（遅延対策）
		pcontroller.ResetReceiveEvent();
		ocontroller.ResetReceiveEvent();

		// Only after the counts are synced and the received events are reset does the spectator
		// return to the room scene.
		GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.Room);
	}

	#endregion
}
