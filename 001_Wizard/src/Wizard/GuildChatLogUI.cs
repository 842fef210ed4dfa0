using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Cute;
using Wizard.Scripts.Network.Data.TaskData.Guild;

namespace Wizard
{
	/// <summary>
	/// ギルドチャットのログ表示
	/// Lays the messages out from the top, one plate each, oldest first. The resources of the
	/// messages are loaded before their plates fill in. New messages that arrive while the chat is
	/// covered (a dialog or the deck view) are laid out once the chat can be updated again.
	/// Pulling the log to its top asks for older messages.
	/// </summary>
	public class GuildChatLogUI : MonoBehaviour
	{
		[SerializeField]
		private UIScrollView _scrollView;
		[SerializeField]
		private UIPanel _panel;
		[SerializeField]
		private Transform _plateRoot;
		[SerializeField]
		private GuildChatLogPlate _platePrefab;

		private readonly List<GuildChatLogPlate> _plateList = new List<GuildChatLogPlate>();
		private readonly List<ChatMessageInfo> _pendingNewLogList = new List<ChatMessageInfo>();
		private Action _onReachTop;
		private int _unreadMessageId = -1;
		private float _baseClipHeight;
		private float _clipHeightFrom;
		private float _clipHeightTo;
		private float _clipAnimationTime;
		private float _clipElapsedTime;

		public GuildChat GuildChat { get; private set; }

		/// <summary>
		/// 表示中のメッセージ (古い順)
		/// </summary>
		public List<ChatMessageInfo> ChatLogList { get; private set; }

		/// <summary>
		/// 読み込み済みのリソース
		/// </summary>
		public List<string> LoadedResourceList { get; private set; }

		/// <summary>
		/// 新しいメッセージをすぐ表示してよいか
		/// </summary>
		public bool IsEnableUpdateUI { get; private set; }

		public void Init(GuildChat guildChat)
		{
			GuildChat = guildChat;
			ChatLogList = new List<ChatMessageInfo>();
			LoadedResourceList = new List<string>();
			IsEnableUpdateUI = true;
			_baseClipHeight = _panel.baseClipRegion.w;
			_clipHeightFrom = _clipHeightTo = _baseClipHeight;
			_scrollView.onDragFinished = () =>
			{
				if (_scrollView.transform.localPosition.y <= 0f)
				{
					_onReachTop.Call();
				}
			};
		}

		/// <summary>
		/// ログを作り直す. The message at readIndex is brought into view; unreadMessageId marks the
		/// first unread message.
		/// </summary>
		public void CreateChatLogView(List<ChatMessageInfo> chatList, int readIndex, Action onReachTop, Action callbackOnSuccess, int unreadMessageId = -1)
		{
			ClearPlates();
			_onReachTop = onReachTop;
			_unreadMessageId = unreadMessageId;
			ChatLogList.AddRange(chatList);
			LoadResources(chatList, () =>
			{
				LayoutPlates();
				if (ChatLogList.Count > 0)
				{
					MoveToMessage(Mathf.Clamp(readIndex, 0, ChatLogList.Count - 1));
				}
				callbackOnSuccess.Call();
			});
		}

		/// <summary>
		/// メッセージを足す. New ones go to the end (laid out later if the chat can't be updated
		/// now), old ones to the top.
		/// </summary>
		public void AddChatLogView(List<ChatMessageInfo> chatList, GuildChat.eRequestDirection direction, bool isUpdateUI = true, Action callbackOnSuccess = null)
		{
			if (direction == GuildChat.eRequestDirection.OLD)
			{
				ChatLogList.InsertRange(0, chatList);
			}
			else if (!isUpdateUI)
			{
				IsEnableUpdateUI = false;
				ChatLogList.AddRange(chatList);
				_pendingNewLogList.AddRange(chatList);
				callbackOnSuccess.Call();
				return;
			}
			else
			{
				ChatLogList.AddRange(chatList);
			}
			LoadResources(chatList, () =>
			{
				LayoutPlates();
				callbackOnSuccess.Call();
			});
		}

		/// <summary>
		/// 待たせていた新しいメッセージを表示する
		/// </summary>
		public void SetEnableUpdateUI()
		{
			IsEnableUpdateUI = true;
			if (_pendingNewLogList.Count == 0)
			{
				return;
			}
			var pending = new List<ChatMessageInfo>(_pendingNewLogList);
			_pendingNewLogList.Clear();
			LoadResources(pending, LayoutPlates);
		}

