using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;
using Wizard.BattleMgr;
using Xunit;

namespace Wizard.Tests.Battle
{
	[Collection("Engine")]
	public class NetworkBattleTests
	{
		/// <summary>
		/// A network battle without views or server: its own receiver, operation collection and
		/// operate manager play the messages fed to it.
		/// </summary>
		sealed class TestNetworkBattleMgr : NetworkBattleManagerBase
		{
			sealed class Contents : IBattleMgrContentsCreator
			{
				public int RandomSeed { get { return 7; } }
				public IRecoveryManager RecoveryManager { get { return new NullRecoveryManager(); } }
				public IRecoveryRecordManager RecoveryRecordManager { get; set; }
				public IBattleResourceMgr CreateResourceMgr() { return null; }
				public VfxMgr CreateVfxMgr() { return new VfxMgr(); }
				public IPhaseCreator CreatePhaseCreator(BattleMgrBase battleMgr) { return null; }
			}

			static Contents NewContents(IRecoveryRecordManager recoveryRecordManager, NetworkUserInfoData serverData)
			{
				GameMgr.CreateIns();
				if (serverData != null)
				{
					// The battle's data as the matching leaves it: the game managers as SetUp makes
					// them (no UI container prefab ships) and this client's data of the match.
					try { GameMgr.GetIns().CreateMgrIns(new GameObject("_Game")); } catch (System.NullReferenceException) { }
					GameMgr.GetIns().SetNetworkUserInfoData(serverData);
					GameMgr.GetIns().IsNetworkBattle = true;
				}
				return new Contents { RecoveryRecordManager = recoveryRecordManager ?? new NullRecoveryRecordManager() };
			}

			/// <summary>
			/// With the server's data of the match, both sides are set up from it as the battle's
			/// loading does, before the mulligan; else two leaders, no decks, in a side's turn.
			/// </summary>
			public TestNetworkBattleMgr(IRecoveryRecordManager recoveryRecordManager = null, bool isPlayerTurn = true, NetworkUserInfoData serverData = null) : base(NewContents(recoveryRecordManager, serverData))
			{
				IsVirtualBattle = true;
				if (serverData != null)
				{
					SetupBattlePlayers();
					return;
				}
				CreateClassCard(true, 1);
				CreateClassCard(false, 2);
				GetBattlePlayer(isPlayerTurn).TurnStart(new SkillProcessor(), false);
			}

			public BattleCardBase Card(bool isPlayer, int id, int atk, int life, string skill = "", int index = -1)
			{
				var data = new JsonData();
				data["card_id"] = id;
				data["char_type"] = (int)CardBasePrm.CharaType.NORMAL;
				data["cost"] = 1;
				data["atk"] = atk;
				data["life"] = life;
				data["skill"] = skill;
				data["timing"] = skill == string.Empty ? string.Empty : "when_play";
				data["skill_target"] = skill == string.Empty ? string.Empty : "character=me&target=self";
				data["skill_option"] = string.Empty;
				var card = CreateBattleCard(new CardParameter(data), isPlayer, index);
				GetBattlePlayer(isPlayer).MoveToHand(new List<BattleCardBase> { card });
				return card;
			}
		}

		const int UserViewerId = 1001;
		const int OpponentViewerId = 1002;

		/// <summary>
		/// The decks of one match as the server numbers and orders them (shipped cards), each a list
		/// of {idx, cardId}.
		/// </summary>
		static readonly Dictionary<int, List<object>> ServerDecks = new Dictionary<int, List<object>>
		{
			{ UserViewerId, new List<object> { Entry(12, 101011010), Entry(11, 102011010), Entry(13, 100011010), Entry(14, 100011011), Entry(15, 101011010) } },
			{ OpponentViewerId, new List<object> { Entry(21, 100011011), Entry(22, 102011010), Entry(23, 101011010), Entry(24, 100011010), Entry(25, 102011010) } },
		};

		static Dictionary<string, object> Entry(int idx, int cardId)
		{
			return new Dictionary<string, object> { { "idx", idx }, { "cardId", cardId } };
		}

		/// <summary>
		/// The server's data of the match as one client gets it: itself, its opponent and both decks.
		/// </summary>
		static NetworkUserInfoData ServerData(int self, int opponent)
		{
			global::Wizard.Scripts.UI.Maintenance.CardMasterLocalFileUtility.DeleteAllCardMasterLocalFile();
			CardMaster.ParseCardMaster(null, () => { });
			var data = new NetworkUserInfoData();
			data.SetSelfInfo(new Dictionary<string, object> { { "viewerId", self } }, true);
			data.SetOpponentInfo(new Dictionary<string, object> { { "viewerId", opponent } }, true);
			data.SetSelfDeck(ServerDecks[self]);
			data.SetOppoDeck(ServerDecks[opponent]);
			return data;
		}

