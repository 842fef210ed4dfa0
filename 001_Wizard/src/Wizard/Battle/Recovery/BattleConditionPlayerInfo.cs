/*
 * Reads one side's starting condition from a LitJson object. The constructor sets empty defaults
 * first, so a null object leaves an empty emote, empty card lists and zero class and character
 * ids. Each value is then read through GetInt or GetString, which give null for a missing or
 * unusable key, and ReadCards builds the deck and in-play lists.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// The starting condition of one side of a recorded battle: class, emote, deck and the cards
	/// in play at the start. Missing keys keep their defaults.
	/// </summary>
	public class BattleConditionPlayerInfo
	{
		/// <summary>
		/// One card of the deck (or in play at the start).
		/// </summary>
		public class DeckCardInfo
		{
			/// <summary>
			/// Each field is null when the entry lacks it. Life and Atk are also null when defaults
			/// are asked for.
			/// </summary>
			public int? CardId;
			public int? Life;
			public int? Atk;
		}

		public BattleConditionPlayerInfo(JsonData jsonData, bool useDefaultInPlayCardValue)
		{
			EmoteId = string.Empty;
			DeckCardInfos = new List<DeckCardInfo>();
			InPlayCardInfos = new List<DeckCardInfo>();
			if (jsonData == null)
			{
				return;
			}
			EmoteId = GetString(jsonData, "emote_id") ?? string.Empty;
			ClassId = GetInt(jsonData, "class_id") ?? 0;
			CharaId = GetInt(jsonData, "chara_id") ?? 0;
			DeckCardInfos = ReadCards(jsonData, "deck", false);
			InPlayCardInfos = ReadCards(jsonData, "inplay", useDefaultInPlayCardValue);
		}

		public string EmoteId { get; private set; }
		public int ClassId { get; private set; }
		public int CharaId { get; private set; }
		public List<DeckCardInfo> DeckCardInfos { get; private set; }
		public List<DeckCardInfo> InPlayCardInfos { get; private set; }

		static List<DeckCardInfo> ReadCards(JsonData jsonData, string key, bool useDefaultValue)
		{
			var result = new List<DeckCardInfo>();
			// Non-object data, a missing key or a value that is not an array gives an empty list,
			// never null.
			if (!jsonData.IsObject || !jsonData.Keys.Contains(key) || !jsonData[key].IsArray)
			{
				return result;
			}
			foreach (JsonData card in jsonData[key])
			{
				// An entry may be a bare number, which is read as the card id with no life or
				// attack.
				if (card.IsInt)
				{
					result.Add(new DeckCardInfo { CardId = (int)card });
					continue;
				}
				// useDefaultValue is true only for the in-play cards, and only when the caller
				// asks for it. In that case life and atk are not read and stay null.
				result.Add(new DeckCardInfo
				{
					CardId = GetInt(card, "card_id"),
					Life = useDefaultValue ? null : GetInt(card, "life"),
					Atk = useDefaultValue ? null : GetInt(card, "atk"),
				});
			}
			return result;
		}

		protected static int? GetInt(JsonData jsonData, string key)
		{
			if (jsonData == null || !jsonData.IsObject || !jsonData.Keys.Contains(key) || jsonData[key] == null)
			{
				return null;
			}
			int value;
			// The value is parsed from its text, so a number and a numeric string both work: "12"
			// gives 12, while "abc" or 1.5 gives null.
			return int.TryParse(jsonData[key].ToString(), out value) ? value : (int?)null;
		}

		protected static string GetString(JsonData jsonData, string key)
		{
			if (jsonData == null || !jsonData.IsObject || !jsonData.Keys.Contains(key) || jsonData[key] == null)
			{
				return null;
			}
			return jsonData[key].ToString();
		}
	}
}
