/*
 * Sends the rank-battle finish request for the current format. It turns the response into the
 * change in battle and master points and reloads rank textures if the rank moved. It also updates
 * the per-class battle and win counts.
 */
using System; using System.IO; using System.Text; using System.Collections; using System.Collections.Generic; using System.Text.RegularExpressions; using System.Reflection;
using UnityEngine;
using LitJson;

using Cute;

namespace Wizard
{
	public class RankBattleFinishTask : FinishTaskBase
	{
		/// <summary>
		/// RankBattleFinishParam.
		/// </summary>
		public class RankBattleFinishParam : BattleFinishParam
		{
		}

		public RankBattleFinishTask():base()
		{
			type = (Data.CurrentFormat == Format.Rotation) ? ApiType.Type.RankMatchFinishRotation : ApiType.Type.RankMatchFinishUnlimited;
		}

		/// <summary>
		/// Parse.
		/// </summary>
		override protected int Parse()
		{
			int result = base.Parse();

			if (IsEffectiveErrorCode(result))
			{
				return result;
			}

			if (!IsResponseDataExist(ResponseData)) return result;

			Data.RankMatchFinish.data = new RankMatchFinishDetail();
			//　諸々の計算処理をしなければ値が未設定状態になってしまうためここでinit
			Data.RankMatchFinish.data.before_battle_point = 0;
			Data.RankMatchFinish.data.battle_point = 0;
			Data.RankMatchFinish.data.before_master_point = 0;
			Data.RankMatchFinish.data.master_point = 0;
			Data.RankMatchFinish.data.class_chara_experience = 0;
			Data.RankMatchFinish.data.class_chara_level = 0;
			Data.RankMatchFinish.data.successive_win_number = 0;
			Data.RankMatchFinish.data.successive_win_bonus = 0;
			// 昇格試験情報を予めクリアする
			Data.Load.data.user_rank[(int)Data.CurrentFormat].user_promotion_match = new UserPromotionMatch();

			new BattleFinishResponsProcessing().Processing(ResponseData, Data.RankMatchFinish.data);

			// The stored points are subtracted to give the change, so an after value of 1200 and a
			// stored 1000 give 200. This is a change only while PlayerStaticData still holds the
			// pre-battle value.
			Data.RankMatchFinish.data.battle_point = Data.RankMatchFinish.data.after_battle_point - PlayerStaticData.UserBattlePointCurrentFormat();
			Data.RankMatchFinish.data.master_point = Data.RankMatchFinish.data.after_master_point - PlayerStaticData.UserMasterPointCurrentFormat();

			var beforeRank = PlayerStaticData.UserRankCurrentFormat();
			if ( beforeRank != Data.RankMatchFinish.data.user_rank ){
				// Ranks are formatted to two digits, so 7 becomes "07".
				PlayerStaticData.ReLoadUserRankTexture(beforeRank.ToString("00"), Data.RankMatchFinish.data.user_rank.ToString("00"),Data.CurrentFormat);
			}
			ClassCharaPrm classPrm = GameMgr.GetIns().GetDataMgr().GetClassPrm(classId);
			// The battle count rises on every parse that gets this far; the win count rises only
			// when the result is WIN.
			classPrm.AddClassCharaBattleCount();	// クラス対戦数加算

			if(Data.RankMatchFinish.data.battleResult == BattleMgrBase.BATTLE_RESULT_TYPE.WIN) {
				classPrm.AddClassCharaWin();	// クラス勝利数加算
			}

			return result;
		}
	}
}
