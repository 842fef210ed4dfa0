using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// シールド戦の進行状況
	/// Filled by the sealed tasks from the server's answers. The cards of the sealed pool have
	/// their own ids: the card id plus SEALED_CARD_ID_OFFSET, and plus PHANTOM_CARD_ID_OFFSET more for
	/// a phantom card (a card lent for the event, not obtained), so that they never mix with the
	/// player's own cards.
	/// </summary>
	public class SealedData
	{
		public const int SEALED_CARD_ID_OFFSET = 1000000000;
		public const int PHANTOM_CARD_ID_OFFSET = 100000000;

		private readonly Dictionary<int, SealedCardInfo> _sealedCardInfoDict = new Dictionary<int, SealedCardInfo>();
		private readonly Dictionary<int, int> _sealedCardNumDict = new Dictionary<int, int>();

		public int EntryId { get; private set; }
		public int SelectedClassId { get; private set; }
		public int? DeckCardNumMax { get; private set; }
		public bool? IsRetired { get; private set; }
		public bool IsDeckCompleted { get; private set; }
		public int WinCount { get; private set; }
		public int LoseCount { get; private set; }
		public DeckData DeckData { get; private set; }
		public List<CardPack> GachaCardList { get; private set; }
		public List<ReceivedReward> GachaSupplyList { get; private set; }
		public List<ReceivedReward> RewardList { get; private set; }
		public List<int> RewardCardCandidateList { get; private set; }

		/// <summary>
		/// 持っているシールドカード (シールドカードIDの昇順、持っている枚数だけ)
		/// </summary>
		public List<int> SortedOwnSealedCardList
		{
			get { return _sealedCardInfoDict.Keys.OrderBy(id => id).SelectMany(id => Enumerable.Repeat(id, _sealedCardNumDict[id])).ToList(); }
		}

		public SealedData()
		{
			DeckData = new DeckData(Format.Sealed, false);
			RewardList = new List<ReceivedReward>();
			RewardCardCandidateList = new List<int>();
		}

		/// <summary>
		/// カードIDをシールドカードIDにする
		/// </summary>
		public static int ConvertToSealedCardId(int cardId, bool isPhantom)
		{
			return cardId + SEALED_CARD_ID_OFFSET + (isPhantom ? PHANTOM_CARD_ID_OFFSET : 0);
		}

		/// <summary>
		/// Null for an id not in the sealed pool.
		/// </summary>
		public SealedCardInfo GetSealedCardInfo(int sealedCardId)
		{
			SealedCardInfo info;
			return _sealedCardInfoDict.TryGetValue(sealedCardId, out info) ? info : null;
		}

		/// <summary>
		/// entry_info: entry_id, deck_card_num_max, is_retired
		/// </summary>
		public void SetEntryInfo(JsonData data)
		{
			if (!data.Keys.Contains("entry_info"))
			{
				return;
			}
			var entry = data["entry_info"];
			EntryId = entry["entry_id"].ToInt();
			DeckCardNumMax = entry["deck_card_num_max"].ToInt();
			IsRetired = entry.Keys.Contains("is_retired") && entry["is_retired"].ToBoolean();
		}

		/// <summary>
		/// class_info: class_id (0 は未選択)
		/// </summary>
		public void SetClassInfo(JsonData data)
		{
			if (data.Keys.Contains("class_info"))
			{
				SetSelectedClassId(data["class_info"]["class_id"].ToInt());
			}
		}

		public void SetSelectedClassId(int classId)
		{
			SelectedClassId = classId;
			DeckData.SetDeckClassID(classId);
		}

		/// <summary>
		/// sealed_card_list: { card_id, is_phantom, number } の配列と、deck_card_list (シールドカードID).
		/// With isReset the pool is rebuilt; otherwise only the deck is updated.
		/// </summary>
		public void SetSealedCardInfo(JsonData data, bool isReset)
		{
			var keys = data.Keys;
			if (isReset && keys.Contains("sealed_card_list"))
			{
				_sealedCardInfoDict.Clear();
				_sealedCardNumDict.Clear();
				var cards = data["sealed_card_list"];
				for (int i = 0; i < cards.Count; i++)
				{
					var info = new SealedCardInfo(cards[i]["card_id"].ToInt(), cards[i]["is_phantom"].ToBoolean());
					_sealedCardInfoDict[ConvertToSealedCardId(info.OriginalCardId, info.IsPhantom)] = info;
					_sealedCardNumDict[ConvertToSealedCardId(info.OriginalCardId, info.IsPhantom)] = cards[i]["number"].ToInt();
				}
			}
			if (keys.Contains("deck_card_list"))
			{
				var deckCards = data["deck_card_list"];
				var list = new List<int>(deckCards.Count);
				for (int i = 0; i < deckCards.Count; i++)
				{
					list.Add(deckCards[i].ToInt());
				}
				DeckData.SetCardIdList(list);
			}
		}

		/// <summary>
		/// is_deck_completed
		/// </summary>
		public void SetDeckCompleted(JsonData data)
		{
			if (data.Keys.Contains("is_deck_completed"))
			{
				IsDeckCompleted = data["is_deck_completed"].ToBoolean();
				DeckData.SetDeckIsComplete(IsDeckCompleted);
			}
		}

		/// <summary>
		/// battle_result: win_count, lose_count
		/// </summary>
		public void SetBattleResultInfo(JsonData data)
		{
			if (data.Keys.Contains("battle_result"))
			{
				WinCount = data["battle_result"]["win_count"].ToInt();
				LoseCount = data["battle_result"]["lose_count"].ToInt();
			}
		}

		/// <summary>
		/// gacha_card_list: 開けたパックのカード { card_id, base_card_id, rarity }
		/// </summary>
		public void SetGachaCardInfo(JsonData data)
		{
			GachaCardList = null;
			if (!data.Keys.Contains("gacha_card_list"))
			{
				return;
			}
			GachaCardList = new List<CardPack>();
			var cards = data["gacha_card_list"];
			for (int i = 0; i < cards.Count; i++)
			{
				var card = new CardPack();
				card.card_id = cards[i]["card_id"].ToInt();
				card.base_card_id = cards[i].Keys.Contains("base_card_id") ? cards[i]["base_card_id"].ToInt() : card.card_id;
				card.rarity = cards[i]["rarity"].ToInt();
				GachaCardList.Add(card);
			}
		}

		/// <summary>
		/// gacha_supply_list: パックと一緒に受け取った物
		/// </summary>
		public void SetGachaSupplyInfo(JsonData data)
		{
			GachaSupplyList = data.Keys.Contains("gacha_supply_list") ? ReadRewards(data["gacha_supply_list"]) : null;
		}

		public void SetRetired(bool isRetired)
		{
			IsRetired = isRetired;
		}

		/// <summary>
		/// reward_card_candidate_list: 報酬で選べるカード
		/// </summary>
		public void SetRewardCardCandidates(JsonData data)
		{
			RewardCardCandidateList = new List<int>();
			if (data.Keys.Contains("reward_card_candidate_list"))
			{
				var cards = data["reward_card_candidate_list"];
				for (int i = 0; i < cards.Count; i++)
				{
					RewardCardCandidateList.Add(cards[i].ToInt());
				}
			}
		}

		/// <summary>
		/// rewards: 終了時の報酬
		/// </summary>
		public void SetRewardInfo(JsonData data)
		{
			RewardList = data.Keys.Contains("rewards") ? ReadRewards(data["rewards"]) : new List<ReceivedReward>();
		}

		/// <summary>
		/// reward_list の分だけ所持数を増やす
		/// </summary>
		public void UpdateHaveUserGoodsNum(JsonData data)
		{
			if (data.Keys.Contains("reward_list"))
			{
				PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(data["reward_list"]);
			}
		}

		private static List<ReceivedReward> ReadRewards(JsonData rewards)
		{
			var list = new List<ReceivedReward>();
			for (int i = 0; i < rewards.Count; i++)
			{
				list.Add(new ReceivedReward(rewards[i]));
			}
			return list;
		}
	}
}
