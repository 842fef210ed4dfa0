/*
 * Supplies the card bundle for the destruction screen. It limits the pageable list to
 * destructible, non-favorite cards, caps the selection at a number of distinct card kinds, and
 * shows per-card info that counts copies already selected. Setup resets paging and filters and
 * loads the first page, and it marks IsReady only after that page has been created; CardDestructUI
 * polls IsReady. OnDestructSelectCard drops the cached filtered id list so that the next fetch
 * rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.DeckCardEdit;
using Wizard;

namespace Wizard.CardDestruct
{
	public class CardDestruct_CardBundleController : CardBundleControllerBase
	{
		public CardDestruct_CardBundleController(UnityEngine.Transform parentDeck, UnityEngine.Transform parentPage, UITexture sleeveOriginal, UnityEngine.GameObject cardInfoOriginal, IFormatBehavior formatBehavior, bool isIncludingSpotCard, bool isSelectableSpotCard, bool isHideZeroSpotCardNum)
			: base(parentDeck, parentPage, sleeveOriginal, cardInfoOriginal, formatBehavior, isIncludingSpotCard, isSelectableSpotCard, isHideZeroSpotCardNum)
		{
		}
		
		/// <summary>
		/// Maximum number of distinct card ids in the selection; the same value is inserted into
		/// the limit dialog's text.
		/// </summary>
		private int DESTRUCT_CARD_KIND_NUM_MAX
		{
			get { return 40; }
		}
		
		// 破壊カードバンドルの初期化
		public void Setup(IFormatBehavior formatBehavior)
		{
			// Cleared first so that callers polling IsReady wait for this setup to finish.
			this.IsReady = false;
			// ページをリセット
			this.CurrentPage = 0;
			this.MaxPage = 0;
			// 検索条件をリセット
			this._filter.Own = 1;
			this._filter.Craftable = 1;
			this.IsEvolveMode = false;

			// The ids come from the override below, so favorites and non-destructible cards are
			// already removed; only the first 32 are handed to PagingList.Load.
			var idList = this.GetFilteringIDList(formatBehavior).Take(32).ToList();
			this.PagingList.Load(idList, false, created =>
			{
				created.ForEach(entry => entry.CardObj.SetActive(false));
				
				// Declared as null first so that the lambda can refer to itself and unsubscribe,
				// which makes it run once, for the first page created by LoadPagingCard(0, true).
				Action onSetupPagingCard = null;
				onSetupPagingCard = () =>
				{
					this.OnCreatePagingCard -= onSetupPagingCard;
					
					this.SelectionAreaList.ApplyFilter(new UIBase_CardManager.FilterParameter());
					this.IsReady = true;
				};
				this.OnCreatePagingCard += onSetupPagingCard;
				
				this.LoadPagingCard(0, true);
			});
		}

		public override int InsertToSelectionArea(CardObject card)
		{
			if (card == null)
			{
				return -1;
			}
			
			// 40種類まで
			if (this.SelectionAreaList.CountKindNoFilter >= this.DESTRUCT_CARD_KIND_NUM_MAX && this.SelectionAreaList.FindWithID(card.ids) == null)
			{
				SystemText systemText = Data.SystemText;
				DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false);
				dialogBase.SetTitleLabel(systemText.Get("Dia_DestructMode_004_Title"));
				dialogBase.SetText(systemText.Get("Dia_DestructMode_004_Body", new string[]
				{
					this.DESTRUCT_CARD_KIND_NUM_MAX.ToString()
				}), false);
				dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
				
				return -1;
			}

			return base.InsertToSelectionArea(card);
		}

		public void OnDestructSelectCard()
		{
			this.InvalidateFilteredIdListCache();
		}

		protected override List<int> GetFilteringIDList(IFormatBehavior formatBehavior)
		{
			var filteringIDList = base.GetFilteringIDList(formatBehavior);
			// Keeps an id only if its card parameter lacks IsNotCraftDestruct and the id is not in
			// the favorite list.
			filteringIDList = filteringIDList.FindAll(id =>
			{
				var favorite = GameMgr.GetIns().GetDataMgr().FavoriteCardList.Contains(id);
				return !CardMaster.GetInstance(formatBehavior.CardMasterUseType).GetCardParameterFromId(id).IsNotCraftDestruct && !favorite;
			});
			return filteringIDList;
		}

		protected override void UpdateCardInfo(CardObject card)
		{
			// 下部枠内の所持数を考慮
			var owned = GameMgr.GetIns().GetDataMgr().GetPossessionCardNum(card.ids, false);
			// CardDeckではなく、選択枠内の枚数
			var possessedInSelectionArea = this.CountCardNumInSelectionArea(card.ids, true);
			
			var data = GameMgr.GetIns().GetDataMgr();
			var isMaintenanceCard = data.IsMaintenanceCard(card.ids);
			// A card counts as unearned only when none are owned and the id exists in the spot
			// card data.
			var unearned = (owned == 0 && data.SpotCardData.ExistsSpotCard(card.ids) == true);
			
			card.UpdateCardInfoDestruct(this._cardInfoOriginal, owned, possessedInSelectionArea, isMaintenanceCard, unearned);
		}
	}
}
