/*
 * Runs the room's friend-invite flow: fetches the friend list from the server, preloads their
 * icons, opens the invite list dialog and tracks every dialog stacked on top of it. GetFriendList
 * copies each friend with the server time, then InitCoroutine loads the first six rows' icons as
 * one group, queues the rest per row, and hands the friend and loaded-path lists to a
 * RoomInviteDialog. DialogList both sets dialog depths and lets DialogAllClose shut them together;
 * closing the list dialog clears the load queue and releases the loaded paths. SetGrayEnemyInfo
 * and OnClickInviteCancel update the room screen for the invited friend or withdraw the invite.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard.UIFriend;

namespace Wizard.RoomMatch
{
	public class RoomInviteFriend : MonoBehaviour
	{
		[SerializeField]
		private RoomBase _roomUI;

		[SerializeField]
		private GameObject _FriendDialogPrefab;

		[SerializeField]
		private GameObject _GlayOutRootObject;

		protected List<Friend.PlayerData> _FrinedList = new List<Friend.PlayerData>();

		/// <summary>
		/// Path lists of queued rows, keyed by row index and read back by each LoadQueue callback.
		/// </summary>
		protected Dictionary<int, List<string>> _loadQueueDict = new Dictionary<int, List<string>>();

		protected List<string> _loadBookingList = new List<string>();

		/// <summary>
		/// Shared by reference with RoomInviteDialog and released as one group when the list dialog
		/// closes.
		/// </summary>
		protected List<string> _loadedList = new List<string>();

		protected LoadQueue _loadQueue = new LoadQueue();

		private const int LOAD_MIN = 6;

		private const float GLAY_SCALE = 0.33f;
		public const int SERVER_ROOM_RULE_NORMAL = 1;

		public const int SERVER_ROOM_RULE_TWOPICK = 2;
		public const int DIALOG_DEPTH_INTERVAL = 100;

		/// <summary>
		/// Open dialogs in stacking order; each new dialog's depth is Count times
		/// DIALOG_DEPTH_INTERVAL.
		/// </summary>
		public List<DialogBase> DialogList { get; set; }

		/// <summary>
		/// Set once an invite succeeds; OnClickInviteCancel reads its viewer ID.
		/// </summary>
		public Friend.PlayerData InviteFriend { get; set; }

		protected void Start()
		{
			DialogList = new List<DialogBase>();
			// The player data is ignored when not graying; under the TwoPick rule this turns on
			// the enemy deck creation count display.
			SetGrayEnemyInfo(default(Friend.PlayerData), false);
		}

		public void OnInviteFriendButton()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			InviteGetFriendListTask inviteGetFriendListTask = new InviteGetFriendListTask();
			inviteGetFriendListTask.SetParameter();
			StartCoroutine(Toolbox.NetworkManager.Connect(inviteGetFriendListTask, GetFriendList, null, null, true, false, true));
		}

		private void GetFriendList(NetworkTask.ResultCode in_ResultCode)
		{
			UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);
			_FrinedList.Clear();
			Friend.PlayerData item = default(Friend.PlayerData);
			foreach (UserFriend friend in Data.FriendInfo.data.friendList)
			{
				item.Copy(friend);
				// Every copied entry gets the same timestamp, taken from the server time sent with
				// the friend info.
				item.TaskTime = Friend.UnixTimeToDateTime(Data.FriendInfo.servertime);
				_FrinedList.Add(item);
			}
			StartCoroutine(InitCoroutine());
		}

		private IEnumerator InitCoroutine()
		{
			_loadedList.Clear();
			_loadBookingList.Clear();
			_loadQueueDict.Clear();
			List<string> all_load_list = new List<string>();
			for (int i = 0; i < _FrinedList.Count; i++)
			{
				string emblemPath = Toolbox.ResourcesManager.GetAssetTypePath(_FrinedList[i].EmblemId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_S, false);
				string degreePath = Toolbox.ResourcesManager.GetAssetTypePath(_FrinedList[i].DegreeId.ToString(), ResourcesManager.AssetLoadPathType.Degree_S, false);
				string rankPath = Toolbox.ResourcesManager.GetAssetTypePath(_FrinedList[i].Rank.ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_S, false);
				string countryPath = null;
				if (!string.IsNullOrEmpty(_FrinedList[i].Country))
				{
					countryPath = Toolbox.ResourcesManager.GetAssetTypePath(_FrinedList[i].Country, ResourcesManager.AssetLoadPathType.Country_S, false);
				}
				else
				{
					countryPath = null;
				}
				List<string> list = new List<string>();
				// A path goes only into the first friend's list that needs it, e.g. if friends 1
				// and 8 share a rank, only friend 1's group requests that rank icon.
				if (!_loadedList.Contains(emblemPath) && !all_load_list.Contains(emblemPath))
				{
					all_load_list.Add(emblemPath);
					list.Add(emblemPath);
				}
				if (!_loadedList.Contains(degreePath) && !all_load_list.Contains(degreePath))
				{
					all_load_list.Add(degreePath);
					list.Add(degreePath);
				}
				if (!_loadedList.Contains(rankPath) && !all_load_list.Contains(rankPath))
				{
					all_load_list.Add(rankPath);
					list.Add(rankPath);
				}
				if (countryPath != null && !_loadedList.Contains(countryPath) && !all_load_list.Contains(countryPath))
				{
					all_load_list.Add(countryPath);
					list.Add(countryPath);
				}
				// Rows 0 to 5 load before the dialog opens; later rows load in the background, one
				// LoadQueue entry per row keyed by its index string.
				if (i < 6)
				{
					_loadBookingList.AddRange(list);
					continue;
				}
				LoadQueue.Callback callback = null;
				_loadQueueDict.Add(i, list);
				callback = delegate (string id)
					{
						// The key is parsed back to the row index, e.g. "9" to 9, and that row's
						// paths are marked loaded.
						_loadedList.AddRange(_loadQueueDict[int.Parse(id)]);
					};
				_loadQueue.AddToLast(i.ToString(), list, null, callback);
			}
			bool loadEndFlg = false;
			StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(_loadBookingList, delegate
			{
				loadEndFlg = true;
			}, true));
			while (!loadEndFlg)
			{
				yield return null;
			}
			_loadedList.AddRange(_loadBookingList);
			// Background loading starts only after the first group has finished.
			_loadQueue.StartLoad();
			DialogBase dialog;
			// An empty friend list gets a text-only dialog instead of the list.
			if (_FrinedList.Count == 0)
			{
				dialog = UIManager.GetInstance().CreateDialogClose(false);
				dialog.SetTitleLabel(Data.SystemText.Get("RoomBattle_0122"));
				dialog.SetText(Data.SystemText.Get("RoomBattle_0059"), false);
				dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
				dialog.SetPanelDepth(DialogList.Count * 100);
				dialog.OnClose = delegate
				{
					DialogList.Remove(dialog);
				};
			}
			else
			{
				RoomInviteDialog instanceDialog = Object.Instantiate(_FriendDialogPrefab).GetComponent<RoomInviteDialog>();
				dialog = UIManager.GetInstance().CreateDialogClose(false);
				dialog.SetTitleLabel(Data.SystemText.Get("RoomBattle_0122"));
				dialog.SetObj(instanceDialog.gameObject);
				dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
				dialog.SetPanelDepth(DialogList.Count * 100);
				dialog.SetSize(DialogBase.Size.M);
				// The list receives _FrinedList and _loadedList by reference, so later queue loads
				// are visible to it.
				instanceDialog.Init(_FrinedList, _loadedList, _roomUI, this);
				// At close start, row taps are disabled so no new confirmation opens while the
				// queue clears and the icons are released.
				dialog.OnCloseStart = delegate
				{
					instanceDialog.DisableTouch();
					StartCoroutine(InviteDialogClose());
					DialogList.Remove(dialog);
				};
			}
			// The depth was set before adding, so it equals the count of dialogs already listed.
			DialogList.Add(dialog);
			UIManager.GetInstance().closeInSceneCenterLoading(true, false);
		}

		protected IEnumerator InviteDialogClose()
		{
			UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);
			// The loaded paths are released only after the queue reports it has finished clearing.
			_loadQueue.Clear();
			while (_loadQueue.IsClearing)
			{
				yield return null;
			}
			Toolbox.ResourcesManager.RemoveAssetGroup(_loadedList);
			UIManager.GetInstance().closeInSceneCenterLoading(true, false);
		}

		public void DialogAllClose()
		{
			// Closes from a copy because the close handlers registered above remove their dialog
			// from DialogList, which would shift indexes if it happened mid-loop; the list is
			// emptied afterwards either way.
			List<DialogBase> dialogList = new List<DialogBase>(DialogList.Count);
			for (int i = 0; i < DialogList.Count; i++)
			{
				dialogList.Add(DialogList[i]);
			}
			for (int j = 0; j < dialogList.Count; j++)
			{
				dialogList[j].Close();
			}
			DialogList.Clear();
		}

		public void SetGrayEnemyInfo(Friend.PlayerData inFriendData, bool inIsGray)
		{
			if (inIsGray)
			{
				// Builds a visitor record from the friend's profile so the room screen can show
				// the friend as the opponent.
				RoomVisitor playerData = new RoomVisitor();
				playerData.Name = inFriendData.Name;
				playerData.Emblem = inFriendData.EmblemId;
				playerData.Degree = inFriendData.DegreeId;
				playerData.Country = inFriendData.Country;
				playerData.Rank = inFriendData.Rank;
				playerData.IsFriend = inFriendData.isFriend;
				playerData.IsSameGuildMember = inFriendData.IsSameGuildMember;
				StartCoroutine(LoadAndSetEnemyInfo(playerData));
			}
			else if (RoomBase.ConnectController.Rule == RoomConnectController.eRule.TwoPick)
			{
				(_roomUI as RoomSingleDeckUIBase).DisplayObjectEnemySingleDeck.SetDeckCreateNumberDisp(true);
			}
		}

		protected IEnumerator LoadAndSetEnemyInfo(RoomVisitor playerData)
		{
			// The comment and win count are reset only after the display coroutine finishes, with
			// wins starting at 0.
			yield return _roomUI.DisplayInviteFriendInfo(playerData);
			_roomUI.EnemyCommentReset();
			_roomUI.SetEnemyWinCount(0);
		}

		public void OnClickInviteCancel()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			InviteCancelTask inviteCancelTask = new InviteCancelTask();
			// Sends the invited friend's viewer ID together with the local user's; InviteFriend
			// holds the friend recorded after the last successful invite.
			inviteCancelTask.SetParameter(InviteFriend.ViewerId, Certification.ViewerId);
			StartCoroutine(Toolbox.NetworkManager.Connect(inviteCancelTask, InviteCancelSucess, null, null, true, false, true));
		}

		protected void InviteCancelSucess(NetworkTask.ResultCode in_ResultCode)
		{
			_roomUI.OnInviteCancel();
		}
	}
}
