/*
 * Lets a guild chat member choose one of their replays and share it. The share button requests
 * replay info through the GuildChat connection, then opens an extra-large close-only dialog. That
 * dialog hosts a GuildChatReplayListDialog filled from Data.ReplayInfo.Items. Choosing a replay
 * there opens a confirmation dialog whose first button passes the replay to the stored callback
 * and closes the list.
 */
using Cute;
using UnityEngine;
using UnityEngine.UI;

namespace Wizard
{
	public class GuildChatSendReplayUI : MonoBehaviour
	{
		private const int DEPTH_REPLAY_SHARE_CONFIRM_DIALOG = 15;

		[SerializeField] private UIButton _buttonReplayShare;
		[SerializeField] private GuildChatReplayListDialog _prefabReplayShareDialog;
		[SerializeField] private GuildChatReplaySendConfirmDialog _prefabReplaySendConfirmDialog;

		private DialogBase _dialogReplayList;

		/// <summary>
		/// Set in Init and called only from the confirmation dialog's first button.
		/// </summary>
		private System.Action<ReplayInfoItem> _eventOnRepleyShareSelect; // レプレイ送信するレプレイを選択したイベント

		private GuildChat _guildChat;

		
		public void Init(System.Action<ReplayInfoItem> onRepleyShareSelect, GuildChat guildChat)
		{
			_guildChat = guildChat;
			_eventOnRepleyShareSelect = onRepleyShareSelect;
			_buttonReplayShare.onClick.Clear();
			_buttonReplayShare.onClick.Add(new EventDelegate(() =>
			{
				CreateReplayListDialog();
			}));
		}
		private void CreateReplayListDialog()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			
			// レプレイ情報を取得してからダイアログを表示
			var task = new ReplayInfoTask();

			// The list dialog is built inside this callback, after the request finishes, from
			// Data.ReplayInfo.Items.
			_guildChat.StartConnectCommon(task, (r) =>
			{
				// ダイアログ生成
				_dialogReplayList = UIManager.GetInstance().CreateDialogClose(false);
				_dialogReplayList.SetSize(DialogBase.Size.XL);
				_dialogReplayList.SetTitleLabel(Data.SystemText.Get("OtherTop_0033"));
				_dialogReplayList.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
				
				var dialogReplayList = Instantiate(_prefabReplayShareDialog);
				_dialogReplayList.SetObj(dialogReplayList.gameObject);

				// CreateReplaySelectConfirmDialog becomes every plate's send handler, so pressing
				// a plate opens a confirmation for that plate's replay.
				dialogReplayList.Init(Data.ReplayInfo.Items, CreateReplaySelectConfirmDialog);
			}, false);
		}
		

		private void CreateReplaySelectConfirmDialog(ReplayInfoItem infoItem)
		{
			var dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText(Data.SystemText.Get("Guild_Chat_0026"), null, null);

			dialog.SetPanelDepth(DEPTH_REPLAY_SHARE_CONFIRM_DIALOG);

			var dialogReplaySelectConfirm = Instantiate(_prefabReplaySendConfirmDialog);
			dialog.SetObj(dialogReplaySelectConfirm.gameObject);

			// The player's name and emblem ID are passed along with the chosen replay.
			dialogReplaySelectConfirm.SetData(PlayerStaticData.UserName, PlayerStaticData.UserEmblemID, infoItem);

			// Closes _dialogReplayList, the list dialog opened by the most recent
			// CreateReplayListDialog call.
			dialog.onPushButton1 = () =>
			{
				// レプレイ送信
				_eventOnRepleyShareSelect.Call(infoItem);
				
				// ダイアログを閉じる
				_dialogReplayList.Close();
	
				return;
			};
		}
	}
}
