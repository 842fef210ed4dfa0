/*
 * Keeps how many spot cards the player may use for each card id, built from the server's
 * spot_cards list and looked up by id.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard.Scripts.Network.Data
{
	/// <summary>
	/// スポットカード (期間限定で使えるカード) の情報
	/// Read from the load answer's spot_cards: a list of { card_id, number }.
	/// </summary>
	public class SpotCardData
	{
		private readonly Dictionary<int, int> _spotCards = new Dictionary<int, int>();

		public void SetSpotCardData(JsonData spotCards)
		{
			// Clearing first makes each call replace the previous set.
			_spotCards.Clear();
			for (int i = 0; i < spotCards.Count; i++)
			{
				int cardId = spotCards[i]["card_id"].ToInt();
				int number;
				// Entries with the same card_id are summed: { 5, 2 } and { 5, 1 } give card 5 a
				// count of 3. For a new id, TryGetValue leaves number at 0.
				_spotCards.TryGetValue(cardId, out number);
				_spotCards[cardId] = number + spotCards[i]["number"].ToInt();
			}
		}

		public bool ExistsSpotCard()
		{
			return _spotCards.Count > 0;
		}

		public bool ExistsSpotCard(int cardId)
		{
			return _spotCards.ContainsKey(cardId);
		}

		public int GetSpotCardNum(int cardId)
		{
			int number;
			return _spotCards.TryGetValue(cardId, out number) ? number : 0;
		}

		public IDictionary<int, int> GetSpotCardList()
		{
			return _spotCards;
		}
	}
}
