/*
 * Handles what happens after the player picks a deck: it checks the deck, shows the confirmation
 * or warning dialog that fits the current battle mode, and on confirmation hands off to that
 * mode's start routine. OnSelectDeck and OnSelectDeckWithConfirmAction route each selection. An
 * empty deck opens the deck creation menu, an unusable deck opens a warning dialog, a story deck
 * opens a coroutine dialog that can offer a voice download, and any other deck goes to
 * CompleteDeckDialog. The confirm handlers write the chosen deck into the shared DataMgr
 * singleton, Data.CurrentFormat and AreaSelectUI statics, then change scene or end the running
 * battle. The OnConfirmed event fires last.
 */
using System;
using System.Collections;
using UnityEngine;
using Wizard;
using Wizard.DeckCardEdit;
using Wizard.RoomMatch;

/// <summary>
/// Every member is static, so callers use it without an instance, and coroutines have to be started
/// on UIManager.
/// </summary>
public class deckSelectEnd
{
	/// <summary>
	/// デッキ決定ダイアログプレハブのパス
	/// </summary>
	private const string DECK_DECISION_PATH = "UI/DeckList/DeckDecision";
	/// <summary>
	/// Loaded only for the normal colosseum final stage, where it replaces the standard dialog
	/// body.
	/// </summary>
	private const string DECK_DECISION_COLOSSEUM_FINAL_PATH = "UI/DeckList/DeckDecisionColosseumFinal";

	/// <summary>
	/// デッキ選択確定時に呼ばれるコールバック
	/// </summary>
	public static event System.Action<int, bool, bool> OnConfirmed;

    /// <summary>
    /// デッキ選択ダイアログのパネル深度
    /// </summary>
    private const int DECK_SELECT_DIALOG_PANEL_DEPTH = 15;

    /// <summary>
    /// デッキメンテナンスダイアログのパネル深度
    /// </summary>
    private const int BUILD_DECK_MAINTENANCE_DIALOG_PANEL_DEPTH = 100;

