using System.Linq;
using Cute;
using UnityEngine;
using Wizard.DeckCardEdit;
using Xunit;

namespace Wizard.Tests.Arena
{
	[Collection("Engine")]
	public class SealedTests
	{
		[Fact]
		public void SealedDeckOfThePoolIsSavedThroughTheSealedUpdateWithTheOriginalIdsOfItsCards()
		{
			const string top = "{\"entry_info\":{\"entry_id\":3,\"deck_card_num_max\":3,\"is_retired\":false},\"class_info\":{\"class_id\":2},"
				+ "\"sealed_card_list\":[{\"card_id\":100011010,\"is_phantom\":false,\"number\":2},{\"card_id\":100011020,\"is_phantom\":true,\"number\":1}],"
				+ "\"deck_card_list\":[],\"is_deck_completed\":false}";
			LoadDetail loaded = Wizard.Data.Load.data;
			using (var server = new LoopbackServer(path => path.EndsWith("/arena_sealed/top") ? top : "{\"is_deck_completed\":true}"))
			{
				Wizard.Data.Load.data = new LoadDetail { user_tutorial = new UserTutorial() };
				CardMaster.ParseCardMaster(null, null);
				new GameObject("UIManager").AddComponent<UIManager>();
				server.Connect(new SealedTopTask());
				SealedData sealedData = Wizard.Data.ArenaData.SealedData;

				IFormatBehavior behavior = FormatBehaviorManager.Create(sealedData.DeckData.Format, null);
				Assert.Equal(sealedData.SortedOwnSealedCardList.Distinct(), behavior.SortedDeckUsableCardList);
				Transform parent = new GameObject("Deck").transform;
				var bundle = new CardBundleController(parent, parent, null, null, behavior, true, false, false);
				sealedData.SortedOwnSealedCardList.ForEach(id => bundle.SelectionAreaList.Add(id));
				behavior.DeckSaveFunc(bundle);
				LoopbackServer.RunUntil(() => sealedData.IsDeckCompleted);

				Assert.EndsWith("/arena_sealed/update_deck", server.Requests.Last().Key);
				Assert.Equal("[[100011010,100011010],[100011020]]", server.Requests.Last().Value["card_id_array"].ToJson());
			}
			Wizard.Data.Load.data = loaded;
		}
	}
}
