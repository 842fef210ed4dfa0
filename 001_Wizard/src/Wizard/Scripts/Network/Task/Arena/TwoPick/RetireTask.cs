/*
 * Retires from a two-pick run. On success it handles the response like the reward claim, storing
 * rewards in TwoPickInfo and updating owned goods from reward_list.
 */
using System; using System.IO; using System.Text; using System.Collections; using System.Collections.Generic; using System.Text.RegularExpressions; using System.Reflection;
using UnityEngine;
using LitJson;

using Wizard;

namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
	/// <summary>
	/// 2pickのリタイアタスク
	/// </summary>
	public class RetireTask : ArenaRetireTaskBase
	{
		public RetireTask()
		{
			type = ApiType.Type.ArenaTwoPickRetire;
		}

		public override void SetParameter()
		{
			var param = new RetireTaskParam();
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

			// TwoPickInfo must already exist, because it is updated in place.
			Wizard.Data.TwoPickInfo.SetEntryRewardList(data["rewards"]);
			
			PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);
			
			return result;
		}

		public class RetireTaskParam : BaseParam {}
	}
}
