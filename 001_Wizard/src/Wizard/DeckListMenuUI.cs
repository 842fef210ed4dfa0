/*
 * Deck picker content. Load fetches decks or convention decks from the server. SetupDeckList
 * filters them and splits each format group into pages of nine. ChangePage and
 * RefreshDeckSelectable rebuild the frames for the current page. Each frame's label and enabled
 * state come from IsSelectable plus the optional DeckDisplayCustomise and DeckHeaderCustomize
 * callbacks, and a click raises OnSelectDeck with that deck. Once Load has stored a convention
 * deck list, SetupDeckList uses it in place of the format's decks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;
using Wizard.RoomMatch;

namespace Wizard
{
	/// <summary>
	/// デッキ選択の一覧。デッキを読み込み(必要ならサーバーから)、ページに分けて並べ、押されたデッキを
	/// OnSelectDeckで知らせる。呼ぶ側はデッキごとの表示(文言、選べるか)を変えられる。
	/// </summary>
	public class DeckListMenuUI : MonoBehaviour
	{
		/// <summary>デッキ1つの表示の変更</summary>
		public class DeckFrameCustomise
		{
			/// <summary>灰色で出すが選べる</summary>
			public bool _graySelectable;
			/// <summary>選べない</summary>
			public bool _notSelect;

			/// <summary>
			/// A null Text leaves the label as CreateDeckFrame built it.
			/// </summary>
			public string Text { get; private set; }
			public Color TextColor { get; private set; }

			public void SetText(string text, Color color)
			{
				Text = text;
				TextColor = color;
			}
		}

		/// <summary>1ページ分のデッキ</summary>
		public class PageData
		{
			public List<DeckData> DeckList = new List<DeckData>();
			public Format Format;
		}

		/// <summary>1ページに並べるデッキの数</summary>
		private const int PAGE_DECK_NUM = 9;

		[SerializeField] private UIGrid _deckGrid;
		[SerializeField] private UILabel _pageTitleLabel;
		[SerializeField] private GameObject _formatObj;
		[SerializeField] private UILabel _formatLabel;
		/// <summary>デッキの枠の元。あれば各デッキの枠はその複製</summary>
		[SerializeField] private DeckListDeck _deckOriginal;

		/// <summary>選べるクラス(nullなら全て)</summary>
		public List<int> ActiveClassIDList;
		/// <summary>
		/// Optional per-deck override of label text, colour and selectability; a null result leaves
		/// the frame unchanged.
		/// </summary>
		public Func<DeckData, DeckFrameCustomise> DeckDisplayCustomise;
		/// <summary>
		/// Optional replacement for the deck name as a frame's label.
		/// </summary>
		public Func<DeckData, string> DeckHeaderCustomize;
		public ConventionInfo ConventionInfo;
		/// <summary>
		/// Receives the convention deck list once Load has fetched it.
		/// </summary>
		public Action<ConventionDeckList> OnGetConventionDeckList;
		public event Action<DeckData> OnSelectDeck;
		/// <summary>デッキの枠を長押しした時</summary>
		public Action<DeckListDeck> OnLongPressDeck;

		/// <summary>カードの足りないデッキも選べるか</summary>
		public bool IsActiveIncompleteDeck = true;
		public bool IsDisplayCurrentChara = true;
		/// <summary>
		/// When set, ChangePage wraps page numbers instead of clamping them.
		/// </summary>
		public bool IsEnablePageSelectLoop;
		public bool IsVisibleLastDeck;
		public bool IsVisiblePageTitle = true;
		/// <summary>
		/// When set, a format group with no shown decks gets no page; otherwise it still gets one
		/// empty page.
		/// </summary>
		public bool DisableAllEmptyPage;
		public bool EnableHeaderColorChangeDynamicByFormat;

		/// <summary>
		/// Pages from all format groups in order; _currentPage indexes into it.
		/// </summary>
		private readonly List<PageData> _pageList = new List<PageData>();
		/// <summary>
		/// Frames of the current page only; all are destroyed on each refresh.
		/// </summary>
		private readonly List<GameObject> _frameList = new List<GameObject>();
		private int _currentPage;
		private string _customDeckHeader;
		private ConventionDeckList _conventionDeckList;

		public int PageCount
		{
			get { return _pageList.Count; }
		}

		private void Awake()
		{
			// Without serialized references, the grid, labels and format object are created as
			// children so later calls have them.
			if (_deckGrid == null)
			{
				_deckGrid = NGUITools.AddChild(gameObject).AddComponent<UIGrid>();
				_pageTitleLabel = NGUITools.AddChild(gameObject).AddComponent<UILabel>();
				_formatObj = NGUITools.AddChild(gameObject);
				_formatLabel = NGUITools.AddChild(_formatObj).AddComponent<UILabel>();
				_formatObj.SetActive(false);
			}
		}

		/// <summary>
		/// デッキを読み込み、終わったらonLoadedを呼ぶ。needRequestDeckListAPIならサーバーから取り直す。
		/// 大会(ConventionInfo)なら大会に登録したデッキを取り、OnGetConventionDeckListに渡す
		/// </summary>
		public void Load(Format format, Action onLoaded, List<DeckData> deckList = null, bool needRequestDeckListAPI = true)
		{
			// Skips the request and reports loading done at once, using data already held.
			if (!needRequestDeckListAPI)
			{
				onLoaded.Call();
				return;
			}
			// Convention mode fetches the registered decks; SetupDeckList later lists them instead
			// of the format's decks.
			if (ConventionInfo != null)
			{
				var conventionTask = new DeckConventionInfoTask();
				conventionTask.SetParameter(0, ConventionInfo);
				StartCoroutine(Toolbox.NetworkManager.Connect(conventionTask, result =>
				{
					_conventionDeckList = conventionTask.DeckList;
					OnGetConventionDeckList.Call(_conventionDeckList);
					onLoaded.Call();
				}));
				return;
			}
			DeckInfoTask task = GameMgr.GetIns().GetDeckInfoTask();
			task.SetParameter(0, format);
			// onLoaded gets no data; SetupDeckList reads the decks from DataMgr afterwards.
			StartCoroutine(Toolbox.NetworkManager.Connect(task, result => onLoaded.Call()));
		}

		/// <summary>formatのデッキ(大会なら登録したデッキ)と構築済みデッキを並べる</summary>
		public void SetupDeckList(bool isVisibleCreateNew, bool isVisibleDefaultDeck, Format format)
		{
			DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
			// A new list is built so adding the default decks does not change the source list.
			var decks = new List<DeckData>(_conventionDeckList != null ? _conventionDeckList.DeckList : dataMgr.GetDeckList(format));
			if (isVisibleDefaultDeck)
			{
				decks.AddRange(dataMgr.GetDefaultDeckList().Values);
			}
			SetupDeckList(new List<List<DeckData>> { decks }, isVisibleCreateNew, isVisibleDefaultDeck, false, false);
		}

		/// <summary>
		/// デッキの一覧(フォーマットごとのまとまり)をページに分けて並べる。enableFirstViewLastUseDeckなら
		/// 最後に使ったデッキのページから開く。
		/// </summary>
		public void SetupDeckList(List<List<DeckData>> deckLists, bool isVisibleCreateNew, bool isVisibleDefaultDeck, bool isSnap, bool enableFirstViewLastUseDeck)
		{
			_pageList.Clear();
			foreach (List<DeckData> decks in deckLists)
			{
				// Empty decks are shown only when isVisibleCreateNew is set, and default decks
				// only when isVisibleDefaultDeck is set.
				List<DeckData> targets = decks.Where(deck => isVisibleCreateNew || !deck.IsNoCard()).ToList();
				if (!isVisibleDefaultDeck)
				{
					targets = targets.Where(deck => !deck.IsDefaultDeck()).ToList();
				}
				// Steps by nine: 20 decks give pages starting at 0, 9 and 18, holding 9, 9 and 2
				// decks. Zero decks still give one empty page unless DisableAllEmptyPage is set.
				for (int i = 0; i < targets.Count || (i == 0 && !DisableAllEmptyPage); i += PAGE_DECK_NUM)
				{
					var page = new PageData();
					page.DeckList.AddRange(targets.Skip(i).Take(PAGE_DECK_NUM));
					// An empty page takes Format.Max, which InitializeFormatObj treats as no
					// format and hides.
					page.Format = page.DeckList.Count > 0 ? page.DeckList[0].Format : Format.Max;
					_pageList.Add(page);
				}
			}
			int firstPage = 0;
			if (enableFirstViewLastUseDeck)
			{
				int lastDeckId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_ID);
				// FindIndex gives -1 when no page holds that deck, and Max turns that into the
				// first page.
				int index = _pageList.FindIndex(page => page.DeckList.Any(deck => deck.GetDeckID() == lastDeckId));
				firstPage = Mathf.Max(0, index);
			}
			ChangePage(firstPage, isSnap);
		}

		public PageData GetPageData(int page)
		{
			return _pageList[page];
		}

		/// <summary>pageのデッキを出す。ページの外はループする設定なら反対の端へ</summary>
		public void ChangePage(int page, bool isSnap = false)
		{
			// With no pages, _currentPage is left unchanged and nothing is rebuilt.
			if (_pageList.Count == 0)
			{
				return;
			}
			if (IsEnablePageSelectLoop)
			{
				// Wraps in both directions: with 3 pages, -1 gives (-1 % 3 + 3) % 3 = 2, and 3
				// gives 0.
				page = (page % _pageList.Count + _pageList.Count) % _pageList.Count;
			}
			// Without looping, out-of-range pages clamp to the first or last page.
			_currentPage = Mathf.Clamp(page, 0, _pageList.Count - 1);
			RefreshDeckSelectable();
		}

		/// <summary>今のページのデッキの枠を作り直す(選べるかの判定をやり直す)</summary>
		public void RefreshDeckSelectable()
		{
			foreach (GameObject frame in _frameList)
			{
				Destroy(frame);
			}
			_frameList.Clear();
			if (_pageList.Count == 0)
			{
				return;
			}
			PageData page = _pageList[_currentPage];
			_pageTitleLabel.gameObject.SetActive(IsVisiblePageTitle);
			// A custom header replaces the format name on every page.
			_pageTitleLabel.text = _customDeckHeader ?? FormatBehaviorManager.GetFormatName(page.Format);
			foreach (DeckData deck in page.DeckList)
			{
				_frameList.Add(CreateDeckFrame(deck));
			}
			_deckGrid.Reposition();
		}

		private GameObject CreateDeckFrame(DeckData deck)
		{
			// Clones _deckOriginal when it is set; the DeckListDeck setup below runs only if the
			// frame has that component.
			GameObject frame = NGUITools.AddChild(_deckGrid.gameObject, _deckOriginal != null ? _deckOriginal.gameObject : null);
			frame.SetActive(true);
			DeckListDeck plate = frame.GetComponent<DeckListDeck>();
			if (plate != null)
			{
				plate.Initialize(deck);
				plate.OnLongPress = OnLongPressDeck;
			}
			UIButton button = frame.AddComponent<UIButton>();
			UILabel label = NGUITools.AddChild(frame).AddComponent<UILabel>();
			label.text = DeckHeaderCustomize != null ? DeckHeaderCustomize(deck) : deck.GetDeckName();
			label.color = LabelDefine.TEXT_COLOR_NORMAL;

			bool isSelectable = IsSelectable(deck);
			DeckFrameCustomise customise = DeckDisplayCustomise != null ? DeckDisplayCustomise(deck) : null;
			if (customise != null)
			{
				if (customise.Text != null)
				{
					label.text = customise.Text;
					label.color = customise.TextColor;
				}
				if (customise._notSelect)
				{
					isSelectable = false;
				}
				if (customise._graySelectable)
				{
					label.color = LabelDefine.TEXT_COLOR_BUTTON_DISABLE;
				}
			}
			button.isEnabled = isSelectable;
			// The handler captures this frame's deck, and listeners are read at click time, so
			// those added after the frame is built still receive it.
			EventDelegate.Add(button.onClick, () =>
			{
				if (OnSelectDeck != null)
				{
					OnSelectDeck(deck);
				}
			});
			return frame;
		}

		/// <summary>選べるクラスのデッキで、カードの足りないデッキを選べない設定なら揃っているもの</summary>
		private bool IsSelectable(DeckData deck)
		{
			// When a class list is set, decks of other classes are never selectable, even if
			// complete.
			if (ActiveClassIDList != null && !ActiveClassIDList.Contains(deck.GetDeckClassID()))
			{
				return false;
			}
			return IsActiveIncompleteDeck || deck.GetDeckIsComplete();
		}

		/// <summary>ページの見出しを全ページ同じ文言にする</summary>
		public void SetCustomDeckHeaderOverride(string header)
		{
			// Refreshes at once so the current page shows the new header; a null header restores
			// the format names.
			_customDeckHeader = header;
			RefreshDeckSelectable();
		}

		/// <summary>ダイアログの題名の横にフォーマットを出す</summary>
		public void InitializeFormatObj(DialogBase dialog, Format format, string title)
		{
			dialog.SetTitleLabel(title);
			// Format.Max means no format, so the format object is hidden and its label emptied.
			_formatObj.SetActive(format != Format.Max);
			_formatLabel.text = format != Format.Max ? FormatBehaviorManager.GetFormatName(format) : string.Empty;
			dialog.AttachObjToTitleLabel(_formatObj);
		}

		/// <summary>フォーマットの表示を今のページのデッキのフォーマットに合わせて変える</summary>
		public void InitializeFormatObjForDynamic(DialogBase dialog, string title)
		{
			// Uses the format of the page shown now, so callers call this again after changing
			// pages.
			Format format = _pageList.Count > 0 ? _pageList[_currentPage].Format : Format.Max;
			InitializeFormatObj(dialog, format, title);
		}

		public void HideFormatObj()
		{
			_formatObj.SetActive(false);
		}
	}
}
