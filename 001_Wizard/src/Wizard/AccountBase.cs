/*
 * Builds the account data-transfer panel and the dialogs chained from it. SetDisplayType chooses
 * which child containers are active, and Init wraps this GameObject in a DialogBase and wires the
 * transfer-code, Google Play, Game Center, Facebook and password buttons, each closing the current
 * dialog before opening the next. The transfer-code path opens another instance in
 * ID_PASSWORD_INPUT mode and sends the ID plus the password's MD5 with
 * GetGameDataByTransitionCode. The password path goes through a confirmation, then a
 * PASSWORD_SETTING instance checked by CheckDataLinkPassword before PublistTransitionCode is sent;
 * success sets GameStartCheckTask.IsSetTransitionPassword, which SetLabels reads.
 */
using System.Linq;
using UnityEngine;
using Cute;
using static Cute.Toolbox;
using Wizard.Dialog.DataLink;

namespace Wizard
{
	public class AccountBase : MonoBehaviour
	{
		/// <summary>
		/// Local position given to TransferContainer in ACCOUNT_LINK mode.
		/// </summary>
		private Vector3 AccountPos = new Vector3(0f, 70f, 0f);
		/// <summary>
		/// Local position given to TopContainer in TITLE mode.
		/// </summary>
		private Vector3 TopContainerPosition = new Vector3(0f, -110f, 0f);

		[SerializeField]
		private GameObject TransferContainer;
		[SerializeField]
		private GameObject InputContainer;
		[SerializeField]
		public IdPasswordInput _idPasswordInput;
		[SerializeField]
		public PasswordSetting _passwordSetting;
		[SerializeField]
		private GameObject TopContainer;
		[SerializeField]
		private GameObject TitleContainer;
		[SerializeField]
		private GameObject OtherContainer;
		private const int INDEX_TOP_LABEL = 0;
		private const int INDEX_MID_LABEL = 1;
		private const int INDEX_INPUT_LABEL = 2;
		private const int INDEX_BOTTOM_LABEL = 3;
		private const int INDEX_BUTTON_LABEL = 4;
		//--ザルートオブジェクト--
		//ID/パスワード入力
		//移行コードを発行する(移行パス設定する前のみ)
		//ゲームセンター
		//GooglePlay
		//Facebook

		[SerializeField]
		private UIGrid ButtonGrid;

		/// <summary>
		/// Its click opens the ID/password input dialog through OnClickIdPasswordInputButton.
		/// </summary>
		[SerializeField]
		public NguiObjs BtnTransferCode;

		[SerializeField]
		public NguiObjs BtnGameCenter;
		[SerializeField]
		public NguiObjs BtnGoogle;
		[SerializeField]
		public NguiObjs BtnFaceBook;

		/// <summary>
		/// Opens the transfer password setup; its label is Account_0099 or Account_0100 depending
		/// on whether a transfer password is already set.
		/// </summary>
		[SerializeField]
		public NguiObjs ButtonGetCode;

		[SerializeField]
		public UILabel CommonLabelTop;
		[SerializeField]
		public UILabel CommonLabelBtm;

		/// <summary>
		/// Inclusive length bounds used by CheckDataLinkPassword: 8 and 16 characters are accepted,
		/// 7 and 17 are not.
		/// </summary>
		private const int MIN_PASSWORD_LENGTH = 8;
		private const int MAX_PASSWORD_LENGTH = 16;

		public AccountBase()
		{

		}

		/// <summary>
		/// SetLabels runs once here, so the label texts reflect GameStartCheckTask state when the
		/// object wakes, not when a button is clicked.
		/// </summary>
		private void Awake()
		{
			SetLabels();

			//ダイアログには基本非表示
			BtnGameCenter.gameObject.SetActive(false);
			// Init still registers click handlers for these two buttons; hiding them only keeps
			// them off screen.
			BtnGoogle.gameObject.SetActive(false);

			// Asks the grid to lay out its buttons again now that two children have been
			// deactivated.
			ButtonGrid.repositionNow = true;
		}

