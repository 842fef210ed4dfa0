/*
 * Shows a selectable list of image items that can be filtered by series. Callers run Initialize,
 * then AddSeries and AddItem, then run Reset as a coroutine, which loads the images and builds the
 * views. RefreshItems rebuilds the views from _itemList for the current _seriesId, marking the
 * item whose key is _selectedKey. A click on a view first clears its NEW state. It then either
 * hands an unselectable item to OnClickNonSelectableItem or moves the selection mark.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;

namespace Wizard
{
	/// <summary>
	/// シリーズ(カテゴリー)で絞り込める画像の選択(エンブレム、称号など)。項目を加え、シリーズを選ぶと
	/// その項目を並べ、押された項目を選ぶ。選べない項目を押すと OnClickNonSelectableItem が呼ばれる。
	/// </summary>
	public class FilteringImageSelection : MonoBehaviour
	{
		/// <summary>選択の項目</summary>
		public class ItemData
		{
			public string _key;
			public int _seriesId;
			public bool _isSelectable;
			/// <summary>
			/// Reset loads every distinct non-empty _loadPath, while the item view takes its
			/// texture from _fetchPath.
			/// </summary>
			public string _loadPath;
			public string _fetchPath;
			public bool _isShowInfo;
			public string _name;
			public string[] _infoMessage;
			public Func<bool> _isNew;
			public Action _onUnsetNew;

			public bool IsNew
			{
				// An item with no _isNew callback is never new.
				get { return _isNew != null && _isNew(); }
			}
		}

		/// <summary>全てのシリーズを出す時のシリーズID</summary>
		private const int ALL_SERIES_ID = -1;

		[SerializeField] private UIGrid _itemGrid;
		[SerializeField] private UIGrid _seriesGrid;

		private readonly List<ItemData> _itemList = new List<ItemData>();
		private readonly List<KeyValuePair<int, string>> _seriesList = new List<KeyValuePair<int, string>>();
		private readonly List<FilteringImageSelectionItem> _itemViewList = new List<FilteringImageSelectionItem>();
		private string _selectedKey;
		private int _seriesId = ALL_SERIES_ID;

		/// <summary>画像を読み込み直している間</summary>
		public bool IsDuringReset { get; private set; }

		private void Awake()
		{
			// When the grids are not set in the inspector, both are created as children. Only
			// _itemGrid is checked.
			if (_itemGrid == null)
			{
				_itemGrid = NGUITools.AddChild(gameObject).AddComponent<UIGrid>();
				_seriesGrid = NGUITools.AddChild(gameObject).AddComponent<UIGrid>();
			}
		}

		/// <summary>項目とシリーズを空にする(数は見込み)</summary>
		public void Initialize(int itemCount, int seriesCount)
		{
			_itemList.Clear();
			// The counts only presize the lists; adding more items or series still works.
			_itemList.Capacity = itemCount;
			_seriesList.Clear();
			_seriesList.Capacity = seriesCount;
			_selectedKey = null;
		}

		public void AddSeries(int seriesId, string name)
		{
			_seriesList.Add(new KeyValuePair<int, string>(seriesId, name));
			GameObject tab = NGUITools.AddChild(_seriesGrid.gameObject);
			tab.AddComponent<UILabel>().text = name;
			// Each tab's closure keeps its own seriesId, so a click on that tab shows that series.
			UIEventListener.Get(tab).onClick = go => ChangeSeries(seriesId);
		}

		public void AddItem(string key, int seriesId, bool isSelectable, string loadPath, string fetchPath, bool isShowInfo, string name, string[] infoMessage, Func<bool> isNew, Action onUnsetNew)
		{
			var data = new ItemData();
			data._key = key;
			data._seriesId = seriesId;
			data._isSelectable = isSelectable;
			data._loadPath = loadPath;
			data._fetchPath = fetchPath;
			data._isShowInfo = isShowInfo;
			data._name = name;
			data._infoMessage = infoMessage;
			data._isNew = isNew;
			data._onUnsetNew = onUnsetNew;
			// Only stores the item; no view exists until RefreshItems runs through Reset, a series
			// change or SelectItemWithKey.
			_itemList.Add(data);
		}

		/// <summary>keyの項目を選ぶ(あれば、そのシリーズを出す)</summary>
		public void SelectItemWithKey(string key)
		{
			// Takes the first item with this key. An unknown key changes neither the selection nor
			// the series.
			ItemData data = _itemList.Find(item => item._key == key);
			if (data == null)
			{
				return;
			}
			_selectedKey = key;
			_seriesId = data._seriesId;
			RefreshItems();
		}

		public string GetSelectedItemKey()
		{
			return _selectedKey;
		}

		/// <summary>項目の画像を読み込み、今のシリーズの項目を並べ直す</summary>
		public IEnumerator Reset()
		{
			IsDuringReset = true;
			// Distinct, so three items sharing one image put a single path into the group load.
			List<string> pathList = _itemList.Where(item => !string.IsNullOrEmpty(item._loadPath)).Select(item => item._loadPath).Distinct().ToList();
			yield return Toolbox.ResourcesManager.LoadAssetGroupAsync(pathList, null);
			RefreshItems();
			IsDuringReset = false;
		}

		private void ChangeSeries(int seriesId)
		{
			_seriesId = seriesId;
			RefreshItems();
		}

		private void RefreshItems()
		{
			// Every refresh destroys and rebuilds all views, so a view taken from an earlier
			// refresh is gone.
			foreach (FilteringImageSelectionItem view in _itemViewList)
			{
				Destroy(view.gameObject);
			}
			_itemViewList.Clear();
			foreach (ItemData data in _itemList.Where(item => _seriesId == ALL_SERIES_ID || item._seriesId == _seriesId))
			{
				GameObject obj = NGUITools.AddChild(_itemGrid.gameObject);
				FilteringImageSelectionItem view = obj.AddComponent<FilteringImageSelectionItem>();
				view.SetItemData(data);
				view.SetSelect(data._key == _selectedKey);
				UIEventListener.Get(obj).onClick = go => OnClickItem(view);
				_itemViewList.Add(view);
			}
			_itemGrid.Reposition();
		}

		private void OnClickItem(FilteringImageSelectionItem view)
		{
			ItemData data = view.Data;
			if (data.IsNew)
			{
				// Runs before the selectable check, so the unset callback fires for unselectable
				// items too.
				data._onUnsetNew.Call();
			}
			if (!data._isSelectable)
			{
				OnClickNonSelectableItem(data);
				return;
			}
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			_selectedKey = data._key;
			// Only the marks change here; the views are not rebuilt.
			foreach (FilteringImageSelectionItem item in _itemViewList)
			{
				item.SetSelect(item.Data._key == _selectedKey);
			}
		}

		/// <summary>選べない項目が押された時</summary>
		protected virtual void OnClickNonSelectableItem(ItemData data)
		{
		}
	}
}
