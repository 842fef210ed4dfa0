/*
 * Drives the colosseum entry panel on my page from the shared Wizard.Data.ArenaData.ColosseumData.
 * Awake gives the base class its cost root and the Resume, IsJoin and Init callbacks, and Init
 * greys or enables the entry button and fills the format, period, status and retry labels. A free
 * entry sends its network task from here, while a paid one goes through the attached
 * ColosseumEntryDialog. Both end in EntryTaskSuccess, which marks the player as joined. Two-pick
 * then moves straight to the colosseum scene; other rules open a deck picker whose choice flows
 * through FinalConfirmDialog into DeckSetAndMoveColosseum, which registers the deck and changes
 * scene.
 */
using System.Collections.Generic;
using static Cute.NetworkTask;
using static Cute.Toolbox;
using UnityEngine;
using Wizard;

/// <summary>
/// コロッセオエントリークラス
/// </summary>
public class ColosseumEntry : ArenaEntryBase
{
    /// <summary>
    /// 詳細ダイアログ生成プレハブ
    /// </summary>
    [SerializeField]
    private GameObject _detailPrefab;

    /// <summary>
    /// 詳細ダイアログ(BP表示)生成用プレハブ
    /// </summary>
    [SerializeField]
    private GameObject _detailTotalBpPrefab;

    /// <summary>
    /// マイページのアリーナ関連の共通処理を行うクラス
    /// </summary>
    [SerializeField] 
    private MyPageItemArena _myPageItemArena;

    /// <summary>
    /// チケットコストの親オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject _costRoot;

    /// <summary>
    /// エントリーステータス表示の親オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject _entryStatusRoot;

    /// <summary>
    /// エントリーステータス文言用ラベル
    /// </summary>
    [SerializeField]
    private UILabel _entryStatusLabel;

    /// <summary>
    /// エントリーボタン
    /// </summary>
    [SerializeField]
    private UIButton _entryButton;

    /// <summary>
    /// 形式文言用ラベル
    /// </summary>
    [SerializeField]
    private UILabel _formatLabel;

    /// <summary>
    /// 時間文言用ラベル
    /// </summary>
    [SerializeField]
    private UILabel _periodLabel;

    /// <summary>
    /// 自分の状態文言用ラベル
    /// </summary>
    [SerializeField]
    private UILabel _ownStatusLabel;

    /// <summary>
    /// 残り登録可能回数のラベル
    /// </summary>
    [SerializeField]
    private UILabel _retryNumberLabel;
    
    [SerializeField]
    public GameObject _freeEntryIcon;

    /// <summary>
    /// NGUI color markup used to tint status text; each use closes it with "[-]" so the tint stops
    /// after that text.
    /// </summary>
    private const string ORANGE_COLOR_CODE = "[fcd24a]";
    /// <summary>
    /// Local Y of the format label when the own-status label has text; FORMAT_LABEL_CENTER_Y is
    /// used when it is empty. InfoTextUpdate picks between them after it builds the status text.
    /// </summary>
    private const int FORMAT_LABEL_UP_Y = 49;
    private const int FORMAT_LABEL_CENTER_Y = 14;

    #region Unityフォーマット

    /// <summary>
    /// The wiring happens in Awake so the base class has its cost root and callbacks from the
    /// moment the component exists.
    /// </summary>
    private void Awake()
    {
        EntryBaseInit(_costRoot);
    }

    #endregion

