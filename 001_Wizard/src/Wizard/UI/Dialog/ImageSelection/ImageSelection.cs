/*
 * Builds an NGUI dialog that shows items grouped by category on wrapping pages and lets the user
 * pick one. AddItem fills the pages, keeping each category's pages next to each other with at most
 * _mainItemMaxNumPerPage items each. Create must run first to build the base UI and two page
 * frames, and Open then shows the page at _displayPageNo. Changing page swaps the two frames, so
 * one fades out while the other fades in once its page's textures have loaded through a load queue
 * shared by all pages. Drags, button releases and button holds all end in ToPrevPage or
 * ToNextPage, and Reset and Close stop a running change through shared flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.UI.Dialog.ImageSelection
{
	public class ImageSelection : MonoBehaviour
	{
		/// <summary>
		/// Template objects that Create clones; Awake hides them so only the clones are seen.
		/// </summary>
		[SerializeField] private GameObject _partsBaseUI;
		[SerializeField] private GameObject _partsPageGrid;
		[SerializeField] private GameObject _partsMainItem;

		private ImageSelectionBaseUI _baseUI;
		/// <summary>
		/// Always two frames, built in Create; _pageDisplayFrame_Main and _pageDisplayFrame_Sub
		/// point into this array and trade roles on each page change.
		/// </summary>
		private PageDisplayFrame[] _pageDisplayFrameList;
		private PageDisplayFrame _pageDisplayFrame_Main;
		private PageDisplayFrame _pageDisplayFrame_Sub;

		/// <summary>
		/// Half of this value, by integer division, is preloaded on each side of the shown page: 3
		/// gives 1 page each way, 5 gives 2.
		/// </summary>
		[SerializeField] private int _loadPageNumInAdvance = 3;
		/// <summary>
		/// Once more pages than this are loaded or queued, every page outside the shown page plus
		/// half this value on each side is unloaded: 15 keeps the shown page and 7 on each side.
		/// </summary>
		[SerializeField] private int _loadPageMaxNum = 15;
		/// <summary>
		/// Caps the items per page in AddItem and is also the number of item slots built in each
		/// frame, so a page always fits its frame.
		/// </summary>
		[SerializeField] private int _mainItemMaxNumPerPage = 8;

		private List<Page> _pageList = new List<Page>();
		/// <summary>
		/// Empty placeholder that keeps _pageList non-empty before any item is added, so
		/// _displayPageNo 0 stays a valid index and the page count used for wrapping is never zero;
		/// the first AddItem removes it.
		/// </summary>
		private Page _dummyPage;
		/// <summary>
		/// Index into _pageList; it stays in range only through GetNormalizedPageNo and callers of
		/// SetDisplayPage.
		/// </summary>
		private int _displayPageNo;
		private List<CategoryInfo> _categoryInfoList = new List<CategoryInfo>();

		private PageItem _selectedPageItem;

		/// <summary>
		/// True from the frame swap in ChangeDisplayPage until that call ends; later calls made
		/// while it is set only refresh the labels and the load requests.
		/// </summary>
		private bool _isChangingDisplayPage;
		/// <summary>
		/// Request to stop the running change; it is cleared when that change stops, which Reset
		/// waits for.
		/// </summary>
		private bool _isInterruptChangeDisplayPage;

		/// <summary>
		/// Set once a drag gesture has paged in that direction, so one gesture pages at most once
		/// until it turns the other way; OnDragStart clears both flags.
		/// </summary>
		private bool _isChangedPrevPageOnDrag;
		private bool _isChangedNextPageOnDrag;
		/// <summary>
		/// Set when a hold has already paged, or when the press began while the other button was
		/// held, so the release doesn't page again.
		/// </summary>
		private bool _isChangedPrevPageOnPressBtn;
		private bool _isChangedNextPageOnPressBtn;
		private bool _isPressingPrevPageBtn;
		private bool _isPressingNextPageBtn;
		/// <summary>
		/// Hold time since the press or since the last repeat; Update advances it only while
		/// exactly one button is held.
		/// </summary>
		private float _timePressingPrevPageBtn;
		private float _timePressingNextPageBtn;

		/// <summary>
		/// True while the Reset coroutine runs, until the dummy page is back in the list.
		/// </summary>
		public bool IsDuringReset { get; private set; }

		private void Awake()
		{
			_partsPageGrid.SetActive(false);
			_partsMainItem.SetActive(false);
		}

		/// <summary>
		/// allPanelDepthAddValue shifts every UIPanel under this object, inactive ones included, so
		/// the dialog can be stacked above other panels.
		/// </summary>
		public void Create(int allPanelDepthAddValue = 0)
		{
			// ベースUI
			_baseUI = NGUITools.AddChild(gameObject, _partsBaseUI).GetComponent<ImageSelectionBaseUI>();
			_baseUI.gameObject.SetActive(true);
			_baseUI.transform.localPosition = _partsBaseUI.transform.localPosition;
			// Background drags and item drags, the latter wired in PageDisplayFrame, share
			// OnDragStart and OnDrag.
			_baseUI.SetPanelCallback(OnDragStart, OnDrag);
			_baseUI.SetPrevPageBtnCallback(OnPressToPrevBtn);
			_baseUI.SetNextPageBtnCallback(OnPressToNextBtn);
			// ページ表示枠
			_pageDisplayFrameList = new PageDisplayFrame[2];
			Vector3 parentPos = _partsPageGrid.transform.localPosition;
			// Both frames start at the grid template's position and are moved only by their
			// position tweens.
			for (int n = 0; n < _pageDisplayFrameList.Length; ++n)
			{
				GameObject frameObj = _baseUI.AddChildToPanel(_partsPageGrid);
				frameObj.SetActive(true);
				frameObj.name = "Frame" + n + "(Clone)";
				frameObj.transform.localPosition = parentPos;
				_pageDisplayFrameList[n] = new PageDisplayFrame(frameObj, _partsMainItem, _mainItemMaxNumPerPage, allPanelDepthAddValue, OnClickPageItem, OnDragStart, OnDrag);
			}
			_pageDisplayFrame_Main = _pageDisplayFrameList[0];
			_pageDisplayFrame_Sub = _pageDisplayFrameList[1];
			// 空ページ追加
			AddDummyPage();
			// 全パネルをずらす
			if (allPanelDepthAddValue > 0)
			{
				// The frames already stored their default depth as template depth plus this same
				// value, so Appear and Disappear keep restoring the shifted depths after this
				// loop.
				foreach (var panel in gameObject.GetComponentsInChildren<UIPanel>(true))
				{
					panel.depth += allPanelDepthAddValue;
				}
			}
		}

		/// <summary>
		/// Coroutine; the caller must keep running it to the end, after which AddItem can refill
		/// the emptied list.
		/// </summary>
		public IEnumerator Reset()
		{
			IsDuringReset = true;

			InterruptChangeDisplayPage();
			// This waits only when a change is running, because that coroutine clears the flag
			// either in its load-wait loop or at its end.
			while (_isInterruptChangeDisplayPage) { yield return null; }
			// ページ表示枠から保持しているテクスチャへの参照を解除し、
			// テクスチャの参照カウンタを減らして、アンロード待ち状態にする
			for (int n = 0; n < _pageDisplayFrameList.Length; ++n)
			{
				// Detaching first drops the frames' texture references before the pages release
				// their asset groups.
				_pageDisplayFrameList[n].DetachPage();
			}
			// すべてのページをアンロード
			for (int n = 0; n < _pageList.Count; ++n)
			{
				_pageList[n].Unload();
			}
			// すべてのページのアンロードが終わるまで待つ
			for (int n = 0; n < _pageList.Count; ++n)
			{
				if (!_pageList[n].IsUnloaded()) { yield return null; }
			}
			// リストをクリア
			_dummyPage = null;
			_pageList.Clear();
			_categoryInfoList.Clear();
			_displayPageNo = 0;
			// 空ページ追加
			AddDummyPage();

			IsDuringReset = false;
		}

		/// <summary>
		/// New items reach the screen only when a page change attaches their page. A page that is
		/// already queued or loading keeps the path list it was queued with.
		/// </summary>
		public void AddItem(string key, string category, bool isSelectable, IsNewItemDelegate isNewItemMethod, string loadTexPath, string fetchTexPath, bool isDisplaySprite, string name, string[] texts = null, System.Action onDisplay = null)
		{
			RemoveDummyPage();
			// アイテム
			PageItem pageItem = new PageItem(key, isSelectable, isNewItemMethod, loadTexPath, fetchTexPath, isDisplaySprite, name, texts, onDisplay);
			// カテゴリー情報
			int catInfoIdx = _categoryInfoList.FindIndex(info => info._category == category);
			CategoryInfo catInfo = null;
			if (catInfoIdx >= 0)
			{
				catInfo = _categoryInfoList[catInfoIdx];
			}
			else
			{
				catInfo = new CategoryInfo(category);
				_categoryInfoList.Add(catInfo);
				// ページ追加
				AddCategoryPage(catInfo);
			}
			// Example with 8 per page: the 9th item of category A finds LastPageItemNum at 8, so a
			// new page is inserted after A's last page before the item is added. A page just
			// created for a new category has a count of 0 and passes.
			if (catInfo.LastPageItemNum >= _mainItemMaxNumPerPage)
			{
				// ページ追加
				AddCategoryPage(catInfo);
			}
			// ページリストに追加
			catInfo.LastPage.AddItem(pageItem);
			++catInfo.LastPageItemNum;
		}

		private void AddDummyPage()
		{
			_dummyPage = new Page();
			_pageList.Add(_dummyPage);
		}

		private void RemoveDummyPage()
		{
			if (_dummyPage != null)
			{
				_pageList.Remove(_dummyPage);
				_dummyPage = null;
			}
		}

		/// <summary>
		/// A new category, whose LastPage is null, goes to the end of the list. A further page of
		/// an existing category is inserted right after its last page, so pages A1, B1 become A1,
		/// A2, B1 and B's page numbers shift by one.
		/// </summary>
		private void AddCategoryPage(CategoryInfo categoryInfo)
		{
			Page categoryPage = new Page(categoryInfo._category);
			if (categoryInfo.LastPage == null)
			{
				_pageList.Add(categoryPage);
			}
			else
			{
				_pageList.Insert(_pageList.IndexOf(categoryInfo.LastPage) + 1, categoryPage);
			}
			categoryInfo.LastPage = categoryPage;
			categoryInfo.LastPageItemNum = 0;
		}

		/// <summary>
		/// Must follow Create. Refreshes the new-item marks and shows the current page without
		/// animation.
		/// </summary>
		public void Open()
		{
			// 初期値セット
			_isChangingDisplayPage		= false;
			_isInterruptChangeDisplayPage	= false;
			_isChangedPrevPageOnDrag	= false;
			_isChangedNextPageOnDrag	= false;
			_isChangedPrevPageOnPressBtn	= false;
			_isChangedNextPageOnPressBtn	= false;
			_isPressingPrevPageBtn		= false;
			_isPressingNextPageBtn		= false;
			_timePressingPrevPageBtn	= 0;
			_timePressingNextPageBtn	= 0;
			// 左右ボタンを表示制御
			_baseUI.SetActivePrevPageBtn(!IsOnlyOnePage());
			_baseUI.SetActiveNextPageBtn(!IsOnlyOnePage());
			// 「新アイテム」のチェック
			UpdateIsNewItem();
			// 表示するページの変更
			UIManager.GetInstance().StartCoroutine(ChangeDisplayPage(false));
		}

		/// <summary>
		/// Only raises the interrupt flag: a change that is waiting for textures stops on its next
		/// frame, and one that is past that wait finishes normally.
		/// </summary>
		public void Close()
		{
			// ページの切り替え処理を中断
			InterruptChangeDisplayPage();
		}

		/// <summary>
		/// 表示するページをセットします
		/// ※直ちに表示するページに移行するわけではありません。次回ChangeDisplayPage()が呼ばれた際に遷移し、表示されます。
		/// </summary>
		/// <param name="pageNo"></param>
		public void SetDisplayPage(int pageNo)
		{
			// No range check: pageNo is used directly as an index, so pass 0 to page count minus
			// 1, such as the value SelectItemWithKey returns.
			_displayPageNo = pageNo;
		}

		/// <summary>
		/// 表示ページの読み込み
		/// </summary>
		public void LoadDisplayPage()
		{
			// 表示ページを予約込みでプリロード開始
			_pageList[_displayPageNo].Load(true);
			// 前後のページ読み込み
			int loadOffset;
			// Offsets run from 1 to _loadPageNumInAdvance / 2: with 5 pages, shown page 0 and the
			// default of 3, pages 1 and 4 are requested. Indices wrap, so with few pages a
			// neighbour may be the shown page itself, which Load then ignores.
			for (loadOffset = 1; loadOffset <= _loadPageNumInAdvance / 2; ++loadOffset)
			{
				
				_pageList[GetNormalizedPageNo(_displayPageNo + loadOffset)].Load();
				_pageList[GetNormalizedPageNo(_displayPageNo - loadOffset)].Load();
			}
			// 読み込んだページ数が超えたら不要なページのアンロード
			int loadedNum = 0;
			// Queued and loading pages count too, so the cap also covers requests that haven't
			// finished.
			for (int n = 0; n < _pageList.Count; ++n)
			{
				Page page = _pageList[n];
				if (page.IsLoaded() || page.IsLoading())
				{
					++loadedNum;
				}
			}
			if (loadedNum > _loadPageMaxNum)
			{
				// Keeps the shown page and _loadPageMaxNum / 2 pages on each side, a wider range
				// than the preload window, so recently seen neighbours stay loaded.
				UnloadAllPageExceptBasePage(_displayPageNo, _loadPageMaxNum / 2);
			}
		}

		/// <summary>
		/// Public trim to the preload window: with the default of 3 it keeps the shown page and one
		/// page on each side.
		/// </summary>
		public void UnloadAllPageExceptDisplayPage()
		{
			UnloadAllPageExceptBasePage(_displayPageNo, _loadPageNumInAdvance / 2);
		}


		/// <summary>
		/// Example with 20 pages, base 0 and offset 7: pages 13 to 19 and 0 to 7 are kept and the
		/// rest unloaded. Unload does nothing on a page that is already unloaded. If 2 × offset + 1
		/// reaches the page count, the wrapped marks overlap and nothing is unloaded.
		/// </summary>
		private void UnloadAllPageExceptBasePage(int basePageNo, int aroundOffset)
		{
			bool[] donNotUnloadLists = new bool[_pageList.Count];
			// 基準ページ
			donNotUnloadLists[basePageNo] = true;
			// 周囲にあるページ
			for (int offset = 1; offset <= aroundOffset; ++offset)
			{
				donNotUnloadLists[GetNormalizedPageNo(basePageNo - offset)] = true;
				donNotUnloadLists[GetNormalizedPageNo(basePageNo + offset)] = true;
			}
			// 指定ページ以外をすべてアンロードさせる
			for (int n = 0; n < _pageList.Count; ++n)
			{
				if (!donNotUnloadLists[n])
				{
					_pageList[n].Unload();
				}
			}
		}

		private void ToPrevPage(bool isPlaySe = false)
		{
			// 表示ページリストを前にデクリメント
			_displayPageNo = GetNormalizedPageNo(--_displayPageNo);
			// 表示ページの変更
			UIManager.GetInstance().StartCoroutine(ChangeDisplayPage(true, isToNext: false, isPlaySe: isPlaySe));
		}

		private void ToNextPage(bool isPlaySe = false)
		{
			// 表示ページリストを次にインクリメント
			_displayPageNo = GetNormalizedPageNo(++_displayPageNo);
			// 表示ページの変更
			UIManager.GetInstance().StartCoroutine(ChangeDisplayPage(true, isToNext: true, isPlaySe: isPlaySe));
		}

		/// <summary>
		/// Each call first refreshes the labels and load requests. Only one call at a time swaps
		/// and animates frames, and it reads _pageList[_displayPageNo] afresh each frame while
		/// waiting, so paging again during the wait shows the newest page.
		/// </summary>
		private IEnumerator ChangeDisplayPage(bool isAnimate, bool isToNext = false, bool isPlaySe = false)
		{
			_baseUI.SetCategoryLabel(_pageList[_displayPageNo]._category);
			// One-based for display: index 2 of 5 pages reads "3 / 5".
			_baseUI.SetPageLabel((_displayPageNo + 1) + " / " + _pageList.Count);

			LoadDisplayPage();

			// アニメーション中（ロード時間に関わらず何回も実行されないようここに入れる）
			if (_isChangingDisplayPage) { yield break; }

			_isChangingDisplayPage = true;

			// Opened here and closed on both exits below.
			UIManager.GetInstance().createInSceneCenterLoading(false,true,true);

			// PageDisplayFrameを入れ替え
			SwapPageDisplayFrame();

			// _pageDisplayFrame_Subはディスアピアして、アウトさせる
			float dist = _baseUI._pageDisappearMovingDist;
			float time = _baseUI._pageDisappearTime;
			// Going forward, the old page moves by -dist and the new one arrives from +dist; going
			// back, the signs flip. With isAnimate false, both durations are 0.
			_pageDisplayFrame_Sub.Disappear((!isToNext ? dist : -dist), (!isAnimate ? 0 : time), (!isAnimate ? 0 : time));

			// 必要なテクスチャをロードし終わるまで待つ
			while (!_pageList[_displayPageNo].IsLoaded())
			{
				// On interrupt the old frame is already leaving and Main doesn't get the new page;
				// the state flags are cleared here so the next change can start.
				if (_isInterruptChangeDisplayPage)
				{
					// 読み込みが終わる前に同じページになったら中断
					UIManager.GetInstance().closeInSceneCenterLoading(true);
					_isChangingDisplayPage = false;
					_isInterruptChangeDisplayPage = false;
					yield break;
				}
				yield return null;
			}

			// _pageDisplayFrame_Main表示ページをセット
			_pageDisplayFrame_Main.AttachPage(_pageList[_displayPageNo]);
			// Marks are set per slot, so they must be refreshed after new items are attached.
			UpdateSelectMark();

			// _pageDisplayFrame_Mainはアピアさせて、イン
			dist = _baseUI._pageAppearMovingDist;
			time = _baseUI._pageAppearTime;
			_pageDisplayFrame_Main.Appear((!isToNext ? -dist : dist), (!isAnimate ? 0 : time), (!isAnimate ? 0 : time));

			if (isPlaySe)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
			}
			UIManager.GetInstance().closeInSceneCenterLoading(true);
			_isChangingDisplayPage = false;
			_isInterruptChangeDisplayPage = false;
		}

		private void InterruptChangeDisplayPage()
		{
			// The flag is raised only while a change is running; otherwise nothing would clear it
			// and Reset's wait loop would not end.
			if (_isChangingDisplayPage)
			{
				_isInterruptChangeDisplayPage = true;
			}
		}

		private void SwapPageDisplayFrame()
		{
			PageDisplayFrame swap = _pageDisplayFrame_Main;
			_pageDisplayFrame_Main = _pageDisplayFrame_Sub;
			_pageDisplayFrame_Sub = swap;
		}

		private void OnClickPageItem(PageItem pageItem, PageDisplayFrame frame)
		{
			// pageItem is null for an empty slot; IsDisplay rejects clicks while the frame is
			// appearing, leaving or hidden.
			if (pageItem != null && pageItem._isSelectable && frame.IsDisplay())
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
				ChangeSelectItem(pageItem);
			}
		}

		private void OnDragStart(GameObject g)
		{
			// A new gesture may page once in each direction again.
			_isChangedPrevPageOnDrag = false;
			_isChangedNextPageOnDrag = false;
		}

		/// <summary>
		/// Compares each drag delta's x with _dragDistForChangePage: a rightward move at or past it
		/// goes to the previous page, a leftward one to the next page. A reversal within one
		/// gesture can page back, because each branch clears the other direction's flag.
		/// </summary>
		private void OnDrag(GameObject g, Vector2 delta)
		{
			if (IsOnlyOnePage()) { return; }

			// ボタンを押している場合はボタンイベント処理を優先する
			if (_isPressingPrevPageBtn || _isPressingNextPageBtn) { return; }

			if (delta.x >= _baseUI._dragDistForChangePage)
			{
				if (!_isChangedPrevPageOnDrag)
				{
					// SEは再生、エフェクトはドラッグ終了時に引き渡す
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
					ToPrevPage(false);
					_isChangedPrevPageOnDrag = true;
					_isChangedNextPageOnDrag = false;
				}
			}
			else if (delta.x <= -_baseUI._dragDistForChangePage)
			{
				if (!_isChangedNextPageOnDrag)
				{
					// SEは再生、エフェクトはドラッグ終了時に引き渡す
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
					ToNextPage(false);
					_isChangedPrevPageOnDrag = false;
					_isChangedNextPageOnDrag = true;
				}
			}
		}

		/// <summary>
		/// A release pages once, unless a hold already paged or both buttons were involved; every
		/// press plays the slide sound.
		/// </summary>
		private void OnPressToPrevBtn(GameObject g, bool state)
		{
			_isPressingPrevPageBtn = state;
			if (state)
			{
				// 押した時だけSEを再生、エフェクトはドラッグ終了時に引き渡す
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
				// 両方のボタンが押されたら次のボタンは送りしない
				_isChangedPrevPageOnPressBtn = _isPressingNextPageBtn;
				_timePressingPrevPageBtn = 0.0f;
			}
			else
			{
				// 離した時の送り処理
				if (!_isChangedPrevPageOnPressBtn && !_isPressingNextPageBtn)
				{
					ToPrevPage();
				}
				// 次のボタンの送りを復活
				_isChangedPrevPageOnPressBtn = false;
			}
		}

		private void OnPressToNextBtn(GameObject g, bool state)
		{
			_isPressingNextPageBtn = state;
			if (state)
			{
				// 押した時だけSEを再生、エフェクトはドラッグ終了時に引き渡す
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
				// 両方のボタンが押されたら前のボタンは送りしない
				_isChangedNextPageOnPressBtn = _isPressingPrevPageBtn;
				_timePressingNextPageBtn = 0.0f;
			}
			else
			{
				// 離した時の送り処理
				if (!_isChangedNextPageOnPressBtn && !_isPressingPrevPageBtn)
				{
					ToNextPage();
				}
				// 次のボタンの送りを復活
				_isChangedNextPageOnPressBtn = false;
			}
		}

		/// <summary>
		/// Hold-to-repeat runs only while exactly one button is held. Example with
		/// _pressTimeForChangePage at 0.5: holding Prev for 1.2 s pages at 0.5 s and 1.0 s, and the
		/// flag set here stops the release from paging a third time.
		/// </summary>
		private void Update()
		{
			if (_isPressingPrevPageBtn ^ _isPressingNextPageBtn)
			{
				if (_isPressingPrevPageBtn)
				{
					_timePressingPrevPageBtn += Time.deltaTime;
					if (_timePressingPrevPageBtn >= _baseUI._pressTimeForChangePage)
					{
						_timePressingPrevPageBtn = 0;
						_isChangedPrevPageOnPressBtn = true;
						ToPrevPage(true);
					}
				}
				else
				{
					_timePressingNextPageBtn += Time.deltaTime;
					if (_timePressingNextPageBtn >= _baseUI._pressTimeForChangePage)
					{
						_timePressingNextPageBtn = 0;
						_isChangedNextPageOnPressBtn = true;
						ToNextPage(true);
					}
				}
			}
			else
			{
				// Holding both buttons or neither resets both timers, so a hold starts again from
				// zero once the other button is let go.
				_timePressingPrevPageBtn = 0;
				_timePressingNextPageBtn = 0;
			}
		}

		public string GetSelectedItemKey()
		{
			// Null when nothing is selected or after a key search found nothing.
			return (_selectedPageItem == null) ? null : _selectedPageItem._key;
		}

		/// <summary>
		/// Returns the page that holds the first item with that key, ready for SetDisplayPage. When
		/// nothing matches, the selection is cleared and the current page is returned, so the view
		/// doesn't move.
		/// </summary>
		public int SelectItemWithKey(string key)
		{
			int pageNo;
			PageItem pageItem = FindItemWithKey(key, out pageNo);
			if (pageItem != null)
			{
				ChangeSelectItem(pageItem);
				return pageNo;
			}
			else
			{
				ChangeSelectItem(null);
				return _displayPageNo;
			}
		}

		/// <summary>
		/// Searches pages in list order and items in page order; the first match wins, and pageNo
		/// is 0 when nothing matches.
		/// </summary>
		private PageItem FindItemWithKey(string key, out int pageNo)
		{
			for (int pageNoItr = 0; pageNoItr < _pageList.Count; ++pageNoItr)
			{
				Page page = _pageList[pageNoItr];
				for (int itemIdxItr = 0; itemIdxItr < page.PageItemList.Count; ++itemIdxItr)
				{
					PageItem item = page.PageItemList[itemIdxItr];
					if (item.IsMatchKey(key))
					{
						pageNo = pageNoItr;
						return item;
					}
				}
			}
			pageNo = 0;
			return null;
		}

		private void ChangeSelectItem(PageItem item)
		{
			_selectedPageItem = item;
			// The selection survives page changes because ChangeDisplayPage calls UpdateSelectMark
			// again after attaching.
			UpdateSelectMark();
		}

		private void UpdateSelectMark()
		{
			for (int n = 0; n < _pageDisplayFrameList.Length; ++n)
			{
				_pageDisplayFrameList[n].UpdateSelectMark(_selectedPageItem);
			}
		}

		private void UpdateIsNewItem()
		{
			for (int n = 0; n < _pageList.Count; ++n)
			{
				_pageList[n].UpdateIsNewItem();
			}
		}

		/// <summary>
		/// Wraps into 0 to Count - 1 by repeated steps: with 5 pages, 7 becomes 2 and -1 becomes 4.
		/// It needs at least one page, which the dummy page ensures.
		/// </summary>
		private int GetNormalizedPageNo(int pageNo)
		{
			int pageNum = _pageList.Count;
			while (pageNo >= pageNum) { pageNo -= pageNum; }
			while (pageNo < 0) { pageNo += pageNum; }
			return pageNo;
		}

		private bool IsOnlyOnePage()
		{
			return _pageList.Count == 1;
		}

		// ----------------------------------------------
		// ページアイテム
		// ----------------------------------------------
		private class PageItem
		{
			public readonly string _key;
			public readonly bool _isSelectable;
			public readonly IsNewItemDelegate _isNewItemMethod;
			public readonly string _loadTexPath;
			private readonly string _fetchTexPath;
			public readonly bool _isDisplaySprite;
			public readonly string _name;
			public readonly string[] _texts;
			public readonly System.Action _onDisplay;

			public PageItem(string key, bool isSelectable, IsNewItemDelegate isNewItemMethod, string loadTexPath, string fetchTexPath, bool isDisplaySprite, string name, string[] texts, System.Action onDisplay)
			{
				// Empty paths become null, so GetLoadPathList skips them and OnEndLoad fetches
				// nothing.
				if (loadTexPath == string.Empty) { loadTexPath = null; }
				if (fetchTexPath == string.Empty) { fetchTexPath = null; }
				_key = key;
				_isSelectable = isSelectable;
				_isNewItemMethod = isNewItemMethod;
				_loadTexPath = loadTexPath;
				_fetchTexPath = fetchTexPath;
				_isDisplaySprite = isDisplaySprite;
				_name = name;
				_texts = texts;
				_onDisplay = onDisplay;

				// nullの場合はベースUIに使われているスプライトが表示される
				// テクスチャはDetachすると同時にNullが格納される
				// そのためアタッチする前にNullであることが保障される
				UpdateIsNewItem();
				Texture = null;
			}

			public bool IsNewItem { get; private set; }
			public Texture Texture { get; private set; }

			public bool IsMatchKey(string key)
			{
				return (_key == key);
			}

			public void UpdateIsNewItem()
			{
				// Without a delegate, IsNewItem keeps its last value, which starts as false.
				if (_isNewItemMethod != null)
				{
					IsNewItem = _isNewItemMethod();
				}
			}

			/// <summary>
			/// Called by Page.OnEndLoad once the page's asset group has loaded; the as cast stores
			/// null when the loaded object is not a Texture.
			/// </summary>
			public void OnEndLoad()
			{
				if (_fetchTexPath != null)
				{
					Texture = Cute.Toolbox.ResourcesManager.LoadObject(_fetchTexPath) as Texture;
				}
			}

			public void OnUnload()
			{
				Texture = null;
			}
		}

		// ----------------------------------------------
		// ページ
		// ----------------------------------------------
		private class Page
		{
			/// <summary>
			/// WAITING means queued, LOADING means in progress, and CANCELING means in progress
			/// with an unload pending.
			/// </summary>
			enum LOAD_STATE
			{
				WAITING,
				LOADING,
				LOADED,
				UNLOADED,
				CANCELING,
			}

			// ロードキュークラス（static）
			private static LoadQueue s_loadQueue = new LoadQueue();

			/// <summary>
			/// Identifies this page's entry in the shared queue when it is removed.
			/// </summary>
			private readonly string _loadId;
			private LOAD_STATE _loadState = LOAD_STATE.UNLOADED;
			public readonly string _category;

			public Page(string category = null)
			{
				PageItemList = new List<PageItem>();
				_loadId = GetHashCode().ToString();
				_category = category;
			}

			public List<PageItem> PageItemList { get; private set; }

			public void AddItem(PageItem item)
			{
				PageItemList.Add(item);
			}

			/// <summary>
			/// The path list is captured now, so items added later are loaded only after an Unload
			/// and a new Load.
			/// </summary>
			public void Load(bool isPreferential = false)
			{
				if (!IsLoadState(LOAD_STATE.UNLOADED))
				{
					if (IsLoadState(LOAD_STATE.CANCELING))
					{
						// キャンセル中だったら戻す
						SetLoadState(LOAD_STATE.LOADING);
					}
					return;
				}
				// isPreferential is passed on to the queue; LoadDisplayPage sets it only for the
				// shown page.
				SetLoadState(LOAD_STATE.WAITING);
				// ロードキューに登録
				s_loadQueue.Add(isPreferential, _loadId, GetLoadPathList(), OnStartLoad, OnEndLoad);
				s_loadQueue.StartLoad();
			}

			private void OnStartLoad(string id)
			{
				SetLoadState(LOAD_STATE.LOADING);
			}

			/// <summary>
			/// Queue callback. The state becomes LOADED before the check because Unload releases
			/// asset groups only from LOADED, so an unload requested mid-load is completed here.
			/// </summary>
			private void OnEndLoad(string id)
			{
				LOAD_STATE state = _loadState;
				SetLoadState(LOAD_STATE.LOADED);
				if (state == LOAD_STATE.CANCELING)
				{
					// アンロード中に格納処理が終わった場合はアンロード開始
					Unload();
				}
				else
				{
					for (int n = 0; n < PageItemList.Count; ++n)
					{
						PageItemList[n].OnEndLoad();
					}
				}
			}

			/// <summary>
			/// LOADED releases the asset group and clears the textures; LOADING defers the unload
			/// to OnEndLoad through CANCELING; WAITING drops the page from the queue at once;
			/// UNLOADED and CANCELING do nothing.
			/// </summary>
			public void Unload()
			{
				if (IsLoadState(LOAD_STATE.LOADED))
				{
					SetLoadState(LOAD_STATE.UNLOADED);
					// 読み込んだすべてのテクスチャアセットを、アンロード待ち状態にする
					Cute.Toolbox.ResourcesManager.RemoveAssetGroup(GetLoadPathList());
					// 中身をAttachしていてもDetachしていないリソースの可能性があるので、Detach処理を必ず行う
					for (int n = 0; n < PageItemList.Count; ++n)
					{
						PageItemList[n].OnUnload();
					}
				}
				else if (IsLoadState(LOAD_STATE.LOADING))
				{
					SetLoadState(LOAD_STATE.CANCELING);
				}
				else if (IsLoadState(LOAD_STATE.WAITING))
				{
					bool result = s_loadQueue.Remove(_loadId);
					SetLoadState(LOAD_STATE.UNLOADED);
				}
			}

			public bool IsLoaded()
			{
				return IsLoadState(LOAD_STATE.LOADED);
			}

			/// <summary>
			/// Counts queued pages as loading, so LoadDisplayPage's cap includes them.
			/// </summary>
			public bool IsLoading()
			{
				return IsLoadState(LOAD_STATE.LOADING) || IsLoadState(LOAD_STATE.WAITING);
			}

			public bool IsUnloaded()
			{
				return IsLoadState(LOAD_STATE.UNLOADED);
			}

			/// <summary>
			/// Builds a new list on each call; items with a null _loadTexPath add nothing, so a
			/// page of such items has an empty list.
			/// </summary>
			public List<string> GetLoadPathList()
			{
				List<string> list = new List<string>();
				for (int n = 0; n < PageItemList.Count; ++n)
				{
					string path = PageItemList[n]._loadTexPath;
					if (path != null)
					{
						list.Add(path);
					}
				}
				return list;
			}

			public void UpdateIsNewItem()
			{
				for (int n = 0; n < PageItemList.Count; ++n)
				{
					PageItemList[n].UpdateIsNewItem();
				}
			}

			private void SetLoadState(LOAD_STATE state)
			{
				_loadState = state;
			}

			private bool IsLoadState(LOAD_STATE state)
			{
				return (_loadState == state);
			}
		}

		// ----------------------------------------------
		// ページ表示枠（アイテム）
		// ----------------------------------------------
		private class PageDisplayFrameItem
		{
			/// <summary>
			/// One item slot of a frame, wrapping a cloned ImageSelectionMainItem.
			/// </summary>
			private readonly ImageSelectionMainItem _mainItem;
			private readonly PageDisplayFrame _parent;

			private PageItem _attachedPageItem;

			public PageDisplayFrameItem(PageDisplayFrame parent, ImageSelectionMainItem mainItem, OnClickPageItemDelegate onClick, UIEventListener.VoidDelegate onDragStart, UIEventListener.VectorDelegate onDrag)
			{
				_parent = parent;
				_mainItem = mainItem;
				// The lambda reads _attachedPageItem at click time, so an empty slot reports null
				// to OnClickPageItem.
				_mainItem.SetColliderCallback(g => onClick(_attachedPageItem, _parent), onDragStart, onDrag);
				DetachPageItem();
			}

			public System.Action OnDisplay { get; private set; }

			/// <summary>
			/// Texture is copied now, so a texture fetched after attaching is not shown until the
			/// next attach.
			/// </summary>
			public void AttachPageItem(PageItem pageItem)
			{
				_attachedPageItem = pageItem;
				_mainItem.SetActiveMainSprite(pageItem._isDisplaySprite);
				_mainItem.SetMainTexture(pageItem.Texture);
				_mainItem.SetName(pageItem._name);
				_mainItem.SetTexts(pageItem._texts);
				_mainItem.SetActiveNewMark(pageItem.IsNewItem);
				this.OnDisplay = pageItem._onDisplay;
			}

			public void DetachPageItem()
			{
				_attachedPageItem = null;
				_mainItem.SetMainTexture(null);
				_mainItem.SetActiveMainSprite(false);
				_mainItem.SetActiveNewMark(false);
				_mainItem.SetName(string.Empty);
				_mainItem.SetTexts(null);
				this.OnDisplay = null;
			}

			/// <summary>
			/// Compares by reference; a null selection clears every mark.
			/// </summary>
			public void UpdateSelectMark(PageItem selectedPageItem)
			{
				_mainItem.SetActiveSelectMark(selectedPageItem != null && _attachedPageItem == selectedPageItem);
			}
		}

		// ----------------------------------------------
		// ページ表示枠
		// ----------------------------------------------
		private enum STATE
		{
			NONE,
			APPEAR,
			DISPLAY,
			DISAPPEAR,
		}

		private delegate void OnClickPageItemDelegate(PageItem pageItem, PageDisplayFrame frame);

		private class PageDisplayFrame
		{
			private STATE _state;
			private readonly UIPanel _panel;
			private readonly TweenPosition _tweenPos;
			private readonly TweenAlpha _tweenAlpha;
			private readonly Vector3 _defaultDisplayPos;
			private readonly int _defaultDisplayPanelDepth;
			private readonly PageDisplayFrameItem[] _frameItemList;

			private Page _attachedPage;

			/// <summary>
			/// pageGrid must carry a UIPanel, a TweenPosition and a TweenAlpha; addItemNum slots
			/// are cloned under it.
			/// </summary>
			public PageDisplayFrame(GameObject pageGrid, GameObject partsMainItem, int addItemNum, int panelDepthAddValue, OnClickPageItemDelegate onClick, UIEventListener.VoidDelegate onDragStart, UIEventListener.VectorDelegate onDrag)
			{
				_state = STATE.NONE;
				_panel = pageGrid.GetComponent<UIPanel>();
				_tweenPos = pageGrid.GetComponent<TweenPosition>();
				_tweenAlpha = pageGrid.GetComponent<TweenAlpha>();
				_defaultDisplayPos = pageGrid.transform.localPosition;
				// Stored once: Appear restores this depth and Disappear uses one less.
				_defaultDisplayPanelDepth = _panel.depth + panelDepthAddValue;
				// アイテムの生成
				_frameItemList = new PageDisplayFrameItem[addItemNum];
				for (int n = 0; n < addItemNum; ++n)
				{
					ImageSelectionMainItem mainItem = NGUITools.AddChild(pageGrid, partsMainItem).GetComponent<ImageSelectionMainItem>();
					mainItem.gameObject.SetActive(true);
					mainItem.name = n + "(Clone)";
					_frameItemList[n] = new PageDisplayFrameItem(this, mainItem, onClick, onDragStart, onDrag);
				}

				_attachedPage = null;
			}

			/// <summary>
			/// Expects the page to hold no more items than there are slots, which holds because
			/// AddItem's cap and Create's slot count both use _mainItemMaxNumPerPage. Unused slots
			/// are blanked, so the dummy page blanks all of them.
			/// </summary>
			public void AttachPage(Page page)
			{
				_attachedPage = page;
				List<PageItem> pageItemList = _attachedPage.PageItemList;
				for (int n = 0; n < pageItemList.Count; ++n)
				{
					_frameItemList[n].AttachPageItem(pageItemList[n]);
				}
				for (int n = pageItemList.Count; n < _frameItemList.Length; ++n)
				{
					_frameItemList[n].DetachPageItem();
				}
			}

			public void DetachPage()
			{
				for (int n = 0; n < _frameItemList.Length; ++n)
				{
					_frameItemList[n].DetachPageItem();
				}
				_attachedPage = null;
			}

			public bool IsDisplay()
			{
				return IsState(STATE.DISPLAY);
			}

			private bool IsState(STATE state)
			{
				return _state == state;
			}

			public void Appear(float moveX, float posDuration, float alphaDuration)
			{
				_state = STATE.APPEAR;
				// アルファアニメーション中のみ深度を他より上にする
				_panel.depth = _defaultDisplayPanelDepth;
				StartTween(isAppear: true, moveX:moveX, posDuration: posDuration, alphaDuration: alphaDuration);
			}

			public void Disappear(float moveX, float posDuration, float alphaDuration)
			{
				_state = STATE.DISAPPEAR;
				// One below the appearing frame, so the incoming page draws over the outgoing one.
				_panel.depth = _defaultDisplayPanelDepth - 1;
				StartTween(isAppear: false, moveX: moveX, posDuration: posDuration, alphaDuration: alphaDuration);
			}

			private void StartTween(bool isAppear, float moveX, float posDuration, float alphaDuration)
			{
				// Decides by the alpha the tween ended at: full alpha means the frame finished
				// appearing, and its items' OnDisplay callbacks run; zero means it finished
				// leaving, and its page is detached.
				EventDelegate.Callback endAnimation = () =>
					{
						float curAlpha = _tweenAlpha.value;
						if (curAlpha >= 1.0f)
						{
							// Appear
							_state = STATE.DISPLAY;
							OnDisplay();
						}
						else if (curAlpha <= 0.0f)
						{
							// Disappear
							_state = STATE.NONE;
							DetachPage();
						}
					};

				// パネルアニメーション開始
				Vector3 endPosDest = _defaultDisplayPos;
				endPosDest.x += moveX;
				// 後方にディスアピア　前方からアピア
				_tweenPos.from = !isAppear ? _defaultDisplayPos : endPosDest;
				_tweenPos.to = !isAppear ? endPosDest : _defaultDisplayPos;
				_tweenPos.duration = posDuration;
				_tweenPos.ResetToBeginning();
				_tweenPos.PlayForward();
				// アルファアニメーション開始
				// アピア　0.0f→1.0f
				// ディスアピア1.0f→0.0f
				_tweenAlpha.from = !isAppear ? 1 : 0;
				_tweenAlpha.to = !isAppear ? 0 : 1;
				_tweenAlpha.duration = alphaDuration;
				_tweenAlpha.ResetToBeginning();
				_tweenAlpha.PlayForward();
				// アニメーション終了時に呼ばれるイベントを登録
				_tweenAlpha.SetOnFinished(endAnimation);
				// アルファアニメーションが0秒の場合は、イベントが呼ばれないので、ここで呼ぶ
				if (alphaDuration <= 0)
				{
					endAnimation();
					// Replacing the callback with a no-op keeps endAnimation from running a second
					// time for this tween.
					_tweenAlpha.SetOnFinished(() => { });
				}
			}

			public void UpdateSelectMark(PageItem selectedPageItem)
			{
				for (int n = 0; n < _frameItemList.Length; ++n)
				{
					_frameItemList[n].UpdateSelectMark(selectedPageItem);
				}
			}

			/// <summary>
			/// Each slot's OnDisplay is passed to Cute.EventExtension.Call; detached slots hold
			/// null there.
			/// </summary>
			private void OnDisplay()
			{
				for (int n = 0; n < _frameItemList.Length; ++n)
				{
					Cute.EventExtension.Call(_frameItemList[n].OnDisplay);
				}
			}
		}

		/// <summary>
		/// Tracks where AddItem puts a category's next item: the category's last page and how many
		/// items that page holds.
		/// </summary>
		private class CategoryInfo
		{
			public readonly string _category;

			public CategoryInfo(string category)
			{
				_category = category;
			}

			public Page LastPage { get; set; }
			public int LastPageItemNum { get; set; }
		}

		/// <summary>
		/// Called when an item is created and again on each Open through UpdateIsNewItem.
		/// </summary>
		public delegate bool IsNewItemDelegate();
	}
}
