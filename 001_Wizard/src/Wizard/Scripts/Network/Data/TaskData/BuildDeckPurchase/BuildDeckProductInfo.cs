/*
 * One build-deck product within a series: ids, deck code, cards with counts, rewards, purchase
 * limits and sale info. The card and reward lists are created at construction and exposed only
 * through getters, so callers fill them in place. CardIdList expands card counts into a flat id
 * list. ContainsOnlyRotationCards checks format eligibility through CardMaster.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
	/// <summary>
	/// 分けて保存することも考えたのでクラス分割 シリーズに含まれるビルドデッキ情報
	/// </summary>
	public class BuildDeckProductInfo
	{
		public int product_id { get; set; }
		public string deck_code { get; set; }
		public int leader_id { get; set; }
		public int featured_card_id { get; set; }

		public List<BuildDeckCard>	cardList
		{
			get
			{
				return _cardList;
			}
		}
		private List<BuildDeckCard> _cardList = new List<BuildDeckCard>();

		public List<ShopCommonRewardInfo>	rewardInfoList
		{
			get
			{
				return _rewardInfoList;
			}
		}

		private List<ShopCommonRewardInfo> _rewardInfoList = new List<ShopCommonRewardInfo>();

		/// <summary>
		/// 購入可能上限
		/// </summary>
		public int purchase_num_max { get; set; }
		/// <summary>
		/// 購入済み個数
		/// </summary>
		public int purchase_num_current { get; set; }

		/// <summary>
		/// 購入上限をすでに購入してるかどうか
		/// </summary>
		public bool is_purchased
		{
			get
			{
				// For example, max 1 with current 1 returns true. A max of 0 also returns true
				// even when nothing has been bought.
				if(purchase_num_max <= purchase_num_current)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// 購入額設定
		/// 初回特別価格を使う場合はこれまでに購入した回数がpurchase_num_currnetに示されているので
		/// それを参照して外部から購入額を操作して下さい
		/// </summary>
		public ShopCommonSaleInfo saleInfo { get; set; }

		public bool is_first_price { get; set; }

		/// <summary>
		/// ビルドデッキに含まれていた全てのカードIDのリスト
		/// </summary>
		public List<int> CardIdList
		{
			get
			{
				// A new list is built on every get. For example, a card 100 with _number 3 adds
				// three 100s, and a _number of 0 or less adds nothing.
				List<int> cardIdList = new List<int>();
				for (var i = 0; i < cardList.Count; i++)
				{
					for (var j = 0; j < cardList[i]._number; j++)
					{
						cardIdList.Add(cardList[i]._cardId);
					}
				}
				return cardIdList;
			}
		}

		/// <summary>
		/// ビルドデッキに含まれていたカードに全てローテーションカードかどうか
		/// </summary>
		public bool ContainsOnlyRotationCards()
		{
			var cardMaster = CardMaster.GetInstance(CardMaster.UseType.Default);
			// モデルを複数利用しているカードの可能性があるので、BaseCardIdを取得する。
			var cardIdList = _cardList.ConvertAll(card => cardMaster.GetCardParameterFromId(card._cardId).BaseCardId);
			// 重複したIDがあればペトラ精霊が2枚入っている可能性があるので、重複を排除する。
			cardIdList = cardIdList.Distinct().ToList();
			// Every distinct base id must allow Rotation, so an empty card list returns true.
			for (int i = 0; i < cardIdList.Count; i++)
			{
				var cardParameter = cardMaster.GetCardParameterFromId(cardIdList[i]);
				if (!cardParameter.IsAvailableFormat(Format.Rotation))
				{
					return false;
				}
			}
			return true;
		}
	}
}
