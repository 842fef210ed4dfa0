/*
 * Runs the guild invite tab: on open it fetches the pending invites, loads the avatar assets they
 * need, then fills a scroll view of invite plates or shows a no-invite label. Each plate's button
 * asks for confirmation and sends a cancel request, after which the list is fetched again. Two
 * header buttons start new invites, one from a typed viewer id via a search request and one from a
 * friend list shown in a dialog; a successful invite from either also refreshes the list. Loaded
 * asset paths build up in _loadedResourceList, which plates poll and which CloseCategory releases
 * before destroying the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.ErrorDialog;
using Wizard.Scripts.Network.Data.TaskData.Guild;
using Cute;

namespace Wizard
{
	using static Cute.Toolbox;
	public class GuildInvite : GuildCategoryBase
	{
		[SerializeField]
		private UIButton					_btnInviteFromIdAll;
		[SerializeField]
		private UIButton					_btnInviteFromFriendAll;
		[SerializeField]
		private GuildScrollViewUI			_inviteUserScrollView;

		[SerializeField]
		private UILabel						_labelNoInvite;

		[SerializeField]
		private GameObject					_prefabInputViewerIdDialog;

		[SerializeField]
		private GameObject					_guildInviteUserDialog;

		[SerializeField]
		private GameObject					_prefabInvieFriendDialog;
		/// <summary>
		/// Kept so that the invite and error callbacks set up in InitializeInviteFriendPlate can
		/// close the friend list dialog.
		/// </summary>
		private DialogBase					_inviteFriendDialog;

		/// <summary>
		/// Replaced as a whole by each invite-list response; InitializePlate indexes into it, so it
		/// must not change while the scroll view is being built.
		/// </summary>
		private List<GuildInviteUserListTask.InviteUserInfo>	_inviteUserList = new List<GuildInviteUserListTask.InviteUserInfo>();
		/// <summary>
		/// Background loads for the assets of friends beyond the first screenful; it is cleared
		/// when the friend dialog closes.
		/// </summary>
		private LoadQueue	_loadQueue										= new LoadQueue();

		private List<GuildFriendListTask.InviteFriendData> _friendList = new List<GuildFriendListTask.InviteFriendData>();

		/// <summary>
		/// Maps a friend index (as a string, the queue id) to the paths queued for it, so the queue
		/// callback can mark exactly those paths as loaded.
		/// </summary>
		private Dictionary<string, List<string>> _loadQueueDict				= new Dictionary<string, List<string>>();
		/// <summary>
		/// Every asset path this tab has loaded. Plates get this same list instance and wait for
		/// their paths to appear in it, and UnloadImages releases the whole group at once.
		/// </summary>
		private List<string> _loadedResourceList							= new List<string>();
		
		/// <summary>
		/// onOpenFinCallBack fires only after the list response has arrived, the images are loaded
		/// and the scroll view or empty label is in place.
		/// </summary>
		public override void OpenCategory(Action onOpenFinCallBack)
		{
			InitButton();
			GetInviteList(onOpenFinCallBack);
		}

		public override void ReadyCloseCategory()
		{

		}

		public override void CloseCategory()
		{
			// Assets are released before Destroy, because once the object is gone nothing else
			// holds _loadedResourceList.
			UnloadImages();
			Destroy(gameObject);
		}
		
		private void InitButton()
		{
			// Clearing before Add keeps a reopened tab from stacking a second handler on the same
			// button.
			_btnInviteFromIdAll.onClick.Clear();
			_btnInviteFromIdAll.onClick.Add(new EventDelegate(() =>
			{
				OnClickInviteFromId();
			}));

			_btnInviteFromFriendAll.onClick.Clear();
			_btnInviteFromFriendAll.onClick.Add(new EventDelegate(() =>
			{
				OnClickInviteFromFriend();
			}));
		}

		/// <summary>
		/// ВХЗТ IDЗЮ УЪДыЧЯБт
		/// </summary>
		private void OnClickInviteFromId()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			ShowInputViewerIdDialog();
		}

		/// <summary>
		/// ФЃБИ ИЎНКЦЎПЁКАУЪДы
		/// </summary>
		private void OnClickInviteFromFriend()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			GetFriendList();
		}

		/// <summary>
		/// УЪДыИЎНКЦЎ АЁСЎПРБт
		/// </summary>
		private void GetInviteList(Action onFinish = null)
		{
			var task = new GuildInviteUserListTask();
			task.SetParameter();

			StartCoroutine(NetworkManager.Connect(task,
				(NetworkTask.ResultCode code) =>
				{
					// The result code is not checked here; the list is taken from the task as
					// returned.
					_inviteUserList = task.InviteUserInfoList;
					UpdateInviteList(onFinish);

				}, null, null, true));
		}

		/// <summary>
		/// УЪДыИЎНКЦЎ АЛНХ
		/// </summary>
		private void UpdateInviteList(Action onFinish = null)
		{
			// The loading overlay stays up until LoadImages calls back, and is closed inside that
			// callback.
			UIManager.GetInstance().createInSceneCenterLoading();

			StartCoroutine(LoadImages(() =>
			{
				// With zero invites, the scroll view is hidden and the no-invite label is shown
				// instead; CreateScrollView is not called.
				if (_inviteUserList.Count > 0)
				{
					_inviteUserScrollView.SetVisiable(true);
					_inviteUserScrollView.CreateScrollView(_inviteUserList.Count, InitializePlate);
					_labelNoInvite.gameObject.SetActive(false);
				}
				else
				{
					_inviteUserScrollView.SetVisiable(false);
					_labelNoInvite.gameObject.SetActive(true);
				}

				UIManager.GetInstance().closeInSceneCenterLoading();
				onFinish.Call();
			}));
		}

		/// <summary>
		/// УЪДыИЎНКЦЎ ЧСЗЙРЬЦЎ УЪБтШ­
		/// </summary>
		/// <param name="index"></param>
		/// <param name="plate"></param>
		private void InitializePlate(int index, GameObject plate)
		{
			var listPlate	= plate.GetComponent<GuildUserListPlate>();
			// userInfo is captured per plate, so the cancel button on that plate always cancels
			// that invite's InviteId, even after the list is refetched.
			var userInfo	= _inviteUserList[index];
			
			SystemText systemText		= Data.SystemText;

			listPlate.SetLayout(GuildUserListPlate.PlateLayout.ONE_BUTTON);
			listPlate.SetRightButton(systemText.Get("Guild_List_0014"), () =>
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

				DialogBase confirmDialog = UIManager.GetInstance().CreateDialogClose();
				confirmDialog.SetTitleLabel(systemText.Get("Guild_List_0009"));
				confirmDialog.SetSize(DialogBase.Size.S);
				confirmDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
				confirmDialog.SetText(systemText.Get("Guild_List_0015"), false);
				confirmDialog.SetButtonText(systemText.Get("Guild_List_0016"), null, null);

				confirmDialog.onPushButton1 = (() =>
				{
					CancelInvite(userInfo.InviteId);
				});
			});
			// The shared loaded-path list is passed so the plate can tell which avatar assets are
			// already available.
			listPlate.SetUserInfo(userInfo.UserData, _loadedResourceList);
			listPlate.SetTimeLabel(systemText.Get("Guild_Invite_List_0013", userInfo.InviteTimeText));
		}
		
		private void CancelInvite(int inviteId)
		{
			var task = new GuildCancelInviteTask();
			task.SetParameter(inviteId);
			// The default error popup is suppressed so that OnErrorCancelInviteTask can choose
			// what to show for each error id.
			task.SkipAllCuteResultCodeCheckErrorPopup();
			StartCoroutine(NetworkManager.Connect(task, OnSuccessCancelInviteTask, null, OnErrorCancelInviteTask, true));
		}

		private void OnSuccessCancelInviteTask(NetworkTask.ResultCode code)
		{
			UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Guild_List_0017"));
			// Refetches the invite list so the cancelled entry disappears and the scroll view is
			// rebuilt.
			GetInviteList();
		}

		private void OnErrorCancelInviteTask(int errorId)
		{
			switch (errorId)
			{
				// Error 4475 gets the same handling as success: a confirmation dialog and a
				// refetch of the list.
				case 4475:
					OnSuccessCancelInviteTask(NetworkTask.ResultCode.Success);
					break;
				default:
					// Any other error id falls back to the standard error dialog.
					ErrorDialog.Dialog.Create(errorId);
					break;
			}
		}

		/// <summary>
		/// БцЕх УЪДыЧЯБт
		/// </summary>
		private IEnumerator LoadImages(Action callBack = null)
		{
			List<string> resourcePathList = new List<string>();
			// Collects the asset paths of every invited user; duplicates are allowed here and
			// removed below.
			for (int cnt = 0; cnt < _inviteUserList.Count; cnt++)
			{
				GuildUserInfo userData = _inviteUserList[cnt].UserData;
				resourcePathList.AddRange(userData.GetUserAssetPathList());
			}

			// Example: two users sharing emblem path e1 give [e1,c1,e1,c2]; Distinct gives
			// [e1,c1,c2], and if e1 was loaded earlier, Except leaves [c1,c2].
			List<string> loadPathList = resourcePathList.Distinct().Except(_loadedResourceList).ToList();
			if (loadPathList.Count > 0)
			{
				yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(loadPathList, null));
				// Paths are recorded only after the group load returns, so the next refresh skips
				// them and UnloadImages releases them.
				_loadedResourceList.AddRange(loadPathList);
			}
			// Runs whether or not anything needed loading, so an all-cached list still reaches the
			// scroll view setup.
			callBack.Call();
		}

		private void UnloadImages()
		{
			if (_loadedResourceList.Count > 0)
			{
				ResourcesManager.RemoveAssetGroup(_loadedResourceList);
				_loadedResourceList.Clear();
			}
		}

		private void ShowInputViewerIdDialog()
		{
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetTitleLabel(Data.SystemText.Get("Guild_List_0002"));
			dialog.SetSize(DialogBase.Size.S);
			GameObject inputDialogObj = Instantiate(_prefabInputViewerIdDialog);
			GuildInputViewerIdDialog inputDialog = inputDialogObj.GetComponent<GuildInputViewerIdDialog>();
			// The input callback greys the confirm button whenever the typed id does not satisfy
			// IsIdLength, and enables it when it does.
			inputDialog.InitInput(() =>
			{
				if (inputDialog.IsIdLength)
				{
					UIManager.SetObjectToGrey(dialog.button1.gameObject, false);
				}
				else
				{
					UIManager.SetObjectToGrey(dialog.button1.gameObject, true);
				}
			});
			dialog.SetObj(inputDialogObj);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText(Data.SystemText.Get("Guild_List_0005"), null, null);
			// The confirm button starts greyed, because no id has been typed yet.
			UIManager.SetObjectToGrey(dialog.button1.gameObject, true);
			
			dialog.onPushButton1 = (() =>
			{
				FindViewerIdUser(inputDialog.InputValue);
			});
		}

		private void FindViewerIdUser(int search_viewer_id)
		{
			// АЫЛі
			var search = new FriendUserSearchTask();
			search.SetParameter(search_viewer_id);

			StartCoroutine(NetworkManager.Connect(search,
				(NetworkTask.ResultCode code) =>
				{
					// The searched user is read from the global Data.SearchUserInfo, not from the
					// task object.
					var searchedUser = Data.SearchUserInfo.data.user;

					GuildUserInfo guildUserInfo =
						new GuildUserInfo(
							searchedUser.viewerId,
							searchedUser.name,
							searchedUser.emblemId,
							searchedUser.countryCode,
							searchedUser.rank,
							searchedUser.degreeId);

					// The invite dialog controller is parented under this tab's object, so
					// destroying the tab destroys it too.
					GameObject dialogObj = NGUITools.AddChild(gameObject, _guildInviteUserDialog);
					var inviteDialogController	= dialogObj.GetComponent<GuildInviteUserDialog>();
					// No error callback is passed, and isSkipErrorPopup stays false, so invite
					// failures show the default error popups.
					inviteDialogController.Create(guildUserInfo, (resultCode) =>
					{
						UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Guild_List_0012"));
						GetInviteList();
					});

				}, null, null, true));
		}

		private void GetFriendList()
		{			
			var task = new GuildFriendListTask();

			StartCoroutine(NetworkManager.Connect(task,
				(NetworkTask.ResultCode code) =>
				{
					_friendList = task._inviteFriendList;
					
					// The overlay covers only the loading of the first screen of friend assets;
					// the rest keep loading in the background after the dialog opens.
					UIManager.GetInstance().createInSceneCenterLoading();

					StartCoroutine(LoadFriendUserImages(() =>
					{
						ShowInviteFriendDialog();
						UIManager.GetInstance().closeInSceneCenterLoading();
					}));
				}, null, null, true));
		}

		private IEnumerator LoadFriendUserImages(Action callBack = null)
		{
			List<string> loadPathList = new List<string>();
			List<string> pathAllList = new List<string>();
			
			// Cleared so that queue ids (friend indices) from an earlier opening cannot clash with
			// Add below.
			_loadQueueDict.Clear();
			
			for (int cnt = 0; cnt < _friendList.Count; cnt++)
			{
				List<string> pathList = _friendList[cnt].UserInfo.GetUserAssetPathList();
				// Except also removes duplicates. It drops paths already claimed by an earlier
				// friend in this pass and paths loaded earlier, so each path is loaded at most
				// once.
				List<string> uniquePathList = new List<string>(pathList.Except(pathAllList).Except(_loadedResourceList));

				// Friends whose index is below ScrollObjectNum of the invite-list scroll view are
				// loaded before the dialog opens. The rest are queued one entry per friend.
				// Example: ScrollObjectNum 5 with 8 friends loads friends 0–4 now and queues ids
				// "5", "6" and "7".
				if (cnt < _inviteUserScrollView.ScrollObjectNum)
				{
					loadPathList.AddRange(uniquePathList);
				}
				else
				{
					var queueId = cnt.ToString();
					_loadQueueDict.Add(queueId, uniquePathList);

					LoadQueue.Callback loadCallBack = ((id) =>
					{
						// When a queued entry finishes, its paths are appended to the shared list,
						// which releases any plate waiting on them.
						_loadedResourceList.AddRange(_loadQueueDict[id]);
					});
				
					_loadQueue.AddToLast(queueId, uniquePathList, null, loadCallBack);
				}
				// Queued paths count as claimed too, so a later friend never queues the same path
				// again.
				pathAllList.AddRange(uniquePathList);
			}

			if (loadPathList.Count > 0)
			{
				yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(loadPathList, null));
				_loadedResourceList.AddRange(loadPathList);
			}

			// The queue starts only after the immediate group has loaded, and the callback runs
			// without waiting for the queue.
			_loadQueue.StartLoad();
			callBack.Call();
		}

		private void ShowInviteFriendDialog()
		{
			// With no friends, only a message dialog is shown, and _inviteFriendDialog is not set.
			if (_friendList.Count > 0)
			{
				DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
				dialog.SetSize(DialogBase.Size.M);
				dialog.SetTitleLabel(Data.SystemText.Get("Guild_List_0006"));
				dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);

				GameObject inviteObj = Instantiate(_prefabInvieFriendDialog);
				dialog.SetObj(inviteObj);
				
				GuildScrollViewUI friendListScrollView = inviteObj.GetComponent<GuildScrollViewUI>();
				friendListScrollView.CreateScrollView(_friendList.Count, InitializeInviteFriendPlate);
				_inviteFriendDialog = dialog;
				// When the friend dialog starts closing, the pending background loads are stopped.
				dialog.OnCloseStart = () =>
				{
					StartCoroutine(CloseInviteFriendDialog());
				};
			}
			else
			{
				DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
				dialog.SetSize(DialogBase.Size.S);
				dialog.SetTitleLabel(Data.SystemText.Get("Guild_List_0009"));
				dialog.SetText(Data.SystemText.Get("Guild_List_0008"), false);
				dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			}
		}

		/// <summary>
		/// ФЃБИ УЪДыИЎНКЦЎ ЧСЗЙРЬЦЎ УЪБтШ­
		/// </summary>
		/// <param name="index"></param>
		/// <param name="plate"></param>
		private void InitializeInviteFriendPlate(int index, GameObject plate)
		{
			GuildInviteFriendPlate friendPlate = plate.GetComponent<GuildInviteFriendPlate>();

			friendPlate.SetFriendData(_friendList[index], _loadedResourceList, () =>
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

				GameObject dialogObj = NGUITools.AddChild(gameObject, _guildInviteUserDialog);
				var inviteDialogController = dialogObj.GetComponent<GuildInviteUserDialog>();
				// The friend is looked up by index when the button is clicked, not when the plate
				// is set up.
				inviteDialogController.Create(_friendList[index].UserInfo, (resultCode) =>
				{
					// The friend list dialog is closed on success and also in the error callback
					// below.
					_inviteFriendDialog.Close();
					UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Guild_List_0012"));
					GetInviteList();
				},
				(errorId) => { _inviteFriendDialog.Close(); });
			});

			// Every row except the last gets an underline; with 3 friends, rows 0 and 1 get one
			// and row 2 does not.
			friendPlate.SetUnderLine(index < _friendList.Count - 1);
		}

		private IEnumerator CloseInviteFriendDialog()
		{
			UIManager.GetInstance().createInSceneCenterLoading();

			// Clear may finish over several frames, so the overlay stays until IsClearing turns
			// false.
			_loadQueue.Clear();
			while (_loadQueue.IsClearing)
			{
				yield return null;
			}
			
			UIManager.GetInstance().closeInSceneCenterLoading();
		}
	}
}
