/*
 * Wraps another format behavior for decks registered to a tournament. Every rule, filter setting
 * and card-pool lookup is forwarded unchanged to the wrapped behavior. Only two members differ:
 * IsConventionMode is always true, and DeckSaveFunc saves through the tournament's deck update
 * with the tournament's ID instead of using the wrapped behavior's saving.
 */
using System.Collections.Generic;
using Cute;
using Wizard.RoomMatch;

namespace Wizard
{
	/// <summary>
	/// 大会に登録したデッキの決まり: デッキのフォーマットの決まりに従い、保存は大会のデッキの更新
	/// (DeckUpdateConventionTask、大会のID付き)で送る。
	/// </summary>
	public class ConventionFormatBehavior : IFormatBehavior
	{
		/// <summary>
		/// The format whose rules this behavior follows; the constructor stores it as given and
		/// every forwarding member reads it.
		/// </summary>
		private readonly IFormatBehavior _formatBehavior;
		/// <summary>
		/// Source of the tournament ID sent with each save; it is read when the save runs, not when
		/// the function is built.
		/// </summary>
		private readonly ConventionDeckList _conventionDeckList;

		public ConventionFormatBehavior(IFormatBehavior formatBehavior, ConventionDeckList conventionDeckList)
		{
			_formatBehavior = formatBehavior;
			_conventionDeckList = conventionDeckList;
		}

		public string Name { get { return _formatBehavior.Name; } }
		public string SmallIconSpriteName { get { return _formatBehavior.SmallIconSpriteName; } }
		public CardMaster.UseType CardMasterUseType { get { return _formatBehavior.CardMasterUseType; } }
		public GenerateDeckCodeTask.SubmitDeckType DeckCodeType { get { return _formatBehavior.DeckCodeType; } }
		public bool ExistsRestrictedCard { get { return _formatBehavior.ExistsRestrictedCard; } }
		public List<int> SortedDeckUsableCardList { get { return _formatBehavior.SortedDeckUsableCardList; } }
		public int DeckCardNumMin { get { return _formatBehavior.DeckCardNumMin; } }
		public int DeckCardNumMax { get { return _formatBehavior.DeckCardNumMax; } }
		public int DeckSameKindCardNumMax { get { return _formatBehavior.DeckSameKindCardNumMax; } }
		public int DeckSavableCardNumMax { get { return _formatBehavior.DeckSavableCardNumMax; } }
		public bool IsShowDeckName { get { return _formatBehavior.IsShowDeckName; } }
		public bool IsEmphasizeDeckCardShortage { get { return _formatBehavior.IsEmphasizeDeckCardShortage; } }
		public bool IsEmphasizeDeckCardOverage { get { return _formatBehavior.IsEmphasizeDeckCardOverage; } }
		public bool IsSavableLastSelectDeck { get { return _formatBehavior.IsSavableLastSelectDeck; } }
		public bool IsShowFirstTipsAtDeckEdit { get { return _formatBehavior.IsShowFirstTipsAtDeckEdit; } }
		public bool IsShowAutoDeckCreateButtonAtDeckEdit { get { return _formatBehavior.IsShowAutoDeckCreateButtonAtDeckEdit; } }
		public bool IsCraftableCardAtDeckEdit { get { return _formatBehavior.IsCraftableCardAtDeckEdit; } }
		public UIManager.ViewScene DeckEditBackScene { get { return _formatBehavior.DeckEditBackScene; } }
		public List<CardSetName> AvailableCardSetNameList { get { return _formatBehavior.AvailableCardSetNameList; } }
		public bool IsShowPrizeCardSetFilter { get { return _formatBehavior.IsShowPrizeCardSetFilter; } }
		public bool IsShowPhantomCardSetFilter { get { return _formatBehavior.IsShowPhantomCardSetFilter; } }
		public bool IsShowFormatFilter { get { return _formatBehavior.IsShowFormatFilter; } }
		public bool IsShowFavoriteFilter { get { return _formatBehavior.IsShowFavoriteFilter; } }
		public bool IsShowSpotCardFilter { get { return _formatBehavior.IsShowSpotCardFilter; } }

		/// <summary>
		/// Always true, whatever the wrapped format returns.
		/// </summary>
		public bool IsConventionMode
		{
			get { return true; }
		}

		/// <summary>
		/// Each read builds a new function. It takes the deck from the card bundle passed in, so
		/// the bundle's Deck must be set when the function is called.
		/// </summary>
		public System.Action<DeckCardEdit.CardBundleController> DeckSaveFunc
		{
			get
			{
				return bundle =>
				{
					DeckData deck = bundle.Deck;
					var task = new DeckUpdateConventionTask();
					// Sends the deck's ID, class, skin, sleeve, name, card IDs and format under
					// the tournament's ID.
					task.SetParameter(_conventionDeckList.TournamentId, deck.GetDeckID(), deck.GetDeckClassID(), deck.GetRawSkinId(), deck.GetDeckSleeveID(), deck.GetDeckName(), deck.GetCardIdList().ToArray(), deck.Format);
					// The request runs as a coroutine on the UI manager, so the function returns
					// before the server answers, and nothing here handles the result.
					UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(task));
				};
			}
		}

		public bool IsEnableDeckShareButton(int cardNum, int cardNumMax)
		{
			return _formatBehavior.IsEnableDeckShareButton(cardNum, cardNumMax);
		}

		public IDictionary<int, int> GetCardPool(bool isIncludingSpotCard)
		{
			return _formatBehavior.GetCardPool(isIncludingSpotCard);
		}

		public Dictionary<int, int> ClonePossessionCardDictionary(bool isIncludingSpotCard)
		{
			return _formatBehavior.ClonePossessionCardDictionary(isIncludingSpotCard);
		}

		public int GetPossessionCardNum(int cardId, bool isIncludingSpotCard)
		{
			return _formatBehavior.GetPossessionCardNum(cardId, isIncludingSpotCard);
		}

		public int GetPossessionBaseCardNum(int baseCardId, bool isIncludingSpotCard)
		{
			return _formatBehavior.GetPossessionBaseCardNum(baseCardId, isIncludingSpotCard);
		}
	}
}
