/*
 * Builds and shows the error dialog for an error code. Initialize fills _dataDict with definitions
 * for a few codes. FindData returns the stored definition, or a fresh OK-only default made from
 * the code, and Create turns that into a dialog. Each button press takes two routes at once: the
 * network manager's GameObject receives the message from GetButtonMessage, and the onPushButton
 * callbacks run RunButtonAction. Until Initialize has run, every code gets the default.
 */
using System.Collections.Generic;
using UnityEngine;
using Cute;

namespace Wizard
{
	namespace ErrorDialog
	{
		/// <summary>
		/// エラーコードごとのエラーダイアログ。定義(タイトル、本文、ボタン、連絡ボタン、表示の深さ)を
		/// エラーコードで引き、定義の無いコードは既定の定義(コードから作るタイトルと本文、OKボタン)で出す。
		/// </summary>
		public static class Dialog
		{
			private const string DEFAULT_PANEL_DEPTH = "5000";
			/// <summary>
			/// Messages the network manager receives for retry, return to title and go to home.
			/// Every other button sends an empty string.
			/// </summary>
			private const string MSG_RETRY = "Retry";
			private const string MSG_RETURN_TO_TITLE = "ReturnToTitle";
			private const string MSG_GO_TO_MYPAGE = "GoToMypage";

			private static readonly Dictionary<string, Data> _dataDict = new Dictionary<string, Data>();

			/// <summary>定義を作り直す。通信の切断とタイムアウトはリトライとタイトルへ戻るで出す</summary>
			public static void Initialize()
			{
				// Clearing first drops any code that an earlier run added and this run does not
				// add again.
				_dataDict.Clear();
				// Button types go to Data as their enum number written as text, and Data exposes
				// them again as ButtonType through MainButton and SubButton.
				string ok = ((int)Data.ButtonType.OK).ToString();
				string retry = ((int)Data.ButtonType.リトライ).ToString();
				string title = ((int)Data.ButtonType.タイトルへ戻る).ToString();
				string none = ((int)Data.ButtonType._NONE_).ToString();
				Add(new Data(Data.DEFAULT_ID, Data.NONE, Data.NONE, "1", ok, none, DEFAULT_PANEL_DEPTH), Data.DEFAULT_ID);
				// Timeout and communication errors get retry as the main button and return to
				// title as the sub button, so Create lays out two buttons.
				Add(new Data(Data._TIMEOUT, Data.NONE, Data.NONE, "1", retry, title, DEFAULT_PANEL_DEPTH), Data._TIMEOUT);
				Add(new Data(Data._COMMUNICATION, Data.NONE, Data.NONE, "1", retry, title, DEFAULT_PANEL_DEPTH), Data._COMMUNICATION);
				Add(new Data(Data._TIMEOUT_NORETRY, Data.NONE, Data.NONE, "1", ok, none, DEFAULT_PANEL_DEPTH), Data._TIMEOUT_NORETRY);
				// Only a return-to-title button is shown, because the sub button is _NONE_.
				Add(new Data(Data._RES_VERSION_UP, Data.NONE, Data.NONE, "0", title, none, DEFAULT_PANEL_DEPTH), Data._RES_VERSION_UP);
				Add(new Data(Data._URGENCY_MAINTENANCE, Data.NONE, Data.NONE, "0", title, none, DEFAULT_PANEL_DEPTH), Data._URGENCY_MAINTENANCE);
			}

			private static void Add(Data data, string id)
			{
				// Uses indexer assignment, so adding an id again replaces its definition rather
				// than throwing as Dictionary.Add would.
				_dataDict[id] = data;
			}

			public static Data FindData(int id)
			{
				return FindData(id.ToString());
			}

			/// <summary>idの定義。無ければidから作る既定の定義</summary>
			public static Data FindData(string id)
			{
				Data data;
				if (_dataDict.TryGetValue(id, out data))
				{
					return data;
				}
				// An unknown code gets a definition that is made on each call and never stored:
				// the id itself, a NONE title and body, and a single OK button.
				string ok = ((int)Data.ButtonType.OK).ToString();
				string none = ((int)Data.ButtonType._NONE_).ToString();
				return new Data(id, Data.NONE, Data.NONE, "1", ok, none, DEFAULT_PANEL_DEPTH);
			}

			public static DialogBase Create(int id)
			{
				return Create(id.ToString());
			}

			/// <summary>idのエラーダイアログを出す</summary>
			public static DialogBase Create(string id)
			{
				Data data = FindData(id);
				SystemText text = Wizard.Data.SystemText;
				DialogBase dialog = UIManager.GetInstance().CreateDialogClose(true);
				dialog.SetSize(DialogBase.Size.M);
				dialog.SetPanelDepth(data.PanelDepth);
				dialog.SetFadeButtonEnabled(false);
				dialog.SetTitleLabel(text.Get(data.TitleId));
				dialog.SetText(text.Get(data.BodyId), false);
				dialog.SetVisibleContactButton(data.IsDisplayContact, id);

				// A sub button other than _NONE_ picks the two-button layout and a second label.
				// Otherwise the dialog uses the OK layout and passes null for the second label.
				bool hasSub = data.SubButton != Data.ButtonType._NONE_;
				dialog.SetButtonLayout(hasSub ? DialogBase.ButtonLayout.BlueBtn_GrayBtn : DialogBase.ButtonLayout.OkBtn);
				dialog.SetButtonText(GetButtonText(data.MainButton), hasSub ? GetButtonText(data.SubButton) : null);
				GameObject networkManager = ((Component)Toolbox.NetworkManager).gameObject;
				dialog.SetReturnMsg(networkManager, GetButtonMessage(data.MainButton), GetButtonMessage(data.SubButton));
				// These callbacks run alongside the message. For retry, title or home buttons
				// RunButtonAction has no case and does nothing.
				dialog.onPushButton1 = () => RunButtonAction(data.MainButton);
				dialog.onPushButton2 = () => RunButtonAction(data.SubButton);
				return dialog;
			}

			private static string GetButtonText(Data.ButtonType type)
			{
				SystemText text = Wizard.Data.SystemText;
				switch (type)
				{
					case Data.ButtonType.リトライ:
						return text.Get("System_0012");
					case Data.ButtonType.タイトルへ戻る:
						return text.Get("System_0006");
					case Data.ButtonType.ホームへ戻る:
						return text.Get("System_0010");
					default:
						return text.Get("Common_0004");
				}
			}

			/// <summary>ボタンが押された時にネットワーク管理へ送るメッセージ</summary>
			private static string GetButtonMessage(Data.ButtonType type)
			{
				switch (type)
				{
					case Data.ButtonType.リトライ:
						return MSG_RETRY;
					case Data.ButtonType.タイトルへ戻る:
						return MSG_RETURN_TO_TITLE;
					case Data.ButtonType.ホームへ戻る:
						return MSG_GO_TO_MYPAGE;
					default:
						return string.Empty;
				}
			}

			/// <summary>ネットワーク管理を通さないボタンの処理(アプリの終了、新しい版の入手、推奨端末の案内)</summary>
			private static void RunButtonAction(Data.ButtonType type)
			{
				// Only these three types act here. Every other type is handled only by its network
				// manager message, if it has one.
				switch (type)
				{
					case Data.ButtonType.アプリ終了:
					case Data.ButtonType.バージョンアップ:
						Application.Quit();
						break;
					case Data.ButtonType.推奨端末一覧:
						UIManager.GetInstance().CreateOpenURLWindow(UIManager.UrlType.RECOMMENDED_DEVICE);
						break;
				}
			}
		}
	}
}
