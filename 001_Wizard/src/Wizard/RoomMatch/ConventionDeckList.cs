/*
 * Turns the server's user_deck array into DeckData objects, each set up with its own deck format,
 * and keeps the tournament id the decks were entered for.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// 大会に登録したデッキの一覧 (user_deck の配列: 各デッキに deck_format) と、その大会のID
	/// </summary>
	public class ConventionDeckList
	{
		public List<DeckData> DeckList { get; private set; }

		/// <summary>デッキを登録した大会のID</summary>
		public string TournamentId { get; private set; }

		public ConventionDeckList(JsonData userDeckList, string tournamentId)
		{
			TournamentId = tournamentId;
			DeckList = new List<DeckData>();
			// A null array gives an empty list instead of an exception.
			for (int i = 0; userDeckList != null && i < userDeckList.Count; i++)
			{
				var data = userDeckList[i];
				// A deck without deck_format is taken as Rotation.
				var format = data.Keys.Contains("deck_format") ? Data.ParseApiFormat(data["deck_format"].ToInt()) : Format.Rotation;
				var deck = new DeckData(format, false);
				deck.Initialize(data);
				DeckList.Add(deck);
			}
		}
	}
}
