/*
 * Decides what the story battle result screen offers after a win or loss. Setup must run before
 * Show: it records the outcome and adds this battle's loss to the per-story loss count read at
 * construction. From that it either wires the result buttons at once or, when the count reaches 2
 * on an uncleared, non-tutorial story, holds them back behind a deck rental offer. Show then
 * either slides the button grid in or waits for reward dialogs and opens the rental confirmation.
 * The rental path moves between that confirmation and a prebuilt deck list until a deck is chosen
 * or the offer is declined. Data.StoryInfo.IsPreBuildDeck is the shared flag each of these steps
 * checks.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Cute;

public class StoryNextSceneSelector : INextSceneSelector {
    /// <summary>
    /// Result screen whose buttons, coroutines and reward-wait flag this class drives.
    /// </summary>
    BattleResultNewControl m_battleResultNewControl;
    /// <summary>
    /// Losses needed, counting the current one, before the rental offer appears: a stored count of
    /// 1 plus this loss gives 2 and triggers it.
    /// </summary>
    const int			BUILD_DECK_RENTAL_LOSE_COUNT = 2;
    /// <summary>
    /// 編成済みデッキがメンテナンス中だったときのダイアログの深度
    /// </summary>
    const int BUILD_DECK_MAINTENANCE_DIALOG_PANEL_DEPTH = 100;
    /// <summary>
    /// ダイアログを開くまでの間隔
    /// </summary>
    const float INTERVAL_OPEN_DIALOG = 0.1f;

    /// <summary>
    /// Set only by Setup and read by Show to pick the rental path over the plain button animation.
    /// </summary>
    bool _isEnableBuildDeckRental;
    bool _isWin;
    /// <summary>
    /// Its MonoBehaviour runs the coroutine that fetches the prebuilt deck list.
    /// </summary>
    GameObject _gameObject;
    /// <summary>
    /// Snapshot of the stored count taken in the constructor; Setup adds this battle's loss to it
    /// without writing it back.
    /// </summary>
    int _loseCount;

    public StoryNextSceneSelector(BattleResultNewControl battleResultControl) {
        m_battleResultNewControl = battleResultControl;
        _loseCount = GetDeckRentalLoseCount();
    }

    /// <summary>
    /// The key joins the lose-count prefix with the currently selected story id, so each story
    /// keeps its own count, and it is rebuilt on every access, so it follows whichever story is
    /// selected at that moment.
    /// </summary>
    static KeyValuePair<string, int> DeckRentalPlayerPrefsKey {
		get {
			return new KeyValuePair<string, int>(PlayerPrefsWrapper.STORY_BATTLE_LOSE_COUNT + AreaSelectUI._selectStoryId, 0);
		}
	}

    public static int GetDeckRentalLoseCount() {
        return PlayerPrefsWrapper.GetValue(DeckRentalPlayerPrefsKey);
    }
    /// <summary>
    /// Called with 0 when the rental offer is declined, which restarts the count for this story.
    /// </summary>
    public static void SetDeckRentalLoseCount(int loseCount) {
        PlayerPrefsWrapper.SetValue(DeckRentalPlayerPrefsKey, loseCount);
    }

    public void Setup(bool isWin, GameObject gameObject) {
        _isWin = isWin;
        _gameObject = gameObject;
        // Stores the previous battle's deck kind before a loss clears it, so these two steps must
        // stay in this order.
        AreaSelectUI.LastBattleIsPreBuildDeck = Data.StoryInfo.IsPreBuildDeck;

        if (!isWin) {
            Data.StoryInfo.IsPreBuildDeck = false;
        }

		// Stays 0 on a win or on a story not eligible for rental, so the check below fails there.
		// Example: a stored count of 1 plus a loss gives 2, which meets the limit; a stored count
		// of 0 gives 1, and the result buttons are wired right away.
		int resultLoseCount = 0;
		// そのストーリーのレンタル対象フラグ
		if (this.IsEnableBuildDeckRentalStory() && isWin == false) {
			resultLoseCount = this._loseCount + 1;
		}

		// 条件チェック
		if (this.IsEnableBuildDeckRentalStory() && resultLoseCount >= BUILD_DECK_RENTAL_LOSE_COUNT) {
			// The result buttons stay unwired here; DeckRentalFinish wires them once the offer is
			// declined.
			this._isEnableBuildDeckRental = true;
		}
		else {
			//レンタル対象ストーリーではない場合、クリア判定後結果画面表示
			ShowResult(isWin);
		}
    }

    /// <summary>
    /// Rewires the mission, home and retry buttons for the outcome; the home and retry handlers are
    /// cleared first so that calling this again does not stack them.
    /// </summary>
    private void ShowResult(bool isWin) {
        m_battleResultNewControl.MissionBtnObj.labels[0].text = Data.SystemText.Get("Battle_0200");
        m_battleResultNewControl.MissionBtnObj.buttons[0].onClick.Clear();
        m_battleResultNewControl.MissionBtnObj.buttons[0].onClick.Add(
            new EventDelegate(() => {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
                UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);
                var task = GameMgr.GetIns().GetMissionInfoTask();
                task.SetParameter();
                // The mission list is built whatever result code comes back; failures also reach
                // the BaseTask handlers passed here.
                m_battleResultNewControl.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, delegate (NetworkTask.ResultCode error) {
                    m_battleResultNewControl.CreateMissionList();
                }, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, true));
            })
        );

        m_battleResultNewControl.HomeBtnObj.buttons[0].onClick.Clear();
        m_battleResultNewControl.RetryBtnObj.buttons[0].onClick.Clear();
        // A win hides home and turns retry into the button that ends the battle toward the
        // scenario view.
        if (isWin) {
            m_battleResultNewControl.HomeBtnObj.gameObject.SetActive(false);
            m_battleResultNewControl.RetryBtnObj.labels[0].text = Data.SystemText.Get("Story_0004");
            m_battleResultNewControl.RetryBtnObj.buttons[0].onClick.Add(
                new EventDelegate(() => {
                    AreaSelectUI.CheckAndReturnCharaID();
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
                    if (isWin) {
                        GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.Scenario, null);
                    }
                    AreaSelectUI._selectStoryEmotionType = 0;
                    AreaSelectUI._selectStoryEnemyEmotionType = 0;
                })
            );
        } else {
            m_battleResultNewControl.HomeBtnObj.labels[0].text = Data.SystemText.Get("Story_0002");
            m_battleResultNewControl.HomeBtnObj.buttons[0].onClick.Add(
                new EventDelegate(() => {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL_TRANS);
                    GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.AreaSelect, null);
                    AreaSelectUI._selectStoryEmotionType = 0;
                    AreaSelectUI._selectStoryEnemyEmotionType = 0;
                })
            );
            m_battleResultNewControl.RetryBtnObj.labels[0].text = Data.SystemText.Get("Battle_0204");
            m_battleResultNewControl.RetryBtnObj.buttons[0].onClick.Add(
                new EventDelegate(() => {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
                    // Class tutorial retries restart the same story battle directly; other stories
                    // reopen deck selection first.
                    if (AreaSelectUI.IsClassTutorial)
                    {
                        var task = new StoryStartTask();
                        task.SetParameter(AreaSelectUI._selectStoryId);
                        TaskManager.GetInstance().StartStoryBattle(task, true);
                    }
                    else
                    {
                        ShowDeckSelectDialog();
                    }
                })
            );
        }
    }

    /// <summary>
    /// Confirm leads to the prebuilt deck list, while cancel and closing without a choice both end
    /// the offer.
    /// </summary>
    private void ShowDeckRentalConfirmDialog() {
        var sysText = Data.SystemText;
        var dialogBase = UIManager.GetInstance().CreateConfirmationDialog(sysText.Get("Story_0054"));
        dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn) ;
		dialogBase.SetTitleLabel(sysText.Get("Story_0053"));
		dialogBase.SetButtonText(sysText.Get("Story_0055"), sysText.Get("Common_0005"), null);

        dialogBase.onPushButton1 = () => {
            ShowBuildDeckSelectDialog();
        };

        dialogBase.onPushButton2 = () => {
            this.DeckRentalFinish();
        };

        dialogBase.onCloseWithoutSelect = () => {
            this.DeckRentalFinish();
        };
    }

    /// <summary>
    /// 勧誘を拒否もしくはバック時に呼ばれる結果表示の処理
    /// </summary>
    private void DeckRentalFinish()
    {
        // デッキをセットしない（デフォルトデッキでバトル）
        if (!Data.StoryInfo.IsPreBuildDeck) {
            // Reached only while no prebuilt deck was chosen: the count resets, the buttons are
            // wired and the grid slides in, because Show skipped that animation on the rental
            // path.
            SetDeckRentalLoseCount(0);
            this.ShowResult(this._isWin);
            ResultMenuAppearAnimation();
        }
	}

    /// <summary>
    /// デッキ選択画面表示
    /// </summary>
    private void ShowDeckSelectDialog() {
        // Marks the battle as a story battle, then opens the deck selector limited to the
        // chapter's available classes.
        GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.STORY;
        var chapterData = AreaSelectUtility.GetStoryDetailData(AreaSelectUI._selectCharaId, AreaSelectUI._selectChapter);
        AreaSelectUI.CreateDeckSelectForStory(OnSelectDeck, chapterData.story_id, chapterData.AvailableDeckClassList, true, true);
    }

    /// <summary>
    /// デッキ選択時処理
    /// </summary>
    /// <param name="deck"></param>
    private void OnSelectDeck(DeckData deck) {
        // Copies whether the chosen deck is prebuilt into the shared story flag.
        void OnDeckSelectEnd(DeckData deckData, bool isBattle) {
            Data.StoryInfo.IsPreBuildDeck = deckData.IsPreBuildDeck;
        }
        deckSelectEnd.OnSelectDeckWithConfirmAction(deck, OnDeckSelectEnd);
    }

    /// <summary>
    /// デッキレンタルの対象ストーリーか
    /// </summary>
    private bool IsEnableBuildDeckRentalStory() {
        // Class tutorials and already cleared chapters never get the rental offer; every other
        // story does.
        if (AreaSelectUI.IsClassTutorial) {
            return false ;
        }

        var chapterData = AreaSelectUtility.GetStoryDetailData(AreaSelectUI._selectCharaId, AreaSelectUI._selectChapter);
		if (chapterData.ClearStatus == AreaSelectUI.ChapterClearStatus.Cleared) {
			return false;
		}

        return true ;
    }
    /// <summary>
    /// デッキ編成選択画面の表示
    /// </summary>
    private void ShowBuildDeckSelectDialog() {
        // Fetches the story's prebuilt decks, and the callback opens the list from the task's
        // BuildDeckList.
        StoryDeckListTask deckListTask = new StoryDeckListTask();
        deckListTask.SetParameter(AreaSelectUI._selectStoryId);
        _gameObject.GetComponent<MonoBehaviour>().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(deckListTask,
            delegate (Cute.NetworkTask.ResultCode code) {
                ShowBuildDeckDialog(deckListTask);
            }));
    }

    /// <summary>
    /// デッキ編成選択画面の表示
    /// </summary>
    private void ShowBuildDeckDialog(StoryDeckListTask task) {
        GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.STORY;

        var sysText = Data.SystemText;
        // The dialog takes groups of decks, so the fetched list is wrapped as a single group.
        var deckList = new List<List<DeckData>> { task.BuildDeckList };
		DialogBase dialog = UIManager.GetInstance().CreateDeckDialogDeckList(
			deckList,
			false,
			sysText.Get("Story_0056"),
			OnSelectBuildDeck,
			false,
			false,
			false,
			null,
			null,
			true,
			Format.Max,
			false,
			true);
		dialog.SetTitleLabel(sysText.Get("Story_0018"));
        // 編成済みデッキを選択っぽい表示になっているが、実際は使われていないデフォルトデッキのままなので初期化する
        Data.StoryInfo.IsPreBuildDeck = false;

        // Closing without a pick returns to the rental confirmation unless a deck was taken in the
        // meantime.
        dialog.onCloseWithoutSelect = () => {
            this.OnBuildDeckSelectUIFinish();
        };
    }

    /// <summary>
    /// 選択しなかったときのダイアログを閉じた時に呼ばれる
    /// 有効なときは何もしない
    /// </summary>
    private void OnBuildDeckSelectUIFinish() {
        if (!Data.StoryInfo.IsPreBuildDeck) {
            // ダイアログを出す
            ShowDeckRentalConfirmDialog();
        }
    }

    /// <summary>
    /// 編成済みデッキの選択時処理
    /// </summary>
    /// <param name="deck"></param>
    private void OnSelectBuildDeck(DeckData deck) {
        // 「メンテナンス中だった場合は、ボタン操作を行うことができず」
        if (deck.IsMaintenanceDeck) {
            // A deck under maintenance is not used: only a close-only notice opens, at the panel
            // depth set by the constant, and the flag stays unset.
            var sysText = Data.SystemText;
            var dialog = UIManager.GetInstance().CreateConfirmationDialog(sysText.Get("Story_0060"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            dialog.SetTitleLabel(sysText.Get("System_0022"));
            dialog.SetPanelDepth(BUILD_DECK_MAINTENANCE_DIALOG_PANEL_DEPTH);
        } else {
            // Other decks go through a confirmation whose callback marks the story as using a
            // prebuilt deck.
            deckSelectEnd.OnSelectDeckWithConfirmAction(deck, OnBuildDeckUseDecide);
        }
    }

    /// <summary>
    /// 編成済みデッキを選択する処理
    /// </summary>
    /// <param name="deck"></param>
    /// <param name="isBattleEnd"></param>
    private void OnBuildDeckUseDecide(DeckData deck, bool isBattleEnd) {
        // Once set, OnBuildDeckSelectUIFinish and DeckRentalFinish do nothing, so the offer ends
        // here.
        Data.StoryInfo.IsPreBuildDeck = true;
    }

    /// <summary>
    /// リザルトクエを表示し終わって、レンタル表示をするまで待つ
    /// </summary>
    private System.Collections.IEnumerator ShowRentalDeckCoroutine() {
        // Gives the result screen half a second, then waits frame by frame while the reward flag
        // is up; the extra 0.1 s pause applies only if a reward dialog was actually waited on.
        yield return new WaitForSeconds(0.5f);
        bool isWaitRewardDialog = m_battleResultNewControl.isRewardWait;
        while (m_battleResultNewControl.isRewardWait) {
            yield return null;
        }
        if (isWaitRewardDialog) {
            // アイテム報酬ダイアログが表示されていた場合は下記処理を少し遅延させる
            yield return new WaitForSeconds(INTERVAL_OPEN_DIALOG);
        }

        ShowDeckRentalConfirmDialog();
    }

    public void Show() {
        if (_isEnableBuildDeckRental) {
            // The result screen runs the coroutine, so it stops if that object is destroyed or
            // deactivated.
            m_battleResultNewControl.StartCoroutine(ShowRentalDeckCoroutine());
        } else {
            ResultMenuAppearAnimation();
        }
    }

    private void ResultMenuAppearAnimation() {
        // Slides the button grid to its stored default local position over 0.5 s with an
        // exponential ease-out.
        iTween.MoveTo(m_battleResultNewControl.ButtonGrid.gameObject, iTween.Hash("position", m_battleResultNewControl.DefaultPosDict["ButtonGrid"], "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
    }
}