		[Fact]
		public void AnAttackSlideInTheHandlersFormatOnlyShowsTheAimingCard()
		{
			var battle = new TestNetworkBattleMgr();
			battle.BattlePlayer.SetPpTotal(5);
			var attacker = battle.Card(true, 100000001, 3, 4, "quick");
			var defender = battle.Card(false, 100000002, 1, 3);
			battle.BattlePlayer.PlayCard(attacker, new SkillProcessor());
			battle.BattleEnemy.CardManagement(defender, new SkillProcessor(), BattlePlayerBase.CARD_MANAGEMENT.SUMMON, false);

			// As the replay and watch handlers hand it on: the sender's cards are "p", the others "e".
			var message = new Dictionary<string, object>
			{
				{ "seq", 12 },
				{ "vid", "1001" },
				{ "uri", "SlideObject" },
				{ "value", new List<object> { (int)NetworkBattleSender.SLIDE_OBJECT_TYPE.Attack, "p" + attacker.Index, "e" + defender.Index } },
			};
			battle.GetNetworkBattleReceiver().ReceivedMessage(NetworkBattleDefine.NetworkBattleURI.SlideObject, true, message, true);

			// A slide is the aim the touch processors send while dragging: nothing is attacked yet.
			Assert.Same(attacker, battle.SlideObjectReceiveCtrl.SlidingCard);
			Assert.Equal(4, attacker.Life);
			Assert.True(defender.IsInplay);
		}

		[Fact]
		public void AChosenChoiceCardIsKeptByItsCardIdNotItsIndex()
		{
			var battle = new TestNetworkBattleMgr();
			var choice = battle.Card(true, 100000003, 1, 1);
			var message = new Dictionary<string, object>
			{
				{ "seq", 13 },
				{ "vid", "1001" },
				{ "uri", "SelectSkill" },
				{ "value", new List<object> { (int)NetworkBattleSender.SELECT_SKILL_OPERATION.SelectChoiceCard, "p" + choice.Index, 0, new List<object>() } },
			};
			battle.GetNetworkBattleReceiver().ReceivedMessage(NetworkBattleDefine.NetworkBattleURI.SelectSkill, true, message, true);

			Assert.Equal(new List<int> { 100000003 }, battle.NetworkPlayCardAction.CompleteChoiceDataIns.ChoiceIds);
		}

		[Fact]
		public void AnOpponentsDisconnectShowsOnlyOnceTheIntervalChecksGoOn()
		{
			var battle = new TestNetworkBattleMgr();
			var checker = battle.opponentDisconnectToDispChecker;
			int shown = 0;
			checker.OnDisp += () => System.Threading.Interlocked.Increment(ref shown);
			battle.IsStopIntervalCheck = true;
			checker.Reset();
			checker.SetIsDisconnect(true);
			System.Threading.Thread.Sleep(1500);
			Assert.Equal(0, System.Threading.Volatile.Read(ref shown));

			// As the matching does when the battle starts.
			battle.IsStopIntervalCheck = false;
			Assert.True(System.Threading.SpinWait.SpinUntil(() => System.Threading.Volatile.Read(ref shown) == 1, 3000));
			checker.FinishChecker();
		}

		[Fact]
		public void TheUsersPlayAttackAndTurnEndAreRecordedForARecoveryOnceRecordingStarts()
		{
			RecoveryRecordManagerBase.DeleteRecoveryFile();
			var battle = new TestNetworkBattleMgr(new NetworkBattleRecoveryRecordManager());
			battle.BattlePlayer.SetPpTotal(5);
			var ignored = battle.Card(true, 100000004, 1, 1);
			battle.OperateMgr.PlayCard(ignored, true);
			battle.StartRecoveryRecording();
			var attacker = battle.Card(true, 100000001, 3, 4, "quick");
			var defender = battle.Card(false, 100000002, 1, 3);
			battle.BattleEnemy.CardManagement(defender, new SkillProcessor(), BattlePlayerBase.CARD_MANAGEMENT.SUMMON, false);

			battle.OperateMgr.PlayCard(attacker, true);
			battle.OperateMgr.Attack(attacker, defender, true);
			battle.OperateMgr.PlayerTurnEnd(false);

			var operations = RecoveryOperationInfo.ReadRecoveryFile(OperationRecorderBase.RecordDirectoryPath + RecoveryRecordManagerBase.NETWORK_RECOVERY_FILE_NAME)["operations"];
			RecoveryRecordManagerBase.DeleteRecoveryFile();
			Assert.Equal(3, operations.Count);
			Assert.Equal("play", operations[0]["operation"].ToString());
			Assert.Equal("p" + attacker.Index, operations[0]["index"].ToString());
			Assert.Equal("attack", operations[1]["operation"].ToString());
			Assert.Equal("e" + defender.Index, operations[1]["target"].ToString());
			Assert.Equal("turn_end", operations[2]["operation"].ToString());
		}