	/// <summary>
	/// Writes the chosen deck into DataMgr for practice. If a battle is running, it ends it and
	/// restarts practice against the same AI opponent; otherwise it opens class selection.
	/// </summary>
	public static void PracticeDeckSelectEnd(DeckData deck, bool isBattleEnd)
	{
		// Captured by the closure below so the enemy character id from before BattleEnd can be
		// written back afterwards.
		int EnemyCharaOld = 0;

		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		// 練習モードはこのタイミングでPlayerCharaId、Deckを配置
		var mgr = GameMgr.GetIns().GetDataMgr();
		mgr.Load();// Loadしないと上書きされる事がある
		mgr.SetSelectDeckId(deck.GetDeckID());
		mgr.SetPlayerCharaIdBySkinId(deck.GetSkinId(false));		// CharaCard画像のためにも先にやっておく
		mgr.SetCurrentDeckData(deck.GetCardIdList());
        mgr.SetPlayerSleeveId(deck.GetDeckSleeveID());
		// Practice always sets the same fixed enemy sleeve id, whatever deck is chosen.
		mgr.SetEnemySleeveId(3000011L);
        mgr.SetSelectDefDeck(deck.IsDefaultDeck());
		mgr.SetSelectDeckFormat(deck.Format);

        // デフォルトデッキ選択時はフォーマットを変更しない
        if (!deck.IsDefaultDeck())
        {
            Data.CurrentFormat = deck.Format;
        }

        DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();

		if (isBattleEnd)  {
			// バトル終了ならバトルを終了して必要情報を更新してバトルモードに戻る
			dataMgr.Load();
			// Read after the reload so it holds the stored value before BattleEnd runs, because
			// BattleEnd may change it.
			EnemyCharaOld = dataMgr.GetEnemyCharaId();
			GameMgr.GetIns().GetSoundMgr().StopAllBGM(0.5f);

			// The order is fade out, run BattleEnd as a coroutine, then in its callback fade in,
			// rebuild the enemy state, send the practice start request and switch to the Battle
			// scene.
			UIManager.GetInstance().CreatFadeClose(delegate{
				UIManager.GetInstance().StartCoroutine (BattleMgrBase.GetIns().GetBattleControl().BattleEnd (()=>{
					UIManager.GetInstance().CreatFadeOpen(null);

					var mgrL = GameMgr.GetIns().GetDataMgr();

					// バトル終了処理で変更されたEnemyCharaIdをリセット
					mgrL.SetEnemyCharaId(EnemyCharaOld);

					// The enemy deck is rebuilt from the AI parameters stored on DataMgr, so the
					// restarted battle uses the same difficulty, logic level, life, deck, style
					// and emotes as before.
					mgrL.SetCurrentEnemyDeckDataFromAIDeck(
						mgrL.GetEnemyClassId(),
						mgrL.m_EnemyAIDifficulty,
						mgrL.m_EnemyAILogicLevel,
						mgrL.m_EnemyAIMaxLife,
						mgrL.m_EnemyAIDeckId,
						mgrL.m_EnemyAIStyleId,
						mgrL.m_EnemyAIEmoteId,
						mgrL.m_EnemyAIUseInnerEmote
					);

					// Runs after the enemy deck is set, so the class data loaded matches the
					// restored enemy.
					mgrL.LoadEnemyClassData();


					// 通信開始->通信終了後 バトル開始
					Wizard.PracticeStartTask task = new Wizard.PracticeStartTask();
					// The switch to the Battle scene happens only in the connection callback, so
					// the battle opens after the practice start request has finished.
					UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (ret)=>{
						UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
						param.IsShow_CardIntroduction = true;	// カードの解説表示する
						UIManager.GetInstance ().ChangeViewScene (UIManager.ViewScene.Battle, param);
						return;
					}, null, null, true, false, true));
					return;
				}));
				return;
			});
		}
		else  {
			UIManager.GetInstance ().ChangeViewScene (UIManager.ViewScene.ClassSelectionPage, null);
		}
	}

	/// <summary>
	/// デッキを最後に選択した形式を保存する
	/// VSNPCの時などはデフォルトデッキを選択する場合がある
	/// </summary>
	/// <param name="deckId"></param>
	/// <param name="isDefaultDeck"></param>
	/// <param name="format"></param>
	/// <param name="isAllFormat"></param>
	public static void SaveLastSelectDeck(int deckId, bool isDefaultDeck, Format format, bool isAllFormat)
	{
		// 保持対象でなければスキップ
		if (!FormatBehaviorManager.GetDefaultBehaviour(format).IsSavableLastSelectDeck)
		{
			// When the format's behaviour does not allow saving, no PlayerPrefs key is written,
			// not even the last selected format.
			return;
		}

        // 全フォーマット時はデフォルトデッキの選択を保持しない
        if (isAllFormat)
        {
            // In all-format mode only a default deck is skipped; a custom deck is still recorded
            // under its own format.
            if (isDefaultDeck)
            {
                return;
            }
        }

        // ローテ
        if (format == Format.Rotation)
        {
            // Rotation and Unlimited store both the default-deck flag and the deck id, so a
            // default deck can be restored later.
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.LAST_SELECT_IS_DEFDECK_ROTATION, isDefaultDeck);
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_SELECT_DECK_ID_ROTATION, deckId);
        }
        //アンリミ
        else if (format == Format.Unlimited)
        {
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.LAST_SELECT_IS_DEFDECK_UNLIMITED, isDefaultDeck);
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_SELECT_DECK_ID_UNLIMITED, deckId);
        }
        //プレ
        else if (format == Format.PreRotation)
        {
            // PreRotation stores only the id. Any other savable format skips the per-format keys
            // but still reaches the last-format write below.
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_SELECT_DECK_ID_PRE_ROTATION, deckId);
        }

        // 最後に選択したフォーマットとしてこれを記録
		PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_SELECT_DECK_FORMAT, (int)format);
    }

	/// <summary>
	/// デッキ選択時にデッキを破棄した場合などにデフォルト値(デッキID:-1)に強制的に戻したい場合利用
	/// </summary>
	/// <param name="format"></param>
	public static void ClearLastSelectDeck(Format format)
	{
        // ローテ
        if (format == Format.Rotation)
        {
            // Only Rotation and Unlimited are reset to id -1 and not-default. PreRotation and
            // other formats are left unchanged.
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.LAST_SELECT_IS_DEFDECK_ROTATION, false);
            // ローカルに保存してあるぶんはハードリセットしておく
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_SELECT_DECK_ID_ROTATION, -1);
        }
        //アンリミ
        else if (format == Format.Unlimited)
        {
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.LAST_SELECT_IS_DEFDECK_UNLIMITED, false);
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_SELECT_DECK_ID_UNLIMITED, -1);
        }
    }

	/// <summary>
	/// Writes the chosen deck into DataMgr for story mode, updates the AreaSelectUI story selection
	/// and hands a StoryStartTask for the selected story to TaskManager.
	/// </summary>
	public static void StoryDeckSelectEnd(DeckData deck, bool isBattleEnd)
	{
		var dataMgr = GameMgr.GetIns().GetDataMgr();
		dataMgr.SetSelectDeckId(deck.GetDeckID());
		dataMgr.SetPlayerCharaIdBySkinId(deck.GetSkinId(true));
		dataMgr.SetCurrentDeckData(deck.GetCardIdList());
        dataMgr.SetPlayerSleeveId(deck.GetDeckSleeveID());
		dataMgr.SetSelectDefDeck(deck.IsDefaultDeck());
		dataMgr.SetSelectDeckFormat(deck.Format);

        // デフォルトデッキ以外を選択した場合のみ、現在のFormatを更新する
        if (!deck.IsDefaultDeck() && (deck.Format != Format.Max))
        {
            // Format.Max is excluded, so it never becomes the current format even for a custom
            // deck.
            Data.CurrentFormat = deck.Format;
        }

        // ストーリー開始処理
		AreaSelectUI.CheckAndOverrideCharaID(false, deck.GetDeckClassID());
		AreaSelectUI._selectStoryDeckId = deck.GetDeckID();
		GameMgr.GetIns().GetDataMgr().Load();		// Loadしないと上書きされる事がある
		var task = new StoryStartTask();
		// The story id comes from the static AreaSelectUI selection, which must be set before this
		// runs.
		task.SetParameter(AreaSelectUI._selectStoryId);
		// isBattleEnd is passed on unchanged, so TaskManager decides how to start the story battle
		// from inside or outside a battle.
		TaskManager.GetInstance().StartStoryBattle(task, isBattleEnd);
	}

	// フリー・ランクバトルのデッキ選択からの遷移は開始処理のタスクが違うだけのためラップして呼ぶ
	public static void FreeAndRankMatchDeckSelectEnd(
		DeckData deck,
		bool isBattleEnd,
		bool notBlack = false,
		bool notCollider = false)
	{
		// Writes the deck into DataMgr, shows the matching overlay and starts the coroutine that
		// moves to the matching scene.
		var dataMgr = GameMgr.GetIns().GetDataMgr();

		// 使用不可能なデッキの時はダイアログを出して終了
		if (deck.IsDefaultDeck()) {
            // A default deck skips the IsUsable check entirely and is always accepted.
            dataMgr.SetSelectDeckId(deck.GetDeckID());						// フレンド対戦のためにここで配置
            dataMgr.SetPlayerCharaIdBySkinId(deck.GetSkinId(false));		// CharaCard画像のためにもここで先にやっておく
            dataMgr.SetCurrentDeckData(deck.GetCardIdList());
            dataMgr.SetPlayerSleeveId(deck.GetDeckSleeveID());				// カットイン描画に必要
            dataMgr.SetSelectDefDeck(true);
		}
		else {
			// An unusable custom deck shows the warning dialog and returns before any DataMgr
			// write, so the previous selection stays in DataMgr.
			if (!deck.IsUsable){
                NotUsableDeckDialog(deck);

				return;
			}
			else{
				dataMgr.SetSelectDeckId(deck.GetDeckID());						// フレンド対戦のためにここで配置
				dataMgr.SetPlayerCharaIdBySkinId(deck.GetSkinId(false));		// CharaCard画像のためにもここで先にやっておく
				dataMgr.SetCurrentDeckData(deck.GetCardIdList());
				dataMgr.SetPlayerSleeveId(deck.GetDeckSleeveID());				// カットイン描画に必要
				dataMgr.SetSelectDefDeck(false);
			}
		}
        // Reached on both accepted branches, so the format is stored for default and custom decks
        // alike.
        dataMgr.SetSelectDeckFormat(deck.Format);

        // マッチング中のローディング表示
        Wizard.ToolboxGame.UIManager.createInSceneLoadingMatching(notBlack, notCollider);
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
		// Run on UIManager because this class cannot host a coroutine itself.
		UIManager.GetInstance().StartCoroutine(ChangeMatchingScene(isBattleEnd));
	}

	// フリー・ランクバトルのデッキ選択からのマッチングシーン遷移コルーチン
	private static IEnumerator ChangeMatchingScene(bool isBattleEnd)
	{
		// 月またぎリセット対応
		yield return UIManager.GetInstance().StartCoroutine(MasterResetMonthTask.MasterReset());

		// Waits for the monthly master reset before choosing how to leave the current screen.
		if (isBattleEnd)
		{
			var phase = BattleMgrBase.GetIns().GetCurrentPhase();
			// During the main phase there is no scene change at all; only a trace log entry is
			// written.
			if (phase is Wizard.Battle.Phase.MainPhase)
			{
				// メインフェイズ中の場合は遷移せずにログのみ残す
				LocalLog.AccumulateTraceLog("Move Matching From deckSelectEnd");
			}
			else
			{
				// Free and rank battles both end up in the RankMatch view scene.
				GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.RankMatch, null);
			}
		}
		else
		{
			UIManager.GetInstance().ChangeViewScene (UIManager.ViewScene.RankMatch, null);
		}
	}

	/// <summary>
	/// デッキ選択確定ダイアログを表示（各バトルモードに応じたデッキ選択決定ダイアログ表示処理に処理を委譲する）
	/// </summary>
	/// <param name="deck">選択デッキ情報</param>
	public static void OnSelectDeck(DeckData deck)
	{
        var dataMgr = GameMgr.GetIns().GetDataMgr();
        // Here isBattleEnd means the battle type is free or rank. It is not whether the Battle
        // scene is showing, which OnSelectDeckWithConfirmAction works out separately.
        var isBattleEnd = (dataMgr.m_BattleType == DataMgr.BattleType.FREEBATTLE) || (dataMgr.m_BattleType == DataMgr.BattleType.RANKBATTLE);

        if (isBattleEnd)
        {
            System.Action<UICardList> cardListCustomize = null;

            // カード編集ボタンは、デフォルトデッキ・構築済みデッキ以外のみ表示する
            if (!deck.IsDefaultDeck() && !deck.IsPreBuildDeck)
            {
                // The card edit button goes only on custom decks. Tapping it moves to DeckCardEdit
                // and marks that screen as a battle retry.
                cardListCustomize = (uiCardList) =>
                {
                    // カード編集ボタンを表示する
                    uiCardList.SetEnableBlueButton(
                        true,
                        Data.SystemText.Get("Card_0007"),   // カード編集
                        () =>
                        {
                            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

                            ChangeViewSceneAndSetBattleRetry(UIManager.ViewScene.DeckCardEdit);
                        });
                };
            }

            // Both scene actions end the running battle first when the Battle scene is current.
            // The unusable-deck path also sets the retry flag.
            deckSelectEnd.OnSelectDeckWithConfirmAction(deck,
                onConfirmEvent: null,
                deckCreateChangeViewSceneAction: (viewScene) =>
                {
                    if (UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Battle))
                    {
                        GameMgr.GetIns().GetBattleCtrl().BattleEnd(viewScene, null);
                    }
                    else
                    {
                        UIManager.GetInstance().ChangeViewScene(viewScene, null);
                    }
                },
                cardListCustomize: cardListCustomize,
                unusableDeckChangeViewSceneAction: ChangeViewSceneAndSetBattleRetry
                );
        }
        else
        {
            // Other battle types use the defaults, so there is no card list customization and the
            // default scene changes are used.
            OnSelectDeckWithConfirmAction(deck, null);
        }
	}

	/// <summary>
	/// Moves to viewScene and, once there, marks the deck edit screen as a battle retry. The battle
	/// is ended first when it is still showing.
	/// </summary>
	private static void ChangeViewSceneAndSetBattleRetry(UIManager.ViewScene viewScene)
	{
        if (UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Battle))
        {
            // 終了処理をしてから画面遷移
            GameMgr.GetIns().GetBattleCtrl().BattleEnd(
                viewScene,
                SetBattleRetryForDeckCardEdit
                );
        }
        else
        {
            // 通常の画面遷移
            var param = new UIManager.ChangeViewSceneParam();
            // OnChange runs after the scene change, when the DeckCardEdit UI exists and can take
            // the retry flag.
            param.OnChange = SetBattleRetryForDeckCardEdit;
            UIManager.GetInstance().ChangeViewScene(viewScene, param);
        }
	}

	public static void SetBattleRetryForDeckCardEdit()
	{
		// デッキ編集画面ならバトルリトライとして扱う
		var uiMgr = UIManager.GetInstance();
		// Has no effect unless DeckCardEdit is the current scene.
		if (uiMgr.IsCurrentScene(UIManager.ViewScene.DeckCardEdit))
		{
			var uiDeckCardEdit = uiMgr.GetUiBaseOfCurrentScene() as DeckCardEditUI;
			uiDeckCardEdit.IsBattleRetry = true;
		}
	}

    /// <summary>
    /// デッキ選択して決定したときの共通処理を実行
    /// バトルタイプとデッキの状態に応じて確認ダイアログを表示する
    /// </summary>
    /// <param name="deck">選択デッキ情報</param>
    /// <param name="onConfirmEvent">バトルモードでの対戦決定時のイベント</param>
    /// <param name="deckCreateChangeViewSceneAction">デッキ作成時に遷移が必要な画面に対応するAction</param>
    /// <param name="unusableDeckChangeViewSceneAction">使用不可デッキの場合、デッキ変更時に遷移が必要な画面に対応するAction</param>
	public static void OnSelectDeckWithConfirmAction(DeckData deck, System.Action<DeckData, bool> onConfirmEvent, ConventionDeckList conventionDeckList = null, System.Action<CardDetailUI> cardDetailCustomize = null, System.Action<UICardList> cardListCustomize = null, System.Action<UIManager.ViewScene> deckCreateChangeViewSceneAction = null, System.Action<UIManager.ViewScene> unusableDeckChangeViewSceneAction = null)

    {
		// A null deck returns before any state is touched.
		if (deck == null) {
			return;
		}
		// The edit parameters are set before the battle-type check, so they change even when the
		// method then returns for BattleType.NONE.
		DeckCardEditUI.SetDeckEditParameter(deck, conventionDeckList);

		var dataMgr = GameMgr.GetIns().GetDataMgr();
		if (dataMgr.m_BattleType == DataMgr.BattleType.NONE) {
			// バトルタイプ未設定なら何もしない
			return;
		}

		// True only when the Battle scene is current. It is captured here and passed to every
		// later handler.
		bool isBattleEnd = UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Battle;
		if (deck.IsNoCard()) {
            // カードが0枚の場合はデッキ作成メニューを表示
            Wizard.Data.CurrentFormat = deck.Format;
            DeckCardEditUI.CurrentDeckId = deck.GetDeckID();
            DeckCreateMenuUI.ShowDeckCreateMenu(deck.Format, conventionDeckList, deckCreateChangeViewSceneAction);
        }
        // 使用不可のデッキの場合の除外処理
        else if (!deck.IsUsable)
        {
            // The unusable-deck dialog receives the caller's scene action, so a battle can be
            // ended before moving to deck edit.
            NotUsableDeckDialog(deck, unusableDeckChangeViewSceneAction);
        }
        else {
			// ストーリーでリソース情報を参照させたい
			if (dataMgr.m_BattleType == DataMgr.BattleType.STORY) {
				// Runs as a coroutine because the story dialog must wait for the temporary voice
				// download list.
				UIManager.GetInstance().StartCoroutine(OpenStoryDeckSelectConfirmDialogCoroutine(deck, isBattleEnd, onConfirmEvent, cardListCustomize));
			}
			else {
				CompleteDeckDialog(deck, isBattleEnd, onConfirmEvent, conventionDeckList, cardDetailCustomize, cardListCustomize);
			}
		}
	}

	/// <summary>
	/// Builds the standard confirmation dialog. Button 1 confirms and runs the mode's start
	/// routine; button 2 opens the card list while the dialog stays open.
	/// </summary>
	private static void CompleteDeckDialog(DeckData deck, bool isBattleEnd, System.Action<DeckData, bool> onConfirmEvent, ConventionDeckList conventionDeckList, System.Action<CardDetailUI> cardDetailCustomize = null, System.Action<UICardList> cardListCustomize = null)
	{
		SystemText text = Data.SystemText;
		var dia = UIManager.GetInstance().CreateDialogClose(false);
		dia.SetTitleLabel(text.Get("Dia_DeckSelect_001_Title"));
		dia.SetButtonText(text.Get("Common_0004"), text.Get("Card_0083"), null);
		dia.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
		// Button 1 has no click sound because the confirm handler plays its own sound for each
		// mode.
		dia.ClickSe_Btn1 = Se.TYPE.NONE;
		dia.SetPanelDepth(DECK_SELECT_DIALOG_PANEL_DEPTH);
		string deckName = deck.GetDeckName();
		DeckDecisionUI obj = UnityEngine.Object.Instantiate<DeckDecisionUI>(Cute.Toolbox.ResourcesManager.LoadObject<DeckDecisionUI>(DECK_DECISION_PATH, false, false));
		obj.Initialize(deck, conventionDeckList);
		obj.CardDetailCustomize = cardDetailCustomize;
		obj.CardListCustomize = cardListCustomize;
		dia.SetObj(obj.gameObject);
		dia.onPushButton2 = obj.OnClickCreateCardList;
		dia.ClickSe_Btn2 = Se.TYPE.SYS_BTN_DECIDE;
		dia.isNotCloseWindowButton2 = true;
		obj.DeckName = deckName;
		// The simple stage option is shown for the listed battle types. SEALED and any other type
		// keep the prefab's default.
		switch (GameMgr.GetIns().GetDataMgr().m_BattleType)
		{
		case DataMgr.BattleType.FREEBATTLE:
		case DataMgr.BattleType.RANKBATTLE:
		case DataMgr.BattleType.ROOMBATTLE:
		case DataMgr.BattleType.PRACTICE:
		case DataMgr.BattleType.ROOMTWOPICK:
        case DataMgr.BattleType.COLOSSEUM_NORMAL:
        case DataMgr.BattleType.COLOSSEUM_HOF:
        case DataMgr.BattleType.COLOSSEUM_WIND_FALL:
            obj.IsShowSimpleStageOption = true;
            break;
		case DataMgr.BattleType.SEALED:
			break;
		default:
			break;
		}

		if (GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.COLOSSEUM_NORMAL)
		{
			// The standard body is hidden for the normal colosseum. At the final stage it is moved
			// under the final prefab's parent, so it stays alive while the final prefab is what
			// the dialog shows.
			obj.gameObject.GetComponent<UIWidget> ().alpha = 0;
			// トーナメント決勝戦の場合は例外ダイアログ
			ArenaColosseum.eStageNo stageNo = Data.ArenaData.ColosseumData.GetStageNoFromRoundId(Data.ArenaData.ColosseumData.Round);
			if(stageNo == ArenaColosseum.eStageNo.FinalStage)
			{
				var obj_2 = UnityEngine.Object.Instantiate<DeckDecisionColosseum>(Cute.Toolbox.ResourcesManager.LoadObject<DeckDecisionColosseum>(DECK_DECISION_COLOSSEUM_FINAL_PATH, false, false));
				dia.SetObj(obj_2.gameObject);
				obj_2.Init(deck);
				obj.transform.SetParent(obj_2.transform.parent.transform);
			}
			else
			{
				// At other colosseum stages the dialog shows the deck confirmation text followed
				// by an extra message.
				string warningBodyMessage = text.Get ("Card_0006",deck.GetDeckName());
				warningBodyMessage += ("\n\n" + text.Get ("Colosseum_0081"));
				dia.SetText(warningBodyMessage, false);
			}
		}

		if (GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.ROOMBATTLE || GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.ROOMTWOPICK) {
			// Room modes store the dialog on RoomBase so room code can reach it while it is open.
			Wizard.RoomMatch.RoomBase.DeckConfirmDialog = dia;
        }

		// Order on confirm: the caller's event runs, button 1 is disabled against repeat taps, the
		// deck window closes, the mode's routine runs, and OnConfirmed fires last.
		dia.onPushButton1 = delegate
		{
			Cute.EventExtension.Call<DeckData, bool>(onConfirmEvent, deck, isBattleEnd);
			dia.button1.isEnabled = false;
			UIManager.GetInstance().closeDeckWindow();
			switch (GameMgr.GetIns().GetDataMgr().m_BattleType)
			{
			case DataMgr.BattleType.FREEBATTLE:
			case DataMgr.BattleType.RANKBATTLE:
				// Free and rank use the shared matching routine.
				FreeAndRankMatchDeckSelectEnd(deck, isBattleEnd);
				break;
			case DataMgr.BattleType.PRACTICE:
				PracticeDeckSelectEnd(deck, isBattleEnd);
				break;
			case DataMgr.BattleType.ROOMBATTLE:
            case DataMgr.BattleType.ROOMTWOPICK:
            case DataMgr.BattleType.COLOSSEUM_NORMAL:
            case DataMgr.BattleType.COLOSSEUM_HOF:
            case DataMgr.BattleType.COLOSSEUM_WIND_FALL:
                // Room and colosseum modes only play a sound here; what follows is left to
                // onConfirmEvent and OnConfirmed.
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				break;
            case DataMgr.BattleType.SEALED:
            default:
                break;
			}
			Cute.EventExtension.Call<int, bool, bool>(OnConfirmed, deck.GetDeckID(), deck.IsDefaultDeck(), isBattleEnd);
		};
	}

	/// <summary>
	/// Confirmation dialog for a multi-deck room, with no deck argument. Both the cancel button and
	/// closing the dialog without a choice call onCancel.
	/// </summary>
	public static void OnSelectDeckInMultiDeckRoom(System.Action onComplete, System.Action onCancel)
	{
		SystemText text = Data.SystemText;
		var dia = UIManager.GetInstance().CreateDialogClose(false);
		dia.SetTitleLabel(text.Get("Dia_DeckSelect_001_Title"));
		dia.SetButtonText(text.Get("Common_0004"), null, null);
		dia.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dia.ClickSe_Btn1 = Se.TYPE.NONE;
		dia.SetPanelDepth(DECK_SELECT_DIALOG_PANEL_DEPTH);
		DeckDecisionUI obj = UnityEngine.Object.Instantiate(Cute.Toolbox.ResourcesManager.LoadObject<DeckDecisionUI>(DECK_DECISION_PATH, false, false));
        dia.SetObj(obj.gameObject);
        obj.SetText(text.Get("RoomBattle_0091"));
        obj.IsShowSimpleStageOption = true;
        RoomBase.DeckConfirmDialog = dia;
        dia.onPushButton1 = () =>
        {
            dia.button1.isEnabled = false;
            UIManager.GetInstance().closeDeckWindow();
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            onComplete();
        };
        dia.onPushButton2 = () => onCancel();
        dia.onCloseWithoutSelect = () => onCancel();
    }
    /// <summary>
    /// Stores the class deck id, then waits for the temporary voice download list before building
    /// the dialog, so IsNeedTemporaryVoiceDownload below can be answered.
    /// </summary>
    private static IEnumerator OpenStoryDeckSelectConfirmDialogCoroutine(DeckData deck, bool isBattleEnd, System.Action<DeckData,bool> onConfirmEvent, System.Action<UICardList> cardListCustomize = null)
	{
		AreaSelectUI._selectClassDeckId = deck.GetDeckClassID();
		yield return UIManager.GetInstance().StartCoroutine(ScenarioUI.CreateTemporaryVoiceDownloadList(null));

		var dialog = UIManager.GetInstance().CreateDialogClose(false);
		dialog.SetPanelDepth(DECK_SELECT_DIALOG_PANEL_DEPTH);
		string deckName = deck.GetDeckName();
        DeckDecisionUI dialogObject = UnityEngine.Object.Instantiate(Cute.Toolbox.ResourcesManager.LoadObject<DeckDecisionUI>(DECK_DECISION_PATH, false, false));
        dialogObject.Initialize(deck, null);
        dialogObject.DeckName = deckName;
        dialogObject.CardListCustomize = cardListCustomize;
        dialog.SetObj(dialogObject.gameObject);
		// If a battle is running, the full story start runs and emotion overrides are applied.
		// Otherwise only the deck id, default flag and format are written to DataMgr.
		System.Action onDecideDeck = () =>
		{
			Cute.EventExtension.Call<DeckData, bool>(onConfirmEvent, deck, isBattleEnd);
			UIManager.GetInstance().closeDeckWindow();
			AreaSelectUI._selectClassDeckId = deck.GetDeckClassID();
			if (isBattleEnd) {
				StoryDeckSelectEnd(deck, isBattleEnd);

				StoryInfoData stryinfo = AreaSelectUtility.GetStoryDetailData(AreaSelectUI._selectCharaId, AreaSelectUI._selectChapter);
				// The overrides for the class deck id are read only when both the player and the
				// enemy override collections are non-empty.
				if (stryinfo.player_emotion_override.Count > 0 && stryinfo.enemy_emotion_override.Count > 0)
				{
					stryinfo.player_emotion_override.TryGetValue(AreaSelectUI._selectClassDeckId, out AreaSelectUI._selectStoryEmotionType);
					stryinfo.enemy_emotion_override.TryGetValue(AreaSelectUI._selectClassDeckId, out AreaSelectUI._selectStoryEnemyEmotionType);
				}
			}
			else {
				var dataMgr = GameMgr.GetIns().GetDataMgr();
				dataMgr.SetSelectDeckId(deck.GetDeckID());
				dataMgr.SetSelectDefDeck(deck.IsDefaultDeck());
				dataMgr.SetSelectDeckFormat(deck.Format);
			}
		};
		System.Action onDecideDeckWithSe = () =>
		{
			// The transition sound plays when a battle is ending, and the plain decide sound plays
			// otherwise.
			GameMgr.GetIns().GetSoundMgr().PlaySe(isBattleEnd ? Se.TYPE.SYS_BTN_DECIDE_TRANS : Se.TYPE.SYS_BTN_DECIDE);
			onDecideDeck();
		};
		SystemText text = Data.SystemText;
		// This branch appears only when voice playback is on and voice data still needs to be
		// downloaded.
		if (ScenarioUI.IsPlayVoice && ScenarioUI.IsNeedTemporaryVoiceDownload())
		{
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetTitleLabel(text.Get("Story_0069"));
			string idText;
			// Outside a battle there are two buttons and button 1 decides. During a battle there
			// are three: button 1 turns voice off and decides, and button 3 downloads the voice
			// data and then decides.
			if (!isBattleEnd)
			{
				idText = "Story_0065";
				dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
				dialog.SetButtonText(text.Get("Story_0068"), text.Get("Card_0083"), null);
				dialog.onPushButton1 = onDecideDeckWithSe;
			}
			else
			{
				idText = "Story_0070";
				dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn_GrayBtn_BlueBtn);
				dialog.SetButtonText(text.Get("Story_0066"), text.Get("Card_0083"), text.Get("Story_0067"));
				dialog.onPushButton1 = () =>
				{
					ScenarioUI.IsPlayVoice = false;
					onDecideDeckWithSe();
				};
				dialog.onPushButton3 = () =>
				{
					ScenarioUI.IsPlayVoice = true;
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
					UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);
					// Calls onDecideDeck without the sound because button 3 has already played it;
					// the loading overlay closes before the deck is decided.
					UIManager.GetInstance().StartCoroutine(ScenarioUI.DownloadTemporaryVoice(delegate
					{
						UIManager.GetInstance().closeInSceneCenterLoading(true, false);
						onDecideDeck();
					}));
				};
			}
			dialog.SetText(text.Get("Card_0006",deckName) + "\n\n" + text.Get(idText, ScenarioUI.GetTemporaryVoiceDownloadSizeText()), false);
			dialog.SetScrollViewActive(false);
			// The body text moves into the dialog itself, so the embedded deck object's text is
			// cleared to avoid showing it twice.
			dialogObject.SetText(string.Empty);
		}
		else
		{
			dialog.SetSize(DialogBase.Size.S);
			dialog.SetTitleLabel(text.Get("Dia_DeckSelect_001_Title"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
			dialog.SetButtonText(text.Get("Common_0004"), text.Get("Card_0083"), null);
			dialog.onPushButton1 = onDecideDeckWithSe;
		}
		// Shared by both branches: button 2 opens the card list and keeps the dialog open.
		dialog.onPushButton2 = dialogObject.OnClickCreateCardList;
		dialog.isNotCloseWindowButton2 = true;
		dialog.ClickSe_Btn1 = Se.TYPE.NONE;
		dialog.ClickSe_Btn2 = Se.TYPE.SYS_BTN_DECIDE;
		// Button 3 is silent because its handler plays its own sound.
		dialog.ClickSe_Btn3 = Se.TYPE.NONE;
    }

    /// <summary>
    /// 使用不可デッキの警告ダイアログ（デッキ編集画面への遷移を促す）
    /// </summary>
    /// <param name="title_id">ダイアログのタイトル文言のid</param>
    /// <param name="body_id">ダイアログの本文文言のid</param>
    /// <param name="inDeckFormat">デッキフォーマット</param>
    /// <param name="changeViewSceneAction">デッキ変更遷移時に遷移が必要な画面に対応するアクション</param>
    private static void UnusableDeckDialog(string title_id, string body_id, Format inDeckFormat, System.Action<UIManager.ViewScene> changeViewSceneAction)
    {
        var dia = UIManager.GetInstance().CreateDialogClose(false);
        dia.SetTitleLabel(Data.SystemText.Get(title_id));
        dia.SetText(Data.SystemText.Get(body_id), false);
        dia.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        dia.SetButtonText(Data.SystemText.Get("Dia_DeckSelect_002_Button"), null, null);

        dia.onPushButton1 = () =>
        {
            // During deck maintenance it shows the maintenance popup instead of moving to deck
            // edit.
            if (Data.MyPage.data != null && Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.DECK_MAINTENANCE))
            {
                // デッキメンテナンス中ならダイアログ表示
                Cute.Toolbox.NetworkManager.NetworkUI.OpenEachFunctionMaintenancePopUp(2019);
            }
            else
            {
                // デッキ編集画面へ遷移する
                UIManager.GetInstance().closeDeckWindow();
                // Without a caller action it does a plain scene change that also refreshes the
                // footer menu texture.
                if (changeViewSceneAction != null)
                {
                    changeViewSceneAction(UIManager.ViewScene.DeckCardEdit);
                }
                else
                {
                    var param = new UIManager.ChangeViewSceneParam();
                    param.IsUpdateFooterMenuTexture = true;
                    UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.DeckCardEdit, param);
                }
            }
        };
        dia.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;
        // Depth 100 puts this warning above the deck select dialog, which uses depth 15.
        dia.SetPanelDepth(BUILD_DECK_MAINTENANCE_DIALOG_PANEL_DEPTH);
    }

    /// <summary>
    /// 使用不可能なデッキのダイアログ
    /// </summary>
    /// <param name="deck">選択デッキ情報</param>
    /// <param name="changeViewSceneAction">デッキ変更時に画面を遷移する時に必要なAction</param>
    private static void NotUsableDeckDialog(DeckData deck, System.Action<UIManager.ViewScene> changeViewSceneAction = null)
    {
        // メンテナンス中のデッキ
        if (deck.IsMaintenanceDeck)
        {
            // A prebuilt deck under maintenance only gets an information dialog with a close
            // button, because it cannot be edited.
            if (deck.IsPreBuildDeck)
            {
                SystemText text = Data.SystemText;
                var dia = UIManager.GetInstance().CreateConfirmationDialog(text.Get("Story_0060"));
                dia.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
                dia.SetTitleLabel(text.Get("System_0022"));
                dia.SetPanelDepth(BUILD_DECK_MAINTENANCE_DIALOG_PANEL_DEPTH);
            }
            else
            {
                // デッキメンテナンスのため、デッキ編集へ促す
                UnusableDeckDialog("System_0022", "System_0039", deck.Format, changeViewSceneAction);
            }
        }
        else if (deck.IsFormatRestrictError)
        {
            // 非対応フォーマットによる使用不可
            UnusableDeckDialog("Dia_DeckSelect_004_Title", "Card_0192", deck.Format, changeViewSceneAction);
        }
        else if (deck.GetCardIdList().Count > 40)
        {
            // デッキのカード枚数超過
            UnusableDeckDialog("Dia_DeckSelect_003_Title", "Card_0140", deck.Format, changeViewSceneAction);
        }
        else
        {
            // その他の使用不可デッキ
            UnusableDeckDialog("Dia_DeckSelect_002_Title", "Card_0069", deck.Format, changeViewSceneAction);
        }
    }
}
