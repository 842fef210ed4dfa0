/*
 * Holds a two-pick deck read from a deck_info object: entry, class, leader skin, card ids and
 * whether picking is done.
 */
using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.Arena.TwoPick
{
	/// <summary>
	/// 2Pickのデッキ (deck_info: entry_id, class_id, leader_skin_id, card_id_list, is_select_completed)
	/// </summary>
	public class Deck
	{
		/// <summary>
		/// 2Pickのデッキを送るときのキー
		/// </summary>
		public enum TWOPICK_EMIT_PARAMETER
		{
			deck_info,
			cardIds,
			skinId,
			classId,
		}

		public int entryId;
		public int classId;
		public int skinId;
		/// <summary>
		/// Starts as an empty array, so its Length can be read without a null check when
		/// card_id_list is absent.
		/// </summary>
		public int[] cardIds = new int[0];
		public bool isSelectCompleted;

		public Deck()
		{
		}

		/// <summary>
		/// Keys the answer leaves out keep their default.
		/// </summary>
		public Deck(JsonData data)
		{
			// Null data leaves every field at its default, the same as the parameterless
			// constructor.
			if (data == null)
			{
				return;
			}
			var keys = data.Keys;
			if (keys.Contains("entry_id")) { entryId = data["entry_id"].ToInt(); }
			if (keys.Contains("class_id")) { classId = data["class_id"].ToInt(); }
			if (keys.Contains("leader_skin_id")) { skinId = data["leader_skin_id"].ToInt(); }
			if (keys.Contains("is_select_completed")) { isSelectCompleted = data["is_select_completed"].ToBoolean(); }
			if (keys.Contains("card_id_list"))
			{
				var cards = data["card_id_list"];
				// The array is sized from the JSON list, so an empty card_id_list gives a
				// zero-length array.
				cardIds = new int[cards.Count];
				for (int i = 0; i < cards.Count; i++)
				{
					cardIds[i] = cards[i].ToInt();
				}
			}
		}
	}
}
