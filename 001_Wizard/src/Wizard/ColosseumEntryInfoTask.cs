/*
 * Reads the colosseum entry information response into the shared ArenaColosseum object, treating
 * most optional keys as false when they are absent. Parse first sets the entry flags and costs. It
 * then calls SetColosseumInfo for the period and round data and SetColosseumOwnStatus for the
 * user's status. Only after those calls does it derive EntryStatus from the rule that
 * SetColosseumInfo may have set. The two static helpers are public, and the detail, top, retire
 * and reward tasks call them on their own responses.
 */
using LitJson;
using System;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// コロシアム / エントリー情報取得
	/// </summary>
	public class ColosseumEntryInfoTask : BaseTask
	{
		public ColosseumEntryInfoTask()
		{
			type = ApiType.Type.ColosseumEntryInfo;
		}

		protected override int Parse()
		{
			int status = base.Parse();
			if( status != 1 ) return status;

			var json = ResponseData["data"];
			var colosseumStatus = json["colosseum_status"];

			var colosseumData = Data.ArenaData.ColosseumData;

			// エントリー中か
			if( json.Keys.Contains( "is_unfinished_entry_exists" ) )
			{
				colosseumData.isJoin = json["is_unfinished_entry_exists"].ToBoolean();
			}
			else
			{
				colosseumData.isJoin = false;
			}

			// 無料エントリーが可能？
			if( json.Keys.Contains( "is_allowed_free_entry" ) )
			{
				colosseumData.IsFreeEntry = json["is_allowed_free_entry"].ToBoolean();
			}
			else
			{
				colosseumData.IsFreeEntry = false;
			}

			// エントリー費用の情報？
			if( json.Keys.Contains( "fee_list" ) )
			{
				// Costs are updated only when fee_list exists. Without it, the earlier costs
				// remain.
				colosseumData.rupyCost = json["fee_list"]["rupy_cost"].ToInt();
				colosseumData.ticketCost = json["fee_list"]["ticket_cost"].ToInt();
				colosseumData.crystalCost = json["fee_list"]["crystal_cost"].ToInt();
			}

			// デッキエントリーか
			if( !json.Keys.Contains( "deck_format" ) || colosseumData.isJoin == false )
			{
				// IsDeckEntry is true only when deck_format is present and isJoin is true, so it
				// depends on isJoin being set above.
				colosseumData.IsDeckEntry = false;
			}
			else
			{
				colosseumData.IsDeckEntry = true;
			}

			// エントリー可能状態
			if( json.Keys.Contains( "is_able_to_join_round_3" ) )
			{
				// Only a false value marks both the current and next round as Lose; true or a
				// missing key leaves them unchanged. SetColosseumOwnStatus below may overwrite
				// both again.
				if( json["is_able_to_join_round_3"].ToBoolean() == false )
				{
					colosseumData.Round = ArenaColosseum.eRound.Lose;
					colosseumData.NextRound = ArenaColosseum.eRound.Lose;
				}
			}

			if( json.Keys.Contains( "is_already_entry_final_round" ) )
			{
				colosseumData.IsFinalRoundTry = json["is_already_entry_final_round"].ToBoolean();
			}
			else
			{
				colosseumData.IsFinalRoundTry = false;
			}

			// コロシアム情報の格納
			SetColosseumInfo( ResponseData );

			// ステータスの格納
			SetColosseumOwnStatus(colosseumStatus);

			// デッキが削除されているか
			if( json.Keys.Contains( "is_deck_deleted" ) )
			{
				// Only the key's presence matters here; its value is never read.
				colosseumData.IsDeckDeleted = true;
			}
			else
			{
				colosseumData.IsDeckDeleted = false;
			}

			// This reads the rule set by SetColosseumInfo during a colosseum period. Outside a
			// period, Rule keeps whatever value it already held.
			if( colosseumData.Rule == ArenaColosseum.eRule.TwoPick )
			{
				if( colosseumData.IsDeckEntry == true )
				{
					colosseumData.EntryStatus = ArenaColosseum.eEntryStatus.SetUpComplete;
				}
				else
				{
					if( json.Keys.Contains( "two_pick_status" ) )
					{
						// The server value is cast directly to eEntryStatus, so its numbering must
						// match the enum.
						colosseumData.EntryStatus = (ArenaColosseum.eEntryStatus)json["two_pick_status"].ToInt();

					}
					else
					{
						// Without a two_pick_status key, Two Pick starts at class selection.
						colosseumData.EntryStatus = ArenaColosseum.eEntryStatus.TwoPickClassSelect;
					}
				}
			}
			else
			{
				// Every rule other than Two Pick is treated as fully set up.
				colosseumData.EntryStatus = ArenaColosseum.eEntryStatus.SetUpComplete;
			}

		return status;
		}

		//Parse以外でも利用したいので、Parse後にstatic化
		public static void SetColosseumInfo( JsonData responseData )
		{
			// Expects the full response object holding both data and data_headers. Outside a
			// colosseum period, nothing besides IsColosseumPeriod is changed.
			ArenaColosseum colosseumData = Data.ArenaData.ColosseumData;

			//------コロシアム情報所得＆解析------
			JsonData info = responseData["data"]["colosseum_info"];

			colosseumData.IsColosseumPeriod = info["is_colosseum_period"].ToBoolean();
			if( colosseumData.IsColosseumPeriod )
			{
				//フォーマットのセット
				colosseumData.ApiRuleParseAndSet(info["deck_format"].ToInt());
				// コロシアム名
				colosseumData.Name = info["colosseum_name"].ToString();
				//差がManagerを参照すべき？
				colosseumData.IsRoundPeriod = info["is_round_period"].ToBoolean();
				// 特別モード?
				colosseumData.IsSpecialMode = ((info["is_special_mode"].ToInt() == 1) ? true : false);

				// During a round, the countdown targets end_time and the stage comes from
				// now_round. Between rounds, it targets start_time and the stage comes from
				// next_round. Either way, the startup-relative real time and the server time from
				// data_headers are then recorded next to RemainingUnixTime.
				if( colosseumData.IsRoundPeriod )
				{
					colosseumData.StageNo = (ArenaColosseum.eStageNo)info["now_round"].ToInt();
					//終了時刻
					colosseumData.RemainingUnixTime = ConvertTime.DateTimeToUnixTime(DateTime.Parse(info["end_time"].ToString()));
					//時刻テキストセット
					string strStart = ConvertTime.ToLocal(DateTime.Parse(info["start_time"].ToString()), ConvertTime.FORMAT.TIME_DATE_LONG);
					string strEnd = ConvertTime.ToLocal(DateTime.Parse(info["end_time"].ToString()), ConvertTime.FORMAT.TIME_DATE_LONG);
					colosseumData.NowRoundTimeText = Data.SystemText.Get("Colosseum_0033", new string[] { strStart, strEnd });

				}
				else
				{
					colosseumData.RemainingUnixTime = ConvertTime.DateTimeToUnixTime(DateTime.Parse(info["start_time"].ToString()));
					// 途中参加或いは、期間外の場合のコロシアム名
					colosseumData.Name = info["colosseum_name"].ToString();
					colosseumData.StageNo = (ArenaColosseum.eStageNo)info["next_round"].ToInt();
					//時刻テキストセット
					string strStart = ConvertTime.ToLocal(DateTime.Parse(info["start_time"].ToString()), ConvertTime.FORMAT.TIME_DATE_LONG);
					// Before a round opens, the text shows only the start time.
					colosseumData.NowRoundTimeText = Data.SystemText.Get("Colosseum_0063", new string[] { strStart });

				}

				//開始解析時の時系列取得
				colosseumData.RemainingSinceTime = UnityEngine.Time.realtimeSinceStartup;
				//サーバー時間算出
				colosseumData.RemainingServerUnixTime = responseData["data_headers"]["servertime"].ToDouble();

			}
		}

		public static void SetColosseumOwnStatus(JsonData status)
		{
			// Applies a colosseum_status object. An empty object only clears IsRetry and leaves
			// every other field as it was.
			ArenaColosseum colosseumData = Data.ArenaData.ColosseumData;

			//------ユーザーのステータス解析------
			if( status.Count != 0 )
			{
				if( status.Keys.Contains( "rest_entry_num" ) )	//残りエントリー回数があるか
				{
					// A rest_entry_num of 2 gives IsRetry true and RetryRemainingNum 2. A value of
					// 0 gives false and 0.
					if( status["rest_entry_num"].ToInt() != 0 )	//残りエントリー回数が0出ない場合
					{
						colosseumData.IsRetry = true;
						colosseumData.RetryRemainingNum = status["rest_entry_num"].ToInt();
					}
					else
					{
						colosseumData.IsRetry = false;
						colosseumData.RetryRemainingNum = 0;
					}
				}
				else
				{
					// When the key is missing, RetryRemainingNum is not reset.
					colosseumData.IsRetry = false;
				}


				// 今回のラウンド
				if( status.Keys.Contains( "now_round_id" ) )
				{
					colosseumData.Round = (ArenaColosseum.eRound)status["now_round_id"].ToInt();
					// The raw ID is kept in ServerRoundId because ColosseumEntryTask sends it back
					// as now_round_id.
					colosseumData.ServerRoundId = status["now_round_id"].ToInt();
				}
				// 今回が個人の最終日か
				if( status.Keys.Contains( "is_last_day" ) )
				{
					colosseumData.IsLastDay = status["is_last_day"].ToBoolean();
				}
				else
				{
					colosseumData.IsLastDay = false;
				}
				// エントリー出来るラウンド
				if( status.Keys.Contains( "next_round_id" ) )
				{
					colosseumData.NextRound = (ArenaColosseum.eRound)status["next_round_id"].ToInt();
				}

				// FinalNotAdvance is not kept. It becomes Undecided while a round period is open
				// and Lose otherwise, based on IsRoundPeriod from the last SetColosseumInfo call.
				if( colosseumData.NextRound == ArenaColosseum.eRound.FinalNotAdvance )
				{
					if( colosseumData.IsRoundPeriod == true )
					{
						colosseumData.NextRound = ArenaColosseum.eRound.Undecided;
					}
					else
					{
						colosseumData.NextRound = ArenaColosseum.eRound.Lose;
					}
				}

				// 優勝フラグの格納
				if( status.Keys.Contains( "is_champion" ) )
				{
					colosseumData.IsClear = status["is_champion"].ToBoolean();

					if( colosseumData.IsClear == true )
					{
						// A champion's colosseum name comes from the status block and replaces the
						// name read from colosseum_info.
						colosseumData.Name = status["colosseum_name"].ToString();
					}
				}

			}
			else
			{
				// ユーザのステータスを持っていない場合、リトライ不可
				colosseumData.IsRetry = false;

			}
		}

	}
}
