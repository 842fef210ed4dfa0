/*
 * Shows cards sorted into named groups on pages of up to two rows of eight, with page buttons,
 * swipe paging and page icons. Init runs a coroutine that loads every card object once into a
 * hidden pool, splits the groups into pages, creates the detail dialog, shows page 1 and only then
 * sets IsReady. Changing page moves the pooled card objects into newly created rows instead of
 * making new cards. The asset paths collected while loading are released in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;
using Wizard;
using CardStatus = UIBase_CardManager.CardStatus;
using CardObjData = UIBase_CardManager.CardObjData;

namespace Wizard
{
	using static Cute.Toolbox;
	/// <summary>
	/// カードをグループ化して表示するダイアログ
	/// </summary>
	public class CardGroupDialog : MonoBehaviour
	{
		[SerializeField]
		UITable _itemTable = null;

		[SerializeField]
		CardGroupDialogGroupNameItem _groupNameItemOriginal = null;

		[SerializeField]
		CardGroupDialogCardGridItem _cardGridItemOriginal = null;

		[SerializeField]
		UIWidget _groupPaddingItemOriginal = null;

		[SerializeField]
		UIWidget _cardPaddingItemOriginal = null;

		[SerializeField]
		GameObject _cardPool = null;

		[SerializeField]
		GameObject _pageChangeButtonsRoot = null;

		[SerializeField]
		UIButton _previousPageButton = null;

		[SerializeField]
		UIButton _nextPageButton = null;

		[SerializeField]
		UIEventListener _dragCollider = null;

		[SerializeField]
		GameObject _pageIconsRoot = null;

		[SerializeField]
		GameObject _cardDetailRoot = null;

		/// <summary>
		/// Page capacity is ROW_NUM_MAX rows of COL_NUM_MAX cards, so 16 cards per page.
		/// </summary>
		const int ROW_NUM_MAX = 2;
		const int COL_NUM_MAX = 8;
		const float CARD_SCALE = 0.55f;
		const int FIRST_PAGE_NO = 1;
		/// <summary>
		/// Minimum horizontal delta in one drag event that turns the page.
		/// </summary>
		const float DRAG_THRESHOLD = 70.0f;

		readonly Vector3 CARD_NEW_LABEL_POS = Vector3.down * 150;

		/// <summary>
		/// One entry per page; each page holds group slices, and a group too large for the space
		/// left is split into slices with the same name across pages.
		/// </summary>
		List<List<CardGroupDialogCardGroup>> _pageInfoList = null;
		/// <summary>
		/// Loaded card objects shared by all pages; those not shown stay under _cardPool.
		/// </summary>
		List<CardObjData> _cardObjectList = null;
		CardDetailUI _cardDetailDialog = null;
		PageIcons _pageIcons = null;
		List<string> _unloadAssetList = new List<string>();
		int _activePageNo = FIRST_PAGE_NO;
		/// <summary>
		/// When true, paging wraps from the last page to the first and back, and both buttons stay
		/// visible.
		/// </summary>
		bool _isLoopPage = false;
		/// <summary>
		/// Allows only one page turn per drag; it is cleared after a turn and set again on the next
		/// drag start.
		/// </summary>
		bool _isDrag = false;

		/// <summary>
		/// 初期化が完了しているかどうかを取得、ダイアログクラスの生成後に Init でセットする
		/// </summary>
		public bool IsReady { get; private set; }

		/// <summary>
		/// Valid only after CreatePageInfo has built _pageInfoList.
		/// </summary>
		int PageNum { get { return this._pageInfoList.Count; } }

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init(List<CardGroupDialogCardGroup> groupList)
		{
			StartCoroutine(InitCoroutine(groupList));
		}

		IEnumerator InitCoroutine(List<CardGroupDialogCardGroup> groupList)
		{
			// Kept hidden while cards load; shown again below only if there is more than one page.
			_pageChangeButtonsRoot.SetActive(false);
			yield return StartCoroutine(CreateCardObjectCoroutine(groupList.SelectMany(x => x.CardInfoList).ToList()));
			CreatePageInfo(groupList);
			CreateCardDetailDialog();

			bool isMultiplePageExists = this.PageNum > 1;
			_pageChangeButtonsRoot.SetActive(isMultiplePageExists);
			_dragCollider.gameObject.SetActive(isMultiplePageExists);
			_pageIconsRoot.SetActive(isMultiplePageExists);

			if (isMultiplePageExists)
			{
				UIEventListener.Get(_previousPageButton.gameObject).onClick = (_) => PreviousPage();
				UIEventListener.Get(_nextPageButton.gameObject).onClick = (_) => NextPage();
				_dragCollider.onDragStart = this.OnDragStart;
				_dragCollider.onDrag = this.OnDrag;
				_pageIcons = NGUITools.AddChild(_pageIconsRoot,
					Resources.Load<GameObject>("UI/layoutParts/PageIcons")).GetComponent<PageIcons>();
				_pageIcons.Init(this.PageNum, 16, 26);
			}

			this.SetActivePage(FIRST_PAGE_NO);
			this.IsReady = true;
		}

		void OnDestroy()
		{
			ResourcesManager.RemoveAssetGroup(_unloadAssetList);
			_unloadAssetList.Clear();
		}

		IEnumerator CreateCardObjectCoroutine(List<Tuple<int, int>> cardInfoList)
		{
			bool isCreated = false;
			// The callback pairs each loaded object with the count at the same index of
			// cardInfoList, so the loaded list must follow the order of the requested ids.
			UIManager.GetInstance().CardLoadSelect(null, cardInfoList.Select(x => x.first).ToList(), gameObject.layer, true, () =>
			{
				var work = UIManager.GetInstance().getCardList2DObjs();
				_cardObjectList = new List<CardObjData>(work);
				// The manager's list is copied before it is cleared, so the dialog keeps its own
				// references.
				work.Clear();

				var workList = ResourcesManager.CardListAssetPathList;
				_unloadAssetList.AddRange(new List<string>(workList));
				workList.Clear();

				for (int i = 0; i < _cardObjectList.Count; ++i)
				{
					var cardObject = _cardObjectList[i].CardObj;
					var cardListTemplate = cardObject.GetComponent<CardListTemplate>();
					cardListTemplate.SetParentAndResetPos(_cardPool.transform);
					cardListTemplate.SetScale(CARD_SCALE);
					cardListTemplate.SetNewLabelPos(this.CARD_NEW_LABEL_POS);
					cardListTemplate.SetNum(cardInfoList[i].second);
					var collider = cardListTemplate.AddColliderToFrame();
					// The click is handled later, by which time CreateCardDetailDialog has set
					// _cardDetailDialog.
					collider.onClick = (_) => _cardDetailDialog.OnPushCardDetailOn(cardObject);
					collider.onDragStart = this.OnDragStart;
					collider.onDrag = this.OnDrag;
				}

				isCreated = true;
			});
			// Waits one frame at a time for the load callback; if it never runs, Init never
			// finishes and IsReady stays false.
			while (!isCreated)
			{
				yield return null;
			}
		}

		/// <summary>
		/// ページのタブ遷移を行うための情報を作成する
		/// </summary>
		void CreatePageInfo(List<CardGroupDialogCardGroup> groupList)
		{
			_pageInfoList = new List<List<CardGroupDialogCardGroup>>();

			// CS = Column Spanning
			int csTotal = 0;
			// グループの Skip 数
			int groupNameIndex = 0;
			// 生成したページの情報を格納する
			var pageInfo = new List<CardGroupDialogCardGroup>();

			for (int i = 0; i < groupList.Count; ++i)
			{
				var group = groupList[i];
				// Card slots left on this page: rows not yet used times eight.
				int pagableCardNum = (ROW_NUM_MAX - csTotal) * COL_NUM_MAX;
				int groupCardNum = group.CardInfoList.Count;
				int remainCardNum = groupCardNum - groupNameIndex;
				int currentCardNum = Mathf.Min(pagableCardNum, remainCardNum);
				var cardInfoList = group.CardInfoList.Skip(groupNameIndex).Take(currentCardNum).ToList();

				pageInfo.Add(new CardGroupDialogCardGroup(group.GroupName, cardInfoList));
				groupNameIndex += currentCardNum;
				// Rows used by this slice, for example 9 cards gives 8/8+1 = 2 rows; an empty
				// group still uses one row, since -1/8 is 0.
				csTotal += (currentCardNum - 1) / COL_NUM_MAX + 1;

				// グループのカード数と一致していたら次のグループを設定する
				// まだカード数に達していなければ、一度前に戻って次のページで再度 group を設定する
				if (groupNameIndex == groupCardNum)
				{
					groupNameIndex = 0;
				}
				else
				{
					// Repeats the same group on the next pass, continuing from groupNameIndex on a
					// new page. For example, with 20 cards in A and 3 in B, page 1 gets A's first
					// 16, and page 2 gets A's last 4 plus B's 3.
					--i;
				}

				// ページ設定後の csTotal が ROW_NUM_MAX 以上だったら
				// 次のページ作成用に csTotal と pageInfo を初期化する
				if (csTotal >= ROW_NUM_MAX)
				{
					// The page is closed once its rows are full.
					_pageInfoList.Add(pageInfo);
					pageInfo = new List<CardGroupDialogCardGroup>();
					csTotal = 0;
				}
			}

			// 最後の pageInfo がまだ保持されていれば次のページとして追加する
			if (pageInfo.Count > 0)
			{
				// Adds the last page, which has fewer than two rows filled.
				_pageInfoList.Add(pageInfo);
			}
		}

		/// <summary>
		/// 指定したページ番号のページをアクティブにする
		/// </summary>
		void SetActivePage(int pageNo)
		{
			_activePageNo = pageNo;
			if (_pageIcons != null)
			{
				_pageIcons.SetActivePageNo(pageNo);
			}
			if (!_isLoopPage)
			{
				_previousPageButton.gameObject.SetActive(pageNo != FIRST_PAGE_NO);
				_nextPageButton.gameObject.SetActive(pageNo != this.PageNum);
			}

			// Cards go back to the pool before the rows are destroyed, so destroying the rows does
			// not destroy the cards.
			ResetItemTable();
			// pageNo counts from 1.
			var pageInfo = _pageInfoList[pageNo - 1];
			var itemTable = _itemTable.gameObject;

			for (int i = 0; i < pageInfo.Count; ++i)
			{
				var groupInfo = pageInfo[i];
				if (i != 0)
				{
					NGUITools.AddChild(itemTable, _groupPaddingItemOriginal.gameObject);
				}
				var groupNameItem = NGUITools.AddChild(itemTable, _groupNameItemOriginal.gameObject).GetComponent<CardGroupDialogGroupNameItem>();
				groupNameItem.Label.text = groupInfo.GroupName;
				UIGrid grid = null;
				CardObjData cardObjectData;

				for (int j = 0; j < groupInfo.CardInfoList.Count; ++j)
				{
					// Starts a new grid row every eight cards, with a padding item between rows of
					// the same group.
					if (j % COL_NUM_MAX == 0)
					{
						if (j != 0)
						{
							NGUITools.AddChild(itemTable, _cardPaddingItemOriginal.gameObject);
						}
						grid = NGUITools.AddChild(itemTable, _cardGridItemOriginal.gameObject)
							.GetComponent<CardGroupDialogCardGridItem>().Grid;
					}
					// Finds the card by its id and takes the first loaded object with that id;
					// First throws if no object has it.
					cardObjectData = _cardObjectList.First(x => x.ids == groupInfo.CardInfoList[j].first);
					cardObjectData.CardObj.transform.parent = grid.transform;
					grid.Reposition();
				}
			}

			_itemTable.Reposition();
		}

		/// <summary>
		/// ItemTable に生成されているオブジェクトをデストロイする
		/// </summary>
		void ResetItemTable()
		{
			foreach (var item in _cardObjectList)
			{
				item.CardObj.transform.parent = _cardPool.transform;
			}
			foreach (Transform transform in _itemTable.GetChildList())
			{
				Destroy(transform.gameObject);
			}
		}

		void CreateCardDetailDialog()
		{
			_cardDetailDialog = DialogCreator.CreateCardDetailDialog(_cardDetailRoot, "Detail");
			_cardDetailDialog.IsShowFlavorTextButton = true;
			_cardDetailDialog.IsShowVoiceButton = true;
			_cardDetailDialog.IsShowEvolutionButton = true;
			// Stays hidden until a card is clicked.
			_cardDetailDialog.gameObject.SetActive(false);
		}

		void PreviousPage()
		{
			var isFirstPage = (_activePageNo == FIRST_PAGE_NO);
			if (isFirstPage && !_isLoopPage)
			{
				return;
			}
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
			this.SetActivePage(isFirstPage ? this.PageNum : _activePageNo - 1);
		}

		void NextPage()
		{
			var isLastPage = (_activePageNo == this.PageNum);
			if (isLastPage && !_isLoopPage)
			{
				return;
			}
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
			this.SetActivePage(isLastPage ? FIRST_PAGE_NO : _activePageNo + 1);
		}

		void OnDragStart(GameObject g)
		{
			_isDrag = true;
		}

		void OnDrag(GameObject g, Vector2 vec)
		{
			if (!_isDrag)
			{
				return;
			}
			// A positive x, to the right, goes to the previous page, and a negative x to the next.
			if (vec.x >= DRAG_THRESHOLD)
			{
				_isDrag = false;
				this.PreviousPage();
			}
			else if (vec.x <= -DRAG_THRESHOLD)
			{
				_isDrag = false;
				this.NextPage();
			}
		}
	}
}