		/// <summary>
		/// Each social button shows the shared Account_0090 text when its account type is in
		/// GameStartCheckTask.IsSocialAccountDataTransSet, otherwise a service-specific text.
		/// </summary>
		private void SetLabels()
		{
			SystemText systemText = Data.SystemText;

			BtnTransferCode.labels[0].text = systemText.Get("Account_0094"); //引継コード

			if (GameStartCheckTask.IsSocialAccountDataTransSet.Contains(CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY))
			{
				BtnGoogle.labels[0].text = systemText.Get("Account_0090");
			}
			else
			{
				BtnGoogle.labels[0].text = systemText.Get("Account_0067");
			}

			if (GameStartCheckTask.IsSocialAccountDataTransSet.Contains(CuteNetworkDefine.ACCOUNT_TYPE.GAME_CENTER))
			{
				BtnGameCenter.labels[0].text = systemText.Get("Account_0090");
			}
			else
			{
				BtnGameCenter.labels[0].text = systemText.Get("Account_0066");
			}

			if (GameStartCheckTask.IsSocialAccountDataTransSet.Contains(CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK))
			{
				BtnFaceBook.labels[0].text = systemText.Get("Account_0090");
			}
			else
			{
				BtnFaceBook.labels[0].text = systemText.Get("Account_0068");
			}

			ButtonGetCode.labels[0].text = !GameStartCheckTask.IsSetTransitionPassword ? systemText.Get("Account_0099") : systemText.Get("Account_0100"); //移行コードを発行する//移行パスを変更する

			CommonLabelTop.text = systemText.Get("Account_0095"); //各連携はまだ出来ていません
			CommonLabelBtm.text = systemText.Get("Account_0073"); //他の連携が必要です
		}

		/// <summary>
		/// 表示対象の設定
		/// </summary>
		public void SetDisplayType(DisplayType type)
		{
			// Each mode sets only the objects it lists; anything left out, such as OtherContainer
			// in OTHER or TopContainer in OTHER and the input modes, keeps its current active
			// state. NONE falls to the default branch and changes nothing.
			switch (type)
			{
				case DisplayType.TITLE:
					TransferContainer.SetActive(true);
					InputContainer.SetActive(false);
					_idPasswordInput.gameObject.SetActive(false);
					_passwordSetting.gameObject.SetActive(false);
					OtherContainer.SetActive(false);
					TitleContainer.SetActive(false);
					// TITLE moves TopContainer to (0, -110, 0) and hides its child named line.
					TopContainer.transform.localPosition = TopContainerPosition;
					TopContainer.transform.Find("line").gameObject.SetActive(false);
					break;
				case DisplayType.OTHER:
					TransferContainer.SetActive(true);
					InputContainer.SetActive(false);
					_idPasswordInput.gameObject.SetActive(false);
					_passwordSetting.gameObject.SetActive(false);
					TitleContainer.SetActive(false);
					break;
				case DisplayType.ACCOUNT_LINK:
					TransferContainer.SetActive(true);
					// Moves the transfer buttons to (0, 70, 0) while TopContainer and
					// OtherContainer are hidden.
					TransferContainer.transform.localPosition = AccountPos;
					InputContainer.SetActive(false);
					_idPasswordInput.gameObject.SetActive(false);
					_passwordSetting.gameObject.SetActive(false);

					TopContainer.SetActive(false);

					OtherContainer.SetActive(false);
					break;
				case DisplayType.ID_PASSWORD_INPUT:
					// Input modes hide the transfer buttons and show only the matching input
					// component.
					TransferContainer.SetActive(false);
					InputContainer.SetActive(false);
					_idPasswordInput.gameObject.SetActive(true);
					_passwordSetting.gameObject.SetActive(false);
					break;
				case DisplayType.PASSWORD_SETTING:
					TransferContainer.SetActive(false);
					InputContainer.SetActive(false);
					_idPasswordInput.gameObject.SetActive(false);
					_passwordSetting.gameObject.SetActive(true);
					break;
				default: break;
			}
		}

		public enum DisplayType
		{
			NONE,
			TITLE,
			OTHER,
			ACCOUNT_LINK, //各連携(引き継げるとき)
			ID_PASSWORD_INPUT,     //TitleScene
			PASSWORD_SETTING
		}

