/*
 * Builds the detail panel for one build-deck shop product. SetSingleProductDetail loads the
 * thumbnail, merges card rewards with the deck's non-basic cards into one id-to-count dictionary,
 * and orders the ids through ConvertSortedCardList. It then formats one text line per card plus a
 * total. Non-card rewards form a separate supply list that is shown only before the first
 * purchase, and the texture, supply list and card text go to the inherited SetProductDetail at the
 * end.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Wizard;
using static Wizard.Data;
using Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase;

namespace Wizard
{
	/// <summary>
	/// ビルドデッキショップの商品詳細
	/// </summary>
	public class BuildDeckProductDetail : BaseProductDetail
	{
		[SerializeField]
		private GameObject _labelSetHead;
		[SerializeField]
		private GameObject _topLineCardList;
		[SerializeField]
		private UILabel _labelCardNum;

		/// <summary>
		/// ビルドデッキの商品情報から商品詳細を設定する
		/// </summary>
		/// <param name="productInfo"></param>
		public void SetSingleProductDetail(BuildDeckProductInfo productInfo)
		{
			var texture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>
				(Cute.Toolbox.ResourcesManager.GetAssetTypePath(productInfo.saleInfo.path, Cute.ResourcesManager.AssetLoadPathType.ShopBuildDeckThumbnail));

			// カードと他の報酬(サブクラス報酬とクリスタル)に分ける
			var supplyList = new List<ShopCommonRewardInfo>();
			var rewardCardDict = new Dictionary<int, int>();
			for (int i = 0; i < productInfo.rewardInfoList.Count; ++i)
			{
				var reward = productInfo.rewardInfoList[i];
				// Rewards with Type 5 are keyed by UserGoodsId; Dictionary.Add throws
				// ArgumentException if the same id appears twice in rewardInfoList.
				if (reward.Type == 5)
				{
					// カードはcardListと同じように全部辞書に入れる
					rewardCardDict.Add((int)reward.UserGoodsId, reward.Num);
				}
				else
				{
					supplyList.Add(productInfo.rewardInfoList[i]);
				}
			}

			// カードリストをカードのタイプ、枚数のリストに直す
			for (int i = 0; i < productInfo.cardList.Count; ++i)
			{
				var itemInfo = productInfo.cardList[i];
				var cardInfo = CardMaster.GetInstance().GetCardParameterFromId(itemInfo._cardId);
				if (cardInfo.IsBasicCard)
				{
					// 基本カードは含めない
					continue;
				}
				// Deck counts are added onto any reward count for the same id, so a card given
				// once as a reward and twice in the deck ends up with 3.
				if (rewardCardDict.ContainsKey(itemInfo._cardId))
				{
					rewardCardDict[itemInfo._cardId] += itemInfo._number;
				}
				else
				{
					rewardCardDict.Add(itemInfo._cardId, itemInfo._number);
				}
			}
			var sortedRewardCardList = ConvertSortedCardList(rewardCardDict, productInfo.featured_card_id);
			var cardNameStringBuilder = new StringBuilder();
			int cardTotalNum = 0;
			// Each line uses the merged count, so cardTotalNum includes reward copies but leaves
			// out basic cards, which were never added.
			for (int i = 0; i < sortedRewardCardList.Count; ++i)
			{
				var cardId = sortedRewardCardList[i];
				var cardName = UserGoods.getUserGoodsName(UserGoods.Type.Card, cardId);
				var num = rewardCardDict[cardId];
				cardNameStringBuilder.Append(Data.SystemText.Get("Shop_0121", cardName, num.ToString()));
				cardNameStringBuilder.Append("\n");
				cardTotalNum += num;
			}
			this._labelCardNum.text = Data.SystemText.Get("Shop_0119", cardTotalNum.ToString());

			// 初回報酬(サブクラス報酬)しか含まれないビルドデッキがある
			if (supplyList.Count <= 0 || productInfo.purchase_num_current > 0)
			{
				// その場合はサブクラス報酬のラベルとブロックは非表示
				supplyList.Clear();
				// Runs when there are no supply rewards or the product has been bought before;
				// with purchase_num_current 1, any supply rewards are cleared and SetProductDetail
				// receives an empty list.
				this._labelSetHead.SetActive(false);
				this._topLineCardList.SetActive(false);
			}
			else
			{
				this._labelSetHead.SetActive(true);
				this._topLineCardList.SetActive(true);
			}

			SetProductDetail(texture, supplyList, cardNameStringBuilder.ToString());
		}

		/// <summary>
		/// 報酬カードのIDリストをソートして返す。
		/// </summary>
		private List<int> ConvertSortedCardList(Dictionary<int, int> rewardCardDict, int featuredCardId)
		{
			// The sort puts the featured card first, then prize cards, then higher Rarity, then
			// higher CardSetId, then lower CardId. For example, two non-prize cards of rarity 3
			// and 2 put the rarity 3 card first. Two prize cards compare equal and List.Sort is
			// unstable, so their relative order is not fixed.
			var cardList = new List<int>(rewardCardDict.Keys);

			// ソートを実行
			cardList.Sort((x, y) =>
			{
				var xCardParameter = CardMaster.GetInstance().GetCardParameterFromId(x);
				var yCardParameter = CardMaster.GetInstance().GetCardParameterFromId(y);
				if (xCardParameter.CardId == featuredCardId)
				{
					return -1;
				}
				else if (yCardParameter.CardId == featuredCardId)
				{
					return 1;
				}

				if (xCardParameter.IsPrizeCard && yCardParameter.IsPrizeCard)
				{
					// どちらもプライズなら比較しない
					return 0;
				}
				else if (xCardParameter.IsPrizeCard)
				{
					// xがプライズならxが先
					return -1;
				}
				else if (yCardParameter.IsPrizeCard)
				{
					// yがプライズならyが先
					return 1;
				}

				// レアリティ比較
				if (xCardParameter.Rarity != yCardParameter.Rarity) { return yCardParameter.Rarity.CompareTo(xCardParameter.Rarity); }

				// セットID比較
				if (xCardParameter.CardSetId != yCardParameter.CardSetId) { return yCardParameter.CardSetId.CompareTo(xCardParameter.CardSetId); }

				// カードID比較
				return xCardParameter.CardId.CompareTo(yCardParameter.CardId);
			});
			return cardList;
		}
	}
}
