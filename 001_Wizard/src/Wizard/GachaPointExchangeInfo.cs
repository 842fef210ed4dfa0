/*
 * Holds one exchangeable card entry parsed from the server response: the card ID, its class, the
 * bonus rewards, and whether those rewards were already received. GetExchangeCardText gives the
 * display text for the card, and HasSkinReward tells whether any bonus is a skin.
 */
using System.Collections.Generic;
using LitJson;
using Wizard.Scripts.Network.Data.TaskData.Arena;


namespace Wizard
{
    using Reward = Wizard.Scripts.Network.Data.TaskData.Arena.Reward;
    // ガチャポイント交換情報の格納
    public class GachaPointExchangeInfo
    {
        public GachaPointExchangeInfo(JsonData data, string cardIdKey, CardBasePrm.ClanType classType)
        {
            // The card ID arrives as the JSON key string. A non-numeric key makes int.Parse throw
            // a FormatException.
            CardId = int.Parse(cardIdKey);
            Class = classType;
            JsonData tempData = data["reward_list"];
            int tempCount = tempData.Count;
            RewardList = new List<Reward>();
            // Every element of "reward_list" becomes one Reward, in order. An empty array gives an
            // empty, non-null list.
            for (int i = 0; i < tempCount; i++)
            {
                RewardList.Add(new Reward(tempData[i]));
            }
            IsReceived = data["is_received"].ToBoolean();
            // 交換枚数は1枚
            ExchangeNum = 1;
        }

        public int CardId { get; private set; }
        public CardBasePrm.ClanType Class { get; private set; }
        public List<Reward> RewardList { get; private set; }
        public bool IsReceived { get; private set; }
        public int ExchangeNum { get; private set; }

        // 交換するカードが文字列になったものを取得
        public string GetExchangeCardText()
        {
            var exchangeCardName = UserGoods.getUserGoodsName(UserGoods.Type.Card, CardId);
            // Shop_0150 is filled with the card's name and the exchange count, which is always 1.
            return Data.SystemText.Get("Shop_0150", exchangeCardName, ExchangeNum.ToString());
        }

        // 獲得する報酬がスキンであるか
        public bool HasSkinReward()
        {
            // Returns true as soon as any reward is a skin. An empty list gives false.
            for (int i = 0; i < RewardList.Count; i++)
            {
                if (RewardList[i].UserGoodsData.GoodsType == UserGoods.Type.Skin)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