    /// <summary>
    /// Passes the serialized cost root to the base and replaces the base's entry dialog title with
    /// Colosseum_0003. It then stores this class's Resume, IsJoin and Init in the base's delegate
    /// fields; the base class decides when each delegate runs.
    /// </summary>
    protected override void EntryBaseInit(GameObject costRootObject)
    {
        // コストの親オブジェクトはこちらで指定する
        base.EntryBaseInit(costRootObject);

        SystemText systemText = Wizard.Data.SystemText;

        // 強制設定
        _entryDialogTitleText = systemText.Get("Colosseum_0003");

        _resumeFunc = Resume;
        _isJoinFunc = IsJoin;
        _initFunc = Init;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Init()
    {
        // IsFreeEntry is read fresh on every Init. _freeeEntryFunc is assigned only in the free
        // case, while the other branch only clears _isFreeEntry.
        if (Wizard.Data.ArenaData.ColosseumData.IsFreeEntry)
        {
            _isFreeEntry = true;
            _freeeEntryFunc = FreeEntry;
        }
        else
        {
            _isFreeEntry = false;
        }

        //エントリーステータスラベルの初期化
        EntryStatusLabelInit();

        //ボタンのグレー化フラグ設定
        UIManager.SetObjectToGrey(_entryButton.gameObject, !isEntryPossible());

        //ボタン文言の設定
        UILabel buttonLabel = _entryButton.GetComponentInChildren<UILabel>();
        // The free-entry caption needs both conditions; a greyed button or a paid entry shows
        // Arena_0034. The same isEntryPossible result greys the button just above, so the caption
        // and the grey state agree.
        if (isEntryPossible() && _isFreeEntry)
        {
            buttonLabel.text = Wizard.Data.SystemText.Get("Colosseum_0103");
        }
        else
        {
            buttonLabel.text = Wizard.Data.SystemText.Get("Arena_0034");
        }
    }

    /// <summary>
    /// エントリー用ダイアログを生成
    /// </summary>
    /// <param name="inDialogObject">オブジェクト</param>
    protected override void EntryDialogCreate(GameObject inDialogObject)
    {
        // The base class supplies the dialog object. Attaching ColosseumEntryDialog and handing it
        // this instance lets the dialog's success callback return to EntryTaskSuccess here.
        ColosseumEntryDialog _dialog = inDialogObject.AddComponent<ColosseumEntryDialog>();
        _dialog.ColosseumEntryClass = this;
    }

    /// <summary>
    /// 再開処理。
    /// エントリー済みならcallbackを呼ぶ
    /// </summary>
    private void Resume()
    {
        // A player with a registered deck only needs the colosseum scene. A player who joined but
        // has no deck goes through EntryTaskSuccess with Success, which reopens the rule's deck
        // selection or the two-pick scene as after a fresh entry.
        if (Wizard.Data.ArenaData.ColosseumData.IsDeckEntry)
        {
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Colosseum);
        }
        else
        {
            EntryTaskSuccess(ResultCode.Success);
        }
    }

    /// <summary>
    /// リザルトを返す処理。エントリーしているか返す
    /// </summary>
    /// <returns>エントリー済みならtrueを返す</returns>
    private bool IsJoin()
    {
        // Reads the shared flag that EntryTaskSuccess sets to true.
        return Wizard.Data.ArenaData.ColosseumData.isJoin;
    }

    #region ボタンコールバック

    /// <summary>
    /// 詳細表示ボタンをタップした時の処理
    /// </summary>
    public void OnClickDetailButton()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

