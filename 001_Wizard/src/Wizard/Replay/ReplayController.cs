/*
 * Plays back a recorded battle by reusing the room-watch battle flow. The static StartPlayReplay
 * copies replay info into Data.ReplayBattleInfo and records the scene to return to, then
 * constructs a controller. The constructor sets the battle type, builds owner and visitor players
 * and starts coroutines on UIManager. These coroutines create the network battle agent, apply the
 * turn order, player infos and decks, and show the matching loading screen. They then wait for the
 * battle to load and go to battle. On opening, the coroutine enables the replay buttons and feeds
 * the stored play log to a ReplayDataHandler. The caller does not keep the instance; the
 * coroutines and the opening handler reference it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Wizard;
using Wizard.RoomMatch;

namespace Wizard.Replay {
	public class ReplayController {

		/// <summary>
		/// This field is filled inside the OnStartOpening handler, so it is null until the battle
		/// opening starts.
		/// </summary>
		private NetworkReplayBattleMgr _networkBattleMgr;

		/// <summary>
		/// Passed to ReplayDataHandler as its wait time.
		/// </summary>
		private float _constWaitTime;

		//自分・相手の情報
		private Player OwnTarget;
		private Player OppoTarget;

		/// <summary>
		/// This property is created only once the battle opening starts, and it is null before
		/// that.
		/// </summary>
		public ReplayDataHandler _replayDataHandler { get; private set; }

		private Matching _matching;

		//ロードしたログデータ
		private Dictionary<string, object> ReplayLog = new Dictionary<string, object>();

		/// <summary>
		/// The win flag, the two-pick flag derived from battle_type, the battle type and the format
		/// are copied before delegating to the other overload.
		/// </summary>
		public static void StartPlayReplay(ReplayInfoItem replayInfo, UIManager.ViewScene backScene, UIManager.ChangeViewSceneParam backSceneParam = null)
		{
			Data.ReplayBattleInfo.is_win = replayInfo.is_win;
			Data.ReplayBattleInfo.is_two_pick = Matching.IsMatchingTypeTwoPick(replayInfo.battle_type);
			Data.ReplayBattleInfo._battleType = replayInfo.battle_type;
			Data.CurrentFormat = replayInfo.BattleFormat;

			StartPlayReplay(backScene, backSceneParam);
		}

		public static void StartPlayReplay(UIManager.ViewScene backScene, UIManager.ChangeViewSceneParam backSceneParam = null)
		{
			Data.ReplayBattleInfo.SetReplayEndBackScene(backScene, backSceneParam);
			new ReplayController();
		}
		public ReplayController()
		{
			GameMgr.GetIns().IsReplayBattle = true;
			// Room battle, room two-pick and room watch keep their recorded type. Any other type
			// becomes ROOMTWOPICK when is_two_pick is set, and ROOMBATTLE otherwise.
			switch ((DataMgr.BattleType)Data.ReplayBattleInfo._battleType)
			{
				case DataMgr.BattleType.ROOMBATTLE:
				case DataMgr.BattleType.ROOMTWOPICK:
				case DataMgr.BattleType.ROOM_WATCH_BATTLE:
					GameMgr.GetIns().GetDataMgr().m_BattleType = (DataMgr.BattleType)Data.ReplayBattleInfo._battleType;
					break;
				default:
					if (Data.ReplayBattleInfo.is_two_pick) {
						GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.ROOMTWOPICK;
					}
					else {
						GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.ROOMBATTLE;
					}
					break;
		}
			_matching = new Matching_RoomWatch();
			this.ReplayLog = Data.ReplayBattleInfo.play_list;
			OwnTarget = new ReplayOwner();
			OppoTarget = new ReplayVisitor();
			// Players are filled from replay info here, and filled again in SetupReplayData once
			// the battle agent exists.
			SetupUserInfo(null, OwnTarget);
			SetupUserInfo(null, OppoTarget);
			UIManager.GetInstance().StartCoroutine(SetUpBattle());
		}


		private IEnumerator SetUpBattle()
		{
			yield return UIManager.GetInstance().StartCoroutine(ToolboxGame.CreateRealTimeNetworkBattleAgent());
			//ToolboxGame.CreateRealTimeNetworkBattleAgentメソッド内で、プレイヤーIDがゲーム中にだけ使用される一時的なIDに変更される。
			//そのため、実際にはユーザーでないリプレイで、バイパケの連携に使用するプレイヤーIDを入手する為には、
			//ToolboxGame.CreateRealTimeNetworkBattleAgentメソッドが呼ばれた後で生成しなければならない
			SetupReplayData();
		}

		private void SetupUserInfo(RoomBattleWatchTaskBase.UserInfo reveive, Player player) 
		{

			// The source fields are chosen by player.IsOwner: owner fields for the owner,
			// opponent_ fields for the other player.
			if (player.IsOwner)
			{
				player.ViewerId = Data.ReplayBattleInfo.viewer_id;
				player.Name = Data.ReplayBattleInfo.name;
				player.Emblem = Data.ReplayBattleInfo.emblem_id;
				player.Degree = Data.ReplayBattleInfo.degree_id;
				player.Country = Data.ReplayBattleInfo.country_code;
				player.BattlePoint = Data.ReplayBattleInfo.battle_point;
				player.Rank = Data.ReplayBattleInfo.rank;
				player.IsOfficialUser = Data.ReplayBattleInfo.IsOfficialUser;
			}
			else
			{
				player.ViewerId = Data.ReplayBattleInfo.opponent_viewer_id;
				player.Name = Data.ReplayBattleInfo.opponent_name;
				player.Emblem = Data.ReplayBattleInfo.opponent_emblem_id;
				player.Degree = Data.ReplayBattleInfo.opponent_degree_id;
				player.Country = Data.ReplayBattleInfo.opponent_country_code;
				player.BattlePoint = Data.ReplayBattleInfo.opponent_battle_point;
				player.Rank = Data.ReplayBattleInfo.opponent_rank;
				player.IsOfficialUser = Data.ReplayBattleInfo.IsOpponentOfficialUser;
			}
		}

		private void SetupReplayData()
		{
			// Parsing comes first, so that TurnState, both players' infos and both decks are set
			// before OnReplayReady calls FirstSetting.
			ParseReplayData();
			SetupUserInfo (null, OwnTarget);
			SetupUserInfo (null, OppoTarget);

			OnReplayReady();

			UIManager.GetInstance().StartCoroutine(WaitTillBattleCreate());
		}

		private IEnumerator WaitTillBattleCreate() 
		{
			// The checks short-circuit in order, so SBattleLoad is read only once a battle manager
			// exists. The loop yields one frame at a time until loading has ended.
			while (BattleMgrBase.GetIns() == null || BattleMgrBase.GetIns().SBattleLoad == null || !BattleMgrBase.GetIns().SBattleLoad.isLoadEnd) 
			{
				yield return null;
			}

			//一旦フッターが見えないといけないので、バトル用のフッターを表示
			UIManager.GetInstance().ShowFooterMenu(false);
			_matching.GotoBattle();

			// The handler is attached after GotoBattle. The battle manager is expected to be a
			// NetworkReplayBattleMgr here; it gets its three replay buttons shown and a reference
			// back to this controller.
			BattleMgrBase.GetIns().OnStartOpening += (flag) => {
				_networkBattleMgr = BattleMgrBase.GetIns() as NetworkReplayBattleMgr;

				_networkBattleMgr.ReplayForwardBtn.gameObject.SetActive(true);
				_networkBattleMgr.ReplaySkipBtn.gameObject.SetActive(true);
				_networkBattleMgr.StopReplayBtn.gameObject.SetActive(true);
				_networkBattleMgr.ReplayController = this;
				
				_replayDataHandler = new ReplayDataHandler(_networkBattleMgr, null, _constWaitTime);
				// The whole loaded play log dictionary is handed over in one call.
				_replayDataHandler.OnBattleReceived(ReplayLog);
			};
		}

		private void OnReplayReady()
		{
			// The matching loading screen is opened before the scene loading is closed.
			// FirstSetting then receives the data manager's class, deck and default-deck choice.
			UIManager.GetInstance().createInSceneLoadingMatching(true);
			UIManager.GetInstance().closeInSceneLoading(true);
			int classId = GameMgr.GetIns().GetDataMgr().GetPlayerClassId();
			int selectDeckId = GameMgr.GetIns().GetDataMgr().GetSelectDeckId();
			bool selectDefDeck = GameMgr.GetIns().GetDataMgr().GetSelectDefDeck();
			_matching.FirstSetting(classId, selectDeckId, selectDefDeck, false);
		}

		// 先攻後攻決定
		private int DecideFirstUser(int id) 
		{
			// This returns 0 when the recorded first-turn id equals the owner's viewer id, and 1
			// otherwise. For example, the opponent's id gives 1, which becomes TurnState.
			if (id == OwnTarget.ViewerId)
				return 0;
			return 1;

		}

		// 自分かどうか判定
		private bool IsOwner(int id) 
		{
			if (id == OwnTarget.ViewerId)
				return true;
			else
				return false;
		}

		private void ParseReplayData() 
		{
			int first_turn_id = Data.ReplayBattleInfo.first_turn;

			GameMgr.GetIns().GetNetworkUserInfoData().TurnState = DecideFirstUser(first_turn_id);

			//データ整形
			var ownerDic = ParseData(OwnTarget);
			var oppoDic = ParseData(OppoTarget);

			// Both info calls pass true, and each receives the dictionary built by ParseData for
			// its side.
			GameMgr.GetIns().SettingSelfInfo(ownerDic, true);
			GameMgr.GetIns().SettingOpponentInfo(oppoDic, true);

			GameMgr.GetIns().GetNetworkUserInfoData().SetSelfDeck(Data.ReplayBattleInfo.deck);
			GameMgr.GetIns().GetNetworkUserInfoData().SetOppoDeck(Data.ReplayBattleInfo.opponent_deck);
		}

		private Dictionary<string, object> ParseData(Player player) 
		{
			// The dictionary is new, so every key is added exactly once. Field id and seed are
			// shared by both sides, the id fields come from ReplayBattleInfo by side, and the rest
			// come from the Player that SetupUserInfo filled.
			Dictionary<string, object> result = new Dictionary<string, object>();

			string key = "fieldId";
			if (!result.ContainsKey (key)) 
			{
				result.Add(key, Data.ReplayBattleInfo.field_id);
			}
			key = "seed";
			if (!result.ContainsKey (key)) {
				result.Add(key, Data.ReplayBattleInfo.seed);
			}
			if (player.IsOwner) 
			{
				key = "viewerId";
				if (!result.ContainsKey (key)) 
				{
					result.Add(key, Data.ReplayBattleInfo.viewer_id);
				}
				key = "charaId";
				if (!result.ContainsKey (key)) {
					result.Add(key, Data.ReplayBattleInfo.chara_id);
				}
				key = "classId";
				if (!result.ContainsKey (key)) 
				{
					result.Add(key, Data.ReplayBattleInfo.class_id);
				}
				key = "sleeveId";
				if (!result.ContainsKey (key)) 
				{
					result.Add(key, Data.ReplayBattleInfo.sleeve_id);
				}
			} 
			else 
			{
				key = "viewerId";
				if (!result.ContainsKey (key)) 
				{
					result.Add(key, Data.ReplayBattleInfo.opponent_viewer_id);
				}
				key = "charaId";
				if (!result.ContainsKey (key)) 
				{
					result.Add(key, Data.ReplayBattleInfo.opponent_chara_id);
				}
				key = "classId";
				if (!result.ContainsKey (key)) 
				{
					result.Add(key, Data.ReplayBattleInfo.opponent_class_id);
				}
				key = "sleeveId";
				if (!result.ContainsKey (key)) 
				{
					result.Add(key, Data.ReplayBattleInfo.opponent_sleeve_id);
				}
			}

			key = "rank";
			if (!result.ContainsKey (key)) 
			{
				result.Add(key, player.Rank);
			}
			key = "degreeId";
			if (!result.ContainsKey (key)) 
			{
				result.Add(key, player.Degree);
			}
			key = "emblemId";
			if (!result.ContainsKey (key)) 
			{
				result.Add(key, player.Emblem);
			}
			key = "country_code";
			if (!result.ContainsKey (key)) 
			{
				// A null country or name is stored as an empty string rather than null.
				result.Add (key, string.IsNullOrEmpty(player.Country) ? string.Empty : player.Country);
			}
			key = "userName";
			if (!result.ContainsKey (key)) 
			{
				result.Add(key, string.IsNullOrEmpty(player.Name) ? string.Empty : player.Name);
			}
			key = "isOfficial";
			if (!result.ContainsKey (key)) 
			{
				result.Add(key, player.IsOfficialUser);
			}

			return result;
		}
	}
}
