/*
 * Reads the setup fields of a recovery file's root object, on top of what the base class reads
 * from the same JSON. Every lookup goes through GetInt or GetBool. These fall back to 0 or false
 * when the data is null, is not an object, lacks the key or holds text that does not parse. A
 * damaged or empty file therefore gives a default setup rather than an exception.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// The setup of a recorded battle: both sides' starting conditions, who went first, the seed,
	/// the player's mulligan, and the story chapter it belongs to.
	/// </summary>
	public class SetupConditionInfo : BattleConditionInfo
	{
		const string PLAYER_MULLIGAN_KEY = "player_mulligan_replace_cards";

		public SetupConditionInfo(JsonData jsonData) : base(jsonData, true)
		{
			// The first turn may be written as 1 or as true; either gives true, anything else
			// false.
			DidPlayerGoFirst = GetInt(jsonData, "start_turn_is_player") == 1 || GetBool(jsonData, "start_turn_is_player");
			RandomSeed = GetInt(jsonData, "random_seed");
			ScenarioCurrentChapterNumber = GetInt(jsonData, "scenario_current_chapter");
			ScenarioNextChapterNumber = GetInt(jsonData, "scenario_next_chapter");
			ScenarioNumberOfUnlockedChapters = GetInt(jsonData, "scenario_unlocked_chapters");
			ScenarioDeckClassId = GetInt(jsonData, "scenario_deck_class_id");
			ScenarioDeckNo = GetInt(jsonData, "scenario_deck_no");
			ScenarioDeckIsPreBuild = GetBool(jsonData, "scenario_deck_is_pre_build");
			// The list is never null, even without the key; entries that do not parse are skipped,
			// so ["3", "x", 5] gives [3, 5].
			PlayerMulliganReplaceCards = new List<int>();
			if (jsonData != null && jsonData.IsObject && jsonData.Keys.Contains(PLAYER_MULLIGAN_KEY) && jsonData[PLAYER_MULLIGAN_KEY].IsArray)
			{
				var cards = jsonData[PLAYER_MULLIGAN_KEY];
				for (int i = 0; i < cards.Count; i++)
				{
					int index;
					if (int.TryParse(cards[i].ToString(), out index))
					{
						PlayerMulliganReplaceCards.Add(index);
					}
				}
			}
		}

		public bool DidPlayerGoFirst { get; private set; }
		public int RandomSeed { get; private set; }
		public List<int> PlayerMulliganReplaceCards { get; private set; }
		public int ScenarioCurrentChapterNumber { get; private set; }
		public int ScenarioNextChapterNumber { get; private set; }
		public int ScenarioNumberOfUnlockedChapters { get; private set; }
		public int ScenarioDeckClassId { get; private set; }
		public int ScenarioDeckNo { get; private set; }
		public bool ScenarioDeckIsPreBuild { get; private set; }

		static int GetInt(JsonData jsonData, string key)
		{
			int value;
			return jsonData != null && jsonData.IsObject && jsonData.Keys.Contains(key) && int.TryParse(jsonData[key].ToString(), out value) ? value : 0;
		}

		static bool GetBool(JsonData jsonData, string key)
		{
			bool value;
			// A parsed false and a failed parse both give false; bool.TryParse takes "True" or
			// "true" alike.
			return jsonData != null && jsonData.IsObject && jsonData.Keys.Contains(key) && bool.TryParse(jsonData[key].ToString(), out value) && value;
		}
	}
}
