/*
 * Title-sequence steps for the policy agreements and battle recovery. Each agreement step shows a
 * web-view dialog. Accepting sends an accept request, and the step counts as finished only once
 * the player's stored agreement state reads Agreed; declining or closing sets IsCanceled.
 * BattleRecovery chooses by the server's battle_recovery_status and a local recovery file: ask to
 * resume with server data, silently abort, ask to resume from the local file, or delete the file
 * and finish. Each outcome updates UIManager's recovery flags before finishing.
 */
using Wizard;
using UnityEngine;

namespace Wizard.Title {
	public class PrivacyPolicyAgreement : ITitleProc {
		private readonly MonoBehaviour _coroutineObj;

		public PrivacyPolicyAgreement(MonoBehaviour coroutineObj) {
			_coroutineObj = coroutineObj;
		}
		
		public bool IsFinished {
			// Computed from shared state, so it turns true only after PlayerStaticData changes; if
			// it is already true before Start, GameSetup never shows the dialog.
			get { return PlayerStaticData._privacyPolicyAgreementState == PlayerStaticData.AgreementState.Agreed; }
		}

		public bool IsCanceled { get; private set; }

		public void Start() {
			UIManager.GetInstance().OpenWebView(UIManager.WebViewType.PRIVACY_POLICY, (DialogBase dialog) => {
				SystemText systemText = Data.SystemText;
				dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
				dialog.SetButtonText(systemText.Get("Title_0022"), systemText.Get("Title_0023"));
				dialog.onPushButton1 = () => {
					AcceptAgreementTask task = new AcceptAgreementTask();
					task.SetParameter(AcceptAgreementTask.Type.PrivacyPolicy);
	
					// Connect gets no callback; completion relies on IsFinished reading the
					// agreement state.
					_coroutineObj.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, null));
				};
				// Both the gray button and closing without a choice cancel, which stops the whole
				// setup chain.
				dialog.onPushButton2 = Cancel;
				dialog.onCloseWithoutSelect = Cancel;
			});
		}

		private void Cancel() {
			IsCanceled = true;
		}
	}
	
	public class TOSAgreement : ITitleProc {
		private readonly MonoBehaviour _coroutineObj;

		public TOSAgreement(MonoBehaviour coroutineObj) {
			_coroutineObj = coroutineObj;
		}

		public bool IsFinished {
			// Same pattern as the privacy policy step, keyed on the terms-of-service state.
			get { return PlayerStaticData._tosAgreementState == PlayerStaticData.AgreementState.Agreed; }
		}

		public bool IsCanceled { get; private set; }

		public void Start() {
			UIManager.GetInstance().OpenWebView(UIManager.WebViewType.TOS, (DialogBase dialog) => {
				SystemText systemText = Data.SystemText;
				dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
				dialog.SetButtonText(systemText.Get("Title_0022"), systemText.Get("Title_0023"));
				dialog.onPushButton1 = () => {
					AcceptAgreementTask task = new AcceptAgreementTask();
					task.SetParameter(AcceptAgreementTask.Type.TOS);

					_coroutineObj.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, null));
				};
				dialog.onPushButton2 = Cancel;
				dialog.onCloseWithoutSelect = Cancel;
			});
		}

		private void Cancel() {
			IsCanceled = true;
		}
	}

	public class BattleRecovery : ITitleProc {
		/// <summary>
		/// Set only when a recovery path completes, so IsFinished is false until then.
		/// </summary>
		private bool _isFinished = false;

		public bool IsFinished {
			get { return _isFinished; }
		}

		public bool IsCanceled { get; private set; }

		public void Start() {

			// Status 1 asks the player: the blue button fetches recovery data from the server, and
			// the other abandons it.
			if (Data.Load.data.battle_recovery_status == 1)
			{
				var dialog = UIManager.GetInstance().CreateDialogClose(false);
				dialog.SetSize(DialogBase.Size.S);
				dialog.SetText(Data.SystemText.Get("Title_0019"), false);  // バトル復帰するか？
				dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
				dialog.SetButtonText(Data.SystemText.Get("Title_0020"), Data.SystemText.Get("Title_0021"));
				dialog.onPushButton1 = StartGetRecoveryData;
				dialog.onPushButton2 = RecoveryRetire;
				// Closing without a button cancels setup and leaves the recovery flags untouched.
				dialog.onCloseWithoutSelect = () => IsCanceled = true;
			}
			else if (Data.Load.data.battle_recovery_status == 2)
			{
				//退避のみの場合、成功しようが失敗しようが悪影響はないので、そのまま進む
				RecoveryRetire();
			}
			else if (Battle.Recovery.RecoveryRecordManagerBase.IsExistsSingleRecoveryFile())
			{
				// A local single-battle recovery file offers resuming without a server call;
				// declining goes through Cancel, which deletes the file.
				var dialog = UIManager.GetInstance().CreateDialogClose(false);
				dialog.SetText(Data.SystemText.Get("Title_0019"), false);  // バトル復帰するか？
				dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
				dialog.SetButtonText(Data.SystemText.Get("Title_0020"), Data.SystemText.Get("Title_0021"));
				dialog.onPushButton1 = Recovery;
				dialog.onPushButton2 = Cancel;
				dialog.onCloseWithoutSelect = () => IsCanceled = true;
			}
			else
			{
				// With no recovery pending, any stale file is removed and the step finishes at
				// once.
				Battle.Recovery.RecoveryRecordManagerBase.DeleteRecoveryFile();
				UIManager.GetInstance().isBattleRecovery = false;
				_isFinished = true;
			}
		}

		private void StartGetRecoveryData()
		{
			var task = new RecoveryTask();
			task.SetParameter();
			UIManager.GetInstance().StartCoroutine(
				Cute.Toolbox.NetworkManager.Connect(task, result =>
				{
					// Recovery runs whatever the task result contains.
					Recovery();
				}));
		}

		private void RecoveryRetire()
		{
			var task = new AbortRecoveryTask();
			task.SetParameter();
			UIManager.GetInstance().StartCoroutine(
				Cute.Toolbox.NetworkManager.Connect(task, result =>
				{
					// If recovery info still exists after the abort, both the retire and recovery
					// flags are set; otherwise recovery is off. Either way the local file is
					// deleted and the step finishes.
					if (Data.BattleRecoveryInfo != null)
					{
						UIManager.GetInstance().isRecoveryRetire = true;
						UIManager.GetInstance().isBattleRecovery = true;
					}
					else
					{
						UIManager.GetInstance().isBattleRecovery = false;
					}
					Battle.Recovery.RecoveryRecordManagerBase.DeleteRecoveryFile();
					_isFinished = true;
				}));
		}

		private void Recovery()
		{
			// The recovery file is kept on this path, unlike in Cancel and RecoveryRetire.
			UIManager.GetInstance().isBattleRecovery = true;
			_isFinished = true;
		}

		private void Cancel()
		{
			UIManager.GetInstance().isBattleRecovery = false;
			Battle.Recovery.RecoveryRecordManagerBase.DeleteRecoveryFile();
			_isFinished = true;
		}
	}
}
