/*
 * Fills the scrolling friend list inside the invite dialog and sends a room invitation to the
 * chosen friend. RoomInviteFriend calls Init with its friend list, its loaded-path list and
 * itself, so this object shares those lists and records its dialogs in the owner's DialogList.
 * Tapping a row opens a confirmation dialog; confirming sends the invite with the current room's
 * rule and ID. Success shows a notice, may display the friend as a grayed opponent, and on close
 * shuts every dialog in the owner's list.
 */
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard.UIFriend;

namespace Wizard.RoomMatch
{
	public class RoomInviteDialog : MonoBehaviour
	{
		[SerializeField]
		protected UIWrapContent WrapContents;

		[SerializeField]
		protected WrapContentsScrollBarSize WrapScrollbarSize;

		[SerializeField]
		protected GameObject ScrollViewObject;

		[SerializeField]
		protected GameObject ScrollBarObject;

		[SerializeField]
		protected GameObject ScrollAreaObject;

		[SerializeField]
		protected GameObject _inviteCheckDialogPrefab;

		protected List<Friend.PlayerData> _playerList;

		/// <summary>
		/// Same list the owner's LoadQueue callbacks append to, so rows set up later can use icons
		/// that finished loading after Init.
		/// </summary>
		protected List<string> _loadedList;
		protected RoomInviteFriend _roomInviteClass;
		protected RoomBase _roomUI;

		/// <summary>
		/// Set when a confirmation opens and read by InviteConnect and InviteSuccessDialog, so it
		/// names the most recently tapped row.
		/// </summary>
		protected int _choicePlayerIndex;

		public const int SERVER_ROOM_RULE_NORMAL = 1;

		public const int SERVER_ROOM_RULE_TWOPICK = 2;

		/// <summary>
		/// Cleared by DisableTouch once the hosting dialog starts closing, after which row taps are
		/// ignored.
		/// </summary>
		private bool _enableTouch = true;

		public void Init(List<Friend.PlayerData> inPlayerList, List<string> inLoadedList, RoomBase inRoomUIClass, RoomInviteFriend inRoomInviteClass)
		{
			_playerList = inPlayerList;
			_loadedList = inLoadedList;
			_roomUI = inRoomUIClass;
			_roomInviteClass = inRoomInviteClass;
			WrapContents.onInitializeItem = _OnInitializeItem;
			WrapContents.maxIndex = 0;
			UIScrollBarWrapContent component = ScrollBarObject.GetComponent<UIScrollBarWrapContent>();
			component.m_WrapContents = WrapContents;
			// Rows span index 0 down to -(n-1), e.g. 5 friends give minIndex -4.
			WrapContents.minIndex = -(_playerList.Count - 1);
			WrapScrollbarSize.ContentUpdate();
			WrapContents.SortBasedOnScrollMovement();
			UIPanel component2 = ScrollViewObject.GetComponent<UIPanel>();
			int num = _playerList.Count;
			if (component2.height > (float)num * WrapContents.itemSize)
			{
				ScrollBarObject.SetActive(false);
				ScrollAreaObject.SetActive(false);
				ScrollViewObject.GetComponent<UIScrollView>().ResetPosition();
			}
			else
			{
				ScrollBarObject.SetActive(true);
				ScrollAreaObject.SetActive(true);
			}
			ScrollBarObject.GetComponent<UIScrollBar>().value = 0f;
		}

