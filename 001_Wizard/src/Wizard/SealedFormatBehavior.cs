/*
 * Gives sealed play its deck rules from the shared SealedData: the usable cards, the per-card
 * counts and the same-card limit all come from the owned sealed card list, and saving sends the
 * built deck to the server. Each member is declared with new and the class lists IFormatBehavior
 * again, so calls through that interface reach these versions, while calls through an
 * UnlimitedFormatBehavior reference reach the base ones.
 */
using System.Collections.Generic;
using System.Linq;
using Cute;

namespace Wizard
{
	/// <summary>
	/// 封印戦(シールド)のフォーマット: デッキはシールドプールのカード(シールドカードID)で、持っている枚数まで入れられる
	/// (同じカードの上限はデッキの枚数)。保存は SealedUpdateDeckTask、編集の後はシールドのトップへ戻る。
	/// ほかはアンリミテッドの決まり。
	/// </summary>
	public class SealedFormatBehavior : UnlimitedFormatBehavior, IFormatBehavior
	{
		private static SealedData SealedData
		{
			get { return Data.ArenaData.SealedData; }
		}

		public new List<int> SortedDeckUsableCardList
		{
			get { return SealedData.SortedOwnSealedCardList.Distinct().ToList(); }
		}

		public new int DeckSameKindCardNumMax
		{
			get { return SealedData.DeckCardNumMax.Value; }
		}

		public new UIManager.ViewScene DeckEditBackScene
		{
			get { return UIManager.ViewScene.Sealed; }
		}

		public new System.Action<DeckCardEdit.CardBundleController> DeckSaveFunc
		{
			get
			{
				return bundle =>
				{
					// Each selection entry becomes TotalCardNum copies of its ids. For example,
					// ids 10 with TotalCardNum 3 adds 10, 10, 10.
					List<int> cardIds = bundle.SelectionAreaList.CardList.SelectMany(card => Enumerable.Repeat(card.ids, card.TotalCardNum)).ToList();
					UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(new SealedUpdateDeckTask(cardIds)));
				};
			}
		}

		public new IDictionary<int, int> GetCardPool(bool isIncludingSpotCard)
		{
			return ClonePossessionCardDictionary(isIncludingSpotCard);
		}

		public new Dictionary<int, int> ClonePossessionCardDictionary(bool isIncludingSpotCard)
		{
			// Counts the copies of each id. For example, an owned list of 10, 10, 12 gives {10: 2,
			// 12: 1}, and a new dictionary is built on every call.
			return SealedData.SortedOwnSealedCardList.GroupBy(id => id).ToDictionary(group => group.Key, group => group.Count());
		}

		public new int GetPossessionCardNum(int cardId, bool isIncludingSpotCard)
		{
			return SealedData.SortedOwnSealedCardList.Count(id => id == cardId);
		}
	}
}
