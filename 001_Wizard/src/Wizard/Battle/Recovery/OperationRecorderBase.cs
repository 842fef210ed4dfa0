using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// Records a battle's setup and operations into a JSON file, from which the battle can be
	/// recovered. The kinds of battle decide what they record and how the file is laid out.
	/// </summary>
	public abstract class OperationRecorderBase
	{
		/// <summary>
		/// The entries recorded so far, oldest first.
		/// </summary>
		protected readonly List<JsonData> _operationJsonDataList = new List<JsonData>();

		private readonly string _filePath;

		protected OperationRecorderBase(string filePath)
		{
			_filePath = filePath;
		}

		/// <summary>
		/// The folder of the recovery files, ending with a separator.
		/// </summary>
		public static string RecordDirectoryPath => Path.Combine(Application.persistentDataPath, "recovery") + Path.DirectorySeparatorChar;

		public abstract void RecordBattleType(DataMgr.BattleType battleType);
		public abstract void RecordRandomSeed(int randomSeed);
		public abstract void RecordBackGroundId(int backGroundId);
		public abstract void RecordBgmId(int bgmId);
		public abstract void RecordClass(string playerName, int clanType);
		public abstract void RecordSleeve(string playerName, long sleeveId);
		public abstract void RecordEmote(string playerName, string emoteId);
		public abstract void RecordChara(string playerName, int charaId);
		public abstract void RecordDeck(string playerName, char indexHeadChar, IEnumerable<int> cardIds);
		public abstract void RecordEnemyAIDifficulty(int difficulty);
		public abstract void RecordEnemyAILogicLevel(int level);
		public abstract void RecordEnemyAIMaxLife(int life);
		public abstract void RecordEnemyAIDeckId(int deckId);
		public abstract void RecordEnemyAIStyleId(int styleId);
		public abstract void RecordEnemyAIEmoteId(int emoteId);
		public abstract void RecordEnemyAIUseInnerEmote(bool useInnerEmote);
		public abstract void RecordStartTurnIsPlayer(bool startTurnIsPlayer);
		public abstract void RecordPracticeDifficultyDegreeId(int degreeId);
		public abstract void RecordScenarioInformation();
		public abstract void RecordPlayerMulliganReplaceCards(IEnumerable<BattleCardBase> replaceCards, IEnumerable<int> completeCards);
		public abstract void RecordEnemyMulliganReplaceCards(IEnumerable<BattleCardBase> replaceCards, IEnumerable<int> completeCards);
		public abstract void RecordPlay(BattleCardBase card, BattleCardBase originalCard, IEnumerable<BattleCardBase> selectedCards);
		public abstract VfxBase RecordAttack(BattleCardBase attackCard, BattleCardBase targetCard);
		public abstract void RecordEvolve(BattleCardBase originalCard, BattleCardBase card, IEnumerable<BattleCardBase> selectedCards);
		public abstract void RecordStartSelect(BattleCardBase card, bool isEvolve);
		public abstract void RecordSelect(BattleCardBase card, bool isEvolve);
		public abstract void RecordCompleteSelect(BattleCardBase card, bool isEvolve);
		public abstract void RecordCancelSelect(bool isEvolve);
		public abstract void RecordStartChoice(BattleCardBase card, bool isEvolve);
		public abstract void RecordCompleteChoice(BattleCardBase card, bool isEvolve, List<BattleCardBase> chosenCardList);
		public abstract void RecordCancelChoice(bool isEvolve);
		public abstract void RecordTurnEnd();
		public abstract void RecordSkillTargets(IEnumerable<BattleCardBase> targetCards);

		/// <summary>
		/// Writes the whole record to the file.
		/// </summary>
		protected abstract void WriteJsonData();

		/// <summary>
		/// The name a card is recorded under: its side ("p" or "e") and its index in the battle.
		/// </summary>
		protected static string CardToIndexName(BattleCardBase card)
		{
			return card == null ? string.Empty : NetworkBattleGenericTool.CardToIndexText(card);
		}

		/// <summary>
		/// Adds the cards chosen as skill targets to the entry; no cards add nothing.
		/// </summary>
		protected static void WriteSkillTargetInfoToJson(IEnumerable<BattleCardBase> targetCards, JsonData jsonData)
		{
			if (targetCards == null)
			{
				return;
			}
			var targets = new JsonData();
			targets.SetJsonType(JsonType.Array);
			foreach (var card in targetCards)
			{
				targets.Add(CardToIndexName(card));
			}
			if (targets.Count > 0)
			{
				jsonData["skill_target"] = targets;
			}
		}

		/// <summary>
		/// Writes the JSON to the record's file, or to the file of the same name with suffix added.
		/// </summary>
		protected void WriteJsonDataToFile(JsonData jsonRoot, string suffix)
		{
			var path = _filePath + suffix;
			var directory = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(directory))
			{
				Directory.CreateDirectory(directory);
			}
			File.WriteAllText(path, jsonRoot.ToJson());
		}
	}
}