		public enum TransitionOriginalScreen //オリジナルで使ってる箇所
		{
			TITLE,
			OTHER
		}

		/// <summary>
		/// Create Account View
		/// </summary>
		public DialogBase Init(DisplayType type, TransitionOriginalScreen from, System.Action close_callback = null)
		{
			SystemText systemText = Data.SystemText;
			// SetDisplayType runs first so the containers are already in the chosen state when
			// SetObj hands this GameObject to the dialog.
			SetDisplayType(type);

			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetObj(gameObject);

			//PASSWORD_SETTING だけはダイアログにタイトルはない
			if (type != DisplayType.PASSWORD_SETTING)
			{
				// OTHER uses title Account_0001 and every other titled mode Account_0004;
				// PASSWORD_SETTING gets neither a title nor the close-button layout here.
				dialog.SetTitleLabel(type == DisplayType.OTHER ? systemText.Get("Account_0001") : systemText.Get("Account_0004"));
				dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			}

			// The handlers below capture dialog and from and close that dialog before moving on.
			BtnTransferCode.buttons[0].onClick.Add(new EventDelegate(delegate ()
			{
				OnClickIdPasswordInputButton(dialog, from);
			}));

			BtnGoogle.buttons[0].onClick.Add(new EventDelegate(delegate ()
				{
					dialog.CloseWithoutSelect();
					// Stores the chosen service on the UI manager before the confirmation dialog
					// opens.
					UIManager.GetInstance().PressedTransitongButton = CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY;

					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

					DialogBase confirmDataTrans = UIManager.GetInstance().CreateDialogClose(false);
					confirmDataTrans.SetSize(DialogBase.Size.M);

					confirmDataTrans.SetTitleLabel(systemText.Get("Account_0015")); //googleplay連携
					confirmDataTrans.SetText(systemText.Get("Account_0077"), false); //googleplay連携開始
					confirmDataTrans.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
					confirmDataTrans.SetButtonText(systemText.Get("Account_0084"), systemText.Get("Account_0080"));

					EventDelegate deleg = new EventDelegate(delegate ()
					{
						UIManager.GetInstance().DataTransfer(close_callback);
					});
					// Only the blue confirm button gets an action, which runs DataTransfer with
					// the caller's close_callback; the gray button has no delegate.
					confirmDataTrans.SetButtonDelegate(deleg, null, null, null);
				}));

			BtnGameCenter.buttons[0].onClick.Add(new EventDelegate(delegate ()
			{
				dialog.CloseWithoutSelect();
				UIManager.GetInstance().PressedTransitongButton = CuteNetworkDefine.ACCOUNT_TYPE.GAME_CENTER;

				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

				DialogBase confirmDataTrans = UIManager.GetInstance().CreateDialogClose(false);
				confirmDataTrans.SetSize(DialogBase.Size.M);

				confirmDataTrans.SetTitleLabel(systemText.Get("Account_0055")); //GameCenter連携
				confirmDataTrans.SetText(systemText.Get("Account_0078"), false); //GameCenter連携開始
				confirmDataTrans.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
				confirmDataTrans.SetButtonText(systemText.Get("Account_0084"), systemText.Get("Account_0080"));

				EventDelegate deleg = new EventDelegate(delegate ()
				{
					// Unlike the Google Play path, Game Center passes null here instead of
					// close_callback.
					UIManager.GetInstance().DataTransfer(null);
				});
				confirmDataTrans.SetButtonDelegate(deleg, null, null, null);
			}));

			BtnFaceBook.buttons[0].onClick.Add(new EventDelegate(delegate ()
			{
				dialog.CloseWithoutSelect();
				UIManager.GetInstance().PressedTransitongButton = CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK;

				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

				DialogBase confirmAccompanyFor = UIManager.GetInstance().CreateDialogClose(false);
				confirmAccompanyFor.SetSize(DialogBase.Size.M);
				confirmAccompanyFor.SetTitleLabel(systemText.Get("Account_0058")); //Facebook連携
				confirmAccompanyFor.SetText(systemText.Get("Account_0079"), false); //Facebook連携開始
				confirmAccompanyFor.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
				confirmAccompanyFor.SetButtonText(systemText.Get("Account_0084"), systemText.Get("Account_0080"));
				// The Facebook confirmation opens the Facebook URL window instead of calling
				// DataTransfer.
				EventDelegate deleg = new EventDelegate(delegate () { UIManager.GetInstance().CreateOpenURLWindow(UIManager.UrlType.FACEBOOK); });
				confirmAccompanyFor.SetButtonDelegate(deleg, null, null, null);
			}));

			ButtonGetCode.buttons[0].onClick.Add(new EventDelegate(delegate ()
			{
				OnClickPasswordSettingButton(dialog, from);
			}));

			return dialog;
		}

