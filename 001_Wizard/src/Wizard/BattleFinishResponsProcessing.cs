/*
 * Copies a match-finish response into the result object: first the fields shared by every mode,
 * then rank-match or colosseum battle-point fields when detail is that subclass. Every integer
 * field goes through GetInt, so a key missing from data leaves the detail's existing value rather
 * than zeroing it. Everything is read from the response's data object, except that a promotion
 * match entry, when present, is written into the loaded user rank for the current format instead
 * of into detail.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// 対戦終了の返事を結果のデータに読み込む。各モードに共通の項目と、
	/// ランクマッチ(ランク、ポイント、連勝)、コロシアム(合計BP)の項目を読む。
	/// </summary>
	public class BattleFinishResponsProcessing
	{
		private const string DATA = "data";

		public void Processing(JsonData response, MatchFinishBase detail)
		{
			detail._responseData = response;
			JsonData data = response[DATA];

			detail.get_class_chara_experience = GetInt(data, "get_class_chara_experience", detail.get_class_chara_experience);
			detail.class_chara_experience = GetInt(data, "class_chara_experience", detail.class_chara_experience);
			detail.class_chara_level = GetInt(data, "class_chara_level", detail.class_chara_level);
			// battle_result arrives as an integer and is cast to the enum; a missing key keeps the
			// current result.
			detail.battleResult = (BattleMgrBase.BATTLE_RESULT_TYPE)GetInt(data, "battle_result", (int)detail.battleResult);

			if (data.Keys.Contains("achieved_info"))
			{
				detail.AchievedInfo = new AchievedInfo(data["achieved_info"]);
			}
			detail._missionRewards = GetRewards(data, "mission_rewards");
			detail._victoryRewards = GetRewards(data, "victory_rewards");
			// This list and the reward lists from GetRewards are replaced on every call, so each
			// is empty rather than stale when its key is absent.
			detail.totalBpRewardMessages = new List<string>();
			if (data.Keys.Contains("total_bp_reward_messages"))
			{
				JsonData messages = data["total_bp_reward_messages"];
				for (int i = 0; i < messages.Count; i++)
				{
					detail.totalBpRewardMessages.Add(messages[i].ToString());
				}
			}

			if (data.Keys.Contains("user_promotion_match"))
			{
				// The entry is turned back into JSON text so JsonMapper can map it onto
				// UserPromotionMatch.
				Data.Load.data.user_rank[(int)Data.CurrentFormat].user_promotion_match = JsonMapper.ToObject<UserPromotionMatch>(data["user_promotion_match"].ToJson());
			}

			RankMatchFinishDetail rank = detail as RankMatchFinishDetail;
			if (rank != null)
			{
				rank.user_rank = GetInt(data, "user_rank", rank.user_rank);
				rank.after_battle_point = GetInt(data, "battle_point", rank.after_battle_point);
				rank.after_master_point = GetInt(data, "master_point", rank.after_master_point);
				rank.successive_win_number = GetInt(data, "successive_win_number", rank.successive_win_number);
				rank.successive_win_bonus = GetInt(data, "successive_win_bonus", rank.successive_win_bonus);
				rank.user_rank_total_win_count = GetInt(data, "user_rank_total_win_count", rank.user_rank_total_win_count);
			}

			ColosseumBattleFinishDetail colosseum = detail as ColosseumBattleFinishDetail;
			if (colosseum != null)
			{
				colosseum._totalBpBefore = GetInt(data, "before_total_battle_point", colosseum._totalBpBefore);
				colosseum._totalBpAfter = GetInt(data, "total_battle_point", colosseum._totalBpAfter);
				colosseum._totalBpMax = GetInt(data, "max_total_battle_point", colosseum._totalBpMax);
			}
		}

		private static int GetInt(JsonData data, string key, int defaultValue)
		{
			// Example: with no "user_rank" key and a defaultValue of 5, the result stays 5.
			return data.Keys.Contains(key) ? data[key].ToInt() : defaultValue;
		}

		private static List<ReceivedReward> GetRewards(JsonData data, string key)
		{
			var rewards = new List<ReceivedReward>();
			if (data.Keys.Contains(key))
			{
				JsonData list = data[key];
				for (int i = 0; i < list.Count; i++)
				{
					rewards.Add(new ReceivedReward(list[i]));
				}
			}
			return rewards;
		}
	}
}
