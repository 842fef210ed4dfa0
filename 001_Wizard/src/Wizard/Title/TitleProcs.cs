/*
 * Title-screen steps that share one interface: Start() begins the work, and the caller polls
 * IsFinished and IsCanceled. MasterInitializer loads an additional UI download file list and then
 * refreshes master data. When a single battle is being resumed, it also builds the recovery
 * contents creator. NextSceneSwitcher reads that creator through the reference it gets in its
 * constructor, so the initializer's refresh has to finish before the switcher's Start runs.
 * ResourceDownloader decides from the manifest and saved hashes whether assets must be downloaded,
 * and asks the user first. RoomRecovery offers to rejoin or leave an interrupted room, and
 * TemporaryAssetDeleter clears temporary files when no single-battle recovery file exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using Wizard;
using Wizard.Title;
using Wizard.RoomMatch;
using Wizard.BattleMgr;
using Wizard.Battle.Recovery;
using Convention;

namespace Wizard.Title {
    /// <summary>
    /// マスターデータの通信とCsvの読み込み
    /// </summary>
    public class MasterInitializer : ITitleProc {
        /// <summary>
        /// UIダウンロード追加ファイルリスト格納ファイル
        /// </summary>
        const string UIDOWNLOAD_ADDITION_FILELIST		= "_additionalFileList";
        /// <summary>
        /// Null unless Refresh finds a single-battle recovery. NextSceneSwitcher.Start reads it to
        /// rebuild the battle manager, and it deletes the recovery file when the value is null.
        /// </summary>
        public Wizard.BattleMgr.RecoverySingleBattleMgrContentsCreator SingleBattleRecoveryContentsCreator;
        /// <summary>
        /// Host for the Refresh coroutine. Unity stops a coroutine when its MonoBehaviour is
        /// destroyed or its GameObject is deactivated, and IsFinished would then stay false.
        /// </summary>
        MonoBehaviour m_coroutineObj;
        public MasterInitializer(MonoBehaviour coroutineObj) {
            this.m_coroutineObj = coroutineObj;
            SingleBattleRecoveryContentsCreator = null;
        }
        /// <summary>
        /// Set only at the end of Refresh, after master data reports loaded.
        /// </summary>
        public bool IsFinished { get; private set; }
        /// <summary>
        /// This step offers no cancel path.
        /// </summary>
        public bool IsCanceled { get { return false; } }
        /// <summary>
        /// Returns at once. Completion is reported only through IsFinished.
        /// </summary>
        public void Start() {
            this.m_coroutineObj.StartCoroutine(this.Refresh());
        }
        /// <summary>
        /// マスターデータのリフレッシュ
        /// </summary>
        IEnumerator Refresh() {
            // The same list is handed to the load call and to RemoveAssetGroup, so the group that
            // was loaded is the group that is freed.
            List<string> paths = new List<string>();
            paths.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(UIDOWNLOAD_ADDITION_FILELIST, Cute.ResourcesManager.AssetLoadPathType.UiDownloadAddition));

            // resourcesにあるアセットを読み込んで格納
            Cute.Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync(paths, () => {
                // Builds the file info list from the just-loaded asset, resolved by the same key
                // with the extra flag set. This happens before the group is removed at the next
                // step.
                Data.Master.CreateUiDownloadAdditionFileInfoList(Cute.Toolbox.ResourcesManager.GetAssetTypePath(UIDOWNLOAD_ADDITION_FILELIST, Cute.ResourcesManager.AssetLoadPathType.UiDownloadAddition, true));
                // 読み込んだアセットを削除
                Cute.Toolbox.ResourcesManager.RemoveAssetGroup(paths);

                // Stays null unless a single battle is being resumed. Data.Master.Refresh then
                // gets no saved AI deck, style or emote IDs.
                AICsvLoadingInfo info = null;

                UIManager uiMgr = UIManager.GetInstance();

                // Network battles get no creator here. NextSceneSwitcher builds their creator
                // itself.
                if(true == uiMgr.isBattleRecovery) {
                    DataMgr.BattleType battleType = Wizard.Battle.Recovery.RecoveryRecordManagerBase.GetRecoveryBattleType();

                    if(true == DataMgr.IsSingleBattleType(battleType)) {
                        SingleBattleRecoveryContentsCreator = new Wizard.BattleMgr.RecoverySingleBattleMgrContentsCreator();
                        // Reads the enemy setup saved before the interruption. Its AI IDs are
                        // unwrapped with .Value, so they must have been stored.
                        Wizard.Battle.Recovery.BattleConditionEnemyInfo enemyInfo = SingleBattleRecoveryContentsCreator.GetSetupConditionInfo().EnemyInfo;

                        // 中断前に保存したAIデッキIDを使う
                        info = new AICsvLoadingInfo(enemyInfo.AIDeckId.Value, enemyInfo.AIStyleId.Value, enemyInfo.AIEmoteId.Value);
                    }
                }

                // Runs inside the load callback, so master data refresh starts only after the file
                // list is built.
                Data.Master.Refresh(info);
            }, true);    
            // Polls once per frame. IsFinished turns true only after the loaded flag is seen set.
            while(!Data.Master.isMasterDataLoaded) {
                yield return null;
            }

            // タイトル処理完了フラグをON.
            this.IsFinished = true;
        }
    }

    /// <summary>
    /// ロード時にタイトル階層からどのシーンに遷移するかのGameObjectのアクティブ制御を行うためのスイッチ
    /// </summary>
    public class NextSceneSwitcher : ITitleProc {
        /// <summary>
        /// Root of the title hierarchy. It is deactivated once the next view scene has been
        /// requested.
        /// </summary>
        GameObject m_rootSceneObj;
        MonoBehaviour m_coroutineObj;
        /// <summary>
        /// Captured at Start from the loaded user data and used for the tutorial routing below.
        /// </summary>
        UserTutorial m_tutorialInfo;

        /// <summary>
        /// チュートリアル経過報告
        /// </summary>
        TutorialResultReporter m_tutorialReporter;

        /// <summary>
        /// マスターデータロード管理クラス
        /// </summary>
        public MasterInitializer m_masterInitializer;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NextSceneSwitcher(GameObject rootSceneObj, MonoBehaviour coroutineObj, MasterInitializer masterInitializer) {
            this.m_rootSceneObj = rootSceneObj;
            this.m_coroutineObj = coroutineObj;
            // The initializer's SingleBattleRecoveryContentsCreator is read in Start, so its
            // Refresh must already have finished.
            m_masterInitializer = masterInitializer;
        }

        /// <summary>
        /// タスクの終了状態を取得.
        /// </summary>
        public bool IsFinished { get; private set; }
        /// <summary>
        /// This step offers no cancel path.
        /// </summary>
        public bool IsCanceled { get { return false; } }

        /// <summary>
        /// どのシーンに遷移するかのGameObjectのアクティブ制御.
        /// </summary>
        public void Start() {
            // The user's tutorial progress decides the destination scene together with the battle
            // and room recovery flags.
            m_tutorialInfo = Data.Load.data.user_tutorial;
            UIManager uiMgr = UIManager.GetInstance();
            // Defaults to a simple change into MyPage. Later branches may override the scene and
            // the simple-change flag.
            UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
            UIManager.ViewScene viewScene = UIManager.ViewScene.MyPage;
            param.IsSimpleChange = true;
            if(true == uiMgr.isBattleRecovery) {
                // Clears the flag so that recovery is acted on only once.
                uiMgr.isBattleRecovery = false;

                DataMgr.BattleType battleType = Wizard.Battle.Recovery.RecoveryRecordManagerBase.GetRecoveryBattleType();
                // The recovered battle type is stored before a battle manager is created from it.
                GameMgr.GetIns().GetDataMgr().m_BattleType = battleType;
    
                Wizard.BattleMgr.IBattleMgrContentsCreator contentsCreator = null;

                // The network branch returns early. No view scene change is requested, the root
                // object stays active and IsFinished is not set here.
                if(true == DataMgr.IsNetworkBattleType(battleType)) {
                    // ネットワーク対戦
                    contentsCreator = new Wizard.BattleMgr.RecoveryNetworkBattleMgrContentsCreator();

                    contentsCreator.RecoveryManager.Setup();
                    GameMgr.GetIns().SetBattleMgr(new NetworkStandardBattleMgr(contentsCreator));
                    return;
                } else {
                    // タイトル読み込み時に作成.
                    contentsCreator = m_masterInitializer.SingleBattleRecoveryContentsCreator;

                    if(null != contentsCreator) {
                        // シングル
                        contentsCreator.RecoveryManager.Setup();
                        GameMgr.GetIns().SetBattleMgr(new SingleBattleMgr(contentsCreator));

                        // 対戦シーンに遷移
                        viewScene = UIManager.ViewScene.Battle;
                    } else {
                        // シングル対戦の復帰情報が無い > 対戦リカバリーを終了する
                        Wizard.Battle.Recovery.RecoveryRecordManagerBase.DeleteRecoveryFile();
                    }
                }
            } else {
                // Not resuming a battle, so any recovery file left from earlier is deleted.
                Wizard.Battle.Recovery.RecoveryRecordManagerBase.DeleteRecoveryFile();
            }
            // Tutorial routing applies only when the step is not 100. Step 1 goes to Prologue with
            // its setup callback. Steps 31 and 41 go to MyPage. Any other step, for example 5,
            // goes to AreaSelect in tutorial mode as a non-simple change.
            if(m_tutorialInfo.tutorial_step != 100) {
                if(m_tutorialInfo.tutorial_step == 1) {
					viewScene = UIManager.ViewScene.Prologue;
					// BeforeOpening hands the scene's GameObject to OnChangePrologue before that
					// scene opens.
					param.BeforeOpening += OnChangePrologue;
                } else if((m_tutorialInfo.TutorialStep == 31) || (m_tutorialInfo.TutorialStep == 41)) {
					viewScene = UIManager.ViewScene.MyPage;
                } else {
					viewScene = UIManager.ViewScene.AreaSelect;
                    param.BeforeOpening += OnChangeAreaSelect;
                    param.IsSimpleChange = false;
                }
            }
            // A room recovery always makes the change non-simple, whatever was chosen above.
            if(uiMgr.IsRoomRecovery) {
                param.IsSimpleChange = false;
            }
            if(uiMgr.IsRoomRecovery) {
                // Room recovery takes precedence over every earlier choice, including Battle and
                // the tutorial scenes.
                viewScene = UIManager.ViewScene.Room;
            } else if((viewScene == UIManager.ViewScene.MyPage) && Data.Load.data.IsExistLoginBonusData()) {
                viewScene = UIManager.ViewScene.LoginBonus;
            }
            uiMgr.ChangeViewScene(viewScene, param);
            // The extra view-change lock is taken only for simple changes.
            if(param.IsSimpleChange) {
                uiMgr.Force_Increment_LockCountChangeView();
            }
            // The title root is hidden only after the scene change has been requested.
            this.m_rootSceneObj.SetActive(false);
        
            // 非ロード時/ロード時の振り分け制御完了フラグをON.
            IsFinished = true;
        }

		/// <summary>
		/// Expects a Prologue component on the opened scene's object. It sets AreaSelect as the
		/// scene after the prologue and turns off the class character.
		/// </summary>
		void OnChangePrologue(GameObject obj) {
			Prologue prologue = obj.GetComponent<Prologue>();
			prologue.SetNextScene(UIManager.ViewScene.AreaSelect);
			prologue.SetUseClassChar(false);
		}

		/// <summary>
		/// Writes static AreaSelectUI state, tutorial mode and section 0, which the AreaSelect
		/// scene reads when it opens.
		/// </summary>
		void OnChangeAreaSelect(GameObject obj) {
			AreaSelectUI.AREASELECT_MODE = AreaSelectUI.AreaSelectMode.Tutorial;
			AreaSelectUI._selectSectionId = 0;
		}


        /// <summary>
        /// チュートリアル経過報告
        /// </summary>
        IEnumerator UpDateTutorialStep(GameObject rootSceneObj ,UserTutorial tutorialInfo) {
            // チュートリアル終了した場合
            if(tutorialInfo.tutorial_step == 100) {
                // At step 100 this loads data, parses the card master from the result and then
                // calls OnRequestTutorialFinish. Network failures go to the shared BaseTask
                // handlers.
                UIManager uiMgr = UIManager.GetInstance();

				LoadTask task = new LoadTask();
                task.SetParameter();
                uiMgr.StartCoroutine(
                    Cute.Toolbox.NetworkManager.Connect(task, result => {
                            CardMaster.ParseCardMaster(task.CardMasterData, () => OnRequestTutorialFinish(result));
                        }, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode
                    )
                );
            }
            else {
                // For any other step, it reports progress and waits for the reporter to end. It
                // then destroys the reporter and restarts this coroutine with the same
                // UserTutorial object, so the step is checked again on that object's current
                // value.
                m_tutorialReporter = new TutorialResultReporter();
                m_tutorialReporter.Report(true);
                while (m_tutorialReporter.IsEnd == false) {
                    yield return null;
                }
                m_tutorialReporter.Destroy();
                m_coroutineObj.StartCoroutine(UpDateTutorialStep(rootSceneObj,tutorialInfo));
            }
            
        }

        /// <summary>
        /// プロローグシーンにいくかもしれないので分岐
        /// </summary>
        void OnRequestTutorialFinish(Cute.NetworkTask.ResultCode successcode) {
            // Builds the first scene, then waits for the asset bundle load. Its callback clears
            // all views and opens MyPage, or LoginBonus when bonus data exists, before hiding the
            // title root.
            ToolboxGame.SetUp.BuildFirstScene();

            UIManager uiMgr = UIManager.GetInstance();
            uiMgr.AssetBundleLoad(delegate() {
                UIManager uiMgr_ = UIManager.GetInstance();
                uiMgr_.setAssetBundleEnd(false);
                uiMgr_.DestroyViewAll();
                // チュートリアルが終了したので、マイページへ遷移する
                uiMgr_.ChangeViewScene(!Data.Load.data.IsExistLoginBonusData() ? UIManager.ViewScene.MyPage : UIManager.ViewScene.LoginBonus);
                this.m_rootSceneObj.SetActive(false);
            });
        }
    }

    /// <summary>
    /// リソースをダウンロードするクラス
    /// </summary>
    public class ResourceDownloader : ITitleProc {
        /// <summary>
        /// ダウンロードのリスト
        /// </summary>
        List<string> m_assetList;

        /// <summary>
        /// Delay passed to both BGM calls in this class: stopping into the title BGM and playing
        /// it.
        /// </summary>
        const float TRANSITIONAL_BGM_DELAY_TIME = 0.5f;

        /// <summary>
        /// Host for the manifest check, download and font change coroutines.
        /// </summary>
        readonly MonoBehaviour m_coroutineObj;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="coroutineObj">コルーチン起動用オブジェクト</param>
        public ResourceDownloader(MonoBehaviour coroutineObj) {
            this.m_coroutineObj = coroutineObj;
        }

        /// <summary>
        /// タスクの終了状態を取得.
        /// </summary>
        public bool IsFinished {
            // Set only through a FontChanger callback, or at once when a battle is being resumed.
            get;
            private set;
        }

        /// <summary>
        /// Set when the download dialog is dismissed or its second button is pressed. Start resets
        /// it.
        /// </summary>
        public bool IsCanceled {
            get;
            private set;
        }

        /// <summary>
        /// Once true, CheckManifest calls back at once and reuses the state from the first check.
        /// </summary>
        public bool IsCheckedManifest {
            get;
            private set;
        }

        /// <summary>
        /// True when the computed asset list is non-empty. It is cleared after a finished download,
        /// so a later Start takes the no-download path.
        /// </summary>
        public bool IsNeedDownload {
            get;
            private set;
        }

        /// <summary>
        /// Set as soon as the download callback runs, before the fade and font change complete.
        /// </summary>
        public bool IsDownloaded {
            get;
            private set;
        }
        
        /// <summary>
        /// リソースのDLに関しての制御
        /// </summary>
        public void Start() {
            // Only these two flags are reset. The manifest result is cached across repeated Start
            // calls.
            IsCanceled = false;
            IsDownloaded = false;
            CheckManifest(
                m_coroutineObj,
                () => {
                    // A battle being resumed skips the download and the font change entirely.
                    if (UIManager.GetInstance().isBattleRecovery == true) {
                        IsFinished = true;
                        return;
                    }

                    if (IsNeedDownload == false) {
                        // Nothing to download: the font change runs and the step finishes when it
                        // completes.
                        m_coroutineObj.StartCoroutine(FontChanger.FontChange(() => IsFinished = true));
                        // ダウンロード不要
                        // 前回取得したハッシュと差分がある場合
                        // DLしていない状態での、前回取得した際に作成したリソースデータハッシュと差分がある場合は、リソース更新が行われている場合
                        // 見た目を変えずにリソースデータハッシュを作成し直す必要がある
                        if (Cute.Toolbox.AssetManager.CompareSavedWholeResourceHash() == false) {
                            // Rewrites the saved hash, so the next CompareSavedWholeResourceHash
                            // matches and CheckManifest skips building the download list.
                            Cute.Toolbox.AssetManager.SaveWholeResourceHash();
                        }
                        return;
                    }
                    // Shared by the dialog's first button and the automatic path below, so both
                    // paths download in the same way.
                    Action afterDownLoad = () => {
                        // Switches from the special title BGM to the normal title BGM only when
                        // the special one is playing.
                        if (GameMgr.GetIns().GetSoundMgr().IsPlayBGM(Bgm.BGM_TYPE.TITLE_SPECIAL)) {
                            GameMgr.GetIns().GetSoundMgr().Stop_Play_BGM(Bgm.BGM_TYPE.TITLE, default(Action), TRANSITIONAL_BGM_DELAY_TIME);
                        }

                        // In Unity, -1 is SleepTimeout.NeverSleep. It keeps the screen awake
                        // during the download and is restored to -2 (SystemSetting) after the
                        // fade.
                        UnityEngine.Screen.sleepTimeout = -1;

                        // Battle and room recovery state is discarded before downloading, and the
                        // recovery file is deleted with it.
                        Data.Load.data.battle_recovery_status = 0;
                        Data.Load.data._roomRecoveryStatus = 0;
                        Wizard.Battle.Recovery.RecoveryRecordManagerBase.DeleteRecoveryFile();
                        DownloadStartTask task = new DownloadStartTask();
                        // The download-start notice is sent in the background. The asset download
                        // does not wait for it.
                        UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task));
                        UIManager.GetInstance().createLoding();
                        m_coroutineObj.StartCoroutine(Cute.Toolbox.ResourcesManager.DownloadAssetGroup(m_assetList, () => {
                            DownloadFinishTask taskDF = new DownloadFinishTask();
                            UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(taskDF));
                            // The whole-resource hash is saved only after all listed assets have
                            // downloaded.
                            Cute.Toolbox.AssetManager.SaveWholeResourceHash();
                            // SEを再生してからBGM切り替えしてもSEが再生されない仕様なのでBGM切り替え後に行う
                            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TITLE_START);
                            IsDownloaded = true;
                            UIManager uiMgr = UIManager.GetInstance();

                            uiMgr.fadeOutLoading();

                            // ダウンロード完了後にフェードアウト
                            uiMgr.CreatFadeClose(() => {
                                uiMgr.createInSceneLoading();
                                uiMgr.closeLoding();

                                UnityEngine.Screen.sleepTimeout = -2;
                                // The list is dropped after use. A repeated Start does not read
                                // it, because IsCheckedManifest stays true and IsNeedDownload is
                                // cleared next.
                                m_assetList.Clear();
                                m_assetList = null;
                                IsNeedDownload = false;
                                m_coroutineObj.StartCoroutine(FontChanger.FontChange(() => IsFinished = true));
                            });
                        }, isSaveAssetBundleManifest: true, isSaveSpecialAssetHash: true));
                    };
                    // Asks the user unless the auto-cache-clear flag is set. In that case the flag
                    // is consumed once and the download starts without a dialog.
                    if (UIManager.GetInstance().IsAutoCacheClearAfter == false) {
                        // DL制御の中間にダイアログを挟む構造になってしまっている為、ここで横やりを入れる。
                        UIManager.GetInstance().closeInSceneLoading(true); // このままだとシーンローディングが残ってしまう

                        //override(ダウンロードするかどうかダイアログ出す)
                        SystemText systemText = Data.SystemText;

                        DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false);
                        dialogBase.SetTitleLabel(systemText.Get("Title_0010"));
                        // The estimated download size is formatted with a unit suffix for the
                        // dialog text.
                        float sizeM = Cute.Toolbox.AssetManager.GetDownloadSize();
                        dialogBase.SetText(systemText.Get("Title_0011", Cute.AssetManager.GetSuffixByDigit(sizeM)), false);
                        dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
                        dialogBase.SetButtonText(systemText.Get("Title_0032"), null, null);
                        dialogBase.SetPanelDepth(2000);
                        // Dismissing the dialog or pressing its second button only raises
                        // IsCanceled. IsFinished stays false, and the caller decides what happens
                        // next.
                        dialogBase.onCloseWithoutSelect = () =>
                        {
                            IsCanceled = true;
                            return;
                        };
                        dialogBase.onPushButton2 = () =>
                        {
                            IsCanceled = true;
                            return;
                        };
                        // Confirming runs the same download path as the automatic case.
                        dialogBase.onPushButton1 = afterDownLoad;
                        // Fades the screen back in whichever way the dialog closes.
                        dialogBase.OnClose = ()=>{
                            UIManager.GetInstance().CreatFadeOpen(null);
                        };
                    } else {
                        UIManager.GetInstance().IsAutoCacheClearAfter = false;
                        afterDownLoad.Call();
                    }
                }
            );
        }
        
        /// <summary>
        /// Computes m_assetList once. It then sets IsNeedDownload and IsCheckedManifest and calls
        /// onFinished on every path.
        /// </summary>
        void CheckManifest(MonoBehaviour coroutineObj, Action onFinished) {
            if (IsCheckedManifest) {
                onFinished.Call();
                return;
            }
            Action afterGetDownloadList = () => {
                // Resets the load counter before IsNeedDownload is derived from the list.
                Cute.Toolbox.ResourcesManager.ClearLoadCount();

                // For example, an empty list from a matching hash gives false, and three pending
                // assets give true.
                IsNeedDownload = m_assetList.Count > 0;

                IsCheckedManifest = true;
                onFinished.Call();
            };
            // The manifest is initialized first. Its last argument is true whenever the tutorial
            // step is not 100.
            coroutineObj.StartCoroutine(Cute.Toolbox.AssetManager.InitializeManifest(() => {
                // While the tutorial does not need all resources, only the tutorial list is used
                // and the hash comparison is skipped.
                if (Data.Load.data.user_tutorial.NeedAllResource == false) {
                    // チュートリアル中は差分DLしない
                    m_assetList = Cute.Toolbox.AssetManager.GetTutorialDownloadList();
                    afterGetDownloadList.Call();
                    return;
                }
                // リソースデータハッシュを確認して取得済みの場合は検査処理を行わない
                if (Cute.Toolbox.AssetManager.CompareSavedWholeResourceHash()) {
                    // The saved hash matches, so an empty list means nothing needs downloading.
                    m_assetList = new List<string>();
                    afterGetDownloadList.Call();
                    return;
                }

                UIManager uiMgr = UIManager.GetInstance();
                string loadingText = Data.SystemText.Get("System_0054");
                // A centered loading indicator covers the pre-download scan. It is closed in the
                // scan's completion callback.
                uiMgr.createInSceneCenterLoading(false, false, true, loadingText);
                // The scan receives the frame's start time from TitleUI, and its resulting list
                // becomes m_assetList.
                coroutineObj.StartCoroutine(Cute.Toolbox.AssetManager.PreDownloadListCoroutine((() => TitleUI.GetStartTimeOfFrame()),
                downloadList => {
                    // 終了時に画面中央に表示するシーンローディングを消す。
                    UIManager.GetInstance().closeInSceneCenterLoading(true, false);
                    m_assetList = downloadList;
                    afterGetDownloadList.Call();
                })
                );
            }, Data.Load.data.user_tutorial.tutorial_step != 100));
        }

        /// <summary>
        /// アセットリストをロードする
        /// </summary>
        /// <param name="nextScene">次に遷移するシーン</param>
        public void DownloadAssetList(UIManager.ViewScene nextScene, UIManager.ChangeViewSceneParam param = null) {
            // Shows the same size dialog as Start, but dismissing or cancelling resets the
            // software instead of setting IsCanceled. It downloads m_assetList, so
            // CalculatePredownloadList must have filled it first.
            SystemText systemText = Data.SystemText;

            DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false);
            dialogBase.SetTitleLabel(systemText.Get("Title_0010"));
            float sizeM = Cute.Toolbox.AssetManager.GetDownloadSize();
            dialogBase.SetText(systemText.Get("Title_0011", Cute.AssetManager.GetSuffixByDigit(sizeM)), false);
            dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialogBase.SetButtonText(systemText.Get("Title_0032"), null, null);
            dialogBase.SetPanelDepth(2000);
            dialogBase.onCloseWithoutSelect = () =>
            {
                this.BackToTitle();
                return;
            };
            dialogBase.onPushButton1 = () =>
            {
                this.DownloadAsset(nextScene, param);
                return;
            };
            dialogBase.onPushButton2 = () =>
            {
                this.BackToTitle();
                return;
            };
        }

        /// <summary>
        /// 引数のシーン移行にて必要なアセットリストを事前計算する
        /// </summary>
        public List<string> CalculatePredownloadList() {
            // Replaces m_assetList with the pre-download list. DownloadAsset reads this field.
            m_assetList = Cute.Toolbox.AssetManager.GetPreDownloadList();

            return m_assetList;
        }

        /// <summary>
        /// タイトル画面に戻る
        /// </summary>
        void BackToTitle() {
            // Cancelling from DownloadAssetList returns the game to the title through a software
            // reset.
            Cute.SoftwareResetBase.SoftwareReset();
        }

        /// <summary>
        /// DLして次のシーンに遷移する
        /// </summary>
        void DownloadAsset(UIManager.ViewScene nextScene, UIManager.ChangeViewSceneParam param) {
            // Sends the download-start notice without waiting, then sets up the screen, BGM and
            // loading UI before the download begins.
            DownloadStartTask task = new DownloadStartTask();
            UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task));

            UIManager uiMgr = UIManager.GetInstance();

            UnityEngine.Screen.sleepTimeout = -1;
            GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.TITLE, TRANSITIONAL_BGM_DELAY_TIME);
            uiMgr.CreatFadeOpen(null);
            uiMgr.createLoding();

            // Resets the load counter so that this download's progress starts from zero.
            Cute.Toolbox.ResourcesManager.ClearLoadCount();
            uiMgr.StartCoroutine(Cute.Toolbox.ResourcesManager.DownloadAssetGroup(m_assetList, () => {
                DownloadFinishTask taskDF = new DownloadFinishTask();
                UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(taskDF));

                // Resident card assets are unloaded and then reloaded, so they are rebuilt from
                // the freshly downloaded data.
                uiMgr.UnloadCardResident();

                uiMgr.StartCoroutine(uiMgr.CardLoadResident());

                uiMgr.fadeOutLoading();
                uiMgr.CreatFadeClose(() => {
                    // Saves the tutorial resource hash here, whereas Start saves the
                    // whole-resource hash.
                    Cute.Toolbox.AssetManager.SaveWholeTutorialResourceHash();

                    uiMgr.createInSceneLoading();
                    uiMgr.closeLoding();

                    UnityEngine.Screen.sleepTimeout = -2;
                    // The list is consumed. Another DownloadAsset needs CalculatePredownloadList
                    // to be called again first.
                    m_assetList.Clear();
                    m_assetList = null;

                    // The requested scene opens only after the fade closes and the loading UI has
                    // been swapped.
                    uiMgr.ChangeViewScene(nextScene, param);
                });
            }, isSaveAssetBundleManifest: true, isSaveSpecialAssetHash: true));
        }
    }

    /// <summary>
    /// ルーム対戦の遷移
    /// </summary>
    public class RoomRecovery : ITitleProc {
        /// <summary>
        /// Compared against the stored room recovery status: 0 means nothing to recover and 1 means
        /// a room can be resumed.
        /// </summary>
        public const int STATUS_RECOVERY_NONE = 0;
        public const int STATUS_RECOVERY_ENABLE = 1;

        /// <summary>
        /// Set when leaving the room. OnReceived and FinishCancelRoomRecovery read it, so it must
        /// be assigned before the room events arrive.
        /// </summary>
        RoomConnectController _connectController;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RoomRecovery() {

        }

        /// <summary>
        /// タスクの終了状態を取得.
        /// </summary>
        public bool IsFinished { get; private set; }

        /// <summary>
        /// Raised only when the dialog closes without a button being pressed.
        /// </summary>
        public bool IsCanceled { get; private set; }

        /// <summary>
        /// リカバリーのルームに関しての制御
        /// </summary>
        public void Start() {
            // With no room to recover, the step finishes at once.
            if(Data.Load.data._roomRecoveryStatus == STATUS_RECOVERY_NONE) {
                IsFinished = true;
                return;
            }

            // A battle being resumed takes precedence over room recovery.
            if(UIManager.GetInstance().isBattleRecovery == true) {
                IsFinished = true;
                return;
            }

            // Any status other than 0 or 1 starts nothing and leaves both flags false.
            if(Data.Load.data._roomRecoveryStatus == STATUS_RECOVERY_ENABLE) {
                RecoveryRoomStart();
            }
        }

        /// <summary>
        /// Both buttons run RecoveryRoom on UIManager. The first rejoins the room and the second
        /// connects only so that it can leave.
        /// </summary>
        private void RecoveryRoomStart() {
            Action returnRoom = () => UIManager.GetInstance().StartCoroutine(this.RecoveryRoom(true));
            Action cancelRoom = () => UIManager.GetInstance().StartCoroutine(this.RecoveryRoom(false));

            SystemText systemText = Data.SystemText;

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetText(systemText.Get("RoomBattle_0115"), false);
            dialog.SetButtonText(systemText.Get("RoomBattle_0116"), systemText.Get("RoomBattle_0117"));
            dialog.onPushButton1 = returnRoom;
            dialog.onPushButton2 = cancelRoom;
            dialog.onCloseWithoutSelect = () => { IsCanceled = true; };
        }

        /// <summary>
        /// Finishes the step and clears the stored status, so a later Start returns at once.
        /// </summary>
        private void ErrorFinish() {
            IsFinished = true;
            Data.Load.data._roomRecoveryStatus = STATUS_RECOVERY_NONE;
        }

        /// <summary>
        /// ルーム対戦のリカバリー
        /// </summary>
        private IEnumerator RecoveryRoom(bool isReturnRoom) {
            // 0 means waiting, 1 means success and 2 means a result code error. onFailed leaves
            // the value at 0, so the loop below keeps waiting.
            int status = 0;
            Action<Cute.NetworkTask.ResultCode> onSuccess = (result) => status = 1;
            Action<Cute.NetworkTask.ResultCode> onFailed = (result) => { };
            Action<int> onResultCodeError = (errorCode) => status = 2;

            OpenRoomBattleGetRecoveryParamTask task = new OpenRoomBattleGetRecoveryParamTask();
            yield return UIManager.GetInstance().StartCoroutine(
                Cute.Toolbox.NetworkManager.Connect(task, onSuccess, onFailed, onResultCodeError));

            while (status == 0) { yield return null; }
            // Waits until any open dialog is closed before acting on the result.
            while (UIManager.GetInstance().NowOpenDialog != null) { yield return null; }
            if (status == 2) {
                ErrorFinish();
                yield break;
            }
            // A reachable server that reports a reason other than OK also ends the recovery as an
            // error.
            if (task.ResultReason != OpenRoomBattleGetRecoveryParamTask.ResultReasonType.OK) {
                ErrorFinish();
                yield break;
            }

            // ルームコンディション情報
            RoomConnectController.eMODE mode = task.IsOwner ? RoomConnectController.eMODE.OWNER : RoomConnectController.eMODE.VISITOR;
            // Rebuilds the room in owner or visitor mode from the rule, room ID and format the
            // server returned.
            RoomConnectController.InitializeParameter param = new RoomConnectController.InitializeParameter(mode, task.Rule, task.RoomID, task.Format);
            // Convention data is optional. Only when present does it set turn selection and the
            // convention info.
            if (task.ConventionInfo != null) {
                param.IsEnableTurnSelect = task.ConventionInfo.IsSelectableTurn;
                param.ConventionInfo = task.ConventionInfo;
            }
            RoomConnectController room = new RoomConnectController(param);
            room.DisplayRoomID = task.DisplayRoomID;
            room.FirstTurnType = task.FirstTurn;
            room.InitPlayerController();
            // The node server URL must be set before ConnectRecoveryRoom connects.
            Cute.CustomPreference.SetNodeServerURL(task.NodeURL);
            yield return UIManager.GetInstance().StartCoroutine(room.ConnectRecoveryRoom(task));
            // A failed connection ends the coroutine without setting IsFinished or IsCanceled.
            if (room.Result != RoomConnectController.eRESULT.SUCCESS) yield break;

            // Rejoining: the own player controller is restored from the task when it is of the
            // expected type. The room flag makes NextSceneSwitcher open the Room scene.
            if (isReturnRoom) {
                PlayerControllerForOwn own = room.OwnCtrl as PlayerControllerForOwn;
                if (own != null) own.RecoverRoomSuccess(task);
                // UIManagerから参照されるのでFlagをオンに
                UIManager.GetInstance().IsRoomRecovery = true;
                IsFinished = true;
                yield break;
            }
            // Cancelling: the room is closed or left on a separate coroutine, and IsFinished comes
            // later from FinishCancelRoomRecovery.
            UIManager.GetInstance().StartCoroutine(RoomExit(mode == RoomConnectController.eMODE.OWNER, room, task));
        }

        private IEnumerator RoomExit(bool isOwner, RoomConnectController connectController, OpenRoomBattleGetRecoveryParamTask task) {
            yield return UIManager.GetInstance().StartCoroutine(this.RoomExitCoroutine(isOwner, connectController, task));
        }

        private IEnumerator RoomExitCoroutine(bool isOwner, RoomConnectController connectController, OpenRoomBattleGetRecoveryParamTask task) {
            // Stored for OnReceived and FinishCancelRoomRecovery, which run later from network
            // events.
            _connectController = connectController;
            PlayerControllerForOwn own = connectController.OwnCtrl as PlayerControllerForOwn;

            // 送信中の処理が終わるまで待機する
            while (own.IsEmitExec) yield return null;

            RealTimeNetworkAgent network = connectController.NetworkAgent;
            // The handler is attached before the close or leave request is sent, so the reply is
            // received by this object.
            network.OnReceivedEvent += this.OnReceived;
            // The owner closes the room. A visitor leaves the room by its ID.
            if (isOwner) {
                connectController.OwnCtrl.CloseRoom();
            }
            else {
                connectController.OwnCtrl.ExitRoom(task.RoomID);
            }
        }

        /// <summary>
        /// ネットワーク情報受信コールバック
        /// </summary>
        /// <param name="received"></param>
        private void OnReceived(Dictionary<string, object> received) {
            // Reads the "uri" entry as a ROOM_URI name. Enum.Parse throws on a name the enum does
            // not define.
            string uri = received["uri"].ToString();
            PlayerController.ROOM_URI uriType = (PlayerController.ROOM_URI)Enum.Parse(typeof(PlayerController.ROOM_URI), uri);
            PlayerControllerForOwn ctrl = _connectController.OwnCtrl as PlayerControllerForOwn;

            // Release finishes the recovery only for the owner with a successful reply, and then
            // after the close-room API returns. Any other case shows the exit failure dialog.
            if (uriType == PlayerController.ROOM_URI.Release) {
                ctrl.StopEscapeRoomReceiveCorutineAndCloseDialog();
                if (ctrl.Target.IsOwner && bool.Parse(received[PlayerController.URI_PARAMETER.isSuccess.ToString()].ToString())) {
                    OpenRoomBattleCloseRoomTask task = new OpenRoomBattleCloseRoomTask(this._connectController.IsConvention);
                    ctrl.ConnectAPI(task, () => FinishCancelRoomRecovery());
                }
                else {
                    RoomBase.ExitFailuredErrorDialog();
                }
            }
            else if (uriType == PlayerController.ROOM_URI.Leave) {
                // Leave mirrors Release for visitors and sends the leave-room API with the stored
                // room ID. URIs other than Release and Leave are ignored.
                ctrl.StopEscapeRoomReceiveCorutineAndCloseDialog();
                if (!ctrl.Target.IsOwner && bool.Parse(received[PlayerController.URI_PARAMETER.isSuccess.ToString()].ToString())) {
                    OpenRoomBattleLeaveRoomTask task = new OpenRoomBattleLeaveRoomTask(this._connectController.IsConvention);
                    task.SetParameter(this._connectController.RoomID);
                    ctrl.ConnectAPI(task, () => FinishCancelRoomRecovery());
                }
                else {
                    RoomBase.ExitFailuredErrorDialog();
                }
            }
        }

        /// <summary>
        /// Reached only after the close or leave API succeeds. It destroys the room network, turns
        /// off convention mode and finishes the step.
        /// </summary>
        private void FinishCancelRoomRecovery() {
            // ルーム情報の削除
            RoomBase.DestroyRoomNetwork(_connectController);
            // コンベンション対戦の終了
            Convention.Offline.IsConventionMode = false;
            IsFinished = true;
        }
    }

    /// <summary>
    /// ソーシャルゲーム機能にサインインします
    /// </summary>
    public class SocialAchievementSignIn : ITitleProc {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SocialAchievementSignIn() {

        }

        /// <summary>
        /// タスクの終了状態を取得.
        /// </summary>
        public bool IsFinished { get; private set; }
        /// <summary>
        /// This step offers no cancel path.
        /// </summary>
        public bool IsCanceled { get { return false; } }
        /// <summary>
        /// Performs no sign-in work and only reports completion.
        /// </summary>
        public void Start() {
            IsFinished = true;
        }
    }

    /// <summary>
    /// バトルリカバリーでない状態で、残っていた一時ファイルを削除します.
    /// </summary>
    public class TemporaryAssetDeleter : ITitleProc {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TemporaryAssetDeleter() {
        }

        /// <summary>
        /// タスクの終了状態を取得.
        /// </summary>
        public bool IsFinished { get; private set; }
        public bool IsCanceled { get { return false; } }

        /// <summary>
        /// 制御
        /// </summary>
        public void Start() {
            // Temporary files are kept only while a single-battle recovery file exists. Otherwise
            // all of them are cleared before the step finishes.
            if(false == Wizard.Battle.Recovery.RecoveryRecordManagerBase.IsExistsSingleRecoveryFile()) {
                Cute.Toolbox.AssetManager.ClearTemporaryFileAll();
            }

            // タイトル処理完了フラグをON.
            IsFinished = true;
        }
    }
}
