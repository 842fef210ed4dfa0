/*
 * Buys a sleeve product. SetParameter fills SleeveBuyTaskParam with the series id, product id and
 * sales type. On a Normal result, Parse applies data.reward_list to the player's owned goods
 * counts.
 */
using System;
using Type = ApiType.Type;

namespace Wizard
{
    public class SleeveBuyTask : BaseTask
    {
        public SleeveBuyTask()
        {
            type = Type.SleeveBuy;
        }

        public void SetParameter(int series_id, int productId, ShopCommonUtility.SalesType sales_type)
        {
            var temp = new SleeveBuyTaskParam();
            temp.series_id = series_id;
            temp.product_id = productId;
            // The SalesType enum is sent as its underlying integer, so renumbering the enum
            // changes what the server receives.
            temp.sales_type = (int)sales_type;
            Params = temp;
        }

        protected override int Parse()
        {
            var ret = base.Parse();

            if (ret != ResultNo.Normal)
            {
                return ret;
            }

            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);

            return ret;
        }


        public class SleeveBuyTaskParam : BaseParam
        {
            public int series_id;
            public int product_id;
            public int sales_type;

        }
    }
}
