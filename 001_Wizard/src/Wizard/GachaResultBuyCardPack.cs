using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The content of the dialog listing the cards just drawn from packs, a page at a time; a flick
	/// turns the page. Tapping a card opens its detail.
	/// </summary>
	public class GachaResultBuyCardPack : MonoBehaviour
	{
		private const int CARDS_PER_PAGE = 8;
		private const float FLICK_DISTANCE = 50f;

		[SerializeField]
		private UIGrid _cardGrid;

		[SerializeField]
		private UILabel _pageLabel;

		[SerializeField]
		private GameObject _flickCollider;

		/// <summary>
		/// The card assets this dialog loaded, to unload when it closes.
		/// </summary>
		public List<string> _loadedAssetPathList = new List<string>();

		private List<CardPack> _packList = new List<CardPack>();
		private CardDetailUI _cardDetail;
		private int _currentPage = 1;
		private float _flickDelta;

		public bool IsLoading { get; private set; }

		/// <summary>
		/// False while another dialog covers this one.
		/// </summary>
		public bool IsFlickEnable { get; set; } = true;

		private int LastPage => Mathf.Max(1, (_packList.Count + CARDS_PER_PAGE - 1) / CARDS_PER_PAGE);

		public void Init(List<CardPack> packList, CardDetailUI cardDetail)
		{
			_packList = packList ?? new List<CardPack>();
			_cardDetail = cardDetail;
			if (_flickCollider != null)
			{
				var listener = UIEventListener.Get(_flickCollider);
				listener.onDragStart = go => _flickDelta = 0f;
				listener.onDrag = (go, delta) => _flickDelta += delta.x;
				listener.onDragEnd = go => OnFlick();
			}
		}

		/// <summary>
		/// Shows the cards of the page (from 1), once their art is loaded.
		/// </summary>
		public IEnumerator ViewCardList(int page)
		{
			IsLoading = true;
			_currentPage = Mathf.Clamp(page, 1, LastPage);
			var parent = _cardGrid != null ? _cardGrid.gameObject : gameObject;
			for (int i = parent.transform.childCount - 1; i >= 0; i--)
			{
				Destroy(parent.transform.GetChild(i).gameObject);
			}
			var packs = _packList.Skip((_currentPage - 1) * CARDS_PER_PAGE).Take(CARDS_PER_PAGE).ToList();
			var loadedPaths = Toolbox.ResourcesManager.CardListAssetPathList;
			int loadedBefore = loadedPaths.Count;
			var uiManager = UIManager.GetInstance();
			int sleeveId = packs.Count > 0 ? packs[0].SleeveId : 3000011;
			uiManager.CardLoadGachaPack(parent, packs.Select(p => p.card_id).ToList(), parent.layer, true, sleeveId);
			while (!uiManager.isCardCreatEnd())
			{
				yield return null;
			}
			_loadedAssetPathList.AddRange(loadedPaths.Skip(loadedBefore));
			var cards = uiManager.getCardList2DObjs();
			if (cards != null)
			{
				foreach (var card in cards.Where(c => c.CardObj != null))
				{
					UIEventListener.Get(card.CardObj).onClick = OpenCardDetail;
				}
			}
			if (_cardGrid != null)
			{
				_cardGrid.Reposition();
			}
			if (_pageLabel != null)
			{
				_pageLabel.text = _currentPage + "/" + LastPage;
			}
			IsLoading = false;
		}

		private void OnFlick()
		{
			if (!IsFlickEnable || IsLoading || Mathf.Abs(_flickDelta) < FLICK_DISTANCE)
			{
				return;
			}
			int page = _currentPage + (_flickDelta < 0f ? 1 : -1);
			if (page >= 1 && page <= LastPage)
			{
				StartCoroutine(ViewCardList(page));
			}
		}

		private void OpenCardDetail(GameObject cardObj)
		{
			if (_cardDetail != null && IsFlickEnable)
			{
				_cardDetail.ShowCardDetail(cardObj);
			}
		}
	}
}
