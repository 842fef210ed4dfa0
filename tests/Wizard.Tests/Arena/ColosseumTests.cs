/*
 * Drives the colosseum screen and its entry task through the shared game screen helpers. The
 * screen gets bare parts from Parts, BlankParts and SetField, the colosseum data is set by hand,
 * and one frame of onMove is run. The entry task is answered through Answer and RunUntilAnswered.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Wizard.Tests.Arena
{
	/// <summary>
	/// The colosseum screen on the game's managers. Its prefab does not ship: its start does not run (the test calls
	/// its frame's onMove), and its parts are blank.
	/// </summary>
	[Collection("Engine")]
	public class ColosseumTests : Deck.GameScreens
	{
		/// <summary>
		/// A parts holder with the given number of bare labels and one sprite.
		/// </summary>
		static NguiObjs Parts(string name, int labels)
		{
			var parts = new GameObject(name).AddComponent<NguiObjs>();
			parts.labels = Enumerable.Range(0, labels).Select(i => new GameObject("Label").AddComponent<UILabel>()).ToArray();
			parts.sprites = new[] { new GameObject("Sprite").AddComponent<UISprite>() };
			return parts;
		}

		[Fact]
		public void AColosseumWithEveryMatchPlayedOpensOnItsResult()
		{
			var page = new GameObject("Colosseum");
			// Disabling the component before the object activates keeps its Start from running.
			page.SetActive(false);
			var screen = page.AddComponent<ColosseumUI>();
			screen.enabled = false;
			page.SetActive(true);
			BlankParts(UIManager.GetInstance(), 2, "prefabFooter");
			BlankParts(screen, 2);
			SetField(screen, "BattleBtnObj", Parts("BattleBtn", 1));
			SetField(screen, "BattleOrbs", Enumerable.Range(0, 7).Select(i => Parts("Orb", 3)).ToArray());
			ArenaColosseum colosseum = Wizard.Data.ArenaData.ColosseumData;
			// Seven results recorded for seven matches leave nothing to play, so the battle step
			// moves on to the result.
			colosseum.BattleMax = 7;
			colosseum.BattleResultList = Enumerable.Repeat(true, 7).ToList();
			colosseum.DeckList.Clear();
			colosseum.DeckList.Add(new DeckData(Format.Rotation, false));

			screen.Step = ColosseumUI.STEP.BATTLE;
			screen.onMove();

			Assert.Equal(ColosseumUI.STEP.RESULT, screen.Step);
		}

		[Fact]
		public void AnEntryWhoseDeckIsRegisteredIsADeckEntry()
		{
			var info = Answer("{\"is_unfinished_entry_exists\":true,\"deck_format\":1,\"colosseum_info\":{\"is_colosseum_period\":false},\"colosseum_status\":{}}");
			Network.StartCoroutine(Network.Connect(new ColosseumEntryInfoTask()));
			RunUntilAnswered(info);

			Assert.True(Wizard.Data.ArenaData.ColosseumData.IsDeckEntry);
		}
	}
}
