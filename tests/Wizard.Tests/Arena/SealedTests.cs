/*
 * Builds a sealed pool from a SealedTopTask answer and opens the deck editor on the sealed deck.
 * It taps pool cards in through Add and saves on leaving the scene. It then checks the update_deck
 * request and the completed flag.
 */
using System.Linq;
using UnityEngine;
using Wizard.DeckCardEdit;
using Wizard.Scripts.UI.Maintenance;
using Wizard.Tests.Deck;
using Xunit;

namespace Wizard.Tests.Arena
{
	[Collection("Engine")]
	public class SealedTests : GameScreens
	{
		// A tap on the card in the list of the editor: its position in the deck, or -1 when refused.
		static int Add(DeckCardEditUI editor, int cardId)
		{
			var card = new GameObject(cardId.ToString());
			card.AddComponent<CardListTemplate>();
			return editor.InsertToSelectionArea(new CardObject(cardId, card));
		}

		[Fact]
		public void SealedDeckOfThePoolIsSavedThroughTheSealedUpdateWithTheOriginalIdsOfItsCards()
		{
			CardMasterLocalFileUtility.DeleteAllCardMasterLocalFile();
			CardMaster.ParseCardMaster(null, null);
			var top = Answer("{\"entry_info\":{\"entry_id\":3,\"deck_card_num_max\":3,\"is_retired\":false},\"class_info\":{\"class_id\":2},"
				+ "\"sealed_card_list\":[{\"card_id\":100011010,\"is_phantom\":false,\"number\":2},{\"card_id\":100011020,\"is_phantom\":true,\"number\":1}],"
				+ "\"deck_card_list\":[],\"is_deck_completed\":false}");
			Network.StartCoroutine(Network.Connect(new SealedTopTask()));
			RunUntilAnswered(top);
			SealedData sealedData = Wizard.Data.ArenaData.SealedData;
			DeckCardEditUI.SetDeckEditParameter(sealedData.DeckData, null);
			var editor = new GameObject("DeckCardEdit").AddComponent<DeckCardEditUI>();
			// The editor loads on engine frames; up to 600 are run until it can edit.
			Assert.True(EngineLoop.RunUntil(() => editor.IsEditState, 600));

			int[] pool = sealedData.SortedOwnSealedCardList.ToArray();
			// The first pool card goes in twice and a third copy is refused, as the answer's
			// number of 2 allows. The last pool card then fills the deck's third and final place.
			Assert.True(Add(editor, pool[0]) >= 0 && Add(editor, pool[0]) >= 0);
			Assert.Equal(-1, Add(editor, pool[0]));
			Assert.True(Add(editor, pool.Last()) >= 0);
			var save = Answer("{\"is_deck_completed\":true}");
			// Leaving the scene sends the deck to the server.
			editor.IsGetOutOfScene(null);
			RunUntilAnswered(save);

			Assert.EndsWith("/arena_sealed/update_deck", save.Result.Key);
			Assert.Equal("[[100011010,100011010],[100011020]]", save.Result.Value["card_id_array"].ToJson());
			Assert.True(sealedData.IsDeckCompleted);
		}
	}
}
