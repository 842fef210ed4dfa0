/*
 * Builds the player's two-pick progress from one server answer. Each part is filled from its own
 * key, and the default object stays for any key that is missing. The Set methods let later answers
 * replace one part at a time. GetPrepareState reads isEntry, the chosen class and the deck's
 * completed flag to tell which preparation step comes next.
 */
using System.Collections.Generic;
using LitJson;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

namespace Wizard.Scripts.Network.Data.TaskData.Arena
{
	/// <summary>
	/// 2Pickの進行状況
	/// Read from the answers of the two-pick APIs: entry_info, class_info, deck_info,
	/// candidate_card_list, battle_result and rewards. A part the answer leaves out stays empty.
	/// </summary>
	public class TwoPickInfo
	{
		/// <summary>
		/// 準備の段階
		/// </summary>
		public enum PREPARE_STATE
		{
			NOT_ENTRY,
			CLASS_SELECT,
			CARD_SELECT,
			SETTING_COMPLETED,
		}

		/// <summary>
		/// エントリー情報
		/// </summary>
		public class EntryInfo
		{
			public int maxBattleCount;
			public bool isRetire;
		}

		/// <summary>
		/// 戦績 (1戦ずつの勝敗と勝利数)
		/// </summary>
		public class BattleResult
		{
			public List<bool> resultList = new List<bool>();
			public int winCount;
		}

		/// <summary>
		/// Each part starts as an empty object, so readers need no null checks when a key is
		/// absent.
		/// </summary>
		public EntryInfo entryInfo = new EntryInfo();
		public CandidateClass classInfo = new CandidateClass();
		public Deck deckInfo = new Deck();
		public CandidateCardInfo candidateCardInfo = new CandidateCardInfo();
		public BattleResult battleResult = new BattleResult();
		public List<ReceivedReward> entryRewardList = new List<ReceivedReward>();
		/// <summary>
		/// エントリー済みか (答えに entry_info があるか)
		/// </summary>
		public bool isEntry;

		public TwoPickInfo(JsonData data)
		{
			if (data == null)
			{
				return;
			}
			var keys = data.Keys;
			if (keys.Contains("entry_info"))
			{
				isEntry = true;
				var entry = data["entry_info"];
				entryInfo.maxBattleCount = entry["max_battle_count"].ToInt();
				// is_retire is optional; when it is absent, the player is not retired.
				entryInfo.isRetire = entry.Keys.Contains("is_retire") && entry["is_retire"].ToBoolean();
			}
			if (keys.Contains("class_info")) { SetClassInfo(data["class_info"]); }
			if (keys.Contains("deck_info")) { SetDeckInfo(data["deck_info"]); }
			if (keys.Contains("candidate_card_list")) { SetCandidateCardList(data["candidate_card_list"]); }
			if (keys.Contains("battle_result"))
			{
				var result = data["battle_result"];
				var list = result["result_list"];
				for (int i = 0; i < list.Count; i++)
				{
					// A result of 1 is a win; any other number is stored as false. Example: [1, 0,
					// 1] gives true, false, true.
					battleResult.resultList.Add(list[i].ToInt() == 1);
				}
				battleResult.winCount = result["win_count"].ToInt();
			}
			if (keys.Contains("rewards")) { SetEntryRewardList(data["rewards"]); }
		}

		public void SetClassInfo(JsonData data)
		{
			classInfo = new CandidateClass(data);
		}

		public void SetDeckInfo(JsonData data)
		{
			deckInfo = new Deck(data);
		}

		public void SetCandidateCardList(JsonData data)
		{
			candidateCardInfo = new CandidateCardInfo(data);
		}

		public void SetEntryRewardList(JsonData rewards)
		{
			// A new list replaces the old one, and a null array leaves it empty.
			entryRewardList = new List<ReceivedReward>();
			for (int i = 0; rewards != null && i < rewards.Count; i++)
			{
				entryRewardList.Add(new ReceivedReward(rewards[i]));
			}
		}

		/// <summary>
		/// エントリー前ならエントリー、クラス未選択ならクラス選択、デッキが揃うまではカード選択、あとは完了
		/// </summary>
		public PREPARE_STATE GetPrepareState()
		{
			if (!isEntry)
			{
				return PREPARE_STATE.NOT_ENTRY;
			}
			// Example: an entered player with selectedClassId 3 and isSelectCompleted false gets
			// CARD_SELECT. A selectedClassId of 0 gives CLASS_SELECT whatever the deck holds.
			if (classInfo.selectedClassId == 0)
			{
				return PREPARE_STATE.CLASS_SELECT;
			}
			return deckInfo.isSelectCompleted ? PREPARE_STATE.SETTING_COMPLETED : PREPARE_STATE.CARD_SELECT;
		}
	}
}
