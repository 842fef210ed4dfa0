/*
 * Shows the player's replays in a guild chat dialog and forwards the one the player picks. Init
 * stores the list and the send callback. CreateReplayList then either shows the empty label or
 * preloads each opponent's emblem and country assets before it builds the scroll view. Preloaded
 * paths are remembered so that later loads skip them, and they are released as a group in
 * OnDestroy.
 */
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard
{
	public class GuildChatReplayListDialog : MonoBehaviour
	{
		[SerializeField] private GuildScrollViewUI _replayListGuildScrollView;
		[SerializeField] private UILabel _labelNoReplay;

		/// <summary>
		/// Paths this dialog has preloaded. The list grows only after a group load completes and is
		/// emptied by UnloadResources.
		/// </summary>
		private List<string> _loadedResourceList = new List<string>();

		private List<ReplayInfoItem>	_listReplayInfoItem;
		private System.Action<ReplayInfoItem> _onClickReplaySendBtn;

		public void Init(List<ReplayInfoItem> listReplayInfoItem, System.Action<ReplayInfoItem> onClickReplaySendBtn)
		{
			_listReplayInfoItem = listReplayInfoItem;
			_onClickReplaySendBtn = onClickReplaySendBtn;
			CreateReplayList();
		}

		private void CreateReplayList()
		{
			// レプレイリストがなければ
			var isEmpty = _listReplayInfoItem.Count <= 0;

			// リストを表示
			_replayListGuildScrollView.SetVisiable(!isEmpty);
			
			// レプレイリストが空の時のオブジェクトを表示
			_labelNoReplay.gameObject.SetActive(isEmpty);

			// With no replays nothing is loaded and the scroll view is never created.
			if (isEmpty)
			{
				return;
			}

			// The scroll view is built only after the preload finishes, so the plates' emblem and
			// country assets are already loaded.
			LoadResources(() =>{
				_replayListGuildScrollView.CreateScrollView(_listReplayInfoItem.Count, OnInitializeContent);	
			});
			
			
		}

		private void OnInitializeContent(int index, GameObject plate)
		{
			var replayInfo = _listReplayInfoItem[index];

			// replayInfo is captured per plate, so each send button reports the replay at its own
			// index.
			plate.GetComponent<GuildChatReplayListDialogContent>().SetData(replayInfo, () =>
			{
				 _onClickReplaySendBtn.Call(replayInfo);
			});
		}
		
		// アセットの事前ロード処理
		private void LoadResources(System.Action callBack = null)
		{
			// ロード前にインジゲートを表示しておく
			UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);

			var assetPathList = new List<string>();
			foreach (var replayInfo in _listReplayInfoItem)
			{
				assetPathList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(replayInfo.opponent_emblem_id, ResourcesManager.AssetLoadPathType.Emblem_S, false));
				// Every replay requests its emblem, but a country asset is requested only when a
				// country code is present.
				if (!string.IsNullOrEmpty(replayInfo.opponent_country_code))
				{
					assetPathList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(replayInfo.opponent_country_code, ResourcesManager.AssetLoadPathType.Country_S, false));
				}
			}

			// ロード対象となるパスリストを重複させないようにしつつ、ロード済みの含まれないようにしておく
			var loadPathList = assetPathList.Distinct().Except(_loadedResourceList).ToList();

			// For example, two replays with the same emblem and one country code give three paths.
			// Distinct leaves two, and if the emblem was loaded before, only the country path is
			// loaded.
			if (0 < loadPathList.Count)
			{
				// アセットの事前ロード
				StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(loadPathList, () =>
				{
					// Paths are recorded before the loading indicator shown above is closed and
					// the caller's continuation runs.
					_loadedResourceList.AddRange(loadPathList);
					UIManager.GetInstance().closeInSceneCenterLoading(true, false);
					Cute.EventExtension.Call(callBack);
				}, true));
			}
		}

		// アセットの事前ロードで読み込んだアセットバンドルの解放処理
		private void UnloadResources()
		{
			if (0 < _loadedResourceList.Count)
			{
				// Releases everything this dialog preloaded and forgets it, so a second call does
				// nothing.
				Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadedResourceList);
				_loadedResourceList.Clear();
			}
		}

		private void OnDestroy()
		{
			UnloadResources();
		}
	}
}
