/*
 * Parses the colosseum top response into the shared ArenaColosseum object. It covers the entry ID
 * and retire flag, period info, the single entered deck, battle results, advance conditions and
 * reward box grades. SetColosseumInfo runs before the deck is built, so the deck is created with
 * DeckFormat as it stands after that call. The user's status block is applied last, so any Round
 * it carries replaces the now_round_id read earlier in this method.
 */
using LitJson;
using System;

namespace Wizard
{
	/// <summary>
	/// トーナメント / トップ
	/// </summary>
	public class ColosseumTopTask : BaseTask
	{
		public ColosseumTopTask()
		{
			type = ApiType.Type.ColosseumTop;
		}

		protected override int Parse()
		{
			int status = base.Parse();
			if( status != 1 ) return status;


			var tourData = Data.ArenaData.ColosseumData;

			//エントリーID格納
			JsonData entryInfo = ResponseData["data"]["entry_info"];
			tourData.DeckEntryId = entryInfo["id"].ToInt();
			// A missing is_retire key counts as not retired.
			tourData.IsRetire = entryInfo.Keys.Contains("is_retire") && entryInfo["is_retire"].ToBoolean();

			//コロシアム情報格納
			ColosseumEntryInfoTask.SetColosseumInfo(ResponseData);

			// 今回のラウンド
			tourData.Round = (ArenaColosseum.eRound)ResponseData["data"]["now_round_id"].ToInt();

			//------デッキ情報解析------
			//フォーマットはDefaultで引き渡されるが調整
			tourData.DeckList.Clear();
			// The deck list is rebuilt with exactly one deck, which is then filled from the first
			// entry of user_deck.
			tourData.DeckList.Add( new DeckData( tourData.DeckFormat, false ) );

			//渡されるパターンは一覧１つ
			JsonData data = ResponseData["data"]["user_deck"];
			tourData.DeckList[0].Initialize(data[0]);


			// Reaching the top screen marks the entry as set up, whatever the rule.
			tourData.EntryStatus = ArenaColosseum.eEntryStatus.SetUpComplete;
			//------------------------------

			//------バトル情報，戦績解析------
			// 最大対戦数
			tourData.BattleMax = ResponseData["data"]["max_battle_count"].ToInt();

			tourData.IsFinish = ResponseData["data"]["is_finish"].ToBoolean();

			//対戦結果解析
			JsonData result = ResponseData["data"]["battle_results"];
			tourData.BattleResultList.Clear();
			for( int i = 0; i < result["result_list"].Count; i++ )
			{
				// A result counts as a win only when its value is 1. For [1,0,1] the list becomes
				// true, false, true.
				bool win = ( result["result_list"][i].ToInt() == 1 ) ? true : false;
				tourData.BattleResultList.Add( win );
			}

			// 勝利数
			tourData.WinBattleNum = ResponseData["data"]["battle_results"]["win_count"].ToInt();
			//------------------------------

			//------勝ち残り条件------
			tourData.FinalRoundEliminateCount = ResponseData["data"]["final_round_eliminate_count"].ToInt();
			//勝ち抜き時期生成
			DateTime endTime = DateTime.Parse(ResponseData["data"]["end_time"].ToString());
			string endStr = ConvertTime.ToLocal(endTime, ConvertTime.FORMAT.TIME_DATE_LONG);
			// The round text shows only the end time, in local long date format.
			tourData.NowRoundTimeText = Data.SystemText.Get("Colosseum_0094", new string[] { endStr });

			// 抜けられる人数
			if( ResponseData["data"].Keys.Contains( "breakthrough_number" ) )
			{
				// Without breakthrough_number, ClearWinNum keeps its earlier value. BoxGradeList
				// likewise stays untouched when box_grade_list is missing.
				tourData.ClearWinNum = ResponseData["data"]["breakthrough_number"].ToInt();
			}

			//------宝箱報酬ランク解析------
			if( ResponseData["data"].Keys.Contains( "box_grade_list" ) )
			{
				JsonData boxList = ResponseData["data"]["box_grade_list"];
				tourData.BoxGradeList.Clear();
				for( int i = 0; i < boxList.Count; i++ )
				{
					tourData.BoxGradeList.Add( boxList[i].ToInt() );
				}
			}

			//------ユーザーステータス解析(実装一番下でサービスコール発生ポイント)------
			ColosseumEntryInfoTask.SetColosseumOwnStatus(ResponseData["data"]["colosseum_status"]);

			return status;
		}
	}
}
