/*
 * Runs a card choosing screen through two card bundles: PagingList shows one page of the filtered
 * card IDs, and SelectionAreaList holds the chosen kinds with their counts. Inserting checks the
 * selection count against the owned number and, when limited, against the deck rules. After each
 * insert or removal, the list card's shown number is set to owned minus selected. The filtered ID
 * list is cached until the filter changes or InvalidateFilteredIdListCache is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.DeckCardEdit
{
	/// <summary>
	/// カードを選ぶ画面の、選べるカードの一覧(ページ送り)と、選んだカードの枠(選択枠)。
	/// 一覧のカードを選択枠に入れる・外す時に、同じカードの上限と所持枚数を守る。
	/// </summary>
	public class CardBundleControllerBase
	{
		/// <summary>1ページのカードの数</summary>
		public const int CARD_NUM_PER_PAGE = 16;

		protected readonly GameObject _cardInfoOriginal;
		protected readonly IFormatBehavior _formatBehavior;
		protected readonly bool _isIncludingSpotCard;
		protected readonly bool _isSelectableSpotCard;
		protected readonly bool _isHideZeroSpotCardNum;
		/// <summary>一覧の絞り込みの条件</summary>
		protected UIBase_CardManager.FilterParameter _filter = new UIBase_CardManager.FilterParameter();

		/// <summary>
		/// Null means stale; the next GetFilteringIDList rebuilds it.
		/// </summary>
		private List<int> _filteredIdListCache;

		/// <summary>一覧のページのカード</summary>
		public CachingCardBundle PagingList { get; private set; }
		/// <summary>選んだカード</summary>
		public CachingCardBundle SelectionAreaList { get; private set; }

		public bool IsReady { get; set; }
		public int CurrentPage { get; set; }
		public int MaxPage { get; set; }
		/// <summary>進化後の姿で見せるか</summary>
		public bool IsEvolveMode { get; set; }
		/// <summary>編集しているデッキ(デッキ編集の時)。カードはその決まりで入れる</summary>
		public DeckData Deck { get; set; }
		/// <summary>同じカードの上限(とデッキの決まり)を守るか。守らなければ所持枚数まで選べる</summary>
		public bool IsSameKindCardNumLimited { get; set; } = true;

		/// <summary>一覧のページのカードを並べ終えた時</summary>
		public event Action OnCreatePagingCard;

		public UIBase_CardManager.FilterParameter FilterParameter
		{
			get { return _filter; }
			set
			{
				_filter = value;
				// Changing the filter makes the next page load query again.
				InvalidateFilteredIdListCache();
			}
		}

		public CardBundleControllerBase(Transform parentDeck, Transform parentPage, UITexture sleeveOriginal, GameObject cardInfoOriginal, IFormatBehavior formatBehavior, bool isIncludingSpotCard, bool isSelectableSpotCard, bool isHideZeroSpotCardNum)
		{
			_cardInfoOriginal = cardInfoOriginal;
			_formatBehavior = formatBehavior;
			_isIncludingSpotCard = isIncludingSpotCard;
			_isSelectableSpotCard = isSelectableSpotCard;
			_isHideZeroSpotCardNum = isHideZeroSpotCardNum;
			SelectionAreaList = new CachingCardBundle(new CardCreator(), parentDeck, sleeveOriginal, 1f, true, formatBehavior);
			PagingList = new CachingCardBundle(new CardCreator(), parentPage, sleeveOriginal, 1f, true, formatBehavior);
		}

		/// <summary>絞り込んだ一覧のカードのID(作り直すまで使い回す)</summary>
		protected virtual List<int> GetFilteringIDList(IFormatBehavior formatBehavior)
		{
			if (_filteredIdListCache == null)
			{
				_filteredIdListCache = UIManager.GetInstance().getUIBase_CardManager()
					.SelectAllCardIDInConditionMask(_filter, formatBehavior, _isIncludingSpotCard, _filter.Craftable == 1 && _filter.Own == 0)
					.ToList();
			}
			// Callers get a copy, so changing it leaves the cache intact.
			return new List<int>(_filteredIdListCache);
		}

		/// <summary>所持枚数や条件が変わったので、絞り込みをやり直す</summary>
		public void InvalidateFilteredIdListCache()
		{
			_filteredIdListCache = null;
		}

		/// <summary>pageのカードを一覧に並べる。並べ終えたらOnCreatePagingCard</summary>
		public void LoadPagingCard(int page, bool isResetNum)
		{
			List<int> ids = GetFilteringIDList(_formatBehavior);
			// The last page index comes from the ID count: 33 IDs give (33-1)/16 = 2, so pages run
			// from 0 to 2. With no IDs, -1/16 truncates to 0, and page 0 is empty.
			MaxPage = Mathf.Max(0, (ids.Count - 1) / CARD_NUM_PER_PAGE);
			CurrentPage = Mathf.Clamp(page, 0, MaxPage);
			List<int> pageIds = ids.Skip(CurrentPage * CARD_NUM_PER_PAGE).Take(CARD_NUM_PER_PAGE).ToList();
			// The callback runs after the page's objects are arranged, so owned and remaining
			// numbers are set on the visible cards before OnCreatePagingCard fires.
			PagingList.CreateCards(pageIds, true, isResetNum, null, () =>
			{
				foreach (CardObject card in PagingList.ObjectList)
				{
					UpdateCardInfo(card);
				}
				if (OnCreatePagingCard != null)
				{
					OnCreatePagingCard();
				}
			});
		}

		/// <summary>選択枠のidのカードの枚数</summary>
		public int CountCardNumInSelectionArea(int cardId, bool isIncludingSpotCard)
		{
			CardObject card = SelectionAreaList.FindWithID(cardId);
			return card == null ? 0 : card.TotalCardNum;
		}

		/// <summary>
		/// カードを選択枠に1枚入れる。所持枚数に達したか、同じカードの上限を守る時はデッキの決まり
		/// (AutoDeckCreatorと同じ、フォーマットの同じベースカードの上限、デッキのクラスと中立のみ、
		/// 保存できる枚数)に外れれば入れずに-1。入れたら選択枠での並び位置を返す。
		/// </summary>
		public virtual int InsertToSelectionArea(CardObject card)
		{
			if (card == null)
			{
				return -1;
			}
			int inSelection = CountCardNumInSelectionArea(card.ids, _isIncludingSpotCard);
			// Ownership counts spot cards when they are selectable; for example, owning 2 with 2
			// already selected refuses a third.
			int owned = _formatBehavior.GetPossessionCardNum(card.ids, _isSelectableSpotCard);
			if (inSelection >= owned || (IsSameKindCardNumLimited && !IsInsertableToDeck(card.ids)))
			{
				return -1;
			}
			int index = SelectionAreaList.Add(card.ids);
			// The card given is the list's card, whose shown number drops by one.
			UpdateCardInfo(card);
			return index;
		}

		private bool IsInsertableToDeck(int cardId)
		{
			// Flattens the selection to one entry per copy, so a kind with count 3 gives three IDs
			// for the same-kind check and the total count.
			List<int> deckCards = SelectionAreaList.CardList.SelectMany(c => Enumerable.Repeat(c.ids, c.TotalCardNum)).ToList();
			// Without a deck, the check uses Format.Max.
			if (AutoDeckCreator.IsMaxSameKindCardNum(deckCards, cardId, Deck != null ? Deck.Format : Format.Max, _formatBehavior))
			{
				return false;
			}
			if (Deck == null)
			{
				return true;
			}
			CardBasePrm.ClanType clan = CardMaster.GetInstance(_formatBehavior.CardMasterUseType).GetCardParameterFromId(cardId).Clan;
			// With a deck, only neutral cards or cards whose clan number equals the deck's class
			// ID go in, and only while the total is below the savable maximum.
			return (clan == CardBasePrm.ClanType.E_CLAN_NEUTRAL || (int)clan == Deck.GetDeckClassID()) && deckCards.Count < _formatBehavior.DeckSavableCardNumMax;
		}

		/// <summary>カードを選択枠から1枚外す。外した種類の並び位置を返す(無ければ-1)</summary>
		public virtual int RemoveFromSelectionArea(CardObject card)
		{
			if (card == null)
			{
				return -1;
			}
			int index = SelectionAreaList.Remove(card.ids);
			// The list card is updated only when that kind is on the current page.
			CardObject paging = PagingList.FindWithID(card.ids);
			if (paging != null)
			{
				UpdateCardInfo(paging);
			}
			return index;
		}

		/// <summary>一覧のカードの所持枚数の表示を今の状態に合わせる</summary>
		protected virtual void UpdateCardInfo(CardObject card)
		{
			int owned = _formatBehavior.GetPossessionCardNum(card.ids, _isIncludingSpotCard);
			card.MainCardNum = owned;
			CardListTemplate template = card.CardObj.GetComponent<CardListTemplate>();
			// Shows what is left to choose: owning 3 with 2 selected shows 1.
			template.SetNum(owned - CountCardNumInSelectionArea(card.ids, _isIncludingSpotCard));
		}

		/// <summary>一覧の全てのカードの表示を更新する</summary>
		public void UpdateAllCardInfo()
		{
			foreach (CardObject card in PagingList.ObjectList)
			{
				UpdateCardInfo(card);
			}
		}
	}
}