		/// <summary>
		/// ID/パスワード入力遷移のダイアログ
		/// </summary>
		private void OnClickIdPasswordInputButton(DialogBase previousDialog, TransitionOriginalScreen from)
		{
			// サウンド再生
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// ダイアログを閉じる
			previousDialog.CloseWithoutSelect();

			// ダイアログを生成する
			DialogBase idPasswordInputDialog = UIManager.GetInstance().createAccount(DisplayType.ID_PASSWORD_INPUT, from);
			// Reads the AccountBase on the returned dialog's InsideObject and wires that
			// component's ID and password fields.
			IdPasswordInput idPasswordInputObject = idPasswordInputDialog.InsideObject.GetComponent<AccountBase>()._idPasswordInput;

			UIInputWizard idInput = idPasswordInputObject._idInput;
			UIInputWizard passwordInput = idPasswordInputObject._passwordInput;

			// One delegate is shared by both fields' onChange, so editing either re-checks both;
			// the decision button is enabled only when neither value is null or empty.
			EventDelegate onChor = new EventDelegate(() =>
			{
				// 片方でも空ならボタンを無効にする
				idPasswordInputDialog.SetButtonDisable(string.IsNullOrEmpty(idInput.value) || string.IsNullOrEmpty(passwordInput.value));
			});

			UIInputWizard[] inputs = new UIInputWizard[] { idInput, passwordInput };
			for (int i = 0; i < inputs.Length; ++i)
			{
				// input is declared inside the loop, so each keyboard-close closure captures its
				// own field and reports that field's characterLimit.
				UIInputWizard input = inputs[i];

				EventDelegate on_close_keyboard_event = new EventDelegate(() =>
				{
					UIManager.GetInstance().OnTouchScreenKeyboardClose(input.characterLimit);
				});

				input.onChange.Add(onChor);
				input.onSubmit.Add(on_close_keyboard_event);
				input.onDeselect.Add(on_close_keyboard_event);
			}

			SystemText systemText = Data.SystemText;
			idPasswordInputDialog.SetSize(DialogBase.Size.S);
			idPasswordInputDialog.SetTitleLabel(systemText.Get("Account_0001"));
			idPasswordInputDialog.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);
			// Starts disabled because both fields begin empty; onChor enables it once both have
			// text.
			idPasswordInputDialog.SetButtonDisable(true);
			// Closing is left to the code: the dialog is closed here only in the Connect success
			// callback below.
			idPasswordInputDialog.isNotCloseWindowButton1 = true;
			idPasswordInputDialog.onPushButton1 = () =>
			{
				var id = idInput.value;
				// Only the string from Cryptographer.MakeMd5 of the password is sent; the ID goes
				// as typed.
				var passWordmd5 = Cryptographer.MakeMd5(passwordInput.value);

				GetGameDataByTransitionCode code = new GetGameDataByTransitionCode();
				code.SetParameter(id, passWordmd5);
				// The first callback closes the input dialog and passes the response to
				// ShowAccountMagritionConfirmByTransferCode; the last one clears both fields so
				// they must be typed again.
				UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(code, (code2) =>
				{
					idPasswordInputDialog.Close();
					UIManager.GetInstance().ShowAccountMagritionConfirmByTransferCode(code2);
				}, null,
					(code2) =>
					{
						idPasswordInputObject.ResetInputValue();
					}));
			};
		}

		/// <summary>
		/// 移行パス設定入力遷移のダイアログ
		/// </summary>
		private void OnClickPasswordSettingButton(DialogBase previousDialog, TransitionOriginalScreen from)
		{
			// サウンド再生
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// ダイアログを閉じる
			previousDialog.CloseWithoutSelect();

			var systemText = Data.SystemText;

			// A confirmation comes first; the password setting dialog is created only when its
			// first button is pressed.
			DialogBase confirmReisePassDialog = UIManager.GetInstance().CreateDialogClose(false);
			confirmReisePassDialog.SetSize(DialogBase.Size.M);
			confirmReisePassDialog.SetTitleLabel(systemText.Get("Account_0101"));
			confirmReisePassDialog.SetText(systemText.Get("Account_0102"), false);
			confirmReisePassDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			confirmReisePassDialog.SetButtonText(systemText.Get("Account_0103"));

			confirmReisePassDialog.onPushButton1 = () =>
			{

				// ダイアログを生成する
				DialogBase passwordSettingDialog = UIManager.GetInstance().createAccount(DisplayType.PASSWORD_SETTING, from);
				// As in the ID flow, the fields used belong to the AccountBase inside the newly
				// created dialog.
				AccountBase accountBase = passwordSettingDialog.InsideObject.GetComponent<AccountBase>();
				var passwordSettingObject = accountBase._passwordSetting;

				var firstInput = passwordSettingObject._firstInput;
				var secondInput = passwordSettingObject._secondInput;

				// The button stays disabled until both fields have text and the accept toggle is
				// on.
				EventDelegate onChor = new EventDelegate(() =>
				{
					// 片方でも空か、同意されていなければボタンを無効にする
					passwordSettingDialog.SetButtonDisable(string.IsNullOrEmpty(firstInput.value) || string.IsNullOrEmpty(secondInput.value) || !passwordSettingObject._acceptToggle.GetValue());
				});

				var inputs = new UIInputWizard[] { firstInput, secondInput };
				for (int i = 0; i < inputs.Length; ++i)
				{
					var input = inputs[i];

					EventDelegate on_close_keyboard_event = new EventDelegate(() =>
					{
						UIManager.GetInstance().OnTouchScreenKeyboardClose(input.characterLimit);
					});
					input.onChange.Add(onChor);
					input.onSubmit.Add(on_close_keyboard_event);
					input.onDeselect.Add(on_close_keyboard_event);
				}
				// PrivacyPolicy
				passwordSettingObject._privacyPolicyButton.onClick.Add(new EventDelegate(() =>
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
					UIManager.GetInstance().OpenWebView(UIManager.WebViewType.PRIVACY_POLICY);
				}));
				// Clearing the toggle means consent has to be given again each time this dialog is
				// built, and its change callback re-runs the same check.
				passwordSettingObject._acceptToggle.SetValue(false);
				passwordSettingObject._acceptToggle.AddChangeCallback(() => onChor.Execute());

				passwordSettingDialog.SetSize(DialogBase.Size.M);
				passwordSettingDialog.SetTitleLabel(systemText.Get("Account_0101"));
				passwordSettingDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
				passwordSettingDialog.SetButtonText(systemText.Get("Account_0103"));
				passwordSettingDialog.SetButtonDisable(true);
				// Closing is left to the handler below, which closes the dialog only after
				// validation passes.
				passwordSettingDialog.isNotCloseWindowButton1 = true;
				passwordSettingDialog.onPushButton1 = () =>
				{
					// On a failed check both fields are cleared and an error dialog is shown
					// without sending anything.
					if (!CheckDataLinkPassword(firstInput.value, secondInput.value))
					{
						passwordSettingObject.ResetInputValue();
						DialogBase setPassWordErrorDialog = UIManager.GetInstance().CreateDialogClose(false);
						// Draws the error five panel depths above this AccountBase's panel so it
						// renders over the setting dialog.
						setPassWordErrorDialog.SetPanelDepth(accountBase.gameObject.GetComponent<UIPanel>().depth + 5);
						setPassWordErrorDialog.SetTitleLabel(systemText.Get("Account_0101"));
						setPassWordErrorDialog.SetText(systemText.Get("Account_0107"), false);
						setPassWordErrorDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

						return;
					}

					passwordSettingDialog.Close();

					// Hashing only the first field is enough because CheckDataLinkPassword has
					// required both entries to be equal.
					string md5password = Cryptographer.MakeMd5(firstInput.value);

					var code = new PublistTransitionCode();
					code.SetParameter(md5password);
					UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(code, (code2) =>
					{
						// Marks the password as set, so later SetLabels calls pick Account_0100
						// for ButtonGetCode.
						GameStartCheckTask.IsSetTransitionPassword = true;
						// The prefab is loaded before Get retrieves it for the confirmation
						// content.
						GameMgr.GetIns().GetPrefabMgr().Load("UI/layoutParts/Dialog/PasswordConfirm");
						var confirmTransitionNumDialog = UIManager.GetInstance().CreateDialogClose(false);
						confirmTransitionNumDialog.SetSize(DialogBase.Size.M);
						confirmTransitionNumDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

						var o = NGUITools.AddChild(confirmTransitionNumDialog.gameObject, GameMgr.GetIns().GetPrefabMgr().Get("UI/layoutParts/Dialog/PasswordConfirm")).GetComponent<NguiObjs>();
						o.labels[0].text = systemText.Get("Account_0108");
						o.labels[1].text = systemText.Get("Account_0109");
						// The ID is grouped with #,0 and the separators replaced by spaces before
						// GetUserIDHidden; for 123456789 under a culture using commas this gives
						// 123 456 789.
						o.labels[2].text = systemText.Get("Profile_0008") + ":  " + VideoHostingUtil.GetUserIDHidden(string.Format("{0:#,0}", PlayerStaticData.UserViewerID).Replace(",", " "));
						o.labels[3].text = systemText.Get("Account_0110");
						o.labels[4].text = systemText.Get("Profile_0009");

						o.buttons[0].onClick.Add(new EventDelegate(delegate ()
						{
							int userId = PlayerStaticData.UserViewerID;
							// The clipboard gets the plain number without grouping, e.g.
							// 123456789.
							NativePluginWrapper.SetStringToClipboard(userId.ToString());

							var dlg = UIManager.GetInstance().CreateDialogClose(false);
							dlg.SetPanelDepth(100);
							dlg.SetSize(DialogBase.Size.S);
							dlg.SetText(systemText.Get("Profile_0015"), false);
							dlg.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
						}));
					}, null, null));



				};
			};
		}

		/// <summary>
		/// PasswordがSetTransitionPasswordを満たしてるかどうかをチェック
		/// </summary>
		/// <param name="firstPass">first_pass</param>
		/// <param name="secondPass">second_pass</param>
		/// <returns></returns>
		private bool CheckDataLinkPassword(string firstPass, string secondPass)
		{
			// Rules checked in order: both entries equal, length 8 to 16, only ASCII letters and
			// digits, and at least one digit, one lowercase and one uppercase letter. Abc12345
			// passes; abc12345 fails for lack of an uppercase letter, Abc_1234 fails at the
			// underscore, and any 17-character value fails on length.
			if (firstPass != secondPass)//入力した２つのパスが異なる場合
			{
				return false;
			}
			//passwords must be 8 to 16 digits
			if (firstPass.Length < MIN_PASSWORD_LENGTH || MAX_PASSWORD_LENGTH < firstPass.Length)
			{
				return false;
			}
			// num counts digits, theater lowercase letters and capital uppercase letters.
			int num = 0;
			int theater = 0;
			int capital = 0;
			foreach (char c in firstPass)
			{
				if ('0' <= c && c <= '9')
				{
					num++;
				}
				else if ('a' <= c && c <= 'z')
				{
					theater++;
				}
				else if ('A' <= c && c <= 'Z')
				{
					capital++;
				}
				else
				{
					// Any character outside 0-9, a-z and A-Z rejects at once, including spaces and
					// non-ASCII letters.
					return false;
				}
			}
			if (num <= 0 || theater <= 0 || capital <= 0)
			{
				return false;
			}
			return true;
		}
	}
}
