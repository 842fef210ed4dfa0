/*
 * Buys one item purchase entry by purchase_id, sending rest with it. On success it applies the
 * reply's reward_list to the player's held goods through PlayerStaticData.
 */
using System;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.ItemPurchase
{
    public class ItemPurchaseBuyTask : BaseTask
    {
        public class ItemPurchaseBuyTaskParam : BaseParam
        {
            public int purchase_id;
            public int rest;
        }

        public ItemPurchaseBuyTask()
        {
            this.type = ApiType.Type.ItemPurchaseBuy;
        }

        public void SetParameter(int purchaseId, int rest)
        {
            ItemPurchaseBuyTaskParam param = new ItemPurchaseBuyTaskParam();

            param.purchase_id = purchaseId;
            param.rest = rest;

            this.Params = param;
        }

        protected override int Parse()
        {
            var ret = base.Parse();

            if (ret != RESULT_OK)
            {
                return ret;
            }

            var dataResponse = ResponseData["data"];

            // Goods counts are updated only after a successful base result; nothing from the reply
            // is kept on the task itself.
            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(dataResponse["reward_list"]);

            return ret;
        }
    }
}