		protected void _OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
		{
			// Negating the non-positive realIndex yields the list index; anything out of range is
			// hidden.
			int num = realIndex * -1;
			go.name = num.ToString();
			Transform[] componentsInChildren = go.GetComponentsInChildren<Transform>(true);
			if (num >= _playerList.Count || num < 0)
			{
				Transform[] array = componentsInChildren;
				foreach (Transform transform in array)
				{
					transform.gameObject.SetActive(false);
				}
				return;
			}
			Transform[] array2 = componentsInChildren;
			foreach (Transform transform2 in array2)
			{
				transform2.gameObject.SetActive(true);
			}
			RoomInviteFriendColum component = go.transform.GetComponent<RoomInviteFriendColum>();
			component.SetPlayerData(_playerList[num], _loadedList);
			// Bound by method name with the row index as its one argument, so InviteFriendDialog
			// must keep that name and signature.
			EventDelegate eventDelegate = new EventDelegate(this, "InviteFriendDialog");
			eventDelegate.parameters[0].value = num;
			RoomInviteFriendColum component2 = go.GetComponent<RoomInviteFriendColum>();
			component2.ButtonObject.onClick.Clear();
			component2.ButtonObject.onClick.Add(eventDelegate);
			if (num + 1 == _playerList.Count)
			{
				component.UnderLineObject.SetActive(false);
			}
			else
			{
				component.UnderLineObject.SetActive(true);
			}
		}

		public void DisableTouch()
		{
			_enableTouch = false;
		}

		protected void InviteFriendDialog(int inPlayerListIndex)
		{
			if (!_enableTouch)
			{
				return;
			}
			SystemText systemText = Data.SystemText;
			GameObject gameObject = Object.Instantiate(_inviteCheckDialogPrefab);
			_choicePlayerIndex = inPlayerListIndex;
			FriendDataDialog component = gameObject.GetComponent<FriendDataDialog>();
			component.SetPlayerData(_loadedList, _playerList[inPlayerListIndex], "RoomBattle_0060");
			DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false);
			dialogBase.SetTitleLabel(systemText.Get("Common_0021"));
			dialogBase.SetObj(gameObject);
			dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
			dialogBase.SetButtonText(systemText.Get("RoomBattle_0058"), systemText.Get("Common_0005"), null);
			// Depth grows by 100 per listed dialog, e.g. with 2 dialogs already listed this one
			// uses 200 and sits above them.
			dialogBase.SetPanelDepth(_roomInviteClass.DialogList.Count * 100);
			dialogBase.onPushButton1 = InviteConnect;
			dialogBase.onPushButton2 = delegate
			{
				dialogBase.Close();
			};
			dialogBase.OnClose = delegate
			{
				// Removing on close keeps DialogList's count, and with it the next dialog's depth,
				// accurate.
				_roomInviteClass.DialogList.Remove(dialogBase);
			};
			_roomInviteClass.DialogList.Add(dialogBase);
		}

		protected void InviteConnect()
		{
			InviteFriendTask inviteFriendTask = new InviteFriendTask();
			int roomRule = 1;
			// Normal maps to 1 and every other rule to 2, the values of the two SERVER_ROOM_RULE
			// constants.
			roomRule = ((RoomBase.ConnectController.Rule != RoomConnectController.eRule.Normal) ? 2 : 1);
			inviteFriendTask.SetParameter(_playerList[_choicePlayerIndex].ViewerId, roomRule, RoomBase.ConnectController.RoomID);
			StartCoroutine(Toolbox.NetworkManager.Connect(inviteFriendTask, InviteSuccessDialog, null, null, true, false, true));
		}

		protected void InviteSuccessDialog(NetworkTask.ResultCode inResult)
		{
			SystemText systemText = Data.SystemText;
			DialogBase db = UIManager.GetInstance().CreateDialogClose(false);
			db.SetTitleLabel(systemText.Get("Common_0021"));
			db.SetText(systemText.Get("RoomBattle_0061"), false);
			db.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			db.SetPanelDepth(_roomInviteClass.DialogList.Count * 100);
			// Closing the notice records the friend and closes every dialog the owner tracks,
			// including the list itself.
			db.OnClose = delegate
			{
				_roomInviteClass.InviteFriend = _playerList[_choicePlayerIndex];
				_roomInviteClass.DialogAllClose();
			};
			// With no opponent in the room yet, the invited friend is shown at once as the grayed
			// opponent.
			if (!_roomUI.IsExistOppo)
			{
				_roomInviteClass.InviteFriend = _playerList[_choicePlayerIndex];
				_roomInviteClass.SetGrayEnemyInfo(_playerList[_choicePlayerIndex], true);
			}
			_roomInviteClass.DialogList.Add(db);
		}
	}
}
