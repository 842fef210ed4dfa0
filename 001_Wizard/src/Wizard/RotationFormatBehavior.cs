/*
 * Defines the deck-building rules and deck-edit screen switches for one card format through
 * IFormatBehavior. It holds no state of its own. Most members return fixed values: decks need
 * exactly 40 cards, at most 3 copies of a card, and up to 50 cards can be saved. The selectable
 * card sets come from the loaded rotation card set list. The spot card filter and the ownership
 * queries fetch the data manager through GameMgr on every call, so they always reflect the
 * player's current collection.
 */
using System.Collections.Generic;
using System.Linq;


namespace Wizard
{
	public class RotationFormatBehavior : IFormatBehavior
	{
		public string Name
		{
			get { return Data.SystemText.Get("Common_0154"); }
		}

		public string SmallIconSpriteName
		{
			get
			{
				return "icon_rotation_s";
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

		public bool ExistsRestrictedCard
		{
			get { return false; }
		}

		public List<int> SortedDeckUsableCardList
		{
			get { return CardMaster.GetInstance(CardMasterUseType).GetAllCardIds(); }
		}

		/// <summary>
		/// The minimum is read from DeckCardNumMax, so a valid deck has exactly 40 cards, and
		/// changing the maximum also moves the minimum.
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
		/// cardNumMax is not used; only the card count is compared, so 40 enables sharing while 39
		/// or 41 disables it.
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

		/// <summary>
		/// Returns null, so this format supplies no save callback of its own.
		/// </summary>
		public System.Action<DeckCardEdit.CardBundleController> DeckSaveFunc
		{
			get { return null; }
		}

		public List<CardSetName> AvailableCardSetNameList
		{
			// Distinct drops repeated set ids before each one is converted to a string and looked
			// up, so ids 5, 5, 6 give two entries.
			get { return Data.Load.data.RotationCardSetList.Distinct().Select(id => Data.Master.CardSetNameMgr.Get(id.ToString())).ToList(); }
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
				// This is recomputed on every read, so the filter shows or hides as spot card data
				// changes.
				return GameMgr.GetIns().GetDataMgr().SpotCardData.ExistsSpotCard(); 
			}
		}

		public bool IsConventionMode
		{
			get { return false; }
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

		/// <summary>
		/// CardMasterUseType is passed so that base cards are counted against the same card master
		/// that SortedDeckUsableCardList draws from.
		/// </summary>
		public int GetPossessionBaseCardNum(int baseCardId, bool isIncludingSpotCard)
		{
			return GameMgr.GetIns().GetDataMgr().GetPossessionBaseCardNum(baseCardId, isIncludingSpotCard, CardMasterUseType);
		}
	}
}
