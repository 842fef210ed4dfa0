/*
 * Completes the reward claim for a two-pick run. On success it writes the rewards into the
 * existing TwoPickInfo and updates the player's goods counts from reward_list.
 */
using System; using System.IO; using System.Text; using System.Collections; using System.Collections.Generic; using System.Text.RegularExpressions; using System.Reflection;
using UnityEngine;
using LitJson;

using Wizard;

namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
	/// <summary>
	/// 2pickの報酬受取完了
	/// </summary>
	public class FinishTask : BaseTask
	{
		public FinishTask()
		{
			type = ApiType.Type.ArenaTwoPickFinish;
		}

		public void SetParameter()
		{
			var param = new FinishTaskParam();
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != 1)
			{
				return result;
			}

			JsonData data = ResponseData["data"];

			// rewards and reward_list are separate keys: one feeds the two-pick reward list, the
			// other the owned goods counts.
			Wizard.Data.TwoPickInfo.SetEntryRewardList(data["rewards"]);
			
			PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);
			
			return result;
		}
		
		public class FinishTaskParam : BaseParam
		{
		}
	}
}
