/*
 * Starts rank matching for the current format and prepares the shared matching data. It then
 * records or clears the winner reward info, depending on the optional discovered_reward object.
 */
using System; using System.IO; using System.Text; using System.Collections; using System.Collections.Generic; using System.Text.RegularExpressions; using System.Reflection;
using UnityEngine;
using LitJson;

using Cute;

namespace Wizard
{
	/// <summary>
	/// ランクマッチ対戦開始用タスク
	/// </summary>
    public class RankBattleDoMatchingTask : DoMatchingBase
	{
        public RankBattleDoMatchingTask()
        {
			type = (Data.CurrentFormat == Format.Rotation) ? ApiType.Type.RankBattleDoMatchingRotation : ApiType.Type.RankBattleDoMatchingUnlimited;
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
            
            // ランクマッチ勝利報酬の情報を取得
            const string DATA = "data";
            const string DISCOVERED_REWAED = "discovered_reward"; 
			const string GRADE_ID = "grade_id"; 
			const string REWARD_MESSAGE = "reward_message";

            if(ResponseData[DATA].Keys.Contains(DISCOVERED_REWAED))
            {    // 勝利報酬がある場合
    			// If discovered_reward exists but lacks grade_id, neither branch runs and earlier
    			// reward info stays unchanged.
    			if (ResponseData[DATA][DISCOVERED_REWAED].Keys.Contains(GRADE_ID))
    			{
    				var gradeId = ResponseData[DATA][DISCOVERED_REWAED][GRADE_ID];
    				// reward_message is read without a key check, so it is expected to accompany
    				// grade_id.
    				var text = ResponseData[DATA][DISCOVERED_REWAED][REWARD_MESSAGE];
    
    				Data.DoMatchingDetail.data.SetWinnerRewardInfo(gradeId.ToInt(), text.ToString());
    			}
            }
            else
    			{
    				// ランクマッチをしていない、もしくは勝利してもランク戦賞金が開催されていない
    				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.BATTLE_WINNER_REWARD_GRADE, 0);
    				// Without discovered_reward, the saved grade is reset to 0 and the message to
    				// empty. Both are reset in preferences and in the matching detail.
    				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.BATTLE_WINNER_REWARD_STRING, string.Empty);
    
    				Data.DoMatchingDetail.data.ClearWinnerRewardInfo();
    			}

			return result;
		}
    }
}
