/*
 * Runs the deck editor and deck list screens on the managers that GameScreens sets up, with a
 * loopback server answering each request queued through Answer. Deck and OpenEditor build a deck
 * from JSON and open DeckCardEditUI on it, waiting until it can be edited. OpenDeckList opens the
 * list screen, builds its parts with Prefab, answers the deck info request and steps a frame so
 * the plates exist. Taps go through UICamera.Notify as real clicks do, and the Task that Answer
 * returns gives each request's path and body. The convention tests check that the offline_event
 * APIs are called and carry tournament_id.
 */
using System.Linq;
using System.Reflection;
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
			return OpenEditor();
		}

		static DeckCardEditUI OpenEditor()
		{
			var editor = new GameObject("DeckCardEdit").AddComponent<DeckCardEditUI>();
			// Opening the editor takes frames, so the wait (limit 600) lets each test start only
			// once the editor accepts cards.
			Assert.True(EngineLoop.RunUntil(() => editor.IsEditState, 600));
			return editor;
		}

		// The component with the parts that its prefab holds, blank.
		static T Prefab<T>(GameObject parent) where T : Component
		{
			var component = NGUITools.AddChild(parent).AddComponent<T>();
			// Each field declared on T that is marked SerializeField gets a new child: a plain
			// GameObject for GameObject fields, otherwise a component of the field's type.
			// Inherited fields, and public fields without the attribute, stay unset.
			foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => f.IsDefined(typeof(SerializeField))))
			{
				GameObject part = NGUITools.AddChild(component.gameObject);
				field.SetValue(component, field.FieldType == typeof(GameObject) ? part : part.AddComponent(field.FieldType));
			}
			return component;
		}

		/// <summary>
		/// This is the first UIButton under the list screen: one tap enters deletion mode, and a
		/// later tap sends the checked decks.
		/// </summary>
		UIButton _deleteButton;

		// The deck list screen of the format (or the convention) as its prefab holds it, its decks (deck info's answer) listed.
		DeckListMenuUI OpenDeckList(Format format, ConventionInfo convention, string decks)
		{
			DeckListUI.ChangeSceneToDeckList(format, new UIManager.ChangeViewSceneParam { IsSimpleChange = true }, convention);
			Assert.True(EngineLoop.RunUntil(() => UIManager.GetInstance().isViewOpen(UIManager.ViewScene.DeckList), 600));
			var screen = Prefab<DeckListUI>(null);
			_deleteButton = screen.GetComponentInChildren<UIButton>();
			var menu = NGUITools.AddChild(screen.gameObject).AddComponent<DeckListMenuUI>();
			var plate = Prefab<DeckListDeck>(menu.gameObject);
			plate.gameObject.SetActive(false);
			// The menu reads its plate template from the private _deckOriginal field, set here by
			// reflection; the template stays inactive so Plate finds only plates made for decks.
			typeof(DeckListMenuUI).GetField("_deckOriginal", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(menu, plate);
			var deckInfo = Answer(decks);
			RunUntilAnswered(deckInfo);
			// A convention reads its decks from offline_event/deck_info, otherwise they come from
			// deck/info.
			Assert.EndsWith(convention != null ? "/offline_event/deck_info" : "/deck/info", deckInfo.Result.Key);
			// One more frame lets the menu lay out the answered decks as plates.
			EngineLoop.Step();
			return menu;
		}

		static ConventionInfo Convention
		{
			// Each read makes a new ConventionInfo for tournament 5, the id the convention
			// requests are checked to carry.
			get { return new ConventionInfo(JsonMapper.ToObject("{\"tournament_id\":\"5\"}")); }
		}

		static int[] Ints(JsonData list)
		{
			return Enumerable.Range(0, list.Count).Select(i => list[i].ToInt()).ToArray();
		}

		static DeckListDeck Plate(DeckListMenuUI menu, int deckNo)
		{
			// Single throws unless exactly one active plate holds that deck number.
			return menu.GetComponentsInChildren<DeckListDeck>().Single(plate => plate.Deck.GetDeckID() == deckNo);
		}

		static void Tap(Component target)
		{
			UICamera.Notify(target.gameObject, "OnClick", null);
		}

		// A tap on the card in the list of the editor: its position in the deck, or -1 when refused.
		static int Add(DeckCardEditUI editor, int cardId)
		{
			// A GameObject named after the id, with a CardListTemplate, stands for the card's
			// entry in the editor's list.
			var card = new GameObject(cardId.ToString());
			card.AddComponent<CardListTemplate>();
			return editor.InsertToSelectionArea(new CardObject(cardId, card));
		}

		[Fact]
		public void CardPastTheFormatTheClassOrTheDeckSizeIsRefused()
		{
			// The 17 neutral kinds have ids 1000 to 1016, each its own base, all in set 10001.
			var kinds = Enumerable.Range(0, 17).Select(i => new[] { 1000 + i, 1000 + i, Neutral, 10001 });
			// Cards 100 and 101 share base 100, Witch card 200 cannot go in a Royal deck, and set
			// 10002 is outside rotation until it is listed; 4 copies of each are owned.
			Cards(4, kinds.Concat(new[] { new[] { 100, 100, Royal, 10001 }, new[] { 101, 100, Royal, 10001 }, new[] { 200, 200, Witch, 10001 }, new[] { 300, 300, Royal, 10002 } }).ToArray());
			DeckCardEditUI editor = OpenEditor(Deck(Format.Rotation, 1, Royal));

			Assert.True(Add(editor, 100) >= 0 && Add(editor, 100) >= 0 && Add(editor, 101) >= 0);
			// 100, 100 and 101 are three copies of base 100, so a fourth through 101 is refused.
			Assert.Equal(-1, Add(editor, 101));
			Assert.Equal(-1, Add(editor, 200));
			Assert.Equal(-1, Add(editor, 300));
			Wizard.Data.Load.data.RotationCardSetList.Add(10002);
			Assert.True(Add(editor, 300) >= 0);
			// Trace: 4 cards are in the deck, then i runs 0 to 45 and i / 3 gives three each of
			// ids 1000 to 1014 and one of 1015, making 50, so card 1016 is refused.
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

			// The update answer carries result code 201, a refusal.
			var save = Answer("[]", 201);
			// The save starts and returns false, and the editor leaves edit state until the
			// answer; after the refusal the callback has not run and editing works again.
			Assert.False(editor.IsGetOutOfScene(() => isLeft = true));
			Assert.False(editor.IsEditState);
			RunUntilAnswered(save);

			Assert.EndsWith("/deck/update", save.Result.Key);
			Assert.False(isLeft);
			Assert.True(editor.IsEditState);
			Assert.True(Add(editor, 100) >= 0);
		}

		[Fact]
		public void ConventionDeckListShowsTheDecksEnteredForItAndAnEmptyOneWithNoClassIsGivenTheClassChosen()
		{
			DeckListMenuUI menu = OpenDeckList(Format.Unlimited, Convention, "{\"user_deck_list\":[{\"deck_no\":7,\"class_id\":2,\"card_id_array\":[100]},{\"deck_no\":8,\"class_id\":0,\"card_id_array\":[]}]}");
			// Tapping the empty deck 8 makes it the current deck and opens a dialog, whose button
			// 1 leads to the class choice.
			Tap(Plate(menu, 8));
			Assert.Equal(new[] { 7, 8 }, menu.GetPageData(0).DeckList.Select(deck => deck.GetDeckID()));
			Assert.Equal(8, DeckCardEditUI.CurrentDeckId);

			Object.FindObjectOfType<DialogBase>().onPushButton1();
			UIGrid classes = Object.FindObjectsOfType<UIGrid>().Single(grid => grid.name == "ClassGrid");
			// The class buttons in ClassGrid are in class order starting from 1, so index Witch -
			// 1 is the Witch button.
			Tap(classes.GetComponentsInChildren<UIButton>()[Witch - 1]);

			Assert.Equal(Witch, DeckCardEditUI.EditDeck.GetDeckClassID());
		}

		[Fact]
		public void ConventionDeckIsSavedUnderTheConventionsApi()
		{
			Cards(3, new[] { 100, 100, Royal, 10001 });
			DeckListMenuUI menu = OpenDeckList(Format.Rotation, Convention, "{\"user_deck_list\":[{\"deck_no\":7,\"class_id\":2,\"card_id_array\":[100]}]}");
			Tap(Plate(menu, 7));
			DeckCardEditUI editor = OpenEditor();
			Add(editor, 100);

			var save = Answer("[]");
			// With a success answer queued, IsGetOutOfScene returns true here, unlike the refused
			// save.
			Assert.True(editor.IsGetOutOfScene(null));
			RunUntilAnswered(save);

			Assert.EndsWith("/offline_event/deck_update", save.Result.Key);
			Assert.Equal("5", save.Result.Value["tournament_id"].ToString());
			Assert.Equal(7, save.Result.Value["deck_no"].ToInt());
			// The deck held one card 100 and one more was added, so two copies are saved.
			Assert.Equal(new[] { 100, 100 }, Ints(save.Result.Value["card_id_array"]));
		}

		[Fact]
		public void DecksCheckedForDeletionAreDeletedOnTheServersAnswer()
		{
			DeckListMenuUI menu = OpenDeckList(Format.Rotation, null, "{\"user_deck\":[{\"deck_no\":7,\"class_id\":2,\"card_id_array\":[100]},{\"deck_no\":8,\"class_id\":3,\"card_id_array\":[100]}],\"maintenance_card_list\":[]}");
			// The first tap enters deletion mode, and tapping a plate then checks it.
			Tap(_deleteButton);
			Tap(Plate(menu, 7));
			Assert.True(Plate(menu, 7).CheckMarkVisible);

			var delete = Answer("[]");
			Tap(_deleteButton);
			// This waits only for the delete answer, because handling it sends a new deck/info
			// request, which is answered next.
			RunUntilReplied(delete);
			var reload = Answer("{\"user_deck\":[{\"deck_no\":8,\"class_id\":3,\"card_id_array\":[100]}],\"maintenance_card_list\":[]}");
			RunUntilAnswered(reload);

			Assert.EndsWith("/deck/delete_deck_list", delete.Result.Key);
			Assert.Equal(new[] { 7 }, Ints(delete.Result.Value["deck_no_list"]));
			Assert.EndsWith("/deck/info", reload.Result.Key);
			Assert.Equal(new[] { 8 }, menu.GetPageData(0).DeckList.Select(deck => deck.GetDeckID()));
		}

		[Fact]
		public void ConventionDeckListOrdersAndDeletesItsDecksAsTheConventions()
		{
			const string decks = "{\"user_deck_list\":[{\"deck_no\":7,\"class_id\":2,\"card_id_array\":[100]},{\"deck_no\":8,\"class_id\":3,\"card_id_array\":[100]}]}";
			DeckListMenuUI menu = OpenDeckList(Format.Rotation, Convention, decks);
			DeckListDeck held = Plate(menu, 8);
			// Pressing a plate-8 button other than the plate itself holds the plate for
			// reordering, shown by its red frame; tapping plate 7 then drops it there, which gives
			// the order 8, 7.
			UICamera.Notify(held.GetComponentsInChildren<UIButton>().First(button => button.gameObject != held.gameObject).gameObject, "OnPress", true);
			Assert.True(EngineLoop.RunUntil(() => held.RedFrameVisible, 3000));

			var order = Answer("[]");
			Tap(Plate(menu, 7));
			RunUntilReplied(order);
			// The reload after reordering gets the same decks, and one frame rebuilds the plates
			// before deletion starts.
			RunUntilAnswered(Answer(decks));
			EngineLoop.Step();
			Tap(_deleteButton);
			Tap(Plate(menu, 7));
			var delete = Answer("[]");
			Tap(_deleteButton);
			RunUntilReplied(delete);

			Assert.EndsWith("/offline_event/update_order", order.Result.Key);
			Assert.Equal("5", order.Result.Value["tournament_id"].ToString());
			Assert.Equal(new[] { 8, 7 }, Ints(order.Result.Value["deck_order"]));
			Assert.EndsWith("/offline_event/delete_deck_list", delete.Result.Key);
			Assert.Equal("5", delete.Result.Value["tournament_id"].ToString());
			Assert.Equal(new[] { 7 }, Ints(delete.Result.Value["deck_no_list"]));
		}
	}
}
