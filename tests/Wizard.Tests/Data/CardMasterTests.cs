/*
 * Checks how CardMaster builds its card tables from the load answer's card master, and where it
 * falls back when the answer has none. Parse wraps a JSON answer, or null, in
 * LoadTask.ResponceCardMasterData, runs ParseCardMaster and reports whether its completion
 * callback ran. The constructor deletes the locally kept master files and resets the battle use
 * type, so no test starts with a kept master; tests delete the files again at their end. A master
 * parsed with a hash is kept locally, and a later answer with the same hash but no master reads
 * that kept copy.
 */
using LitJson;
using Wizard.Scripts.UI.Maintenance;
using Xunit;

namespace Wizard.Tests.Data
{
	[Collection("Engine")]
	public class CardMasterTests
	{
		/// <summary>
		/// These are two prints of one card with the same set, name, clan and cost; only the second
		/// is flagged foil, and it must resolve to the first's id as its base and normal id.
		/// </summary>
		const string Cards = "[{\"card_id\":101011010,\"card_set_id\":10001,\"card_name\":\"Scout\",\"clan\":1,\"cost\":2},"
			+ "{\"card_id\":101011011,\"is_foil\":1,\"card_set_id\":10001,\"card_name\":\"Scout\",\"clan\":1,\"cost\":2}]";

		static bool Parse(string loadAnswer)
		{
			bool finished = false;
			// A null answer passes null data to ParseCardMaster, which is the case with no server
			// master.
			var data = loadAnswer == null ? null : new LoadTask.ResponceCardMasterData(JsonMapper.ToObject(loadAnswer));
			CardMaster.ParseCardMaster(data, () => finished = true);
			return finished;
		}

		public CardMasterTests()
		{
			CardMasterLocalFileUtility.DeleteAllCardMasterLocalFile();
			CardMaster.SetBattleCardMasterUseType(CardMaster.UseType.Default);
		}

		[Fact]
		public void ServerMasterAnswersKnownIdsAndAnEmptyParameterForUnknownOnes()
		{
			Assert.True(Parse("{\"card_master_hash\":\"h1\",\"card_master\":" + Cards + "}"));
			var master = CardMaster.GetInstance();

			var scout = master.GetCardParameterFromId(101011010);
			Assert.Equal("Scout", scout.CardName);
			// Clan 1 in the JSON maps to ClanType.MIN.
			Assert.Equal(CardBasePrm.ClanType.MIN, scout.Clan);
			var foil = master.GetCardParameterFromId(101011011);
			Assert.True(foil.IsFoil);
			Assert.Equal(101011010, foil.BaseCardId);
			Assert.Equal(101011010, foil.NormalCardId);

			// An unknown id still gives a parameter rather than null: its CardId echoes 555 and
			// its name is empty, while CardExists reports false.
			var unknown = master.GetCardParameterFromId(555);
			Assert.False(master.CardExists(555));
			Assert.Equal(555, unknown.CardId);
			Assert.Equal(string.Empty, unknown.CardName);
			CardMasterLocalFileUtility.DeleteAllCardMasterLocalFile();
		}

		[Fact]
		public void AnAnswerWithoutMasterReadsTheKeptOneElseTheShippedOne()
		{
			// With no answer and no kept file, the shipped master is read; it holds card 100011010
			// and leaves the kept hash empty.
			Assert.True(Parse(null));
			Assert.Equal("Squire", CardMaster.GetInstance().GetCardParameterFromId(100011010).CardName);
			Assert.Equal(string.Empty, CardMasterLocalFileUtility.GetCardMasterHash());

			Parse("{\"card_master_hash\":\"h2\",\"card_master\":" + Cards + "}");
			Assert.Equal("h2", CardMasterLocalFileUtility.GetCardMasterHash());
			// Hash h2 without card_master reads back the kept h2 master, so the server's card
			// exists and the shipped-only card does not.
			Assert.True(Parse("{\"card_master_hash\":\"h2\"}"));
			Assert.True(CardMaster.GetInstance().CardExists(101011010));
			Assert.False(CardMaster.GetInstance().CardExists(100011010));
			CardMasterLocalFileUtility.DeleteAllCardMasterLocalFile();
		}

		[Fact]
		public void EachUseReadsItsOwnMasterAndPreRotationDeckBuildingDrawsOnIt()
		{
			// A card_master object keyed by use fills one master per use: default gets Cards and
			// pre_rotation gets only card 100011010.
			Parse("{\"card_master_hash\":\"h3\",\"card_master\":{\"default\":" + Cards
				+ ",\"pre_rotation\":[{\"card_id\":100011010,\"card_set_id\":10000,\"card_name\":\"Squire\"}]}}");
			Assert.True(CardMaster.GetInstance(CardMaster.UseType.PreRotation).CardExists(100011010));
			Assert.False(CardMaster.GetInstance(CardMaster.UseType.Default).CardExists(100011010));
			// Deck building in the PreRotation format draws on the PreRotation master.
			Assert.Equal(new[] { 100011010 }, FormatBehaviorManager.GetDefaultBehaviour(Format.PreRotation).SortedDeckUsableCardList);
			CardMasterLocalFileUtility.DeleteAllCardMasterLocalFile();
		}

		[Fact]
		public void MutationIsLookedUpByTheBaseIdOfTheFlaggedCard()
		{
			Parse(null);
			var master = CardMaster.GetInstance();
			// IsMutationCardCheck is given the base id looked up through the master, not the raw
			// card id.
			Assert.True(CardMaster.IsMutationCardCheck(master.GetCardParameterFromId(103014010).BaseCardId));
			Assert.False(CardMaster.IsMutationCardCheck(master.GetCardParameterFromId(100011010).BaseCardId));

			// Once a server master without card 103014010 is parsed, the check on that id is
			// false.
			Parse("{\"card_master_hash\":\"h5\",\"card_master\":" + Cards + "}");
			Assert.False(CardMaster.IsMutationCardCheck(103014010));
			CardMasterLocalFileUtility.DeleteAllCardMasterLocalFile();
		}
	}
}
