/*
 * Keeps a JSON log of in-battle operations for a network battle and saves it to a recovery file
 * after every change. The constructor either reloads earlier entries from an existing file into
 * the shared _operationJsonDataList or creates a file with an empty operations array. Each
 * recording method builds one entry holding an operation name, a sequence number and, where
 * relevant, card references. It appends the entry to the list and then calls WriteJsonData, which
 * rewrites the whole file from the list. The battle-setup methods and the enemy mulligan record
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Wizard.Battle.Model;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// ネットワーク対戦の操作ログ
	/// </summary>
	public class NetworkBattleOperationRecorder : OperationRecorderBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="filePath" type="string">記録ファイルのパス</param>
		public NetworkBattleOperationRecorder(string filePath) : base(filePath)
		{
			// An existing file means a log was already started for this battle, so its entries are
			// loaded rather than replaced.
			if (System.IO.File.Exists(filePath))
			{
				var recoveryLogData = RecoveryOperationInfo.ReadRecoveryFile(filePath);
				// Loading the old entries first means new records append after them, and the next
				// WriteJsonData writes old and new entries together instead of dropping the
				// earlier history.
				SetOperationDataList(recoveryLogData);
			}
			else
			{	//	ファイルが存在しなければ中身が空のログファイルを作る
				// Writes a root object whose operations array is empty, because the list has had
				// nothing added at this point.
				WriteJsonData();
			}
		}

		/// <summary>
		/// 対戦タイプ
		/// </summary>
		public override void RecordBattleType(DataMgr.BattleType battleType)
		{
		}
		
		/// <summary>
		/// ランダムシードを記録
		/// </summary>
		/// <param name="randomSeed">記録するランダムシード</param>
		public override void RecordRandomSeed(int randomSeed)
		{
		}
		
		/// <summary>
		/// バトル背景IDを記録
		/// </summary>
		/// <param name="backGroundId">バトル背景</param>
		public override void RecordBackGroundId(int backGroundId)
		{
		}
		
		/// <summary>
		/// バトルBGM_IDを記録
		/// </summary>
		/// <param name="bgmId">バトルBGM_ID</param>
		public override void RecordBgmId(int bgmId)
		{
		}

		/// <summary>
		/// クラスを記録
		/// </summary>
		/// <param name="playerName">プレイヤー名</param>
		/// <param name="clanType">プレイヤーのクラス</param>
		public override void RecordClass(string playerName, int clanType)
		{
		}

		/// <summary>
		/// スリーブ変更
		/// </summary>
		/// <param name="playerName">プレイヤー名</param>
		/// <param name="sleeveId">スリーブID</param>
		public override void RecordSleeve(string playerName, long sleeveId)
		{
		}

		/// <summary>
		/// エモート更新
		/// </summary>
		/// <param name="playerName">プレイヤー名</param>
		/// <param name="emoteId">更新したエモートスロット + エモートID</param>
		public override void RecordEmote(string playerName, string emoteId)
		{
		}

		/// <summary>
		/// キャラクター変更
		/// </summary>
		/// <param name="playerName">プレイヤー名</param>
		/// <param name="charaId">キャラクターID</param>
		public override void RecordChara(string playerName, int charaId)
		{
		}

		/// <summary>
		/// デッキを記録
		/// </summary>
		/// <param name="playerName">プレイヤー名</param>
		/// <param name="indexHeadChar">デッキのインデックス文字列</param>
		/// <param name="cardIds">デッキのカードIDリスト</param>
		public override void RecordDeck(string playerName, char indexHeadChar, IEnumerable<int> cardIds)
		{
		}

		/// <summary>
		/// AIの難易度
		/// </summary>
		/// <param name="difficulty">AIの難易度</param>
		public override void RecordEnemyAIDifficulty(int difficulty)
		{
		}
		
		/// <summary>
		/// AIの思考ロジックのレベル
		/// </summary>
		/// <param name="level">レベル</param>
		public override void RecordEnemyAILogicLevel(int level)
		{
		}
		
		/// <summary>
		/// AIの初期MHP
		/// </summary>
		/// <param name="life">AIの初期MHP</param>
		public override void RecordEnemyAIMaxLife(int life)
		{
		}
		
		/// <summary>
		/// AIが使うデッキのID
		/// </summary>
		/// <param name="deckId">AIが使うデッキのID</param>
		public override void RecordEnemyAIDeckId(int deckId)
		{
		}
		
		/// <summary>
		/// AIの使うキャラクターのID
		/// </summary>
		/// <param name="styleId">AIの使うキャラクターのID</param>
		public override void RecordEnemyAIStyleId(int styleId)
		{
		}
		
		/// <summary>
		/// AIの使うエモートのID
		/// </summary>
		/// <param name="emoteId">AIの使うエモートのID</param>
		public override void RecordEnemyAIEmoteId(int emoteId)
		{
		}
		
		/// <summary>
		/// AIが戦場内エモートを使うかどうか
		/// </summary>
		/// <param name="useInnerEmote">AIが戦場内エモートを使うかどうか</param>
		public override void RecordEnemyAIUseInnerEmote(bool useInnerEmote)
		{
		}
		
		/// <summary>
		/// 先行がプレイヤーかどうか
		/// </summary>
		/// <param name="startTurnIsPlayer">先行がプレイヤーかどうか</param>
		public override void RecordStartTurnIsPlayer(bool startTurnIsPlayer)
		{
		}
		
		/// <summary>
		/// 練習モードで使ったAIの強さレベル
		/// </summary>
		/// <param name="degreeId">強さレベル</param>
		public override void RecordPracticeDifficultyDegreeId(int degreeId)
		{
		}

		/// <summary>
		/// シナリオ情報
		/// </summary>
		public override void RecordScenarioInformation()
		{
		}
		
		//	ここまで戦闘開始時のデータを記録するメソッド群
		
		/// <summary>
		/// プレイヤーのマリガンで取り替えたカードを記録
		/// </summary>
		/// <param name="replaceCards">取り替えたカードリスト</param>
		/// <param name="completeCards">完了するまでのカードIDリスト</param>
		public override void RecordPlayerMulliganReplaceCards(IEnumerable<BattleCardBase> replaceCards, IEnumerable<int> completeCards)
		{
			// Unlike the play, attack and evolve entries, the mulligan entry stores each discarded
			// card by GetName rather than by CardToIndexName; completeCards is not written at all.
			JsonData mulliganJsonData = new JsonData();
			JsonData cards = new JsonData();
			// Setting the type explicitly keeps abandoned_cards an empty array rather than an
			// untyped value when replaceCards yields nothing.
			cards.SetJsonType(JsonType.Array);
			foreach (var card in replaceCards)
			{
				cards.Add(card.GetName());
			}
			mulliganJsonData["operation"] = "mulligan";
			// Every entry carries seq from GetCurrentSequenceNumber, so entries can be related to
			// the battle's progression step.
			mulliganJsonData["seq"] = GetCurrentSequenceNumber();
			mulliganJsonData["abandoned_cards"] = cards;
			_operationJsonDataList.Add(mulliganJsonData);
			// Writing right after each Add keeps the file in step with the list, so the file holds
			// every operation recorded so far.
			WriteJsonData();
		}
		
		/// <summary>
		/// 相手のマリガンで取り替えたカード（記録しない）
		/// </summary>
		/// <param name="replaceCards">取り替えたカードリスト</param>
		/// <param name="completeCards">完了するまでのカードIDリスト</param>
		public override void RecordEnemyMulliganReplaceCards(IEnumerable<BattleCardBase> replaceCards, IEnumerable<int> completeCards)
		{
		}

		public override void RecordPlay(BattleCardBase card, BattleCardBase originalCard, IEnumerable<BattleCardBase> selectedCards)
		{
			// Only the player's own plays are logged; an opposing card's play returns before any
			// entry is built or the file is touched.
			if (!card.IsPlayer)
			{	//	プレイヤーのプレイでなければ記録しない
				return;
			}
			
			JsonData jsonData = new JsonData();
			jsonData["operation"] = "play";
			jsonData["seq"] = GetCurrentSequenceNumber();
			jsonData["index"] = CardToIndexName(card);
			// Adds the selected skill targets to the same entry, so one play entry carries both
			// the card and its targets.
			WriteSkillTargetInfoToJson(selectedCards, jsonData);
			_operationJsonDataList.Add(jsonData);
			
			WriteJsonData();
		}

		public override VfxBase RecordAttack(BattleCardBase attackCard, BattleCardBase targetCard)
		{
			// Both branches return NullVfx.GetInstance(), so recording an attack never yields a
			// visible effect; the IsPlayer check only decides whether an entry is written.
			if (!attackCard.IsPlayer)
			{	//	プレイヤーの攻撃でなければ記録しない
				return NullVfx.GetInstance();
			}

			JsonData jsonData = new JsonData();
			jsonData["operation"] = "attack";
			jsonData["seq"] = GetCurrentSequenceNumber();
			jsonData["index"] = CardToIndexName(attackCard);
			// The target is stored with the same index naming as the attacker, so both ends of the
			// attack refer to cards in one format.
			jsonData["target"] = CardToIndexName(targetCard);
			
			_operationJsonDataList.Add(jsonData);

			WriteJsonData();

			return NullVfx.GetInstance();
		}

		public override void RecordEvolve(BattleCardBase originalCard, BattleCardBase card, IEnumerable<BattleCardBase> selectedCards)
		{
			// The IsPlayer test is on card, not originalCard, so the filter uses the card passed
			// second.
			if (!card.IsPlayer)
			{	//	プレイヤーの行動でなかったら記録を行わない
				return;
			}
			
			JsonData jsonData = new JsonData();
			jsonData["operation"] = "evolve";
			jsonData["seq"] = GetCurrentSequenceNumber();
			jsonData["index"] = CardToIndexName(card);
			WriteSkillTargetInfoToJson(selectedCards, jsonData);
			_operationJsonDataList.Add(jsonData);
			
			WriteJsonData();
		}

		public override void RecordStartSelect(BattleCardBase card, bool isEvolve)
		{
			JsonData jsonData = new JsonData();
			// The select family (start_select, select, comp_select, cancel_select) has no IsPlayer
			// check, so it records calls for any card it is given.
			jsonData["operation"] = "start_select";
			jsonData["seq"] = GetCurrentSequenceNumber();
			jsonData["index"] = CardToIndexName(card);
			// The evolve flag is stored as 1 or 0 rather than as a JSON boolean; the same encoding
			// is used by all the select and choice entries.
			jsonData["bool"] = isEvolve ? 1 : 0;
			_operationJsonDataList.Add(jsonData);
			
			WriteJsonData();
		}
		
		public override void RecordSelect(BattleCardBase card, bool isEvolve)
		{
			JsonData jsonData = new JsonData();
			jsonData["operation"] = "select";
			jsonData["seq"] = GetCurrentSequenceNumber();
			jsonData["index"] = CardToIndexName(card);
			jsonData["bool"] = isEvolve ? 1 : 0;
			_operationJsonDataList.Add(jsonData);
			
			WriteJsonData();
		}

		public override void RecordCompleteSelect(BattleCardBase card, bool isEvolve)
		{
			JsonData jsonData = new JsonData();
			jsonData["operation"] = "comp_select";
			jsonData["seq"] = GetCurrentSequenceNumber();
			jsonData["index"] = CardToIndexName(card);
			jsonData["bool"] = isEvolve ? 1 : 0;
			_operationJsonDataList.Add(jsonData);
			
			WriteJsonData();
		}

		public override void RecordCancelSelect(bool isEvolve)
		{
			JsonData jsonData = new JsonData();
			// Cancel entries have no index field because no card parameter is passed in.
			jsonData["operation"] = "cancel_select";
			jsonData["seq"] = GetCurrentSequenceNumber();
			jsonData["bool"] = isEvolve ? 1 : 0;
			_operationJsonDataList.Add(jsonData);
			
			WriteJsonData();
		}

		public override void RecordStartChoice(BattleCardBase card, bool isEvolve)
		{
			JsonData jsonData = new JsonData();
			jsonData["operation"] = "start_choice";
			jsonData["seq"] = GetCurrentSequenceNumber();
			jsonData["index"] = CardToIndexName(card);
			jsonData["bool"] = isEvolve ? 1 : 0;
			_operationJsonDataList.Add(jsonData);
			
			WriteJsonData();
		}

		public override void RecordCompleteChoice(BattleCardBase card, bool isEvolve, List<BattleCardBase> chosenCardList)
		{
			JsonData jsonData = new JsonData();
			jsonData["operation"] = "comp_choice";
			jsonData["seq"] = GetCurrentSequenceNumber();
			jsonData["index"] = CardToIndexName(card);
			jsonData["bool"] = isEvolve ? 1 : 0;
			// The chosen cards are written as target info on the comp_choice entry, the same way
			// skill targets are written for play and evolve.
			WriteSkillTargetInfoToJson(chosenCardList, jsonData);
			_operationJsonDataList.Add(jsonData);
			
			WriteJsonData();
		}

		public override void RecordCancelChoice(bool isEvolve)
		{
			JsonData jsonData = new JsonData();
			jsonData["operation"] = "cancel_choice";
			jsonData["seq"] = GetCurrentSequenceNumber();
			jsonData["bool"] = isEvolve ? 1 : 0;
			_operationJsonDataList.Add(jsonData);
			
			WriteJsonData();
		}

		public override void RecordTurnEnd()
		{
			JsonData jsonData = new JsonData();
			// A turn_end entry holds only the operation name and the sequence number.
			jsonData["operation"] = "turn_end";
			jsonData["seq"] = GetCurrentSequenceNumber();

			_operationJsonDataList.Add(jsonData);
			WriteJsonData();
		}

		/// <summary>
		/// リアルタイムでないネットワーク対戦では巻き戻しは行わない。
		/// リコールしたのはスキル対象確定だけ。
		/// スキル対象確定は、能力でアニメーションが完了したあとに行っているので、
		/// この段階で対象を指定しても効果はない。
		/// </summary>
		/// <param name="targetCards">対象カード</param>
		public override void RecordSkillTargets(IEnumerable<BattleCardBase> targetCards)
		{
		}
		
		/// <summary>
		/// 操作データをJsonファイルに記録する
		/// </summary>
		protected override void WriteJsonData()
		{
			// The root is rebuilt from scratch on every call, so the cost grows with the number of
			// logged operations, and the file always mirrors the whole list.
			JsonData jsonRoot = new JsonData();
			jsonRoot["operations"] = new JsonData();
			// Typing operations as an array before adding keeps it an empty array in the file when
			// the list has no entries.
			jsonRoot["operations"].SetJsonType(JsonType.Array);
			
			foreach (JsonData data in _operationJsonDataList)
			{
				jsonRoot["operations"].Add(data);
			}
			
			// The assembled root is handed to the base writer with an empty string as its second
			// argument.
			WriteJsonDataToFile(jsonRoot, string.Empty);
		}
		
		/// <summary>
		/// 復帰情報（操作履歴）
		/// </summary>
		/// <param name="recoveryLogData">復帰ファイルから読み込んだデータ</param>
		private void SetOperationDataList(JsonData recoveryLogData)
		{
			// Only the operations array is read from the recovery data; any other keys in the file
			// are ignored.
			if (recoveryLogData.Keys.Contains("operations"))
			{
				JsonData operationsJD = recoveryLogData["operations"];
				for (int i=0; i<operationsJD.Count; i++ )
				{
					// Entries are appended in file order, so the list keeps the sequence in which
					// operations were first recorded.
					_operationJsonDataList.Add(operationsJD[i]);
				}
			}
			else
			{
				// A file without operations is logged and otherwise accepted, leaving the list
				// without any loaded entries.
				LocalLog.AccumulateTraceLog("operations key is not found in recovery file");
			}
		}

		/// <summary>
		/// リプレイファイルに書き込む際に利用する現在のシーケンス番号を求める。
		///
		/// シーケンス番号とは
		/// 「引き終わり、マリガン開始、、、」などと進行する流れにそって、
		/// 0, 1, 2, ... と順に振っていく数字。
		/// シーケンス番号では、相手が操作を行っているときは増えない。
		///
		/// このシーケンス番号は、操作が割り込まれたときに正しく前の状態に巻き戻すため設けているものである。
		/// </summary>
		/// <returns>シーケンス番号</returns>
		private int GetCurrentSequenceNumber()
		{
			// With no real-time network battle object present there is no counter to read, so
			// every entry gets seq 0.
			if (ToolboxGame.RealTimeNetworkBattle != null)
			{
				// The counter is read one ahead: if the real-time battle reports 4, the entry
				// being written is stored with seq 5.
				return ToolboxGame.RealTimeNetworkBattle.GetCurrentSequenceNumber() + 1;
			}

			return 0;
		}
	}
}