		[Fact]
		public void TheLocalJudgeOnlyJudgesAJudgeResultOfZeroGoesOnAndTheServersResultEndsTheBattleOnce()
		{
			var battle = new TestNetworkBattleMgr();
			int ended = 0;
			battle.OnWin += () => ended++;
			battle.BattleEnemy.Class.Damage(25, true);
			battle.VfxMgr.RegisterSequentialVfx(battle.JudgeBattleResult());
			for (int i = 0; i < 5; i++) battle.VfxMgr.Update(1f / 60f);
			Assert.Equal(BattleMgrBase.BATTLE_RESULT_TYPE.WIN, battle.BattleResult);
			Assert.Equal(0, ended);

			var receiver = battle.GetNetworkBattleReceiver();
			receiver.ReceivedMessage(NetworkBattleDefine.NetworkBattleURI.JudgeResult, true, new Dictionary<string, object> { { "result", 0 } });
			Assert.False(battle.IsStopIntervalCheck);
			receiver.ReceivedMessage(NetworkBattleDefine.NetworkBattleURI.JudgeResult, true, new Dictionary<string, object> { { "result", (int)NetworkBattleReceiver.RESULT_CODE.LifeWin } });
			receiver.ReceivedMessage(NetworkBattleDefine.NetworkBattleURI.BattleFinish, true, new Dictionary<string, object>());
			for (int i = 0; i < 5; i++) battle.VfxMgr.Update(1f / 60f);
			Assert.True(battle.IsStopIntervalCheck);
			Assert.Equal(NetworkBattleReceiver.RESULT_CODE.LifeWin, battle.JudgeResultReceiveCode);
			Assert.Equal(1, ended);
		}

		/// <summary>
		/// The battle server's agent, without a connection: it numbers and keeps what is sent.
		/// </summary>
		static RealTimeNetworkBattleAgent StartAgent()
		{
			EngineLoop.Reset();
			LoopbackServer.AddTaskManager();
			return new GameObject("RealTimeNetworkBattle").AddComponent<RealTimeNetworkBattleAgent>();
		}

		static void StopAgent()
		{
			ToolboxGame.SetRealTimeNetworkBattle(null);
			EngineLoop.Reset();
		}

