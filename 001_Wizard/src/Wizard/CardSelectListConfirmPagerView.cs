/*
 * Lays the chosen cards out in pages of eight on a grid, each card shrunk and labelled with its
 * number. Init asks the UI manager to build the cards and, in its callback, keeps the cards and
 * the loaded asset paths in this view's own lists. ShowPage then moves cards between the grid and
 * the pool, and OnCloseView destroys what Init kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using CardObjData = UIBase_CardManager.CardObjData;

namespace Wizard
{
	/// <summary>
	/// The cards chosen, with their numbers, a page at a time, for a confirmation dialog. A tap on
	/// a card opens its detail; the arrows turn the pages. The cards and their art go when the
	/// dialog closes.
	/// </summary>
	public class CardSelectListConfirmPagerView : MonoBehaviour
	{
		private const int CARDS_PER_PAGE = 8;
		private const float CARD_SCALE = 0.55f;

		[SerializeField]
		private UIGrid _cardGrid;

		[SerializeField]
		private GameObject _cardPool;

		[SerializeField]
		private UIButton _previousPageButton;

		[SerializeField]
		private UIButton _nextPageButton;

		private List<CardObjData> _cardObjectList = new List<CardObjData>();
		private readonly List<string> _unloadAssetList = new List<string>();
		private CardDetailUI _cardDetail;
		private int _page;

		/// <summary>
		/// The page count rounds up and is never below one: 17 cards give (17 + 7) / 8 = 3 pages,
		/// and no cards still give 1, so ShowPage clamps to page 0.
		/// </summary>
		private int PageNum => Mathf.Max(1, (_cardObjectList.Count + CARDS_PER_PAGE - 1) / CARDS_PER_PAGE);

		public void Init(Dictionary<int, int> cardIdDict, CardDetailUI cardDetail, Action onFinish, CardMaster.UseType useType)
		{
			_cardDetail = cardDetail;
			var cardIds = cardIdDict.Keys.ToList();
			var uiManager = UIManager.GetInstance();
			uiManager.CardLoadSelect(null, cardIds, gameObject.layer, true, () =>
			{
				var created = uiManager.getCardList2DObjs();
				// The created cards and the loaded paths are copied into this view's lists before
				// the returned lists are emptied, so clearing those lists loses nothing here.
				_cardObjectList = new List<CardObjData>(created);
				created.Clear();
				var loadedPaths = Toolbox.ResourcesManager.CardListAssetPathList;
				_unloadAssetList.AddRange(loadedPaths);
				loadedPaths.Clear();
				for (int i = 0; i < _cardObjectList.Count; i++)
				{
					var cardObject = _cardObjectList[i].CardObj;
					var template = cardObject.GetComponent<CardListTemplate>();
					if (template != null)
					{
						template.SetParentAndResetPos(_cardPool != null ? _cardPool.transform : transform);
						template.SetScale(CARD_SCALE);
						// The count is looked up by position, so this relies on the cards coming
						// back in the order of cardIds.
						template.SetNum(cardIdDict[cardIds[i]]);
					}
					UIEventListener.Get(cardObject).onClick = go =>
					{
						if (_cardDetail != null)
						{
							_cardDetail.OnPushCardDetailOn(go);
						}
					};
				}
				if (_previousPageButton != null)
				{
					UIEventListener.Get(_previousPageButton.gameObject).onClick = go => ShowPage(_page - 1);
				}
				if (_nextPageButton != null)
				{
					UIEventListener.Get(_nextPageButton.gameObject).onClick = go => ShowPage(_page + 1);
				}
				// The arrow buttons need no bounds check, because ShowPage clamps the page and
				// hides the arrow at either end.
				ShowPage(0);
				onFinish.Call();
			}, false, useType);
		}

		/// <summary>
		/// Takes the cards away with their art; the dialog calls it on closing.
		/// </summary>
		public void OnCloseView()
		{
			foreach (var card in _cardObjectList.Where(c => c.CardObj != null))
			{
				Destroy(card.CardObj);
			}
			_cardObjectList.Clear();
			Toolbox.ResourcesManager.RemoveAssetGroup(_unloadAssetList);
			_unloadAssetList.Clear();
		}

		private void ShowPage(int page)
		{
			// Example: asking for page 3 of a 3-page list gives page 2.
			_page = Mathf.Clamp(page, 0, PageNum - 1);
			for (int i = 0; i < _cardObjectList.Count; i++)
			{
				var cardObject = _cardObjectList[i].CardObj;
				// Integer division gives each card its page: with 8 per page, cards 8 to 15 are on
				// page 1.
				bool isOnPage = i / CARDS_PER_PAGE == _page;
				cardObject.SetActive(isOnPage);
				if (isOnPage && _cardGrid != null)
				{
					cardObject.transform.parent = _cardGrid.transform;
				}
				else if (!isOnPage && _cardPool != null)
				{
					cardObject.transform.parent = _cardPool.transform;
				}
			}
			if (_cardGrid != null)
			{
				_cardGrid.Reposition();
			}
			if (_previousPageButton != null)
			{
				_previousPageButton.gameObject.SetActive(_page > 0);
			}
			if (_nextPageButton != null)
			{
				_nextPageButton.gameObject.SetActive(_page < PageNum - 1);
			}
		}
	}
}