        //詳細を表示する
        OpenDetail();
    }

    #endregion

    #region Task

    ///
    /// エントリーする
    ///
    private new void FreeEntry()
    {
        // The new modifier hides a base member of the same name; the base reaches this method
        // through _freeeEntryFunc, which Init sets. The request carries the Free pay type.
        ColosseumEntryTask task = new ColosseumEntryTask();
        task.SetParameter(ArenaData.eARENA_PAY.Free);
        // This coroutine runs on this component, so Unity stops it if the GameObject is disabled
        // or destroyed before the response arrives.
        StartCoroutine(NetworkManager.Connect(task, FreeEntryTaskSuccess));
    }

    /// <summary>
    /// エントリー処理成功後に行う処理(Free)
    /// </summary>
    /// <param name="inResult">結果コード</param>
    private void FreeEntryTaskSuccess(ResultCode inResult)
    {
        // EntryTaskSuccess runs first and may already start a scene change. The free flag is
        // cleared afterwards so a later Init no longer offers free entry. Then the second entry of
        // _myPageItemArena.CardPanelList is refreshed as a ColosseumCardPanel to update its free
        // count.
        EntryTaskSuccess(inResult);

        Wizard.Data.ArenaData.ColosseumData.IsFreeEntry = false;

        //タブの無料回数表示の更新
        _myPageItemArena.CardPanelList[1].GetComponent<ColosseumCardPanel>().NowUpdate();
    }

    /// <summary>
    /// エントリー処理成功後に行う処理
    /// </summary>
    /// <param name="inResult">結果コード</param>
    public void EntryTaskSuccess(ResultCode inResult)
    {
        // isJoin is set before anything else, so IsJoin and isEntryPossible report the player as
        // joined even if the later deck registration never completes. Resume then continues from
        // this point.
        Wizard.Data.ArenaData.ColosseumData.isJoin = true;
        //形式、レートによって動作を変更する
        if (Wizard.Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.TwoPick)
        {
            // 2Pick形式
            GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.COLOSSEUM_TWOPICK;

            // Two-pick writes Format.Max as the current format instead of a deck format, and no
            // deck choice is made here.
            Wizard.Data.CurrentFormat = Format.Max;
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Colosseum);
        }
        else
        {
            //レート対応
            UpdateEntryResumeButton();

            // COLOSSEUM_NORMAL is set first, and RunSpecialDeckSelectEntry overwrites it for HOF
            // and WindFall. CurrentFormat is set before any picker opens, using the same
            // DeckFormat the picker is given.
            GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.COLOSSEUM_NORMAL;
            Wizard.Data.CurrentFormat = Wizard.Data.ArenaData.ColosseumData.DeckFormat;
            // The single-format deck picker opens only when no special rule handled the selection.
            // It is given DeckFormat and uses FinalConfirmDialog as its selection callback.
            if (RunSpecialDeckSelectEntry() == false)
            {
                UIManager.GetInstance().CreateDeckDialogSingleFormat(
                    null,
                    true,
                    null,
                    FinalConfirmDialog,
                    true,
                    null,
                    false,
                    null,
                    Wizard.Data.ArenaData.ColosseumData.DeckFormat,
                    null);
            }
        }

        // Reached on every rule branch, so the headline's ticket, rupy and crystal counts are
        // redrawn right after the entry.
        HeadLineObject.GetComponent<ColosseumHeadLine>().UpdateHeadLine();
    }

    /// <summary>
    /// Handles rules whose deck list comes from a server task. For HOF or WindFall it sets that
    /// rule's battle type, starts the request and returns true at once. The list appears only when
    /// the response arrives, as one deck group with FinalConfirmDialog as the callback and a
    /// rule-specific title. Any other rule returns false and changes nothing.
    /// </summary>
    private bool RunSpecialDeckSelectEntry()
    {
        if (Wizard.Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.HOF)
        {
			GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.COLOSSEUM_HOF;
			
			// The lambda captures task, so task.DeckList is read only after the request has
			// completed.
			Wizard.ColosseumHOFDeckInfoTask task = new Wizard.ColosseumHOFDeckInfoTask();
            UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task,
                result =>
                {
                    UIManager.GetInstance()
                        .CreateDeckDialogDeckList(new List<List<DeckData>>() { task.DeckList }, false, string.Empty,
                            FinalConfirmDialog, false, true, true)
                        .SetTitleLabel(Wizard.Data.SystemText.Get("Colosseum_0109"));
                }));

            return true;
        }
        if (Wizard.Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.WindFall)
        {
            GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.COLOSSEUM_WIND_FALL;
            
            Wizard.ColosseumWindFallDeckInfoTask task = new Wizard.ColosseumWindFallDeckInfoTask();
            UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task,
                result =>
                {
                    UIManager.GetInstance()
                        .CreateDeckDialogDeckList(new List<List<DeckData>>() { task.DeckList }, false, string.Empty,
                            FinalConfirmDialog, false, true, true)
                        .SetTitleLabel(Wizard.Data.SystemText.Get("Colosseum_0117"));
                }));

            return true;
        }

        return false;
    }

    /// <summary>
    /// デッキ選択の確定ダイアログ
    /// </summary>
    /// <param name="inDeckData">デッキデータ</param>
    private void FinalConfirmDialog(DeckData inDeckData)
    {
        // Confirmation goes through deckSelectEnd with DeckSetAndMoveColosseum as the confirm
        // action. The detail view hides the flavor text, voice and evolution buttons. The card
        // list turns off sharing under special deck rules and caps its card count at DeckMaxNumber
        // when the colosseum changes the deck size.
        deckSelectEnd.OnSelectDeckWithConfirmAction(inDeckData,
                                                    DeckSetAndMoveColosseum,
                                                    null,
                                                    detailUI =>
                                                    {
                                                        detailUI.IsShowFlavorTextButton = false;
                                                        detailUI.IsShowVoiceButton      = false;
                                                        detailUI.IsShowEvolutionButton  = false;
                                                    },
                                                    cardList =>
                                                    {
                                                        // 特殊デッキ選択ルールではシェアボタンを使わない
                                                        if (Wizard.Data.ArenaData.ColosseumData.IsSpecialDeckSelectRule == true)
                                                        {
                                                            cardList.SetShareButtonUse(false);
                                                        }

                                                        if (Wizard.Data.ArenaData.ColosseumData.IsDeckMaxNumberChange == true)
                                                        {
                                                            cardList.SetMaxCardNum(Wizard.Data.ArenaData.ColosseumData.DeckMaxNumber);
                                                        }
                                                    });
    }

    ///
    /// set deck to arena
    ///
    private void DeckSetAndMoveColosseum(DeckData inDeckData, bool isBattleEnd)
    {
        // After these two lines DeckList holds exactly the chosen deck, and every entry task below
        // sends that whole list.
        Wizard.Data.ArenaData.ColosseumData.DeckList.Clear();
        Wizard.Data.ArenaData.ColosseumData.DeckList.Add(inDeckData);
        
        // The last-selected deck is remembered only when IsSpecialDeckSelectRule is false.
        if (Wizard.Data.ArenaData.ColosseumData.IsSpecialDeckSelectRule == false)
        {
            deckSelectEnd.SaveLastSelectDeck(inDeckData.GetDeckID(),
                                             false,
                                             Wizard.Data.ArenaData.ColosseumData.DeckFormat,
                                             false);
        }

        // The stored published preference is read only when the current round maps to FinalStage;
        // any earlier stage sends false. Only the plain deck entry task takes this flag.
        bool isPublishedSetting = false;
        if (Wizard.Data.ArenaData.ColosseumData.GetStageNoFromRoundId(Wizard.Data.ArenaData.ColosseumData.Round) ==
            ArenaColosseum.eStageNo.FinalStage)
        {
            isPublishedSetting =
                Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.COLOSSEUM_PUBLISHED_SETTING);
        }

        // The entry task follows the rule: HOF and WindFall each have their own task, and any
        // other rule uses ColosseumDeckEntryTask.
        Wizard.BaseTask task = null;
        if (Wizard.Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.HOF)
        {
            Wizard.ColosseumDeckEntryHOFTask hofTask = new Wizard.ColosseumDeckEntryHOFTask();
            task = hofTask;

            hofTask.SetParameter(Wizard.Data.ArenaData.ColosseumData.DeckList);
        }
        else if (Wizard.Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.WindFall)
        {
            Wizard.ColosseumWindFallDeckEntry windFallTask = new Wizard.ColosseumWindFallDeckEntry();
            task = windFallTask;

            windFallTask.SetParameter(Wizard.Data.ArenaData.ColosseumData.DeckList);
        }
        else
        {
            Wizard.ColosseumDeckEntryTask deckEntryTask = new Wizard.ColosseumDeckEntryTask();
            task = deckEntryTask;

            deckEntryTask.SetParameter(Wizard.Data.ArenaData.ColosseumData.DeckList, isPublishedSetting);
        }

        // The callback does not inspect resultCode; whenever NetworkManager invokes it, the view
        // changes to the colosseum scene.
        UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task,
                                                                      resultCode =>
                                                                      {
                                                                        // 成功
                                                                        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Colosseum);
                                                                      }));
    }

    /// <summary>
    /// 詳細ページを開く
    /// </summary>
    public void OpenDetail()
    {
        // The dialog is built only in the callback, after the detail request completes. The
        // coroutine runs on UIManager's instance.
        ColosseumDetailTask task = new ColosseumDetailTask();
        UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task, DetailTaskSuccess));
    }

    /// <summary>
    /// 詳細ページ読み込み成功したかを返す
    /// </summary>
    /// <param name="inResultCode">結果コード</param>
    private void DetailTaskSuccess(ResultCode inResultCode)
    {
        // Both prefabs are handed over, and ColosseumData decides how they are used.
        Wizard.Data.ArenaData.ColosseumData.CreateDetailDialog(this._detailPrefab, this._detailTotalBpPrefab);
    }

    #endregion

    /// <summary>
    /// エントリー可能か
    /// </summary>
    /// <returns>エントリー可能か</returns>
    private bool isEntryPossible()
    {
        // Entry is refused only when the player has not joined and at least one of these holds: no
        // retry, cleared, or final round already tried. For example, IsRetry true, IsClear false
        // and IsFinalRoundTry false gives true even for an unjoined player. IsClear true with
        // isJoin false gives false. A joined player always gets true.
        ArenaColosseum _data = Wizard.Data.ArenaData.ColosseumData;

        //リトライ不可能、クリア済み、または最終ラウンド挑戦済みの場合
        if ((_data.IsRetry == false) ||
            (_data.IsClear == true) ||
            (_data.IsFinalRoundTry == true))
        {
            //エントリーしていなければエントリー不可能
            if (_data.isJoin == false)
            {
                return false;
            }
        }

        return true;
    }

    #region UI関連

    /// <summary>
    /// エントリーステータスラベル初期化処理
    /// </summary>
    protected void EntryStatusLabelInit()
    {
        //各種文言の更新
        InfoTextUpdate();
        EntryTextUpdate();
    }

    /// <summary>
    /// [デッキ削除]デッキ削除ダイアログ表示用受信
    /// </summary>
    private void ColosseumDeckDeletedDialogMessageReceiver()
    {
        // Builds a small OK-only notice titled Common_0021, with Colosseum_0102 for two-pick and
        // Error_4403 for any other rule.
        DialogBase _dialog = UIManager.GetInstance().CreateDialogClose();
        _dialog.SetSize(DialogBase.Size.S);

        // 表示用メッセージの取得と登録
        if (Wizard.Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.TwoPick)
        {
            _dialog.SetText(Wizard.Data.SystemText.Get("Colosseum_0102"));
        }
        else
        {
            _dialog.SetText(Wizard.Data.SystemText.Get("Error_4403"));
        }

        // タイトルは「お知らせ」
        _dialog.SetTitleLabel(Wizard.Data.SystemText.Get("Common_0021"));

        _dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

        // 連続で表示されないようにフラグをクリアする
        Wizard.Data.ArenaData.ColosseumData.IsDeckDeleted = false;
    }

    /// <summary>
    /// 各イベント用文言の更新
    /// </summary>
    private void InfoTextUpdate()
    {
        // Fills three labels from ColosseumData: format, period and own status. The own-status
        // text is built per stage and round. If it ends up empty, the format label moves to
        // FORMAT_LABEL_CENTER_Y. Otherwise the format label moves to FORMAT_LABEL_UP_Y and the
        // status text is wrapped in ORANGE_COLOR_CODE and "[-]".
        ArenaColosseum _data = Wizard.Data.ArenaData.ColosseumData;
        Wizard.SystemText _systemText = Wizard.Data.SystemText;

        //形式文言の書き換え
        string _formatText;

        if (_data.Rule == ArenaColosseum.eRule.TwoPick)
        {
            _formatText = _systemText.Get("Colosseum_0105") + " " + _systemText.Get("Colosseum_0093");
        }
        else if (_data.Rule == ArenaColosseum.eRule.HOF)
        {
            _formatText = Data.SystemText.Get("Colosseum_0115");
        }
        else if (_data.Rule == ArenaColosseum.eRule.WindFall)
        {
            _formatText = Data.SystemText.Get("Colosseum_0116");
        }
        else
        {
			// Normal rules show Common_0155 for Rotation and Common_0154 for any other DeckFormat.
			// Colosseum_0093 follows without a space, unlike the two-pick text.
			_formatText = ((_data.DeckFormat ==
							Format.Rotation) ? _systemText.Get("Common_0155") : _systemText.Get("Common_0154"))
						  + _systemText.Get("Colosseum_0093");
        }

        // The format text is inserted as the single argument of Colosseum_0054.
        _formatLabel.text = _systemText.Get(
            "Colosseum_0054",
            new string[]
            {
                _formatText
            });

        //次回の開催時間
        if (_data.IsRoundPeriod)
        {
            //期間中はそのまま現在ラウンドの終了時間を出す
            _periodLabel.text = _data.NowRoundTimeText;
        }
        else
        {
            // Outside a round period the text names the coming stage. FinalStage has its own text,
            // and any other stage passes the integer value of StageNo into Colosseum_0007.
            // Colosseum_0101 and the round time follow.
            string _tmpStageText;
            //期間外は次のラウンドを出す
            if (_data.StageNo == ArenaColosseum.eStageNo.FinalStage)
            {
                _tmpStageText = _systemText.Get("Colosseum_0008");
            }
            else
            {
                _tmpStageText = _systemText.Get(
                    "Colosseum_0007",
                    new string[]
                    {
                        ((int)_data.StageNo).ToString()
                    });
            }

            _periodLabel.text = _tmpStageText + _systemText.Get("Colosseum_0101") + _data.NowRoundTimeText;
        }

        //自分の状態の文言初期化
        _ownStatusLabel.text = string.Empty;

        //1stの時
        if (_data.StageNo == ArenaColosseum.eStageNo.Stage1)
        {
            //次のラウンドが2:2の場合のみグループ分けの文言
            if ((_data.NextRound == ArenaColosseum.eRound.Round2A) ||
                (_data.NextRound == ArenaColosseum.eRound.Round2B))
            {
                // At Stage1 a group text appears only when the next round is Round2A or Round2B;
                // any other next round leaves the status empty.
                _ownStatusLabel.text = _systemText.Get(
                    "Colosseum_0048",
                    new string[]
                    {
                        _data.GetGroupText(_data.NextRound)
                    });
            }
        }
            //2ndの時
        else if (_data.StageNo == ArenaColosseum.eStageNo.Stage2)
        {
            // During a Stage2 period the result part is filled only for Round2A or Round2B. The
            // group part is filled only when the next round is Undecided, FinalA or FinalB.
            // Outside the period, only a next round of Round2A or Round2B produces text.
            string _resultText = string.Empty;
            string _groupText = string.Empty;

            //ラウンド時間中の場合
            if (_data.IsRoundPeriod)
            {
                //2nd2:2の場合ラウンド変更はない
                if ((_data.Round == ArenaColosseum.eRound.Round2A) ||
                    (_data.Round == ArenaColosseum.eRound.Round2B))
                {
                    _resultText = _systemText.Get(
                        "Colosseum_0100",
                        new string[]
                        {
                            _data.GetGroupText(_data.Round)
                        });
                }

                //次が未定の時
                if (_data.NextRound == ArenaColosseum.eRound.Undecided)
                {
                    //戦績は更新中
                    _groupText = _systemText.Get("Colosseum_0052");
                }
                //次が決勝の時
                else if ((_data.NextRound == ArenaColosseum.eRound.FinalA) ||
                         (_data.NextRound == ArenaColosseum.eRound.FinalB))
                {
                    //どちらの予選かを記述
                    _groupText = _systemText.Get(
                        "Colosseum_0037_Group",
                        new string[]
                        {
                            _data.GetGroupText(_data.NextRound)
                        });
                }

                // Result and group parts are joined with a newline. For example, Round2A followed
                // by FinalB puts the Round2A result line above the FinalB group line.
                _ownStatusLabel.text = _resultText + "\n" + _groupText;
            }
            else
            {
                //2nd2:2の場合グループ分け
                if ((_data.NextRound == ArenaColosseum.eRound.Round2A) ||
                    (_data.NextRound == ArenaColosseum.eRound.Round2B))
                {
                    _ownStatusLabel.text = _systemText.Get(
                        "Colosseum_0048",
                        new string[]
                        {
                            _data.GetGroupText(_data.NextRound)
                        });
                }
            }
        }
            //決勝の時
        else if (_data.StageNo == ArenaColosseum.eStageNo.FinalStage)
        {
            // In the final stage a Lose round shows nothing. A cleared player sees Colosseum_0038
            // with their name; otherwise text appears only while IsFinalRoundTry is false.
            if (_data.Round != ArenaColosseum.eRound.Lose)
            {
                //完全敗退していないかつクリアしている
                if (_data.IsClear)
                {
                    _ownStatusLabel.text = _systemText.Get(
                        "Colosseum_0038",
                        new string[]
                        {
                            _data.Name
                        });
                }
                else if (_data.IsFinalRoundTry == false)
                {
                    //グループ表記用文言
                    string _groupWord = string.Empty;
                    //期間中
                    if (_data.IsRoundPeriod)
                    {
                        //次戦Aまたは次戦Bの場合
                        if ((_data.Round == ArenaColosseum.eRound.FinalA) ||
                            (_data.Round == ArenaColosseum.eRound.FinalB))
                        {
                            //どこの戦績か
                            _groupWord = _systemText.Get(
                                "Colosseum_0100",
                                new string[]
                                {
                                    _data.GetGroupText(_data.Round)
                                });
                        }

                        //戦績を表示する
                        _ownStatusLabel.text = _groupWord;
                    }
                    else
                    {
                        //敗退
                        if (_data.NextRound == ArenaColosseum.eRound.Lose)
                        {
                            // A next round of Lose empties the status, so the format label is
                            // centered.
                            _ownStatusLabel.text = string.Empty;
                        }
                        //完全敗退していない
                        else
                        {
                            //次戦Aまたは次戦Bの場合
                            if ((_data.NextRound == ArenaColosseum.eRound.FinalA) ||
                                (_data.NextRound == ArenaColosseum.eRound.FinalB))
                            {
                                //行われている形式
                                _groupWord = _systemText.Get(
                                    "Colosseum_0100",
                                    new string[]
                                    {
                                        _data.GetGroupText(_data.NextRound)
                                    });
                            }

                            //戦績+参加登録を表示する
                            _ownStatusLabel.text = _groupWord + "\n" + _systemText.Get("Colosseum_0037");
                        }
                    }
                }
            }
        }

        //状態文言が表示されていない
        if (_ownStatusLabel.text == string.Empty)
        {
            //自分の状態のオブジェクトをY軸の中央に寄せる
            _formatLabel.transform.localPosition = new Vector3(_formatLabel.transform.localPosition.x,
                                                                FORMAT_LABEL_CENTER_Y);
        }
        //状態文言が表示されている
        else
        {
            //自分の状態のオブジェクトをY軸の通常位置に戻す
            _formatLabel.transform.localPosition = new Vector3(_formatLabel.transform.localPosition.x,
                                                                FORMAT_LABEL_UP_Y);
            //言語のなかに色コードが混じっているため
            //変更する際は目視での確認を行うこと
            _ownStatusLabel.text = ORANGE_COLOR_CODE + _ownStatusLabel.text + "[-]";
        }
    }

    /// <summary>
    /// エントリー文言の更新
    /// </summary>
    private void EntryTextUpdate()
    {
        // Chooses between the cost display and a status message. When entry is impossible, free,
        // or in the final round, the cost root is hidden and the status root is shown; normal paid
        // entry is the reverse. The retry label is filled in every case.
        ArenaColosseum _data = Wizard.Data.ArenaData.ColosseumData;
        Wizard.SystemText _systemText = Wizard.Data.SystemText;

        //エントリー可能か
        if (isEntryPossible() == false)
        {
            // Reasons are checked in this order: cleared or final round tried, then a Lose round,
            // then outside a period by stage and next round, then during a period only when
            // IsRetry is false. IsLastDay picks the last-day wording.
            _costRoot.SetActive(false);
            _entryStatusRoot.SetActive(true);

            //表示する文言は条件によって変更する
            _entryStatusLabel.text = string.Empty;
            //完全敗退している
            if ((_data.IsClear == true) ||
                (_data.IsFinalRoundTry == true))
            {
                _entryStatusLabel.text = _systemText.Get("Colosseum_0086");
            }
            //決勝敗退
            else if (_data.Round == ArenaColosseum.eRound.Lose)
            {
                _entryStatusLabel.text = _systemText.Get("Colosseum_0022");
            }
            else
            {
                //ラウンド外
                if (_data.IsRoundPeriod == false)
                {
                    //ラウンド外かつ探索時間中
                    if (_data.StageNo == ArenaColosseum.eStageNo.Stage1)
                    {
                        // Stage1 outside a period gets its own text before NextRound is checked.
                        _entryStatusLabel.text = _systemText.Get("Colosseum_0064");
                    }
                        //次ラウンドが敗退の場合
                    else if (_data.NextRound == ArenaColosseum.eRound.Lose)
                    {
                        _entryStatusLabel.text = _systemText.Get("Colosseum_0022");
                    }
                    else
                    {
                        _entryStatusLabel.text = _systemText.Get("Colosseum_0056");
                    }
                }
                else
                {
                    //リトライ不可能かつラウンド中
                    if (_data.IsRetry == false)
                    {
                        //終了最終日
                        if (_data.IsLastDay == true)
                        {
                            _entryStatusLabel.text = _systemText.Get("Colosseum_0068");
                        }
                        else
                        {
                            _entryStatusLabel.text = _systemText.Get("Colosseum_0067");
                        }
                    }
                }
            }
        }
        else if ((_data.IsFreeEntry == true) ||
                 (_data.IsFinalRound() == true))
        {
            //無料エントリー
            _costRoot.SetActive(false);
            // Free entry and the final round share the status area, and the cost root is hidden
            // for both.
            _entryStatusRoot.SetActive(true);

            //無料登録可能回数を表示する
            if (_data.IsFinalRound() == false)
            {
                // On the last day Colosseum_0050 replaces Colosseum_0047; either one gets
                // RetryRemainingNum, so a count of 3 becomes "3". The count text is colored and
                // followed by a blank line and Colosseum_0026.
                string _messageId = "Colosseum_0047";
                if (_data.IsLastDay == true)
                {
                    _messageId = "Colosseum_0050";
                }

                _entryStatusLabel.text
                    = ORANGE_COLOR_CODE
                      + _systemText.Get(
                          _messageId,
                          new string[]
                          {
                              _data.RetryRemainingNum.ToString()
                          })
                      + "[-]\n\n"
                      + _systemText.Get("Colosseum_0026");
            }
                //最終戦は特殊文言を表示
            else
            {
                // The final round shows Colosseum_0092 with no count, even when IsFreeEntry is
                // also true.
                _entryStatusLabel.text = _systemText.Get("Colosseum_0092");
            }
        }
        else
        {
            //通常エントリー
            _costRoot.SetActive(true);
            // Normal paid entry shows the cost root and hides the status root.
            _entryStatusRoot.SetActive(false);
        }

        //残り登録可能回数
        if (_data.IsLastDay == true)
        {
            // Filled whichever root is active, with the same last-day switch between
            // Colosseum_0050 and Colosseum_0047.
            _retryNumberLabel.text = _systemText.Get(
                "Colosseum_0050",
                new string[]
                {
                    _data.RetryRemainingNum.ToString()
                });
        }
        else
        {
            _retryNumberLabel.text = _systemText.Get(
                "Colosseum_0047",
                new string[]
                {
                    _data.RetryRemainingNum.ToString()
                });
        }
    }

    #endregion
}
