/*
 * Sends a pack-open request for a gacha and turns the answer into a PackOpenDetail kept in
 * Data.PackOpen.data. The constructor picks the tutorial or normal API type and keeps the pack
 * config, SetParameter fills the request, and Parse runs on the answer. Owned card counts change
 * only when the base parse reports a normal result.
 */
using System.Collections.Generic;
using LitJson;
using ArenaReward = Wizard.Scripts.Network.Data.TaskData.Arena.Reward;

namespace Wizard
{
	/// <summary>
	/// Opens packs of a gacha. The cards drawn, each with the sleeve of its pack (the special
	/// sleeve for a special card), and the rewards become the pack open result; the cards drawn
	/// are added to the cards owned.
	/// </summary>
	public class PackOpenTask : BaseTask
	{
		private readonly PackConfig _packConfig;

		public PackOpenTask(bool isTutorial, PackConfig packConfig)
		{
			type = isTutorial ? ApiType.Type.PackOpenTutorial : ApiType.Type.PackOpen;
			_packConfig = packConfig;
		}

		public void SetParameter(int parentGachaId, int gachaId, int gachaType, int packNum)
		{
			var param = new PackOpenTaskParam();
			param.parent_gacha_id = parentGachaId;
			param.gacha_id = gachaId;
			param.gacha_type = gachaType;
			param.pack_num = packNum;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ResultNo.Normal)
			{
				return result;
			}

			JsonData data = ResponseData["data"];
			var packList = new List<CardPack>();
			JsonData cards = data["pack_list"];
			var dataMgr = GameMgr.GetIns().GetDataMgr();
			var ownCards = dataMgr.ClonePossessionCardDictionary(false);
			for (int i = 0; i < cards.Count; i++)
			{
				var card = new CardPack();
				card.card_id = cards[i]["card_id"].ToInt();
				card.base_card_id = cards[i]["base_card_id"].ToInt();
				card.rarity = cards[i]["rarity"].ToInt();
				// A card without the is_special_card key counts as normal and gets the pack's
				// ordinary sleeve.
				card.IsSpecialCard = cards[i].Keys.Contains("is_special_card") && cards[i]["is_special_card"].ToBoolean();
				card.SleeveId = card.IsSpecialCard ? _packConfig._special_sleeve_id : _packConfig._sleeve_id;
				packList.Add(card);
				int owned;
				// TryGetValue leaves owned at 0 for a card not yet owned, so its first copy stores
				// 1. A card drawn twice in one open that was already owned 3 times ends at 5.
				ownCards.TryGetValue(card.card_id, out owned);
				ownCards[card.card_id] = owned + 1;
			}
			dataMgr.SetUserOwnCardData(ownCards);

			var rewardList = new List<ArenaReward>();
			if (data.Keys.Contains("reward_list"))
			{
				for (int i = 0; i < data["reward_list"].Count; i++)
				{
					rewardList.Add(new ArenaReward(data["reward_list"][i]));
				}
			}

			Data.PackOpen.data = new PackOpenDetail { pack_list = packList, reward_list = rewardList };
			return result;
		}

		public class PackOpenTaskParam : BaseParam
		{
			public int parent_gacha_id;
			public int gacha_id;
			public int gacha_type;
			public int pack_num;
		}
	}
}
