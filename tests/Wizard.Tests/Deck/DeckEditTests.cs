using System.Linq;
using LitJson;
using UnityEngine;
using Wizard.DeckCardEdit;
using Xunit;

namespace Wizard.Tests.Deck
{
	[Collection("Engine")]
	public class DeckEditTests : GameScreens
	{
		const int Neutral = (int)CardBasePrm.ClanType.NEUTRAL;
		const int Royal = (int)CardBasePrm.ClanType.ROYAL;
		const int Witch = (int)CardBasePrm.ClanType.WITCH;

		static DeckData Deck(Format format, int deckNo, int classId, params int[] cards)
		{
			var deck = new DeckData(format, false);
			deck.Initialize(JsonMapper.ToObject("{\"deck_no\":" + deckNo + ",\"class_id\":" + classId + ",\"card_id_array\":[" + string.Join(",", cards) + "]}"));
			return deck;
		}

		static DeckCardEditUI OpenEditor(DeckData deck)
		{
			DeckCardEditUI.SetDeckEditParameter(deck, null);
			var editor = new GameObject("DeckCardEdit").AddComponent<DeckCardEditUI>();
			Assert.True(EngineLoop.RunUntil(() => editor.IsEditState, 600));
			return editor;
		}

		// A tap on the card in the list of the editor: its position in the deck, or -1 when refused.
		static int Add(DeckCardEditUI editor, int cardId)
		{
			var card = new GameObject(cardId.ToString());
			card.AddComponent<CardListTemplate>();
			return editor.InsertToSelectionArea(new CardObject(cardId, card));
		}

		[Fact]
		public void CardPastTheFormatTheClassOrTheDeckSizeIsRefused()
		{
			var kinds = Enumerable.Range(0, 17).Select(i => new[] { 1000 + i, 1000 + i, Neutral, 10001 });
			Cards(4, kinds.Concat(new[] { new[] { 100, 100, Royal, 10001 }, new[] { 101, 100, Royal, 10001 }, new[] { 200, 200, Witch, 10001 }, new[] { 300, 300, Royal, 10002 } }).ToArray());
			DeckCardEditUI editor = OpenEditor(Deck(Format.Rotation, 1, Royal));

			Assert.True(Add(editor, 100) >= 0 && Add(editor, 100) >= 0 && Add(editor, 101) >= 0);
			Assert.Equal(-1, Add(editor, 101));
			Assert.Equal(-1, Add(editor, 200));
			Assert.Equal(-1, Add(editor, 300));
			Wizard.Data.Load.data.RotationCardSetList.Add(10002);
			Assert.True(Add(editor, 300) >= 0);
			for (int i = 0; i < 46; i++)
			{
				Assert.True(Add(editor, 1000 + i / 3) >= 0);
			}
			Assert.Equal(-1, Add(editor, 1016));
			Assert.Equal(50, editor.SelectionAreaList.CountSum);
		}

		[Fact]
		public void RefusedSaveLeavesTheEditorUsable()
		{
			Cards(3, new[] { 100, 100, Royal, 10001 });
			DeckCardEditUI editor = OpenEditor(Deck(Format.Rotation, 1, Royal, 100));
			Add(editor, 100);
			bool isLeft = false;

			var save = Answer("[]", 201);
			Assert.False(editor.IsGetOutOfScene(() => isLeft = true));
			Assert.False(editor.IsEditState);
			RunUntilAnswered(save);

			Assert.EndsWith("/deck/update", save.Result.Key);
			Assert.False(isLeft);
			Assert.True(editor.IsEditState);
			Assert.True(Add(editor, 100) >= 0);
		}

		[Fact]
		public void ConventionDeckListShowsTheDecksEnteredForItAndAnEmptyOnePickedAsksToBuildIt()
		{
			var convention = new ConventionInfo(JsonMapper.ToObject("{\"tournament_id\":\"5\"}"));
			DeckListUI.ChangeSceneToDeckList(Format.Unlimited, new UIManager.ChangeViewSceneParam { IsSimpleChange = true }, convention);
			Assert.True(EngineLoop.RunUntil(() => UIManager.GetInstance().isViewOpen(UIManager.ViewScene.DeckList), 600));
			var screen = new GameObject("DeckListUI").AddComponent<DeckListUI>();
			var menu = NGUITools.AddChild(screen.gameObject).AddComponent<DeckListMenuUI>();

			var deckInfo = Answer("{\"user_deck_list\":[{\"deck_no\":7,\"class_id\":2,\"card_id_array\":[100]},{\"deck_no\":8,\"class_id\":3,\"card_id_array\":[]}]}");
			RunUntilAnswered(deckInfo);
			UICamera.Notify(menu.GetComponentsInChildren<UIButton>()[1].gameObject, "OnClick", null);

			Assert.EndsWith("/offline_event/deck_info", deckInfo.Result.Key);
			Assert.Equal(new[] { 7, 8 }, menu.GetPageData(0).DeckList.Select(deck => deck.GetDeckID()));
			Assert.Equal(8, DeckCardEditUI.CurrentDeckId);
			Assert.NotNull(Object.FindObjectOfType<DialogBase>());
		}
	}
}
