/*
 * Lists players taken from the friend info data and lets the user accept one of them to enter that
 * player's room. SetFriendList copies the entries and starts LoadCoroutine, which preloads the
 * icons of the first six rows as one group and queues the rest row by row. It then opens a
 * closable dialog hosting this object and builds the scrolling list. Each row's button calls
 * RoomJoin with its index; a successful accept closes the dialog and joins as a visitor, while a
 * failure may destroy this object. Closing the dialog clears the load queue and releases every
 * icon path recorded in _loadedList.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;
using Wizard.RoomMatch;
using Wizard.UIFriend;

public class RoomInviteReceiveDialog : MonoBehaviour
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

	/// <summary>
	/// Rows in display order; a row's index here is the value its button passes to RoomJoin.
	/// </summary>
	protected List<Friend.PlayerData> _playerList;

	protected int _choicePlayerIndex;
	protected DialogBase _dialog;
	public MyPageMenu MyPageClass { get; set; }
	protected bool _isJoinRoom;

	private const int LOAD_MIN = 6;

	/// <summary>
	/// Paths of each queued row, keyed by row index, read back by that row's LoadQueue callback to
	/// mark them loaded.
	/// </summary>
	protected Dictionary<int, List<string>> _loadQueueDict = new Dictionary<int, List<string>>();
	protected List<string> _loadBookingList = new List<string>();
	/// <summary>
	/// Paths already loaded; handed to every row for its icons and released as one group when the
	/// dialog closes.
	/// </summary>
	protected List<string> _loadedList = new List<string>();
	protected LoadQueue _loadQueue = new LoadQueue();

	public void SetFriendList()
	{
		// Rebuilt from scratch on each call, so rows from an earlier call are dropped.
		_playerList = new List<Friend.PlayerData>();
		Friend.PlayerData item = default(Friend.PlayerData);
		foreach (UserFriend friend in Data.FriendInfo.data.friendList)
		{
			item.Copy(friend);
			_playerList.Add(item);
		}
		StartCoroutine(LoadCoroutine());
	}

	private IEnumerator LoadCoroutine()
	{
		// With no entries, a message dialog is created and ReturnTopFromError(0) destroys this
		// object, since 0 is at most 1; no icons are loaded.
		if (_playerList.Count == 0)
		{
			_dialog = UIManager.GetInstance().CreateDialogClose(false);
			_dialog.SetTitleLabel(Data.SystemText.Get("RoomBattle_0068"));
			_dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			_dialog.SetText(Data.SystemText.Get("RoomBattle_0067"), false);
			ReturnTopFromError(_playerList.Count);
		}
		else
		{
			_loadedList.Clear();
			_loadBookingList.Clear();
			_loadQueueDict.Clear();
			List<string> allLoadList = new List<string>();
			for (int i = 0; i < _playerList.Count; i++)
			{
				string emblemPath = Toolbox.ResourcesManager.GetAssetTypePath(_playerList[i].EmblemId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_S, false);
				string degreePath = Toolbox.ResourcesManager.GetAssetTypePath(_playerList[i].DegreeId.ToString(), ResourcesManager.AssetLoadPathType.Degree_S, false);
				string rankPath = Toolbox.ResourcesManager.GetAssetTypePath(_playerList[i].Rank.ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_S, false);
				string countryPath = null;
				if (!string.IsNullOrEmpty(_playerList[i].Country))
				{
					countryPath = Toolbox.ResourcesManager.GetAssetTypePath(_playerList[i].Country, ResourcesManager.AssetLoadPathType.Country_S, false);
				}
				else
				{
					countryPath = null;
				}
				List<string> list = new List<string>();
				// A path is taken only the first time any row needs it, e.g. if rows 0 and 3 share
				// an emblem, only row 0's list holds it and row 3's icon relies on that earlier
				// load.
				if (!_loadedList.Contains(emblemPath) && !allLoadList.Contains(emblemPath))
				{
					allLoadList.Add(emblemPath);
					list.Add(emblemPath);
				}
				if (!_loadedList.Contains(degreePath) && !allLoadList.Contains(degreePath))
				{
					allLoadList.Add(degreePath);
					list.Add(degreePath);
				}
				if (!_loadedList.Contains(rankPath) && !allLoadList.Contains(rankPath))
				{
					allLoadList.Add(rankPath);
					list.Add(rankPath);
				}
				if (countryPath != null && !_loadedList.Contains(countryPath) && !allLoadList.Contains(countryPath))
				{
					allLoadList.Add(countryPath);
					list.Add(countryPath);
				}
				// Rows 0 to 5 are loaded before the list appears; from row 6 on, each row becomes
				// a LoadQueue entry keyed by its index as a string.
				if (i < 6)
				{
					_loadBookingList.AddRange(list);
					continue;
				}
				LoadQueue.Callback callback = null;
				_loadQueueDict.Add(i, list);
				// The callback parses the key back to the row index, e.g. "7" to 7, and marks that
				// row's paths as loaded.
				callback = delegate (string id)
				{
					_loadedList.AddRange(_loadQueueDict[int.Parse(id)]);
				};
				_loadQueue.AddToLast(i.ToString(), list, null, callback);
			}
			bool loadEndFlg = false;
			StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(_loadBookingList, delegate
			{
				loadEndFlg = true;
			}, true));
			// Waits one frame at a time until the grouped load reports completion, so the first
			// rows open with their icons ready.
			while (!loadEndFlg)
			{
				yield return null;
			}
			_loadedList.AddRange(_loadBookingList);
			// Queued rows start loading only after the first group is done.
			_loadQueue.StartLoad();
			_dialog = UIManager.GetInstance().CreateDialogClose(false);
			_dialog.SetTitleLabel(Data.SystemText.Get("RoomBattle_0069"));
			_dialog.SetObj(gameObject);
			_dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			_dialog.SetSize(DialogBase.Size.M);
			// Cleanup runs on UIManager's coroutine runner, so it keeps going even if this object
			// is destroyed or disabled.
			_dialog.OnClose = delegate
			{
				UIManager.GetInstance().StartCoroutine(InviteDialogClose());
			};
			Init();
		}
		// Reached on both branches, so the loading indicator is hidden either way.
		UIManager.GetInstance().closeInSceneCenterLoading(true, false);
	}

	protected IEnumerator InviteDialogClose()
	{
		if (!_isJoinRoom)
		{
			UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);
		}
		_loadQueue.Clear();
		while (_loadQueue.IsClearing)
		{
			yield return null;
		}
		Toolbox.ResourcesManager.RemoveAssetGroup(_loadedList);
		if (!_isJoinRoom)
		{
			UIManager.GetInstance().closeInSceneCenterLoading(true, false);
		}
	}

	public void Init()
	{
		WrapContents.onInitializeItem = _OnInitializeItem;
		// Rows run from index 0 down to minIndex, so n players span 0 to -(n-1); e.g. 4 players
		// give minIndex -3.
		WrapContents.maxIndex = 0;
		UIScrollBarWrapContent component = ScrollBarObject.GetComponent<UIScrollBarWrapContent>();
		component.m_WrapContents = WrapContents;
		WrapContents.minIndex = -(_playerList.Count - 1);
		WrapScrollbarSize.ContentUpdate();
		WrapContents.SortBasedOnScrollMovement();
		UIPanel component2 = ScrollViewObject.GetComponent<UIPanel>();
		int num = _playerList.Count;
		// The scrollbar and its area hide when every row fits, e.g. a 400-high panel with 100-high
		// items fits 3 rows (300).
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
		ScrollViewObject.GetComponent<UIScrollView>().ResetPosition();
		ScrollBarObject.GetComponent<UIScrollBar>().value = 0f;
	}

	protected void _OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		// realIndex is 0 or negative, so negating it gives the player index; items outside the
		// list have every child hidden.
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
		// The handler is bound by method name with the row index as its one argument, so RoomJoin
		// must keep that name and int parameter; clearing first stops a recycled row from also
		// calling its old index.
		EventDelegate eventDelegate = new EventDelegate(this, "RoomJoin");
		eventDelegate.parameters[0].value = num;
		RoomInviteFriendColum component2 = go.GetComponent<RoomInviteFriendColum>();
		component2.ButtonObject.onClick.Clear();
		component2.ButtonObject.onClick.Add(eventDelegate);
		// The last row drops its separator line.
		if (num + 1 == _playerList.Count)
		{
			component2.UnderLineObject.SetActive(false);
		}
		else
		{
			component2.UnderLineObject.SetActive(true);
		}
	}

	protected void RoomJoin(int inPlayerIndex)
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		InviteAcceptTask inviteAcceptTask = new InviteAcceptTask();
		inviteAcceptTask.SetParameter(_playerList[inPlayerIndex].ViewerId);
		inviteAcceptTask.SkipAllCuteResultCodeCheckErrorPopup();
		// AcceptSuccess and ErrorDialog are passed as the result callbacks.
		StartCoroutine(Toolbox.NetworkManager.Connect(inviteAcceptTask, AcceptSuccess, null, ErrorDialog, true, false, true));
	}

	private void AcceptSuccess(NetworkTask.ResultCode inResultCode)
	{
		// Does nothing if no dialog was ever created.
		if (_dialog == null)
		{
			return;
		}
		_dialog.Close();
		// Once set, InviteDialogClose skips showing and hiding the loading indicator.
		_isJoinRoom = true;
		RoomConnectController.InitializeParameter initializeParameter = new RoomConnectController.InitializeParameter(RoomConnectController.eMODE.VISITOR, Data.InviteFriendBattle.Rule, Data.InviteFriendBattle.RoomId, Format.Rotation);
		UIManager.GetInstance().StartCoroutine(MyPageMenu.Instance.BattleMenu.JoinRoom(initializeParameter, true, null));
	}

	protected void ErrorDialog(int inErrorNo)
	{
		// Destroys this object when at most one received invite is counted, then closes the dialog
		// and shows the error for the given number.
		ReturnTopFromError(Data.Load.data.ReceiveInviteCount);
		_dialog.Close();
		Wizard.ErrorDialog.Dialog.Create(inErrorNo);
	}

	protected void ReturnTopFromError(int inInviteCount)
	{
		// Counts of 0 or 1 remove the whole invite list; higher counts leave it open.
		if (inInviteCount <= 1)
		{
			InviteReset();
		}
	}

	protected void InviteReset()
	{
		Object.Destroy(gameObject);
	}
}
