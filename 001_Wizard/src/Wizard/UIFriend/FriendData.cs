/*
 * Drives one player row in the friend screen, on top of FriendDataBase, which stores the player
 * and loads the icons. SetPlayerData shows a time line and a mission badge. It then wires the
 * right and left buttons to callbacks chosen by FriendClass.ChoiceCategory and, in the
 * battle-player list, by the player's friend flags. Each button callback plays a sound and asks
 * FriendClass.PlayerDialog to confirm; confirming runs the matching underscore task, which sends a
 * request through NetworkManager on this object's coroutine. Success handlers show a result
 * dialog, prune the cached lists in Data and FriendClass.PlayerList, and call SetGetServerData and
 * CategoryMenuUpdate on FriendClass. Error handlers show the error or treat some error numbers as
 * handled outcomes.
 */
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard.UIFriend
{
	using static Cute.Toolbox;
	public class FriendData : FriendDataBase
	{
		/// <summary>
		/// The owning friend screen. Its ChoiceCategory picks the button layout, and its PlayerList
		/// and refresh methods are updated after each request.
		/// </summary>
		[SerializeField] protected Friend FriendClass;
		[SerializeField] protected UILabel TimeText;
		/// <summary>
		/// Shown only in the battle-player list: this marker for a player who is already a friend,
		/// the next one for a player who has already been sent a request.
		/// </summary>
		[SerializeField] protected GameObject isFriendObject;
		[SerializeField] protected GameObject isFriendApplyObject;
		/// <summary>
		/// The right button carries the main action of every category. The left button is turned on
		/// only where a received request can be rejected.
		/// </summary>
		[SerializeField] private UIButton RightButton;
		[SerializeField] private UIButton LeftButton;
		[SerializeField] private UILabel RightButtonLabel;
		[SerializeField] private UILabel LeftButtonLabel;
		/// <summary>
		/// Badge text, visible whenever the player's mission type is non-zero.
		/// </summary>
		[SerializeField] private UILabel _labelMissionIcon;

		/// <summary>
		/// The name sits higher when the time line under it is visible. Only the FRIEND category
		/// uses the lower position, because it hides the time label.
		/// </summary>
		private readonly Vector3 NAME_LABEL_POSITION_WITH_TIME_LABEL =
			new Vector3(-309.0f, 9.2f, 0.0f);

		private readonly Vector3 NAME_LABEL_POSITION_WITHOUT_TIME_LABEL =
			new Vector3(-309.0f, -2.0f, 0.0f);

		protected int EmblemId;
		protected int DegreeId;
		protected int RankId;

		/// <summary>
		/// Mirrors the integer PlayerData.MissionType. A non-zero value not listed here still shows
		/// the badge, but with empty text, and it uses the generic reward title.
		/// </summary>
		private enum MissionType
		{
			None                     = 0,
			BeginnerMission          = 1,
		}

		/// <summary>
		/// Fills each static label from its text id when the object starts. Entries with no label
		/// assigned are skipped.
		/// </summary>
		private void Start()
		{
			SystemText systemText = Data.SystemText;
			for (int i = 0; i < StaticTextLabel.Length; i++)
			{
				if (StaticTextLabel[i].Label != null)
				{
					StaticTextLabel[i].Label.text = systemText.Get(StaticTextLabel[i].TextId);
				}
			}
		}

		public override void SetPlayerData(
			Friend.PlayerData in_PlayerData,
			List<string> in_LoadList)
		{
			// The base call stores PlayerData and starts icon loading, so everything below can
			// read PlayerData.
			base.SetPlayerData(in_PlayerData, in_LoadList);
			SystemText systemText = Data.SystemText;

			SetNameLabelPosition();
			SetTimeText();

			// Any non-zero mission type turns the badge on, even one the switch below does not
			// know.
			bool isMission = in_PlayerData.MissionType != (int)MissionType.None;
			SetActiveMissionIcon(isMission);

			switch ((MissionType)in_PlayerData.MissionType)
			{
				case MissionType.BeginnerMission:
					_labelMissionIcon.text = Data.SystemText.Get("Mission_0071");
					break;

				default:
					_labelMissionIcon.text = string.Empty;
					break;
			}

			// EventDelegate.Set replaces the button's onClick list, so a reused row keeps only the
			// callback set here. The delegates name their methods as strings, so renaming a
			// callback breaks the binding without a compile error. A category not listed leaves
			// both buttons as they were.
			EventDelegate eventDelegate;
			switch (FriendClass.ChoiceCategory)
			{
				case Friend.CATEGORY.FRIEND:
					RightButton.gameObject.SetActive(true);
					LeftButton.gameObject.SetActive(false);
					RightButtonLabel.text = systemText.Get("OtherFriend_0035");
					eventDelegate = new EventDelegate(this, "FriendRemoveButtonCallBack");
					EventDelegate.Set(RightButton.onClick, eventDelegate);
					break;

				case Friend.CATEGORY.APPLY_RECEIVED:
					RightButton.gameObject.SetActive(true);
					LeftButton.gameObject.SetActive(true);
					RightButtonLabel.text = systemText.Get("OtherFriend_0037");
					LeftButtonLabel.text = systemText.Get("OtherFriend_0036");
					eventDelegate = new EventDelegate(this, "FriendAddButtonCallBack");
					EventDelegate.Set(RightButton.onClick, eventDelegate);
					eventDelegate = new EventDelegate(this, "FriendAddCancelButtonCallBack");
					EventDelegate.Set(LeftButton.onClick, eventDelegate);
					break;

				case Friend.CATEGORY.APPLY_OUT:
					RightButton.gameObject.SetActive(true);
					LeftButton.gameObject.SetActive(false);
					RightButtonLabel.text = systemText.Get("OtherFriend_0038");
					eventDelegate = new EventDelegate(this, "FriendApplyRemoveButtonCallBack");
					EventDelegate.Set(RightButton.onClick, eventDelegate);
					break;

				case Friend.CATEGORY.BATTLE_PLAYER:
					RightButton.gameObject.SetActive(true);
					LeftButton.gameObject.SetActive(false);
					RightButtonLabel.text = systemText.Get("OtherFriend_0031");
					eventDelegate = new EventDelegate(this, "FriendApplyButtonCallBack");
					EventDelegate.Set(RightButton.onClick, eventDelegate);
					break;
			}

			// In the battle-player list, the player's flags override the default apply button set
			// above. They are checked in this order: a pending request from the player gets the
			// same two buttons as APPLY_RECEIVED; a friend or an already-sent request hides the
			// right button and shows one marker; otherwise the apply button stays.
			if (FriendClass.ChoiceCategory == Friend.CATEGORY.BATTLE_PLAYER)
			{
				if (this.PlayerData.isFriendApplyRecived)
				{
					RightButton.gameObject.SetActive(true);
					LeftButton.gameObject.SetActive(true);
					RightButtonLabel.text = systemText.Get("OtherFriend_0037");
					LeftButtonLabel.text = systemText.Get("OtherFriend_0036");
					eventDelegate = new EventDelegate(this, "FriendAddButtonCallBack");
					EventDelegate.Set(RightButton.onClick, eventDelegate);
					eventDelegate = new EventDelegate(this, "FriendAddCancelButtonCallBack");
					EventDelegate.Set(LeftButton.onClick, eventDelegate);
					isFriendObject.SetActive(false);
					isFriendApplyObject.SetActive(false);
				}
				else if (this.PlayerData.isFriend || this.PlayerData.isFriendApply)
				{
					RightButton.gameObject.SetActive(false);
					if (this.PlayerData.isFriend)
					{
						isFriendObject.SetActive(true);
						isFriendApplyObject.SetActive(false);
					}
					else
					{
						isFriendObject.SetActive(false);
						isFriendApplyObject.SetActive(true);
					}
				}
				else
				{
					isFriendObject.SetActive(false);
					isFriendApplyObject.SetActive(false);
				}
			}
			else
			{
				// Outside the battle-player list, both markers are always hidden.
				isFriendObject.SetActive(false);
				isFriendApplyObject.SetActive(false);
			}
		}

		/// <summary>
		/// Toggles only the badge object; SetPlayerData sets its text separately.
		/// </summary>
		public void SetActiveMissionIcon(bool isActive)
		{
			_labelMissionIcon.gameObject.SetActive(isActive);
		}

		/// <summary>
		/// FRIEND is the one category without a time line, so it hides TimeText and lowers the
		/// name. Every other category keeps the label visible at the upper position, even one whose
		/// text SetTimeText leaves empty.
		/// </summary>
		private void SetNameLabelPosition()
		{
			if (FriendClass.ChoiceCategory == Friend.CATEGORY.FRIEND)
			{
				FriendName.transform.localPosition = NAME_LABEL_POSITION_WITHOUT_TIME_LABEL;
				TimeText.gameObject.SetActive(false);
			}
			else
			{
				FriendName.transform.localPosition = NAME_LABEL_POSITION_WITH_TIME_LABEL;
				TimeText.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Builds the time line from a text template per category. Received and sent requests show
		/// how long ago they were made, after conversion to local time. The battle-player list
		/// shows the battle date in short format and the battle name for the match type. Any other
		/// category writes an empty string.
		/// </summary>
		private void SetTimeText()
		{
			SystemText systemText = Data.SystemText;
			string result = string.Empty;
			switch (FriendClass.ChoiceCategory)
			{
				case Friend.CATEGORY.APPLY_RECEIVED:
					result = systemText.Get("OtherFriend_0045", new[]
					{
						ConvertTime.DateTimeToAgoText(PlayerData.ApplyReceivedTime.ToLocalTime())
					});
					break;
				case Friend.CATEGORY.APPLY_OUT:
					result = systemText.Get("OtherFriend_0043", new[]
					{
						ConvertTime.DateTimeToAgoText(PlayerData.ApplyTime.ToLocalTime())
					});
					break;
				case Friend.CATEGORY.BATTLE_PLAYER:
					result = systemText.Get("OtherFriend_0044", new[]
					{
						ConvertTime.ToLocal(PlayerData.BattleTime, ConvertTime.FORMAT.DATE_SHORT),
						GameMgr.GetIns().GetDataMgr().GetBattleNameFromMatchType(
							(int)PlayerData.BattleType)
					});
					break;
			}
			TimeText.text = result;
		}

		/// <summary>
		/// The four strings are text keys for the confirmation dialog; confirming runs
		/// _FriendRemoveTask.
		/// </summary>
		protected void FriendRemoveButtonCallBack()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			FriendClass.PlayerDialog(PlayerData, null, _FriendRemoveTask,
			                         "OtherFriend_0035",
			                         "Common_0005",
			                         "OtherFriend_0012",
			                         "OtherFriend_0015");
		}

		protected void _FriendRemoveTask()
		{
			FriendRejectTask task = new FriendRejectTask();
			task.SetParameter(PlayerData.ViewerId);
			// The request's own error popup is suppressed so ErrorCodeDialogFriendRemove decides
			// what to show.
			task.SkipAllCuteResultCodeCheckErrorPopup();
			StartCoroutine(NetworkManager.Connect(task, FriendRemoveSuccess, null,
			                                      ErrorCodeDialogFriendRemove));
		}

		/// <summary>
		/// Also reached from ErrorCodeDialogFriendRemove on error 1557, with a success code.
		/// Removes the player by viewer id from both the cached friend list and the screen's list,
		/// then refreshes the category menu.
		/// </summary>
		public void FriendRemoveSuccess(NetworkTask.ResultCode in_ResultCode)
		{
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetTitleLabel(Data.SystemText.Get("Dia_Friend_001_Title"));
			dialog.SetText(Data.SystemText.Get("OtherFriend_0048"), false);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

			Data.FriendInfo.data.friendList.RemoveAll(x => x.viewerId == this.PlayerData.ViewerId);
			FriendClass.PlayerList.RemoveAll(x => x.ViewerId == this.PlayerData.ViewerId);
			FriendClass.SetGetServerData(Friend.CATEGORY.BATTLE_PLAYER);
			FriendClass.CategoryMenuUpdate(false);
		}

		protected void FriendApplyButtonCallBack()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			FriendClass.PlayerDialog(PlayerData, null, _FriendApplyTask,
			                         "OtherFriend_0031",
			                         "Common_0005",
			                         "OtherFriend_0032",
			                         "OtherFriend_0019");
		}

		protected void _FriendApplyTask()
		{
			FriendApplySendTask task = new FriendApplySendTask();
			task.SetParameter(PlayerData.ViewerId);
			task.SkipAllCuteResultCodeCheckErrorPopup();
			StartCoroutine(NetworkManager.Connect(
				               task, FriendApplySuccess, null, ErrorCodeApply));
		}

		/// <summary>
		/// Here the player's PlayerList entry is kept and flagged as applied rather than removed,
		/// so the battle-player row can show the applied marker.
		/// </summary>
		public void FriendApplySuccess(NetworkTask.ResultCode in_ResultCode)
		{
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetTitleLabel(Data.SystemText.Get("Dia_Friend_012_Title"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialog.SetText(Data.SystemText.Get("OtherFriend_0049"), false);

			Friend.PlayerData player =
				FriendClass.PlayerList.Find(x => x.ViewerId == this.PlayerData.ViewerId);
			Data.SendFriendApplyInfo.data.applyList.RemoveAll(
				x => x.viewerId == this.PlayerData.ViewerId);
			player.isFriendApply = true;

			FriendClass.SetGetServerData(Friend.CATEGORY.APPLY_OUT);
			FriendClass.SetGetServerData(Friend.CATEGORY.BATTLE_PLAYER);

			PlayedTogetherInfoTask task = new PlayedTogetherInfoTask();
			task.SetParameter();
			// The played-together list is fetched again on FriendClass's coroutine rather than on
			// this row, and its result goes to FriendClass.SetBattlePlayerList.
			FriendClass.StartCoroutine(NetworkManager.Connect(
				                           task, FriendClass.SetBattlePlayerList));
		}

		/// <summary>
		/// Used in the APPLY_OUT category. Confirming runs _FriendApplyRemoveTask, which cancels by
		/// ApplyId rather than by viewer id.
		/// </summary>
		protected void FriendApplyRemoveButtonCallBack()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			FriendClass.PlayerDialog(PlayerData, null, _FriendApplyRemoveTask,
			                         "OtherFriend_0031",
			                         "Common_0005",
			                         "Dia_Friend_007_Button",
			                         "OtherFriend_0016");
		}

		protected void _FriendApplyRemoveTask()
		{
			FriendApplyCancelTask task = new FriendApplyCancelTask();
			task.SetParameter(PlayerData.ApplyId);
			task.SkipAllCuteResultCodeCheckErrorPopup();
			StartCoroutine(NetworkManager.Connect(
				               task, FriendApplyRemoveSuccess, null,
				               ErrorCodeDialogApplyRemove));
		}

		/// <summary>
		/// Also called by ApplyRemoveErrorExec when the player is not in the fresh friend list.
		/// Entries are removed by ApplyId from PlayerList, and by the same id cast to ulong from
		/// the cached sent-request list.
		/// </summary>
		public void FriendApplyRemoveSuccess(NetworkTask.ResultCode in_ResultCode)
		{
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetTitleLabel(Data.SystemText.Get("Dia_Friend_008_Title"));
			dialog.SetText(Data.SystemText.Get("OtherFriend_0050"), false);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

			FriendClass.PlayerList.RemoveAll(x => x.ApplyId == PlayerData.ApplyId);
			Data.SendFriendApplyInfo.data.applyList.RemoveAll(
				x => x.id == (ulong)PlayerData.ApplyId);
			FriendClass.CategoryMenuUpdate(false);
			FriendClass.SetGetServerData(Friend.CATEGORY.BATTLE_PLAYER);
		}

		/// <summary>
		/// Checks the friend cap before confirming. If the cached friend list already holds
		/// FriendMax or more entries, only a notice dialog appears and no request is sent. For
		/// example, with FriendMax 100 and 100 friends, the notice shows.
		/// </summary>
		protected void FriendAddButtonCallBack()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			if (FriendClass.FriendMax <= Data.FriendInfo.data.friendList.Count)
			{
				DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
				dialog.SetTitleLabel(Data.SystemText.Get("OtherFriend_0005"));
				dialog.SetText(Data.SystemText.Get("OtherFriend_0063"), false);
				dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			}
			else
			{
				FriendClass.PlayerDialog(PlayerData, null, _FriendAddTask,
				                         "OtherFriend_0005",
				                         "Common_0005",
				                         "OtherFriend_0014",
				                         "OtherFriend_0062");
			}
		}

		protected void _FriendAddTask()
		{
			FriendApplyApproveTask task = new FriendApplyApproveTask();
			task.SetParameter(PlayerData.ApplyId);
			task.SkipAllCuteResultCodeCheckErrorPopup();
			// The success lambda ignores the result code and passes the task's RewardList on to
			// FriendAddOk.
			StartCoroutine(NetworkManager.Connect(
				               task,
				               code => FriendAddOk(task.RewardList),
				               null,
				               ErrorCodeDialogAddOk));
		}

		public void FriendAddOk(List<ReceivedReward> rewardList)
		{
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetTitleLabel(Data.SystemText.Get("Dia_Friend_002_Title"));
			dialog.SetText(Data.SystemText.Get("OtherFriend_0051"), false);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			// The reward dialog opens only when the confirmation dialog closes, and only if the
			// request returned a reward list.
			if (rewardList != null)
			{
				dialog.OnClose = () => { CreateRewardDialog(rewardList); };
			}

			FriendClass.PlayerList.RemoveAll(x => x.ApplyId == PlayerData.ApplyId);
			Data.ReceiveFriendApplyInfo.data.applyList.RemoveAll(
				x => x.id == (ulong)PlayerData.ApplyId);
			FriendClass.SetGetServerData(Friend.CATEGORY.FRIEND);
			// While the battle-player list is on screen, it is fetched again at once. Otherwise
			// SetGetServerData is called for that category.
			if (FriendClass.ChoiceCategory == Friend.CATEGORY.BATTLE_PLAYER)
			{
				PlayedTogetherInfoTask task2 = new PlayedTogetherInfoTask();
				task2.SetParameter();
				FriendClass.StartCoroutine(NetworkManager.Connect(
				                               task2, FriendClass.SetBattlePlayerList));
			}
			else
			{
				FriendClass.SetGetServerData(Friend.CATEGORY.BATTLE_PLAYER);
			}

			FriendClass.CategoryMenuUpdate(false);

			// Keeps the footer badge in step with the accepted request.
			DecrementReceiveFriendApplyCount();
		}

		/// <summary>
		/// The title depends on the player's mission type, with a generic key for None or unknown
		/// values. The reward prefab is instantiated and attached to the dialog, then filled one
		/// reward at a time; EndCreate runs after every reward is added.
		/// </summary>
		private void CreateRewardDialog(List<ReceivedReward> rewardList)
		{
			string titleText = string.Empty;
			switch ((MissionType)PlayerData.MissionType)
			{
				case MissionType.BeginnerMission:
					titleText = Data.SystemText.Get("Mission_0072");
					break;

				default:
					titleText = Data.SystemText.Get("Story_0029");
					break;
			}

			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetTitleLabel(titleText);
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

			GameObject rewardDialog = Instantiate(
				UIManager.GetInstance().GetRewardDialogPrefab().gameObject);
			dialog.SetObj(rewardDialog);

			RewardBase rewardBase = rewardDialog.GetComponent<RewardBase>();
			foreach (ReceivedReward reward in rewardList)
			{
				rewardBase.AddReward(reward);
			}

			rewardBase.EndCreate();
		}

		/// <summary>
		/// Lowers the cached received-request count by one and redraws the footer badge from it.
		/// </summary>
		private void DecrementReceiveFriendApplyCount()
		{
			Data.MyPage.data.ReceiveFriendApplyCount--;
			UIManager.GetInstance()._Footer.UpdateOtherBadgeIcon();
		}

		/// <summary>
		/// Used for a received request; confirming runs _FriendAddCancelTask.
		/// </summary>
		protected void FriendAddCancelButtonCallBack()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			FriendClass.PlayerDialog(PlayerData, null, _FriendAddCancelTask,
			                         "OtherFriend_0005",
			                         "Common_0005",
			                         "Dia_Friend_003_Button",
			                         "OtherFriend_0064");
		}

		protected void _FriendAddCancelTask()
		{
			FriendApplyRejectTask task = new FriendApplyRejectTask();
			task.SetParameter(PlayerData.ApplyId);
			task.SkipAllCuteResultCodeCheckErrorPopup();
			StartCoroutine(NetworkManager.Connect(
				               task, FriendAddCancelSuccess, null,
				               ErrorCodeDialogAddCancel));
		}

		/// <summary>
		/// Also reached from ErrorCodeDialogAddCancel on error 1559. Unlike FriendAddOk, it always
		/// calls SetGetServerData for BATTLE_PLAYER, and it also fetches the list again when that
		/// list is on screen.
		/// </summary>
		public void FriendAddCancelSuccess(NetworkTask.ResultCode in_ResultCode)
		{
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetTitleLabel(Data.SystemText.Get("Dia_Friend_004_Title"));
			dialog.SetText(Data.SystemText.Get("OtherFriend_0052"), false);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

			FriendClass.PlayerList.RemoveAll(x => x.ApplyId == PlayerData.ApplyId);
			Data.ReceiveFriendApplyInfo.data.applyList.RemoveAll(
				x => x.id == (ulong)PlayerData.ApplyId);
			FriendClass.SetGetServerData(Friend.CATEGORY.BATTLE_PLAYER);

			if (FriendClass.ChoiceCategory == Friend.CATEGORY.BATTLE_PLAYER)
			{
				PlayedTogetherInfoTask task = new PlayedTogetherInfoTask();
				task.SetParameter();
				FriendClass.StartCoroutine(NetworkManager.Connect(
				                               task, FriendClass.SetBattlePlayerList));
			}

			FriendClass.CategoryMenuUpdate(false);

			DecrementReceiveFriendApplyCount();
		}

		/// <summary>
		/// Error 1557 is handled as a successful removal, so the row and caches are cleared. Any
		/// other number shows the standard error dialog.
		/// </summary>
		public void ErrorCodeDialogFriendRemove(int in_ErrorNo)
		{
			if (in_ErrorNo == 1557)
			{
				FriendRemoveSuccess(NetworkTask.ResultCode.Success);
			}
			else
			{
				ErrorDialog.Dialog.Create(in_ErrorNo);
			}
		}

		/// <summary>
		/// After any apply error the battle-player data is reloaded: at once while that list is on
		/// screen, otherwise through SetGetServerData.
		/// </summary>
		public void ErrorCodeApply(int in_ErrorNo)
		{
			ErrorDialog.Dialog.Create(in_ErrorNo);
			if (FriendClass.ChoiceCategory == Friend.CATEGORY.BATTLE_PLAYER)
			{
				PlayedTogetherInfoTask task = new PlayedTogetherInfoTask();
				task.SetParameter();
				FriendClass.StartCoroutine(NetworkManager.Connect(
				                               task, FriendClass.SetBattlePlayerList));
			}
			else
			{
				FriendClass.SetGetServerData(Friend.CATEGORY.BATTLE_PLAYER);
			}
		}

		/// <summary>
		/// On 1559, FRIEND data is refreshed and the received-request list is fetched again, and
		/// AddOkErrorExec shows the error only after that fetch. Other numbers show the error at
		/// once. The battle-player reload below runs in both cases.
		/// </summary>
		public void ErrorCodeDialogAddOk(int in_ErrorNo)
		{
			if (in_ErrorNo == 1559)
			{
				FriendClass.SetGetServerData(Friend.CATEGORY.FRIEND);

				ReceiveFriendApplyInfoTask task = new ReceiveFriendApplyInfoTask();
				task.SetParameter();
				StartCoroutine(
					NetworkManager.Connect(task, AddOkErrorExec));
			}
			else
			{
				ErrorDialog.Dialog.Create(in_ErrorNo);
			}

			if (FriendClass.ChoiceCategory == Friend.CATEGORY.BATTLE_PLAYER)
			{
				PlayedTogetherInfoTask task = new PlayedTogetherInfoTask();
				task.SetParameter();
				FriendClass.StartCoroutine(NetworkManager.Connect(
				                               task, FriendClass.SetBattlePlayerList));
			}
			else
			{
				FriendClass.SetGetServerData(Friend.CATEGORY.BATTLE_PLAYER);
			}
		}

		/// <summary>
		/// Rebuilds the received-request list from the fetched data before showing the 1559 error
		/// dialog.
		/// </summary>
		public void AddOkErrorExec(NetworkTask.ResultCode in_ResultCode)
		{
			FriendClass.SetApplyRecivedPlayerList();
			ErrorDialog.Dialog.Create(1559);
		}

		/// <summary>
		/// On 1559 the rejection is treated as done through FriendAddCancelSuccess. The
		/// battle-player reload below runs for every error number; on 1559 it runs after the one
		/// FriendAddCancelSuccess has already started.
		/// </summary>
		public void ErrorCodeDialogAddCancel(int in_ErrorNo)
		{
			if (in_ErrorNo == 1559)
			{
				FriendAddCancelSuccess(NetworkTask.ResultCode.Success);
			}
			else
			{
				ErrorDialog.Dialog.Create(in_ErrorNo);
			}

			if (FriendClass.ChoiceCategory == Friend.CATEGORY.BATTLE_PLAYER)
			{
				PlayedTogetherInfoTask task = new PlayedTogetherInfoTask();
				task.SetParameter();
				FriendClass.StartCoroutine(NetworkManager.Connect(
				                               task, FriendClass.SetBattlePlayerList));
			}
			else
			{
				FriendClass.SetGetServerData(Friend.CATEGORY.BATTLE_PLAYER);
			}
		}

		/// <summary>
		/// On 1559 no dialog is shown here. The friend info is fetched, and ApplyRemoveErrorExec
		/// decides the outcome.
		/// </summary>
		public void ErrorCodeDialogApplyRemove(int in_ErrorNo)
		{
			if (in_ErrorNo == 1559)
			{
				FriendInfoTask task = new FriendInfoTask();
				task.SetParameter();
				StartCoroutine(NetworkManager.Connect(
					               task, ApplyRemoveErrorExec));
				return;
			}
			else
			{
				ErrorDialog.Dialog.Create(in_ErrorNo);
			}
		}

		/// <summary>
		/// If the fresh friend list already holds this viewer, a dedicated dialog is shown and the
		/// sent request is dropped from both lists, with no battle-player refresh. Otherwise the
		/// cancel is treated as successful.
		/// </summary>
		public void ApplyRemoveErrorExec(NetworkTask.ResultCode in_ResultCode)
		{
			UserFriend userFriend =
				Data.FriendInfo.data.friendList.Find(x => x.viewerId == PlayerData.ViewerId);
			if (userFriend != null)
			{
				DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
				dialog.SetTitleLabel(Data.SystemText.Get("Dia_Friend_013_Title"));
				dialog.SetText(Data.SystemText.Get("OtherFriend_0056"), false);
				dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

				FriendClass.PlayerList.RemoveAll(x => x.ApplyId == PlayerData.ApplyId);
				Data.SendFriendApplyInfo.data.applyList.RemoveAll(
					x => x.id == (ulong)PlayerData.ApplyId);
				FriendClass.CategoryMenuUpdate(false);
			}
			else
			{
				FriendApplyRemoveSuccess(NetworkTask.ResultCode.Success);
			}
		}
	}
}
