/*
 * Holds one exchangeable spot card parsed from a server JSON entry, using a pack ID supplied by
 * the caller, and builds its display text.
 */
using LitJson;

namespace Wizard
{
    public class SpotCardExchangeInfo
    {
        public SpotCardExchangeInfo(JsonData data, int packId)
        {
            CardId = data["card_id"].ToInt();
            Class = (CardBasePrm.ClanType)data["class"].ToInt();
            PackId = packId;
            IsExchanged = data["is_exchanged"].ToBoolean();
            ExchangePoint = data["exchange_point"].ToInt();
            // Not read from the JSON; it supplies the count shown by GetExchangeCardText.
            ExchangeNum = 1; // このスポットカードでは1固定
        }

        public int CardId { get; private set; }
        public CardBasePrm.ClanType Class{ get; private set; }
        public int PackId { get; private set; }
        public bool IsExchanged { get; private set; } // 交換済みかどうか
        public int ExchangePoint { get; private set; } // 交換に必要なスポットカードポイント
        public int ExchangeNum { get; private set; } // 購入するスポットカードの数

        // 交換に必要なスポットカードのカード名を含む文字列を取得
        public string GetExchangeCardText()
        {
            // The name is looked up as SpotCard goods by CardId and inserted with the count into
            // Shop_0150.
            string cardName = UserGoods.getUserGoodsName(UserGoods.Type.SpotCard, CardId);
            return Data.SystemText.Get("Shop_0150", new string[] { cardName, ExchangeNum.ToString() });
        }
    }
}
