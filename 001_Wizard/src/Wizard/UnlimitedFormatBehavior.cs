/*
 * Implements IFormatBehavior with the same fixed deck limits and deck-edit switches as the
 * rotation behavior, and holds no state. It differs in two places: it reports restricted cards,
 * and it offers every set from GetListBasicAndPack instead of a filtered rotation list. The spot
 * card filter and the ownership queries go through the GameMgr data manager on each call.
 */
using System.Collections.Generic;


namespace Wizard
{
	public class UnlimitedFormatBehavior : IFormatBehavior
	{
		public string Name
		{
			get { return Data.SystemText.Get("Common_0155"); }
		}

		public string SmallIconSpriteName
		{
			get
			{
				return "icon_unlimited_s";
			}
		}

		public CardMaster.UseType CardMasterUseType
		{
			get { return CardMaster.UseType.Default; }
		}

		public GenerateDeckCodeTask.SubmitDeckType DeckCodeType
		{
			get { return GenerateDeckCodeTask.SubmitDeckType.NORMAL; }
		}

		/// <summary>
		/// Returns true, unlike the rotation format, which reports no restricted cards.
		/// </summary>
		public bool ExistsRestrictedCard
		{
			get { return true; }
		}

		public List<int> SortedDeckUsableCardList
		{
			get { return CardMaster.GetInstance(CardMasterUseType).GetAllCardIds(); }
		}

		/// <summary>
		/// Tied to DeckCardNumMax, so decks in this format must hold exactly 40 cards.
		/// </summary>
		public int DeckCardNumMin
		{
			get { return DeckCardNumMax; }
		}

		public int DeckCardNumMax
		{
			get { return 40; }
		}

		public int DeckSameKindCardNumMax
		{
			get { return 3; }
		}

		public int DeckSavableCardNumMax
		{
			get { return 50; }
		}

		public bool IsShowDeckName
		{
			get { return true; }
		}

		public bool IsEmphasizeDeckCardShortage
		{
			get { return false; }
		}

		public bool IsEmphasizeDeckCardOverage
		{
			get { return true; }
		}

		public bool IsSavableLastSelectDeck
		{
			get { return true; }
		}
		
		/// <summary>
		/// The cardNumMax argument is ignored, and sharing is enabled only when cardNum equals 40.
		/// </summary>
		public bool IsEnableDeckShareButton(int cardNum, int cardNumMax)
		{
			return cardNum == DeckCardNumMax;
		}

		public bool IsShowFirstTipsAtDeckEdit
		{
			get { return true; }
		}

		public bool IsShowAutoDeckCreateButtonAtDeckEdit
		{
			get { return true; }
		}

		public bool IsCraftableCardAtDeckEdit
		{
			get { return true; }
		}

		public UIManager.ViewScene DeckEditBackScene
		{
			get { return UIManager.ViewScene.DeckList; }
		}

		public System.Action<DeckCardEdit.CardBundleController> DeckSaveFunc
		{
			get { return null; }
		}

		public bool IsConventionMode
		{
			get { return false; }
		}

        public List<CardSetName> AvailableCardSetNameList
		{
			// The card master's basic and pack set list is returned as is, with no filtering by
			// set id.
			get { return Data.Master.CardSetNameMgr.GetListBasicAndPack(); }
		}

		public bool IsShowPrizeCardSetFilter
		{
			get { return true; }
		}

		public bool IsShowPhantomCardSetFilter
		{
			get { return false; }
		}

		public bool IsShowFormatFilter
		{
			get { return false; }
		}

		public bool IsShowFavoriteFilter
		{
			get { return true; }
		}

		public bool IsShowSpotCardFilter
		{
			get 
			{ 
				// Re-evaluated on each access, so the filter follows the current spot card data.
				return GameMgr.GetIns().GetDataMgr().SpotCardData.ExistsSpotCard(); 
			}
		}

		public IDictionary<int, int> GetCardPool(bool isIncludingSpotCard)
		{
			return GameMgr.GetIns().GetDataMgr().GetUserOwnCardData(isIncludingSpotCard);
		}

		public Dictionary<int, int> ClonePossessionCardDictionary(bool isIncludingSpotCard)
		{
			return GameMgr.GetIns().GetDataMgr().ClonePossessionCardDictionary(isIncludingSpotCard);
		}

		public int GetPossessionCardNum(int cardId, bool isIncludingSpotCard)
		{
			return GameMgr.GetIns().GetDataMgr().GetPossessionCardNum(cardId, isIncludingSpotCard);
		}

		public int GetPossessionBaseCardNum(int baseCardId, bool isIncludingSpotCard)
		{
			// Passes the Default use type so that base-card counts match SortedDeckUsableCardList.
			return GameMgr.GetIns().GetDataMgr().GetPossessionBaseCardNum(baseCardId, isIncludingSpotCard, CardMasterUseType);
		}
	}
}