		[Fact]
		public void TheUsersTurnStartPlayAndAttackGoOutWithTheServersCardNumbersAndAreReplayedOnTheOpponentsSide()
		{
			RecoveryRecordManagerBase.DeleteRecoveryFile();
			// The user's client, set up from the server's data of the match; the agent is there from
			// the matching on, after the game's managers.
			GameMgr.CreateIns();
			var agent = StartAgent();
			var user = new TestNetworkBattleMgr(new NetworkBattleRecoveryRecordManager(), true, ServerData(UserViewerId, OpponentViewerId));
			try
			{
				Assert.Equal(new[] { 12, 11, 13, 14, 15 }, user.BattlePlayer.DeckCardList.Select(c => c.Index));
				Assert.Equal(new[] { 21, 22, 23, 24, 25 }, user.BattleEnemy.DeckCardList.Select(c => c.Index));
				Assert.Equal(new[] { 0, 0 }, new[] { user.BattlePlayer.Class.Index, user.BattleEnemy.Class.Index });
				user.StartRecoveryRecording();
				// The user's first card in hand, its follower in play since its last turn, the opponent's follower.
				var played = user.BattlePlayer.DeckCardList[0];
				var attacker = user.BattlePlayer.DeckCardList[1];
				var defender = user.BattleEnemy.DeckCardList[0];
				user.BattlePlayer.MoveToHand(new List<BattleCardBase> { played });
				user.BattlePlayer.CardManagement(attacker, new SkillProcessor(), BattlePlayerBase.CARD_MANAGEMENT.SUMMON, false);
				user.BattleEnemy.CardManagement(defender, new SkillProcessor(), BattlePlayerBase.CARD_MANAGEMENT.SUMMON, false);
				int next = agent.GetCurrentSequenceNumber() + 1;

				user.VfxMgr.RegisterSequentialVfx(user.ControlTurnStartPlayer());
				for (int i = 0; i < 5; i++) user.VfxMgr.Update(1f / 60f);
				user.BattlePlayer.SetPpTotal(5);
				user.OperateMgr.PlayCard(played, true);
				user.OperateMgr.Attack(attacker, defender, true);

				// One message each, under the number the recovery record was stamped with, naming the server's cards.
				var sent = user.NetworkSender.SentData.ToList();
				Assert.Equal(new[] { "TurnStart", "PlayCard", "Attack" }, sent.Select(e => e.Uri));
				Assert.Equal(next + 2, agent.LastEmitSeqNumber);
				Assert.Equal(12, sent[1].Data[NetworkBattleDefine.NetworkParameter.playCardIndex]);
				var operations = RecoveryOperationInfo.ReadRecoveryFile(OperationRecorderBase.RecordDirectoryPath + RecoveryRecordManagerBase.NETWORK_RECOVERY_FILE_NAME)["operations"];
				Assert.Equal(next + 1, (int)operations[0]["seq"]);
				Assert.Equal(next + 2, (int)operations[1]["seq"]);

				// The opponent's client, set up from the same match from its own side, with the same board.
				var opponent = new TestNetworkBattleMgr(null, true, ServerData(OpponentViewerId, UserViewerId));
				var playedThere = opponent.BattleEnemy.DeckCardList[0];
				var attackerThere = opponent.BattleEnemy.DeckCardList[1];
				var defenderThere = opponent.BattlePlayer.DeckCardList[0];
				opponent.BattleEnemy.MoveToHand(new List<BattleCardBase> { playedThere });
				opponent.BattleEnemy.CardManagement(attackerThere, new SkillProcessor(), BattlePlayerBase.CARD_MANAGEMENT.SUMMON, false);
				opponent.BattlePlayer.CardManagement(defenderThere, new SkillProcessor(), BattlePlayerBase.CARD_MANAGEMENT.SUMMON, false);
				foreach (var message in sent)
				{
					opponent.GetNetworkBattleReceiver().ReceivedMessage((NetworkBattleDefine.NetworkBattleURI)System.Enum.Parse(typeof(NetworkBattleDefine.NetworkBattleURI), message.Uri), true, message.Data);
					for (int i = 0; i < 5; i++) opponent.VfxMgr.Update(1f / 60f);
					if (message == sent[0])
					{
						opponent.BattleEnemy.SetPpTotal(5);
					}
				}

				Assert.True(playedThere.IsInplay);
				Assert.Equal(played.CardId, playedThere.CardId);
				Assert.Equal(user.BattlePlayer.HandCardList.Select(c => c.Index), opponent.BattleEnemy.HandCardList.Select(c => c.Index));
				Assert.Equal(user.BattlePlayer.Pp, opponent.BattleEnemy.Pp);
				Assert.Equal(attacker.Life, attackerThere.Life);
				Assert.Contains(defenderThere, opponent.BattlePlayer.CemeteryList);
				Assert.Equal("Echo", opponent.NetworkSender.SentData.Single().Uri);
			}
			finally
			{
				StopAgent();
				RecoveryRecordManagerBase.DeleteRecoveryFile();
			}
		}

		[Fact]
		public void TheUsersTurnEndIsSent()
		{
			var user = new TestNetworkBattleMgr();
			var agent = StartAgent();
			try
			{
				int next = agent.GetCurrentSequenceNumber() + 1;
				user.VfxMgr.RegisterSequentialVfx(user.OperateMgr.PlayerTurnEnd(true));

				var sent = user.NetworkSender.SentData.Single();
				Assert.Equal("TurnEnd", sent.Uri);
				Assert.Equal(true, sent.Data[NetworkBattleDefine.NetworkParameter.isTimeOut]);
				Assert.Equal(next, agent.LastEmitSeqNumber);
				Assert.False(user.BattlePlayer.IsSelfTurn);
			}
			finally
			{
				StopAgent();
			}
		}

		[Fact]
		public void TheOpponentsAimArrivingAsHandDataShowsInItsSequence()
		{
			var battle = new TestNetworkBattleMgr(null, false);
			var aiming = battle.Card(false, 100000001, 3, 4, "", 40);
			var agent = StartAgent();
			try
			{
				agent.SetNetworkBattleMgr(battle);
				agent.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Prepared);
				int opponent = GameMgr.GetIns().GetNetworkUserInfoData().GetSelfViewerId() + 1;

				// As the opponent's client sends it: hand uri, vid, udid, its own emit number, slide type, its card, the target.
				agent.PlayHandData(new List<object> { 5, opponent, "udid", 7, (int)NetworkBattleSender.SLIDE_OBJECT_TYPE.Play, "p40", "" });
				EngineLoop.Step();

				Assert.Same(aiming, battle.SlideObjectReceiveCtrl.SlidingCard);
				Assert.Equal(1, agent.MaxMessageSequenceNumber);
			}
			finally
			{
				StopAgent();
			}
		}

