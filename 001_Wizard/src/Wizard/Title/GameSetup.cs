/*
 * Runs title-screen setup as a fixed chain of ITitleProc steps on a host MonoBehaviour's
 * coroutines. StartSetup takes steps one at a time from the front of a list, calls Start unless
 * the step already reports finished, and polls each frame. IsFinished advances to the next step,
 * while IsCanceled ends the whole run with IsRunning false. GameSettingsInitializer waits for
 * global loading, effects and asset bundles after initialising settings. MasterDataChecker deletes
 * a leftover file and resets the software when saved master data fails its accuracy check.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Wizard;
using UnityEngine;

namespace Wizard.Title {
	public class GameSettingsInitializer : ITitleProc {
		private MonoBehaviour m_coroutineObj;

		public GameSettingsInitializer(MonoBehaviour coroutineObj) {
			m_coroutineObj = coroutineObj;
		}
		
		public bool IsFinished { get; private set; }

		public bool IsCanceled { get { return false; } }

		public void Start() {
			m_coroutineObj.StartCoroutine(Refresh());
		}

		private IEnumerator Refresh() {
			ToolboxGame.SetUp.InitGameSetting();
				// All three conditions must hold before finishing; until then it yields every
				// frame.
				while (!Wizard.Global.IS_LOAD_ALLDONE || !GameMgr.GetIns().GetEffectMgr().IsPreInEffectReady || !UIManager.GetInstance().getAssetBundleEnd()) {
				yield return null;
			}
			IsFinished = true;
		}
	}

	public class GameSetup {
        private TemporaryAssetDeleter _temporaryAssetDeleter;
		private UserInfoRequest m_userInfoRequest;
		/// <summary>
		/// Kept in fields because later steps take them: FadeCreater reads the downloader, and
		/// NextSceneSwitcher reads the master initializer.
		/// </summary>
		private ResourceDownloader m_assetDownloader;
		private MasterInitializer m_masterInitializer;
		private MonoBehaviour m_coroutineObj;

		public GameSetup(MonoBehaviour coroutineObj) {
			m_coroutineObj = coroutineObj;
            _temporaryAssetDeleter = new TemporaryAssetDeleter();
			m_userInfoRequest = new UserInfoRequest(m_coroutineObj);
			m_assetDownloader = new ResourceDownloader(m_coroutineObj);
			m_masterInitializer = new MasterInitializer(m_coroutineObj);
		}

		public bool IsRunning { get; private set; }

		public IEnumerator StartSetup() {

			IsRunning = true;

			// Order matters because each step starts only after the previous one finishes; the
			// agreements precede the user info request, and the asset download precedes the steps
			// that read downloaded files.
			List<ITitleProc> procList = new List<ITitleProc>();
			procList.Add(new TraceLogSender());
            procList.Add(_temporaryAssetDeleter);
			procList.Add(new TOSAgreement(m_coroutineObj));
			procList.Add(new PrivacyPolicyAgreement(m_coroutineObj));
			procList.Add(m_userInfoRequest);
			procList.Add(new VideoHostingTitleProc());
			procList.Add(new UserNameInput(m_coroutineObj));
			procList.Add(new SocialAchievementSignIn());
			procList.Add(m_assetDownloader);
			//ダウンロード（解凍）終了後にしかロードできないため、resourceDownLoaderの後
			procList.Add(new TutorialDuplicateFileInfoListCreator());
			procList.Add(new BattleRecovery());
			procList.Add(new RoomRecovery());
			procList.Add(new FadeCreater(m_assetDownloader));
			procList.Add(m_masterInitializer);
			procList.Add(new MasterDataChecker(m_coroutineObj));
			procList.Add(new GameSettingsInitializer(m_coroutineObj));
			procList.Add(new NextSceneSwitcher(m_coroutineObj.gameObject, m_coroutineObj, m_masterInitializer));

			ITitleProc currentProc = null;
			while (true) {
				if (currentProc == null) {
					// FirstOrDefault on an empty list returns null, which ends setup normally.
					currentProc = procList.FirstOrDefault();
					if (currentProc == null) {
						IsRunning = false;
						yield break;
					}
					procList.Remove(currentProc);
					// Steps already finished are never started; for example, an agreement already
					// in the Agreed state is dropped at this frame's IsFinished check.
					if (!currentProc.IsFinished) {
						currentProc.Start();
					}
				}
				if (currentProc.IsFinished) {
					currentProc = null;
				} else if (currentProc.IsCanceled) {
					IsRunning = false;
					yield break;
				}
				// Even an already-finished step costs one frame before the next step begins.
				yield return null;
			}
		}
	}

	public class MasterDataChecker : ITitleProc {

		private MonoBehaviour m_coroutineObj;
        // ひとつでも更新してはいけないファイルハッシュと違うと削除し再起動
        private List<string> MasterDataNameList;

		/// <summary>
		/// Absolute path under persistent data; deleting it is best effort, and a failure is only
		/// logged.
		/// </summary>
		private static readonly string FILE_PATH_OLD_ASSETBUNDLE_CARDMASTER = Application.persistentDataPath + "/a/" + "master_card_master.unity3d";

		public MasterDataChecker(MonoBehaviour coroutineObj) {
			m_coroutineObj = coroutineObj;
		}
		
		public bool IsFinished { get; private set; }

		public bool IsCanceled { get { return false; } }

		public void Start() {
			m_coroutineObj.StartCoroutine(Check());
		}

		private IEnumerator Check() {
			// 削除に失敗してもかまわないので、try-catchで握りつぶす
			// 削除が上手くいっていないときは何度も呼ばれるが、先に進む
			if(System.IO.File.Exists(FILE_PATH_OLD_ASSETBUNDLE_CARDMASTER)) 
			{
				try {
					System.IO.File.Delete(FILE_PATH_OLD_ASSETBUNDLE_CARDMASTER);
				}
				catch(System.Exception e) {
					string errMsg = "旧CardMasater:" + FILE_PATH_OLD_ASSETBUNDLE_CARDMASTER + " の削除に失敗\n" + e;
					LocalLog.AccumulateTraceLog(errMsg);
				}
			}

            MasterDataNameList = new List<string>() {
                "master_cardnametextmaster.unity3d",
                "master_cardsetnametextmaster.unity3d",
                "master_cardvoicetextmaster.unity3d",
                "master_skilldesctextmaster.unity3d"
            };

	            // On a mismatch, both hash records are cleared and the software reset runs;
	            // IsFinished stays false, so the setup loop keeps waiting on this step.
	            if (!Cute.Toolbox.AssetManager.CheckSavedDataAccuracy(MasterDataNameList)) {
	                Cute.Toolbox.AssetManager.ClearWholeResourceHashAll();
	                Cute.Toolbox.AssetManager.DeleteUnity3dAssetHash(MasterDataNameList);
	                SoftwareReset.exec();
	            } else {
	                IsFinished = true;
	            }

			yield break;
		}
	}
}
