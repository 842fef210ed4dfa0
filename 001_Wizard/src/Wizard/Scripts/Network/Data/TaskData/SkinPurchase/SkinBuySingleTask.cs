/*
 * Buys one skin product at a chosen sales type; a successful parse updates owned goods counts from
 * reward_list, and a failed one changes nothing.
 */
using System;
using Cute;
using static Cute.Toolbox;
using LitJson;
using UnityEngine;

namespace Wizard.Scripts.Network.Data.TaskData.SkinPurchase
{
    public class SkinBuySingleTask : BaseTask
	{
		public SkinBuySingleTask()
		{
			type = ApiType.Type.SkinBuySingle;
		}

		public void SetParameter(int productId, ShopCommonUtility.SalesType sales_type)
		{
            var param = new SkinBuySingleTaskParam();
            param.product_id = productId;
            param.sales_type = (int)sales_type;
            Params = param;
        }
        
		protected override int Parse()
		{
			int result = base.Parse();
			if (result != (int)eResult.SUCCESS) {
				return result;
			}
 			// Runs only after the base parse has returned SUCCESS.
 			PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);
            return result;
		}
		
		public class SkinBuySingleTaskParam : BaseParam
		{
			public int product_id;      // 商品ID
			public int sales_type;		// 値段種別
		}
	}
}
