/*
 * Buys a whole skin series at a chosen sales type and, after a successful parse, updates the
 * player's owned goods counts from reward_list.
 */
using System;
using Cute;
using static Cute.Toolbox;
using LitJson;
using UnityEngine;

namespace Wizard.Scripts.Network.Data.TaskData.SkinPurchase
{
    public class SkinBuyMultiTask : BaseTask
	{
		public SkinBuyMultiTask()
		{
			type = ApiType.Type.SkinBuyMulti;
		}

		public void SetParameter(int series_id, ShopCommonUtility.SalesType sales_type)
		{
            var param = new SkinBuyMultiTaskParam();
            param.series_id = series_id;
            // The SalesType enum value is stored as its integer.
            param.sales_type = (int)sales_type;
            Params = param;
        }
        
		protected override int Parse()
		{
			int result = base.Parse();
			if (result != (int)eResult.SUCCESS) {
				return result;
			}
			PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);
            return result;
		}
		
		public class SkinBuyMultiTaskParam : BaseParam
		{
			public int series_id;      // シリーズID
			public int sales_type;		// 値段種別
		}
	}
}
