/*
 * Starts colosseum matching. The API type depends on IsRankMatching at construction, and
 * SetParameter forces need_init to 0 in that mode. Parse prepares the shared matching data. If the
 * server reports the opponent in a rank match, it also sets IsRankMatching, which later colosseum
 * tasks read when picking their API type.
 */
using System; using System.IO; using System.Text; using System.Collections; using System.Collections.Generic; using System.Text.RegularExpressions; using System.Reflection;
using UnityEngine;
using LitJson;

using Cute;

namespace Wizard
{
	public class ColosseumDoMatchingTask : DoMatchingBase
	{
		public ColosseumDoMatchingTask() : base()
		{
            if (!Data.ArenaData.ColosseumData.IsRankMatching)
            {
                type = ApiType.Type.ColosseumDoMatching;
            }
            else
	        {   // ランクマからの呼び出し
                type = ApiType.Type.ColosseumDoMatchingRankMatch;
            }
        }

        /// <summary>
        /// ランクマからの呼び出し時は初期化を要求しない
        /// </summary>
        public override void SetParameter(int deck_no, int need_init, int log)
        {
            if (Data.ArenaData.ColosseumData.IsRankMatching)
            {   // ポイントマッチ系戦闘はCCスキップを要求
                // Any need_init from the caller is overridden, so 1 becomes 0 before the base
                // builds the parameters.
                need_init = 0;
            }
            base.SetParameter(deck_no, need_init, log);
        }

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != 1)
			{
				return result;
			}

            // 対戦準備（データセット・データ送信準備）
            SettingDoMatchingData();

            // 対戦相手がランクマッチだった場合はフラグを立てる（バトル中は変更不可）
            if (Data.DoMatchingDetail.data.matchingState == DoMatchingDetail.BATTLE_STATE.IN_RANKMATCH)
            {
                // The flag is only set here, never cleared.
                Data.ArenaData.ColosseumData.IsRankMatching = true;
            }

            return result;
        }
	}
}
