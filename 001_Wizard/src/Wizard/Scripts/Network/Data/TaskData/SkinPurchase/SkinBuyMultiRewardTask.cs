/*
 * Requests the reward for a skin series and, after a successful parse, updates the player's owned
 * goods counts from the response's reward_list.
 */
using System;
using Cute;
using static Cute.Toolbox;
using LitJson;
using UnityEngine;

namespace Wizard.Scripts.Network.Data.TaskData.SkinPurchase
{
    public class SkinBuyMultiRewardTask : BaseTask
	{
		public SkinBuyMultiRewardTask()
		{
			type = ApiType.Type.SkinBuyMultiReward;
		}

		/// <summary>
		/// Only series_id is assigned; sales_type keeps its default of 0.
		/// </summary>
		public void SetParameter(int series_id)
		{
            var param = new SkinBuyMultiRewardTaskParam();
            param.series_id = series_id;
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
		
		public class SkinBuyMultiRewardTaskParam : BaseParam
		{
			public int series_id;      // シリーズID
			public int sales_type;		// 値段種別
		}
	}
}