		/// <summary>
		/// 一番新しいメッセージまで送る
		/// </summary>
		public void MoveNewMessagePosition()
		{
			if (ChatLogList.Count > 0)
			{
				MoveToMessage(ChatLogList.Count - 1);
			}
		}

		/// <summary>
		/// 入力UIの開閉に合わせてログの表示の高さを変える
		/// </summary>
		public void ChangeLogViewSizeByInputUIAnimation(GuildChatOpenCloseAnimation openCloseAnimation)
		{
			_clipHeightFrom = _panel.baseClipRegion.w;
			_clipHeightTo = openCloseAnimation.IsOpen ? _baseClipHeight - openCloseAnimation.OpenHeight : _baseClipHeight;
			_clipAnimationTime = openCloseAnimation.AnimationTime;
			_clipElapsedTime = 0f;
		}

		/// <summary>
		/// 削除されたデッキのメッセージを表示し直す
		/// </summary>
		public void UpdateChatLogDeleteDeck(int messageId)
		{
			var message = ChatLogList.Find(x => x.MessageId == messageId);
			if (message != null)
			{
				message.DeleteDeck();
				LayoutPlates();
			}
		}

		/// <summary>
		/// ログを閉じる (プレートと読み込んだリソースを捨てる)
		/// </summary>
		public void CloseChatLogView()
		{
			ClearPlates();
			if (LoadedResourceList.Count > 0)
			{
				Cute.Toolbox.ResourcesManager.RemoveAssetGroup(LoadedResourceList);
				LoadedResourceList = new List<string>();
			}
		}

		private void Update()
		{
			if (_clipElapsedTime >= _clipAnimationTime && _panel.baseClipRegion.w == _clipHeightTo)
			{
				return;
			}
			_clipElapsedTime += Time.deltaTime;
			float rate = _clipAnimationTime > 0f ? Mathf.Clamp01(_clipElapsedTime / _clipAnimationTime) : 1f;
			var clip = _panel.baseClipRegion;
			clip.w = Mathf.Lerp(_clipHeightFrom, _clipHeightTo, rate);
			_panel.baseClipRegion = clip;
		}

		private void LoadResources(List<ChatMessageInfo> chatList, Action onLoaded)
		{
			var paths = new List<string>();
			foreach (var message in chatList)
			{
				foreach (var path in message.GetResourcePathList())
				{
					if (!LoadedResourceList.Contains(path) && !paths.Contains(path))
					{
						paths.Add(path);
					}
				}
			}
			if (paths.Count == 0)
			{
				onLoaded.Call();
				return;
			}
			Cute.Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync(paths, () =>
			{
				LoadedResourceList.AddRange(paths);
				onLoaded.Call();
			});
		}

		private void ClearPlates()
		{
			foreach (var plate in _plateList)
			{
				Destroy(plate.gameObject);
			}
			_plateList.Clear();
			ChatLogList.Clear();
			_pendingNewLogList.Clear();
		}

		/// <summary>
		/// プレートを上から並べ直す (足りない分を作る)
		/// </summary>
		private void LayoutPlates()
		{
			// The new messages still waiting (the last ones) are not laid out yet.
			int shownCount = ChatLogList.Count - _pendingNewLogList.Count;
			while (_plateList.Count < shownCount)
			{
				var plate = NGUITools.AddChild(_plateRoot.gameObject, _platePrefab.gameObject).GetComponent<GuildChatLogPlate>();
				plate.Init(this);
				_plateList.Add(plate);
			}

			float y = 0f;
			for (int i = 0; i < _plateList.Count; i++)
			{
				var plate = _plateList[i];
				bool isShown = i < shownCount;
				plate.gameObject.SetActive(isShown);
				if (!isShown)
				{
					continue;
				}
				bool isUnread = ChatLogList[i].MessageId == _unreadMessageId;
				plate.transform.localPosition = new Vector3(0f, y, 0f);
				plate.SetData(ChatLogList[i], isUnread);
				y -= plate.GetHeightSize(ChatLogList[i], isUnread);
			}
		}

		private void MoveToMessage(int index)
		{
			if (index < 0 || index >= _plateList.Count)
			{
				return;
			}
			_scrollView.ResetPosition();
			var target = _plateList[index].transform.localPosition;
			_scrollView.MoveRelative(new Vector3(0f, -target.y, 0f));
			_scrollView.RestrictWithinBounds(true);
		}
	}
}