		[Fact]
		public void ATurnStateOfZeroPutsTheUserFirst()
		{
			var battle = new TestNetworkBattleMgr();
			var agent = StartAgent();
			try
			{
				GameMgr.GetIns().GetNetworkUserInfoData().TurnState = 0;

				// As the battle control hands the opening the network turn state.
				battle.StartOpening(agent.isFirstPlayer());

				Assert.True(battle.IsFirst);
			}
			finally
			{
				StopAgent();
			}
		}

		[Fact]
		public void TheUsersFirstCardsAreTheDealtOnesItsExchangeGoesOutAndTheOpponentsMulliganReachesItsSide()
		{
			// The agent is there from the matching on, after the game's managers.
			GameMgr.CreateIns();
			var agent = StartAgent();
			var battle = new TestNetworkBattleMgr(null, true, ServerData(UserViewerId, OpponentViewerId));
			try
			{
				agent.SetNetworkBattleMgr(battle);
				agent.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Prepared);
				var phase = new NetworkMulliganPhase(battle, battle.NetworkSender);
				battle.VfxMgr.RegisterSequentialVfx(phase.Setup());
				Assert.Equal("Deal", battle.NetworkSender.SentData.Single().Uri);

				// The deal of both sides in one message, as the watch handler reads it.
				agent.PlayReceiveData(new Dictionary<string, object> { { "uri", "Deal" }, { "cards", DealtCards(UserViewerId, 11, 13, 14).Concat(DealtCards(OpponentViewerId, 21, 23, 24)).ToList() } });
				for (int i = 0; i < 5; i++) Assert.Same(phase, phase.Update(1f / 60f).Value);
				Assert.Equal(new[] { 11, 13, 14 }, battle.BattlePlayer.HandCardList.Select(c => c.Index).OrderBy(i => i));
				Assert.Equal(new[] { 21, 23, 24 }, battle.BattleEnemy.HandCardList.Select(c => c.Index).OrderBy(i => i));

				// The user returns a card: it goes out in the deal's shape.
				var returned = battle.BattlePlayer.HandCardList.Single(c => c.Index == 13);
				var mulligan = (MulliganMgrBase)battle.MulliganMgr;
				mulligan.AbandonList.Add(returned);
				battle.VfxMgr.RegisterSequentialVfx(mulligan.Submit(battle));
				for (int i = 0; i < 5; i++) phase.Update(1f / 60f);
				var exchange = (List<object>)battle.NetworkSender.SentData.Last().Data["cards"];
				Assert.Equal(new Dictionary<string, object> { { "vid", UserViewerId }, { "idx", 13 }, { "cardId", returned.CardId } }, exchange.Single());

				// The hands after the exchanges, as the server sends them.
				agent.PlayReceiveData(new Dictionary<string, object> { { "uri", "Deal" }, { "vid", OpponentViewerId }, { "cards", DealtCards(OpponentViewerId, 21, 22, 24) } });
				agent.PlayReceiveData(new Dictionary<string, object> { { "uri", "Deal" }, { "vid", UserViewerId }, { "cards", DealtCards(UserViewerId, 11, 12, 14) } });
				Assert.Equal(new[] { 21, 22, 24 }, battle.BattleEnemy.HandCardList.Select(c => c.Index).OrderBy(i => i));
				Assert.Contains(battle.BattleEnemy.AllCards.Single(c => c.Index == 23), battle.BattleEnemy.DeckCardList);
				// The mulligan over, the battle is in play (a server's error is then a battle's, not the matching's).
				Assert.Equal(RealTimeNetworkBattleAgent.MatchingStatus.Play, agent.CurrentMatchingStatus);
			}
			finally
			{
				StopAgent();
			}
		}

		static List<object> DealtCards(int viewerId, params int[] indexes)
		{
			return indexes.Select(idx => (object)new Dictionary<string, object> { { "vid", viewerId }, { "idx", idx }, { "cardId", ServerDecks[viewerId].Cast<Dictionary<string, object>>().Single(e => (int)e["idx"] == idx)["cardId"] } }).ToList();
		}
	}
}
