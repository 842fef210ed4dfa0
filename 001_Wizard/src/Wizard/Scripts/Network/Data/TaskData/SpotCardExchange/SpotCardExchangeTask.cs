/*
 * Asks the server to exchange spot points for one card. SetParameter must be called first to build
 * the card_id and exchange_point payload. On a Normal result, Parse hands data.reward_list to
 * PlayerStaticData to update owned goods counts.
 */
using System;
using Type = ApiType.Type;

namespace Wizard.Scripts.Network.Data.TaskData.SpotCardExchange
{
    /// <summary>
    /// スポットポイントでカードを交換するTask.
    /// </summary>
    public class SpotCardExchangeTask : BaseTask
    {
        public SpotCardExchangeTask()
        {
            type = Type.SpotCardExchange;
        }

        /// <summary>
        /// パラメーターをセットする．
        /// </summary>
        public void SetParameter(int cardId, int exchangePoint)
        {
            var temp = new SpotCardExchangeTaskParam();
            temp.card_id = cardId;
            temp.exchange_point = exchangePoint;
            Params = temp;
        }

        /// <summary>
        /// <see cref="BaseTask.Parse"/>
        /// </summary>
        protected override int Parse()
        {
            var ret = base.Parse();
            if (ret != ResultNo.Normal)
            {
                return ret;
            }

            // Only the reward list is applied here. The spot point balance is not refreshed,
            // unlike in SpotCardExchangeInfoTask, which sets UserSpotCardPointCount.
            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);
            return ret;
        }


        public class SpotCardExchangeTaskParam : BaseParam
        {
            public int card_id;
            public int exchange_point;
        }
    }
}
