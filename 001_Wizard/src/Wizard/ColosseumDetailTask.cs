/*
 * Parses the colosseum detail response into the shared ArenaColosseum object held by
 * Data.ArenaData. That covers the rule format, the overall period text, the announcement number,
 * the per-stage round details and optional BP totals. Stages are read from the keys "1" to "3",
 * and their rounds are written one after another into DetailData through a single running index.
 * As the final step, the user's own status block goes to
 * ColosseumEntryInfoTask.SetColosseumOwnStatus.
 */
using LitJson;
using System;

namespace Wizard
{
	/// <summary>
	/// コロシアム詳細
	/// </summary>
	public class ColosseumDetailTask : BaseTask
	{
		public ColosseumDetailTask()
		{
			type = ApiType.Type.ColosseumDetail;
		}

		protected override int Parse()
		{
			int status = base.Parse();
			// Any status other than 1 returns here, before the shared colosseum data is touched.
			if( status != 1 ) return status;

			var json = ResponseData["data"];
			var colosseumStatus = json["colosseum_status"];
			var colosseumInfo = json["colosseum_info"];

			// コロシアムデータを参照所得
			ArenaColosseum colosseumData = Data.ArenaData.ColosseumData;

			// フォーマットのセット
			colosseumData.ApiRuleParseAndSet(colosseumInfo["format"].ToInt());

			// コロシアム期間所得
			string strStart = ConvertTime.ToLocal(DateTime.Parse(colosseumInfo["start_time"].ToString()), ConvertTime.FORMAT.TIME_DATE_LONG);
			// The overall period uses the server time strings converted to local time in the long
			// date format.
			string strEnd = ConvertTime.ToLocal(DateTime.Parse(colosseumInfo["end_time"].ToString()), ConvertTime.FORMAT.TIME_DATE_LONG);

			//テキストセット
			colosseumData.ColosseumTimeText = Data.SystemText.Get("Colosseum_0033", new string[] { strStart, strEnd });

			// お知らせ番号
			colosseumData.AnnounceNo = colosseumInfo["announce_id"].ToString();

			// 勝ち残り人数
			colosseumData.FinalRoundEliminateCount = colosseumInfo["final_round_eliminate_count"].ToInt();

			// tmpIndex keeps counting across all three stages. If stage 1 has 2 rounds and stage 2
			// has 1, stage 2's round lands in DetailData[2], so DetailData must have room for the
			// total round count.
			var tmpIndex = 0;
			// If no stage reports is_now_round, the focus stage stays Max. If several stages
			// report it, the last one wins.
			colosseumData.FocusStageNo = ArenaColosseum.eStageNo.Max;
			for ( int i = 1; i <= 3; i++ )
			{
				// 解析
				JsonData stage = json[i.ToString()];
				//期間を作る
				strStart = ConvertTime.ToLocal(DateTime.Parse(stage["start_time"].ToString()), ConvertTime.FORMAT.TIME_DATE_SHORT);
				// Stage periods use the short date format, and every round in that stage shares
				// the same start and end texts.
				strEnd = ConvertTime.ToLocal(DateTime.Parse(stage["end_time"].ToString()), ConvertTime.FORMAT.TIME_DATE_SHORT);

				if( stage["is_now_round"].ToBoolean() )
				{
					colosseumData.FocusStageNo = (ArenaColosseum.eStageNo)i;
				}

				var roundData = stage["round_detail"];
				for( int r = 0; r < roundData.Count; r++ )
				{
					colosseumData.DetailData[tmpIndex].RoundTimeText = Data.SystemText.Get("Colosseum_0033", new string[] { strStart, strEnd });

					// 解放時間
					colosseumData.DetailData[tmpIndex].RoundTimeStartText = Data.SystemText.Get("Colosseum_0106", new string[] { strStart });
					colosseumData.DetailData[tmpIndex].RoundTimeEndText = Data.SystemText.Get("Colosseum_0107", new string[] { strEnd });

					colosseumData.DetailData[tmpIndex].GroupName = roundData[r]["group"].ToString();

					// 最大対戦部数
					colosseumData.DetailData[tmpIndex].MaxBattleNum = roundData[r]["max_battle_count"].ToInt();
					// 勝ち抜き人数
					colosseumData.DetailData[tmpIndex].BreakThroughNum = roundData[r]["breakthrough_number"].ToInt();
					// 最大グループ出場者
					colosseumData.DetailData[tmpIndex].MaxEntryNum = roundData[r]["entry_number"].ToInt();
					//現状の暫定処理
					if( colosseumData.DetailData[tmpIndex].GroupName == string.Empty )
					{
						// An empty group name from the server is replaced with a system text.
						colosseumData.DetailData[tmpIndex].GroupName = Data.SystemText.Get( "Colosseum_0079" );/*一般*/
					}
					tmpIndex++;
				}

			}

			// 総BPが存在する場合のみ
			if( colosseumInfo.Keys.Contains( "max_total_bp" ) )
			{
				// Both BP totals are set only when the max_total_bp key exists. Otherwise the
				// earlier values are kept.
				colosseumData.TotalBp = colosseumInfo["colosseum_total_bp"].ToInt();
				colosseumData.TotalBpMax = colosseumInfo["max_total_bp"].ToInt();
			}

			ColosseumEntryInfoTask.SetColosseumOwnStatus( colosseumStatus );

			return status;
		}
	}
}
