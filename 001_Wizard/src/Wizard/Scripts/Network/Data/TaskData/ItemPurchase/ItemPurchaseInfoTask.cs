/*
 * Loads the item purchase list into the shared Wizard.Data.ItemPurchaseInfo and refreshes the
 * player's card pack ticket counts. Parse clears the list, then turns each item_purchase_info
 * entry into an ItemPurchaseData with the goods it gives and the goods it costs, a display name
 * and a texture name. No SetParameter is defined here.
 */
using static Wizard.ItemPurchase;
using System;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.ItemPurchase
{
    public class ItemPurchaseInfoTask : BaseTask
    {
        public ItemPurchaseInfoTask()
        {
            this.type = ApiType.Type.ItemPurchaseInfo;
        }

        protected override int Parse()
        {
            var ret = base.Parse();

            if (ret != RESULT_OK)
            {
                return ret;
            }

            // Cleared only after a successful base result, so a failed call keeps the previous
            // list.
            Wizard.Data.ItemPurchaseInfo.itemPurchaseList.Clear();

            var dataResponse = ResponseData["data"]["item_purchase_info"];

            for (int i = 0; i < dataResponse.Count; i++)
            {
                var rest = dataResponse[i]["rest"].ToInt();
                var isMonthryReset = dataResponse[i]["is_monthly_reset"].ToInt();
                ItemPurchaseData itemData = new ItemPurchaseData();

                itemData.purchase_id = dataResponse[i]["purchase_id"].ToInt();
                itemData.purchase_item_type = (UserGoods.Type)dataResponse[i]["purchase_item_type"].ToInt();
                itemData.PurchaseUserGoodsId = dataResponse[i]["purchase_item_id"].ToLong();
                itemData.purchase_item_num = dataResponse[i]["purchase_item_num"].ToInt();
                itemData.purchase_name = dataResponse[i]["purchase_name"].ToString();

                // An empty purchase_name is rebuilt locally by passing the goods name and
                // purchase_item_num, in that order, to the Shop_0132 system text.
                if (string.IsNullOrEmpty(itemData.purchase_name))
                {
                    // サーバーから取れてない時はクライアント側で作る
                    var goodsName = UserGoods.getUserGoodsName(itemData.purchase_item_type, itemData.PurchaseUserGoodsId);
                    itemData.purchase_name = Wizard.Data.SystemText.Get("Shop_0132", new string[] { goodsName.ToString(), itemData.purchase_item_num.ToString() });
                }

                itemData.require_item_type = (UserGoods.Type)dataResponse[i]["require_item_type"].ToInt();
                itemData.RequireUserGoodsId = dataResponse[i]["require_item_id"].ToLong();
                itemData.require_item_num = dataResponse[i]["require_item_num"].ToInt();

                // Any nonzero is_monthly_reset counts as true.
                itemData.isMonthryReset = isMonthryReset == 0 ? false : true;
                itemData.rest = rest;

                // Item goods take the thumbnail of the first master Item whose UserGoodsId matches
                // PurchaseUserGoodsId; every other goods type gets its image name from UserGoods.
                if (itemData.purchase_item_type == UserGoods.Type.Item)
                {
                    itemData.textureName = Wizard.Data.Master.ItemList.Find(
                        (Item data) =>
                        {
                            return data.UserGoodsId == itemData.PurchaseUserGoodsId;
                        }).thumbnail;
                }
                else
                {
                    itemData.textureName = UserGoods.GetUserGoodsImageName(itemData.purchase_item_type, itemData.PurchaseUserGoodsId);
                }

                // リストに格納
                Wizard.Data.ItemPurchaseInfo.itemPurchaseList.Add(itemData);
            }

            // Ticket counts are pushed into PlayerStaticData by item_id and are not stored in the
            // purchase list.
            var items = ResponseData["data"]["user_card_pack_ticket_list"];
            for (int i = 0; i < items.Count; i++)
            {
                var item_id = items[i]["item_id"].ToInt();
                var number = items[i]["number"].ToInt();
                PlayerStaticData.UpdateItemNum(item_id, number);
            }

            return ret;
        }
    }
}
