/*
 * Checks deck usability, share limits and format rules on decks built from server-shaped JSON. The
 * constructor swaps Wizard.Data.Load.data for a LoadDetail with no rotation sets and no unlimited
 * restrictions, and Dispose restores the earlier one, so lists a test adds to do not reach other
 * tests. ServerMaster feeds a card master to CardMaster and deletes its local copy. ServerDecks
 * loads decks into this test's DataMgr for one format and returns its list. The format checks read
 * Load.data when they are asked, so adding a rotation set after the decks are built still changes
 * their result.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Wizard.DeckCardEdit;
using Wizard.Scripts.UI.Maintenance;
using Xunit;

namespace Wizard.Tests.Data
{
	[Collection("Engine")]
	public class DeckTests : System.IDisposable
	{
		const int Royal = (int)CardBasePrm.ClanType.ROYAL;
		readonly DataMgr _dataMgr = new DataMgr();
		/// <summary>
		/// This is captured during construction, before the constructor body replaces it, so
		/// Dispose can put it back.
		/// </summary>
		readonly LoadDetail _loaded = Wizard.Data.Load.data;

		public DeckTests()
		{
			Wizard.Data.Load.data = new LoadDetail { RotationCardSetList = new List<int>(), UnlimitedRestrictedCardList = new List<UnlimitedRestrictedCard>() };
			CardMasterLocalFileUtility.DeleteAllCardMasterLocalFile();
		}

		public void Dispose()
		{
			Wizard.Data.Load.data = _loaded;
		}

		// The server's card master from (card id, clan, cost, card set) rows; an odd id is the premium copy.
		static void ServerMaster(IEnumerable<int[]> cards)
		{
			var rows = cards.Select(c => "{\"card_id\":" + c[0] + (c[0] % 2 == 1 ? ",\"is_foil\":1" : "")
				+ ",\"clan\":" + c[1] + ",\"cost\":" + c[2] + ",\"card_set_id\":" + c[3] + "}");
			var answer = "{\"card_master_hash\":\"deck\",\"card_master\":[" + string.Join(",", rows) + "]}";
			// No completion callback is needed because results are read through
			// CardMaster.GetInstance; the local file is deleted so that a later test cannot read
			// this master back.
			CardMaster.ParseCardMaster(new LoadTask.ResponceCardMasterData(JsonMapper.ToObject(answer)), null);
			CardMasterLocalFileUtility.DeleteAllCardMasterLocalFile();
		}

		static string Deck(int deckNo, bool complete, params int[] cards)
		{
			// class_id is 2 for every deck, and complete maps to is_complete_deck 1 or 0.
			return "{\"deck_no\":" + deckNo + ",\"class_id\":2,\"is_complete_deck\":" + (complete ? 1 : 0)
				+ ",\"card_id_array\":[" + string.Join(",", cards) + "]}";
		}

		List<DeckData> ServerDecks(Format format, params string[] decks)
		{
			_dataMgr.SetCustomDeck(JsonMapper.ToObject("{\"user_deck\":[" + string.Join(",", decks) + "]}"), true, format);
			return _dataMgr.GetDeckList(format);
		}

		[Fact]
		public void DeckIsUsableOnlyWhenCompleteAndFreeOfMaintenanceCards()
		{
			var decks = ServerDecks(Format.Unlimited, Deck(1, true, 10, 10), Deck(2, false, 10), Deck(3, true, 10, 10));
			// Deck 3 is complete like deck 1, so the maintenance flag is the only rule that
			// separates them.
			decks[2].IsMaintenanceDeck = true;

			Assert.True(decks[0].IsUsable);
			Assert.False(decks[1].IsUsable);
			Assert.False(decks[2].IsUsable);
		}

		[Fact]
		public void DeckOfEveryFormatIsSharedAtExactlyItsFortyCards()
		{
			foreach (var format in new[] { Format.Rotation, Format.Unlimited })
			{
				var behavior = FormatBehaviorManager.GetDefaultBehaviour(format);
				// Both formats require exactly DECK_CARD_NUM cards: sharing is on at 40 and off at
				// 39 and at 41.
				Assert.Equal(DeckData.DECK_CARD_NUM, behavior.DeckCardNumMin);
				Assert.True(behavior.IsEnableDeckShareButton(40, behavior.DeckSavableCardNumMax));
				Assert.False(behavior.IsEnableDeckShareButton(39, behavior.DeckSavableCardNumMax));
				Assert.False(behavior.IsEnableDeckShareButton(41, behavior.DeckSavableCardNumMax));
			}
		}

		[Fact]
		public void RotationDeckTakesOnlyBasicAndRotationSetCards()
		{
			ServerMaster(new[] { new[] { 10, Royal, 1, 10000 }, new[] { 20, Royal, 2, 10001 }, new[] { 30, Royal, 2, 10002 } });
			var rotation = ServerDecks(Format.Rotation, Deck(1, true, 10, 20), Deck(2, true, 10, 30));
			var unlimited = ServerDecks(Format.Unlimited, Deck(1, true, 10, 30));

			// While RotationCardSetList is empty, no rotation deck is flagged, not even deck 2
			// with its set-10002 card.
			Assert.False(rotation[1].IsFormatRestrictError);
			// After set 10001 is listed, deck 1 (sets 10000 and 10001) still passes and deck 2
			// (set 10002) fails, while the unlimited deck holding the same card stays usable.
			Wizard.Data.Load.data.RotationCardSetList.Add(10001);
			Assert.False(rotation[0].IsFormatRestrictError);
			Assert.True(rotation[1].IsFormatRestrictError);
			Assert.False(rotation[1].IsUsable);
			Assert.True(unlimited[0].IsUsable);
		}

		[Fact]
		public void UnlimitedRestrictionLowersTheCopiesOfEveryPrintOfTheBaseCard()
		{
			ServerMaster(new[] { new[] { 10, Royal, 1, 10001 }, new[] { 11, Royal, 1, 10001 }, new[] { 20, Royal, 2, 10001 }, new[] { 30, Royal, 2, 10001 } });
			// Card 10 is limited to 1 copy and card 20 to 0. Card 11, the odd-id foil print, must
			// take the limit of 1, and card 30 keeps the default of 3.
			Wizard.Data.Load.data.UnlimitedRestrictedCardList.Add(new UnlimitedRestrictedCard(10, 1));
			Wizard.Data.Load.data.UnlimitedRestrictedCardList.Add(new UnlimitedRestrictedCard(20, 0));
			var master = CardMaster.GetInstance();
			var unlimited = FormatBehaviorManager.GetDefaultBehaviour(Format.Unlimited);
			var rotation = FormatBehaviorManager.GetDefaultBehaviour(Format.Rotation);

			// The deck editor's limit for a card (CardObject.SameKindNumMaxFormat) is the card's own.
			Assert.Equal(1, CardObject.SameKindNumMaxFormat(11, Format.Unlimited, unlimited));
			// The restriction holds only in Unlimited, so Rotation still allows 3 copies of card
			// 11.
			Assert.Equal(3, CardObject.SameKindNumMaxFormat(11, Format.Rotation, rotation));
			Assert.Equal(0, CardObject.SameKindNumMaxFormat(20, Format.Unlimited, unlimited));
			// A limit of 0 also makes the card unavailable in that format.
			Assert.False(master.GetCardParameterFromId(20).IsAvailableFormat(Format.Unlimited));
			Assert.Equal(3, CardObject.SameKindNumMaxFormat(30, Format.Unlimited, unlimited));
		}
	}
}
