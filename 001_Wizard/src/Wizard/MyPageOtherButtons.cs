/*
 * Drives the "other" menu on the my page. Init moves the menu buttons out of a hidden pool into a
 * grid, lays them out once, and records every enabled button in display order. Each OnBtn handler
 * plays the decide sound, then changes scene, opens a web view or URL prompt, builds a dialog
 * through UIManager, or runs a server task through NetworkManager.Connect and shows its result in
 * the success callback. The code-input flow keeps its dialog and input field in fields so that the
 * change and submit callbacks can reach them. Sign-in state is shown in a label and stored in a
 * saved preference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using Wizard;
using Wizard.UI.Dialog;

namespace Wizard
{
	public class MyPageOtherButtons : UIBase
	{
		[SerializeField]
		private GameObject _dialogNotificationMenu;		// お知らせメニューのGameObject
		
		[SerializeField]
		private GameObject _dialogContactMenu;				// カスタマーサポートメニューのGameObject
		
		[SerializeField]
		private GameObject _dialogRewardScroll;				// 報酬のスクロールメニューのGameObject
		[SerializeField]
		private GameObject _dialogUserTicketCountPrefab;		// ユーザー所持チケット数ダイアログのprefab

		[SerializeField]
		private UILabel _labelVideoHosting;

		/// <summary>
		/// Init takes the grid buttons out of this object and then deactivates it, which hides
		/// whatever is still under it.
		/// </summary>
		[SerializeField]
		private GameObject _buttonPool;				// ボタンを保持する親オブジェクト（表示は行わない）
		[SerializeField]
		private UIGrid _girdButtons;						// ボタン達をスクロール表示
		
		[SerializeField]
		private UIButton _btnProfile;						// プロフィール
		[SerializeField]
		private UIButton _btnFriend;						// フレンド
		[SerializeField]
		private UIButton _btnRanking;						// ランキング
		[SerializeField]
		private GameObject _achievementIcon;				// 実績アイコン
		[SerializeField]
		private GameObject _achievementIconAndroid;		// 実績アイコン(Android)
		[SerializeField]
		private UIButton _btnSetting;						// 設定
		[SerializeField]
		private UIButton _btnReplay;						// リプレイ
		[SerializeField]
		private UIButton _btnHelp;						// ヘルプ
		[SerializeField]
		private UIButton _btnGameGuide;					// ゲームガイド
		[SerializeField]
		private UIButton _btnItemsHistory;				// 贈答(貰ったアイテム)
		[SerializeField]
		private UIButton _btnAchievement;				// 実績
		[SerializeField]
		private UIButton _btnData;						// データ引き継ぎ
		[SerializeField]
		private UIButton _btnAccountConnect;				// アカウント紐付け
		[SerializeField]
		private UIButton _btnTwitterConnect;				// ツイッター連携
		[SerializeField]
		private UIButton _btnContact;						// カスタマーサポートへの問い合わせ
		[SerializeField]
		private UIButton _btnNotification;				// お知らせ
		[SerializeField]
		private UIButton _btnSwitchLanguage;				// 言語切替設定
		[SerializeField]
		private UIButton _btnVideoHosting;				// ビデオホスティング
		[SerializeField]
		private UIButton _btnCodeInput;					// コード入力
		[SerializeField]
		private UIButton _btnReturnTitle;					// タイトルへ戻る
		[SerializeField]
		private UIButton _btnPortalSite;					// ポータルサイトへ移る
		[SerializeField]
		private UIButton _btnOffcialSite;					// 公式サイトへ移る
		[SerializeField]
		private UIButton _btnShutdown;					// ゲーム終了

		[SerializeField]
		private UIButton _btnSignInOut;					// サインイン/アウト

		[SerializeField]
		private UIButton _btnTicketCount;					// ユーザー所持チケット数ボタン

		[SerializeField]
		private UILabel _btnSignInOutLabel;				// サインイン/アウト ラベル

		/// <summary>
		/// Codes have exactly this length. The input dialog uses it as both length limits, and OK
		/// stays disabled until this many characters are typed.
		/// </summary>
		private const int CODE_NUMBER_MAX = 16;

		/// <summary>
		/// コード入力ダイアログ
		/// </summary>
		private DialogBase _dialogCodeInput;
		/// <summary>
		/// コード入力ダイアログのInput
		/// </summary>
		private UIInput _codeInput;
		
		/// <summary>
		/// 有効ボタン１覧 
		/// （表示アニメーションのため）
		/// </summary>
		public List<UIButton> _enableOtherButtons
		{
			get;
			private set;
		}

		public UIButton btnAchievement
		{
			get
			{
				return this._btnAchievement;
			}
		}
		
		[SerializeField]
		private UILabel _friendBadgeLabel;	// フレンドバッヂ数ラベル
		/// <summary>
		/// フレンドバッヂ数ラベル
		/// </summary>
		public UILabel FriendBadgeLabel
		{
			get
			{
				return this._friendBadgeLabel;
			}
		}
		/// <summary>
		/// フレンドボタン（オファーボタンをつけるため）
		/// </summary>
		public UIButton FriendButton
		{
			get
			{
				return this._btnFriend;
			}
		}

		void Start()
		{
			// The video hosting label gets its title at Start, separately from Init.
			this._labelVideoHosting.text = VideoHostingUtil.GetVideoHostingSettingTitle();
		}

		/// <summary>
		/// Safe to call again: the list is created once and cleared on each call. Reparenting must
		/// come before Reposition so the grid places exactly these 14 buttons. The grid is disabled
		/// afterwards, and the pool is deactivated last.
		/// </summary>
		public void Init()
		{
			// ボタンを配置する場所から配置するボタンをList化
			List<UIButton> targetButtons = new List<UIButton>();
			targetButtons.Add( this._btnSetting );
			targetButtons.Add( this._btnReplay );
			targetButtons.Add( this._btnHelp );
			targetButtons.Add( this._btnGameGuide );
			targetButtons.Add( this._btnTicketCount );
			targetButtons.Add( this._btnItemsHistory );
			targetButtons.Add( this._btnNotification );
			targetButtons.Add( this._btnData );
			targetButtons.Add( this._btnContact );
			targetButtons.Add( this._btnPortalSite );
			targetButtons.Add( this._btnOffcialSite );
			targetButtons.Add( this._btnCodeInput );
			targetButtons.Add( this._btnReturnTitle );
			targetButtons.Add( this._btnShutdown );
            for (int i = 0; i < targetButtons.Count; ++i)
            {
				targetButtons[i].transform.parent = this._girdButtons.transform;
            }

			if ( this._enableOtherButtons == null )
			{
				this._enableOtherButtons = new List<UIButton>();
			}

			this._enableOtherButtons.Clear();

			// 0：プロフィール
			// 1：フレンド
			// 2：ランキング
			this._enableOtherButtons.Add( this._btnProfile );
			this._enableOtherButtons.Add( this._btnFriend );
			this._enableOtherButtons.Add( this._btnRanking );

			// グリッドにリストを渡してやる
			this._enableOtherButtons.AddRange( targetButtons );

			// All 17 listed buttons are activated, including any that were inactive in the scene.
			for ( int i = 0; i < this._enableOtherButtons.Count; ++i )
			{
				this._enableOtherButtons[i].gameObject.SetActive( true );
            }

			this.gameObject.SetActive( true );
			this._girdButtons.Reposition();
			this._girdButtons.enabled = false;
			this._buttonPool.SetActive(false);
		}
		
		// サインイン/アウト　テキスト表示更新処理
		private void UpdateSignInOutText()
		{
			// With no label assigned there is nothing to update.
			if (this._btnSignInOutLabel == null)
			{
				return;
			}
			
			SystemText systemText = Data.SystemText;
			// サインイン/アウト
			if (SocialServiceUtility.Instance.IsLoggedIn)
			{
				// Key OtherTop_0036 is shown while logged in and OtherTop_0035 while logged out.
				// OnBtnSignInOut sets the same keys after a sign-out, or after a successful
				// sign-in.
				this._btnSignInOutLabel.text = systemText.Get("OtherTop_0036");
			}
			else
			{
				this._btnSignInOutLabel.text = systemText.Get("OtherTop_0035");
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}
#region プロフィール関係
		
		/// <summary>
		/// プロフィールボタンを押したとき。
		/// </summary>
		public void OnBtnProfile()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Profile, null);
		}
#endregion プロフィール関係
#region ランキング関係
		
		/// <summary>
		/// フレンドボタンを押したとき。
		/// </summary>
		public void OnBtnFriend()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Friend, null);
		}
#endregion ランキング関係
#region ランキング関係
		
		/// <summary>
		/// ランキングボタンを押したとき。
		/// </summary>
		public void OnBtnRanking()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Ranking, null);
		}
#endregion ランキング関係
#region 共通関係
		
		/// <summary>
		/// 設定ボタンを押したとき。
		/// </summary>
		public void OnBtnSetting()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );

			// 設定ダイアログを作成
			UIManager.GetInstance().createSetting(Wizard.Dialog.Setting.SettingBase.Type.NORMAL);
		}
		
		/// <summary>
		/// リプレイボタンを押したとき。
		/// </summary>
		public void OnBtnReplay()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			
			// The replay dialog opens only in the success callback, after the replay info task
			// finishes. No failure or error-code handlers are passed, unlike in OnBtnItemHistory.
			ReplayInfoTask task = new ReplayInfoTask();
			task.SetParameter();
			
			base.StartCoroutine(Toolbox.NetworkManager.Connect(task, r => {
				UIManager.GetInstance().CreateReplayDialog();
			}, null, null, true, false, true));
		}
		
		/// <summary>
		/// ヘルプボタンを押したとき。
		/// </summary>
		public void OnBtnHelp()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			
			UIManager.GetInstance().OpenWebView(UIManager.WebViewType.HELP,null,null); // 引数では使用しないのでnull
		}
		/// <summary>
		/// ゲームガイド遷移ボタンを押したとき。
		/// </summary>
		public void OnBtnGameGuide()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			
			// 遷移確認ウィンドウ
			UIManager.GetInstance().CreateOpenURLWindow(UIManager.UrlType.GAME_GUIDE);
		}
		/// <summary>
		/// ユーザー所持チケット数ボタンを押したとき。
		/// </summary>
		public void OnBtnUserTicketCount()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );

			// ダイアログを作成
			DialogBase baseDialog = UIManager.GetInstance().CreateDialogClose(false);
			baseDialog.SetSize(DialogBase.Size.M);
			baseDialog.SetTitleLabel(Data.SystemText.Get("OtherTop_0062"));
			baseDialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);

			// Assumes the prefab carries a UserTicketCountDialog component.
			var dialog = UnityEngine.Object.Instantiate(this._dialogUserTicketCountPrefab).GetComponent<UserTicketCountDialog>();

			dialog.Init(baseDialog);

			baseDialog.SetObj(dialog.gameObject);
		}
		
		/// <summary>
		/// ユーザー所持アイテムボタンを押したとき。
		/// </summary>
		public void OnBtnItemHistory()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			
			var task = new Wizard.Scripts.Network.Task.ItemAcquireHistory.ItemAcquireHistoryInfoTask();
			task.SetParameter();
			
			// _DisplayItemHistory runs only after the task succeeds. Failures go to BaseTask's
			// shared request and error-code handlers.
			base.StartCoroutine(
				Toolbox.NetworkManager.Connect(task, this._DisplayItemHistory, 
			                       BaseTask.OnRequestFailed, 
			                       BaseTask.OnFailedErrorCode, true, false, true));
		}
		
		/// <summary>
		/// 実績ボタンを押したとき。
		/// </summary>
		public void OnBtnAchievement()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );

			// Achievements are shown only from inside the video hosting check callback. After they
			// close, the sign-in label is refreshed whatever the success flag is.
			VideoHostingUtil.CheckVideoHostingAndShowAchievement( () =>
			{
				AchievementImpl.instance.ShowAchievements(
					delegate(bool success)
					{
						UpdateSignInOutText();
					}
				);
			});
		}
		
		/// <summary>
		/// アカウント引継ぎボタン
		/// </summary>
		public void OnBtnData()
		{
			SystemText systemText = Data.SystemText;
			
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			
			// While a video is recording or being published, the privacy dialog is shown in place
			// of the transfer prompt, and no account screen is opened.
			if( SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording() || SingletonMonoBehaviour<VideoHostingManager>.instance.IsPublising() )
			{
				VideoHostingUtil.CreateDialogPrivacyAccount();
			}
			else
			{
				var dialog = UIManager.GetInstance().CreateDialogClose(false);

				dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);

				EventDelegate eventDelegate = new EventDelegate(() =>
															{
					UIManager.GetInstance().createAccount(AccountBase.DisplayType.OTHER, AccountBase.TransitionOriginalScreen.OTHER );
				});

				// Only the first (blue) button gets a delegate. It opens the account screen in
				// OTHER display mode, with the other menu as the origin.
				dialog.SetButtonDelegate(eventDelegate, null, null, null);

				// 引継ぎダイアログ
				dialog.SetTitleLabel(systemText.Get("Account_0001"));
				dialog.SetButtonText(systemText.Get("Account_0089"), null, null);
				
				dialog.SetText(systemText.Get("Account_0098"), false);
				
				dialog.SetSize(DialogBase.Size.M);
			}
		}
		
		/// <summary>
		/// アカウント紐付けボタンを押したとき。
		/// </summary>
		public void OnBtnAccountConnect()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			
			if( SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording() || SingletonMonoBehaviour<VideoHostingManager>.instance.IsPublising() )
			{
				VideoHostingUtil.CreateDialogPrivacyAccount();
			}
			else
			{
				CreateDialogAccountLink();
			}
		}
		/// <summary>
		/// ツイッター連携ボタンを押したとき。
		/// </summary>
		public void OnBtnTwitterConnect()
		{
		}

		/// <summary>
		/// 新規アカウント作成の遷移リンクの説明ダイアログの作成
		/// </summary>
		public static void CreateDialogAccountLink(System.Action close_callback = null)
		{
			SystemText systemText = Data.SystemText;
			
			DialogBase baseDialog = UIManager.GetInstance().CreateDialogClose(false);

			EventDelegate eventDelegate = new EventDelegate(() =>
				{
					// The lambda captures close_callback, so the value given now is the one used
					// when the button is pressed later.
					UIManager.GetInstance().createAccount(AccountBase.DisplayType.ACCOUNT_LINK, AccountBase.TransitionOriginalScreen.OTHER, close_callback);
				});
			
			baseDialog.SetTitleLabel(systemText.Get("Account_0087"));
			baseDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			baseDialog.SetButtonText(systemText.Get("Account_0084"), null, null);
			baseDialog.SetButtonDelegate(eventDelegate, null, null, null);
			baseDialog.SetText(systemText.Get("Account_0083"), false);
			
			baseDialog.SetSize(DialogBase.Size.M);
		}
		
#endregion その他
#region カスタマーサポート
		
		/// <summary>
		/// カスタマーサポート問い合わせボタンを押したとき。
		/// </summary>
		public void OnBtnContactSupport()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			
			// ダイアログを作成
			DialogBase baseDialog = UIManager.GetInstance().CreateDialogClose(false);
			baseDialog.SetSize(DialogBase.Size.M);
			baseDialog.SetTitleLabel(Data.SystemText.Get("Con_Management_001_Title"));
			baseDialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			
			// The contact menu is given the frame dialog before it is attached with SetObj.
			GameObject gameObj = UnityEngine.Object.Instantiate(this._dialogContactMenu) as GameObject;
			gameObj.GetComponent<DialogContactMenu>().SetDialog(baseDialog);
			
			// セットしたObjをダイアログにもセットしてやる（表示上の問題のため）
			baseDialog.SetObj(gameObj);
		}
		
#endregion その他
		
#region お知らせ
		
		/// <summary>
		/// お知らせボタンを押したとき。
		/// </summary>
		public void OnBtnNotification()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			
			// ダイアログを作成
			DialogBase baseDialog = UIManager.GetInstance().CreateDialogClose(false);
			baseDialog.SetTitleLabel(Data.SystemText.Get("OtherTop_0014"));
			baseDialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			
			GameObject gameObj = UnityEngine.Object.Instantiate(this._dialogNotificationMenu) as GameObject;
			baseDialog.SetObj(gameObj);
		}
		
#endregion お知らせ

		/// <summary>
		/// 言語切替のダイアログを作成
		/// </summary>
		public void OnBtnSwitchLanguage()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );

			// On confirm, a saved flag records the language change before the soft reset restarts
			// the game.
			UIManager.GetInstance().CreateSwitchLanguageDialog(false, () =>{
				Toolbox.SavedataManager.SetString(Cute.SavedataManager.LANGUAGE_CHANGE, "TRUE");
				SoftwareReset.exec(null);
			}, null);
		}

		/// <summary>
		/// タイトルへ戻るボタンを押したとき。
		/// </summary>
		public void OnBtnReturnTitle()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );

			SystemText systemText = Data.SystemText;
			DialogBase baseDialog = UIManager.GetInstance().CreateDialogClose(false);
			baseDialog.SetTitleLabel(systemText.Get("OtherTop_0026"));
			baseDialog.SetText(systemText.Get("OtherTop_0027"), false);
			baseDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			baseDialog.SetButtonText(systemText.Get("OtherTop_0028"), null, null);
			// Only the confirm button resets the game. The dialog is not stored, so nothing here
			// can close it.
			baseDialog.onPushButton1 = () =>
			{
				SoftwareReset.exec(null);
			};
		}

		#region ビデオ録画配信
		/// <summary>
		/// ビデオ録画配信ボタンを押したとき。
		/// </summary>
		public void OnBtnVideoHosting()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );

			ActivateVideoHosting();
		}
		/// <summary>
		/// ビデオ録画配信が有効にできるかチェックし、
		/// 未サポート端末であるならメッセージをダイアログで投げる処理、
		/// 有効にできるなら設定ダイアログをだす処理を行う。
		/// </summary>
		private void ActivateVideoHosting()
		{
			if( SingletonMonoBehaviour<VideoHostingManager>.instance.IsVideoHostingSupported() )
			{
				VideoHostingUtil.CreateVideoHostingSetting();
			}
			else
			{
				VideoHostingUtil.CreateDialogNotSupported();
			}
		}
		#endregion // ビデオ録画配信

#region 公式サイトボタンを押したとき
		/// <summary>
		/// ポータルサイトへ移るボタンを押したとき。
		/// </summary>
		public void OnBtnPortalSite()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			
			// 言語に合わせて表示を変える
			SystemText systemText = Data.SystemText;
			
			// The portal title comes from the local systemText reference and the URL from
			// Data.SystemText directly.
			UIManager.ShowDialogUrl( systemText.Get("OtherTop_0030"), Data.SystemText.Get("URL_0002") );
		}
		/// <summary>
		/// 公式サイトへうつるボタンを押したとき。
		/// </summary>
		public void OnBtnOffcialSite()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			
			// 言語に合わせて表示を変える
			SystemText systemText = Data.SystemText;
			// The block below always runs, so the text key looked up is URL_0014_steam.
			string urlStr = "URL_0014";

			{
				urlStr += "_steam";
			}
			
			UIManager.ShowDialogUrl( systemText.Get("OtherTop_0031"), systemText.Get(urlStr) );
		}
#endregion 公式サイトボタンを押したとき

		/// <summary>
		/// コード入力を行うダイアログを表示する
		/// </summary>
		public void OnBtnCodeInput()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// Creates the dialog with CODE_NUMBER_MAX as both length arguments. OK starts disabled
			// and is enabled by OnChangeCodeInput.
			this._dialogCodeInput = UIManager.GetInstance().CreateInputDialogClose(
				CODE_NUMBER_MAX,
				CODE_NUMBER_MAX,
				UIInput.KeyboardType.Default
			);
			this._dialogCodeInput.InputAreaObjs.labels[2].text = Data.SystemText.Get("OtherCode_0009");
			this._dialogCodeInput.InputAreaObjs.labels[3].text = string.Empty;
			this._dialogCodeInput.SetTitleLabel(Data.SystemText.Get("OtherCode_0005"));
			this._dialogCodeInput.onPushButton1 = this.ReturnCodeInput;
			this._dialogCodeInput.SetButtonDisable(true);

			// The first UIInput under the dialog is cached so that its value can be checked on
			// every change.
			this._codeInput = this._dialogCodeInput.GetComponentInChildren<UIInput>();
			this._codeInput.onChange.Add(new EventDelegate(this.OnChangeCodeInput));
		}

		/// <summary>
		/// コード入力ダイアログのテキスト入力されたときに呼びだされるコールバック
		/// </summary>
		private void OnChangeCodeInput()
		{
			// For example, 15 characters keeps the button disabled and 16 enables it.
			this._dialogCodeInput.SetButtonDisable(this._codeInput.value.Length < CODE_NUMBER_MAX);
		}

		/// <summary>
		/// コード入力ダイアログ内の入力されたテキストで問い合わせを行う
		/// </summary>
		private void ReturnCodeInput()
		{
			// The submitted code is read from label 0 of the dialog's input area, not from
			// _codeInput.value.
			string code_id = this._dialogCodeInput.InputAreaObjs.labels[0].text;

			MyPageCodeInputTask task = new MyPageCodeInputTask();
			task.SetParameter(code_id);

			// Only success is handled: both failure handlers are null.
			base.StartCoroutine(
				Toolbox.NetworkManager.Connect(task, this.OnSuccessCodeInput,
									   null,
									   null, true, false, true));
		}
		
		private void OnSuccessCodeInput(NetworkTask.ResultCode errorcode)
		{
			// The errorcode argument is not read, so every success callback shows the same
			// confirmation.
			DialogBase basedialog = UIManager.GetInstance().CreateDialogClose(false);
			
			basedialog.SetTitleLabel(Data.SystemText.Get("OtherCode_0011"));
			basedialog.SetText(Data.SystemText.Get("OtherCode_0010"), false);
			basedialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			
			// OK runs the mail top task again with SetParameter(false). Only when that succeeds
			// does it change to the Mail view scene, and the coroutine runs on this component.
			basedialog.onPushButton1 = () =>
			{
				// データを取得し直したいので、マイページへの遷移処理を行う
				// お知らせ状態を取った方がマイページには良いので、タスクをここで生成
				MailTopTask mailTask = GameMgr.GetIns().GetMailTopTask();
				mailTask.SetParameter(false);

				base.StartCoroutine(Toolbox.NetworkManager.Connect(mailTask, (NetworkTask.ResultCode result) =>
				{
					// マイページへ進む
					UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Mail, null);
				} , null, null, true, false, true));
			};
		}

		/// <summary>
		/// シャットダウンボタンを押したとき。
		/// </summary>
		public void OnBtnShutdown()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
			
			// Application.Quit has no effect in the Unity editor.
			Application.Quit();
		}

		/// <summary>
		/// サインインorアウトボタンを押したとき。
		/// </summary>
		public void OnBtnSignInOut()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );

			SystemText text = Data.SystemText;

			// An exception thrown while starting sign-in or sign-out is written to the trace log,
			// and the label is left unchanged.
			try
			{
				if (SocialServiceUtility.Instance.IsLoggedIn)
				{
					// サインアウト
					SocialServiceUtility.Instance.SignOut(() =>
					{
						// サインアウト成功時の処理
						this._btnSignInOutLabel.text = text.Get("OtherTop_0035");
						// The saved sign-in preference is cleared together with the label change.
						PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SOCIAL_ACHIEVEMENT_SIGNIN, false);
					});
				}
				else
				{
					// サインイン
					SocialServiceUtility.Instance.SignIn((success) =>
					{
						// A failed sign-in changes neither the label nor the saved preference.
						if (success)
						{
							// サインイン成功時の処理
							this._btnSignInOutLabel.text = text.Get("OtherTop_0036");
							PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SOCIAL_ACHIEVEMENT_SIGNIN, true);
						}
					});
				}
			}
			catch (Exception e)
			{
				// 【認証】（認証失敗時の処理）の修正
				LocalLog.AccumulateTraceLog("サインイン・アウト処理失敗：" + e);
			}
		}

#region お持ち帰りアイテム一覧表示
		
		/// <summary>
		/// プレゼントのアイテム一覧を取得後（成功時のコールバック）
		/// </summary>
		private void _DisplayItemHistory(NetworkTask.ResultCode result)
		{
			// ダイアログを作成
			DialogBase baseDialog = UIManager.GetInstance().CreateDialogClose(false);

			baseDialog.SetSize(DialogBase.Size.M);
			baseDialog.SetTitleLabel(Data.SystemText.Get("Mail_0050"));
			baseDialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			
			// ローディングを閉じておく
			UIManager.GetInstance().closeInSceneCenterLoading(true, false);
			
			GameObject prefab = UnityEngine.Object.Instantiate(this._dialogRewardScroll) as GameObject;
			baseDialog.SetObj(prefab);
			
			DialogRewardScroll dialogRewardScroll = prefab.GetComponent<DialogRewardScroll>();
			// The handler goes on this menu object, not on the dialog, and AddMissingComponent
			// reuses an existing one. On close, everything it loaded is unloaded and the component
			// is destroyed, so the next open adds a new one.
			var handler = NGUITools.AddMissingComponent<ResourceHandler>(this.gameObject);
			dialogRewardScroll.Handler = handler;
			// The scroll shows the histories held in Data.ItemAcquireHistoryInfo at this moment,
			// and resetScrollWrap is called after they are assigned.
			dialogRewardScroll.CurrentList = Data.ItemAcquireHistoryInfo.Histories;
			dialogRewardScroll.resetScrollWrap();
			baseDialog.OnClose = delegate()
			{
				handler.UnloadAll();
				UnityEngine.Object.Destroy(handler);
			};
		}
#endregion お持ち帰りアイテム一覧表示
	}
}
