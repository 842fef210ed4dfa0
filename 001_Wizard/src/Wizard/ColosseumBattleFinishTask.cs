/*
 * Sends the colosseum battle-finish request and stores its result. The API type is chosen once, in
 * the constructor, from the IsRankMatching flag that ColosseumDoMatchingTask can set, so the flag
 * must be correct before this task is created. Parse builds a fresh ColosseumBattleFinish, fills
 * its detail through the shared finish processing, then reads the result-screen effect.
 */
using System; using System.IO; using System.Text; using System.Collections; using System.Collections.Generic; using System.Text.RegularExpressions; using System.Reflection;
using UnityEngine;
using LitJson;

using Cute;

namespace Wizard
{
	public class ColosseumBattleFinishTask : FinishTaskBase
	{
		public ColosseumBattleFinishTask() : base()
		{
            if (!Data.ArenaData.ColosseumData.IsRankMatching)
            {
                type = ApiType.Type.ColosseumBattleFinish;
            }
            else
            {   // ランクマからの呼び出し
                type = ApiType.Type.ColosseumBattleFinishRankMatch;
            }
		}

		/// <summary>
		/// Parse.
		/// </summary>
		override protected int Parse()
		{
			int result = base.Parse();

			// An effective error code, or a missing response body, returns before any shared data
			// is replaced.
			if (IsEffectiveErrorCode(result))
			{
				return result;
			}

			if (!IsResponseDataExist(ResponseData)) return result;

            Data.ColosseumBattleFinish = new ColosseumBattleFinish();
            var colosseumDetail = new ColosseumBattleFinishDetail();
            Data.ColosseumBattleFinish.data = colosseumDetail;

            new BattleFinishResponsProcessing().Processing(ResponseData, colosseumDetail);
            // 結果画面の演出 (無ければ出さない)
            JsonData data = ResponseData["data"];
            // An absent result_effect maps to None, so no effect is shown.
            Data.ArenaData.ColosseumData.ResultEffect = data.Keys.Contains("result_effect") ? (ArenaColosseum.eResultEffect)data["result_effect"].ToInt() : ArenaColosseum.eResultEffect.None;

            return result;
		}
	}
}
