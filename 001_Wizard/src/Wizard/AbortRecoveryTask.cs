/*
 * Requests battle recovery info on the abort path and, when the response's data object is
 * non-empty, stores it as the shared BattleRecoveryInfo.
 */
using System; using System.IO; using System.Text; using System.Collections; using System.Collections.Generic; using System.Text.RegularExpressions; using System.Reflection;
using UnityEngine;
using LitJson;

using Cute;


namespace Wizard
{
    public class AbortRecoveryTask : BaseTask
    {
		public AbortRecoveryTask()
		{
			type = ApiType.Type.AbortRecovery;
		}

		public void SetParameter()
		{
			var param = new AbortRecoveryTaskParam();
			Params = param;
		}

		protected override int Parse()
		{
			var result = base.Parse();
			// Any result other than 1 is returned unchanged without reading the response.
			if (result != 1)
			{
				return result;
			}

			JsonData data = ResponseData["data"];
			// With an empty data object the previous BattleRecoveryInfo stays in place.
			if(data.Count > 0)
			{
				Data.BattleRecoveryInfo = new BattleRecoveryInfo(data);
			}

			return result;
		}

		public class AbortRecoveryTaskParam : BaseParam
		{}
    }
}
