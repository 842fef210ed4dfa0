using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;
using Xunit;

namespace Wizard.Tests.Battle
{
	[Collection("Engine")]
	public class NetworkBattleTests : IDisposable
	{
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
		/// One client of the match, as the matching leaves it: the game managers as SetUp makes them
		/// (no UI container prefab ships), the battle server's agent without a connection, the user
		/// signed in, the match's message as the server sends it to this client (itself, its
		/// opponent, both decks, who goes first), and the battle manager the game makes for it, its
		/// two sides set up as the opening's start does.
		/// </summary>
		static NetworkStandardBattleMgr Client(int self, int opponent)
		{
			EngineLoop.Reset();
			global::Cute.Toolbox.AudioManager = new GameObject("AudioManager").AddComponent<global::Cute.AudioManager>();
			GameMgr.CreateIns();
			try
			{
				GameMgr.GetIns().CreateMgrIns(new GameObject("_Game"));
			}
			catch (NullReferenceException e) when (e.TargetSite.Name == nameof(GameObjMgr.CreateUIContainer) && GameMgr.GetIns().GetPrefabMgr().Get("Prefab/Container/_SubUIContainer") == null)
			{
				// The managers are made; the sub UI container's prefab does not ship, so its camera is not found.
			}
			LoopbackServer.AddTaskManager();
			var agent = new GameObject("RealTimeNetworkBattle").AddComponent<RealTimeNetworkBattleAgent>();
			global::Wizard.Scripts.UI.Maintenance.CardMasterLocalFileUtility.DeleteAllCardMasterLocalFile();
			CardMaster.ParseCardMaster(null, () => { });
			global::Cute.Certification.ViewerId = self;
			var uri = NetworkBattleDefine.NetworkBattleURI.None;
			agent.SetNetworkInfo(new Dictionary<string, object>
			{
				{ "uri", "Matched" },
				{ "selfInfo", new Dictionary<string, object> { { "viewerId", self }, { "seed", 7 } } },
				{ "oppoInfo", new Dictionary<string, object> { { "viewerId", opponent } } },
				{ "selfDeck", ServerDecks[self] },
				{ "oppoDeckList", ServerDecks[opponent] },
				{ "turnState", self == UserViewerId ? 0 : 1 },
			}, ref uri);
			GameMgr.GetIns().IsNetworkBattle = true;
			GameMgr.GetIns().CreateBattleMgr();
			var battle = (NetworkStandardBattleMgr)BattleMgrBase.GetIns();
			// The battle's views (the scene, card prefabs, the sides' BattleView) do not ship: it runs as
			// the program's virtual battle (no log, sound or PP effect).
			battle.IsVirtualBattle = true;
			battle.SetupBattlePlayers();
			return battle;
		}

		/// <summary>
		/// The user's client in a side's turn.
		/// </summary>
		static NetworkStandardBattleMgr InTurn(bool isPlayerTurn = true)
		{
			var battle = Client(UserViewerId, OpponentViewerId);
			battle.GetBattlePlayer(isPlayerTurn).TurnStart(new SkillProcessor(), false);
			return battle;
		}

		static BattleCardBase Card(BattleMgrBase battle, bool isPlayer, int id, int atk, int life, string skill = "", int index = -1)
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
			var card = battle.CreateBattleCard(new CardParameter(data), isPlayer, index);
			battle.GetBattlePlayer(isPlayer).MoveToHand(new List<BattleCardBase> { card });
			return card;
		}

		public void Dispose()
		{
			ToolboxGame.SetRealTimeNetworkBattle(null);
			EngineLoop.Reset();
			RecoveryRecordManagerBase.DeleteRecoveryFile();
		}

		[Fact]
		public void ATurnStateOfZeroPutsTheUserFirst()
		{
			foreach (var (self, opponent) in new[] { (UserViewerId, OpponentViewerId), (OpponentViewerId, UserViewerId) })
			{
				var battle = Client(self, opponent);
				// The battle control, as the battle screen starts it, hands the agent's turn state to the
				// opening. The opening's effect then stops at the battle scene's card holders, which do not
				// ship; the engine logs that, and nothing else may stop it.
				var stops = new List<(string message, string stackTrace)>();
				Application.LogCallback log = (message, stackTrace, type) => { if (stackTrace.Contains(nameof(BattleControl))) stops.Add((message, stackTrace)); };
				Application.logMessageReceived += log;
				new GameObject("BattleControl").AddComponent<BattleControl>().Init();
				EngineLoop.Step();
				Application.logMessageReceived -= log;
				var stop = Assert.Single(stops);
				Assert.StartsWith(nameof(NullReferenceException), stop.message);
				Assert.StartsWith("   at " + typeof(Wizard.Battle.View.Vfx.OpeningVfx).FullName + "..ctor", stop.stackTrace);
				Assert.Null(battle.CardHolder);

				Assert.Equal(self == UserViewerId, battle.IsFirst);
			}
		}

		[Fact]
		public void AnAttackSlideInTheHandlersFormatOnlyShowsTheAimingCard()
		{
			var battle = InTurn();
			battle.BattlePlayer.SetPpTotal(5);
			var attacker = Card(battle, true, 100000001, 3, 4, "quick");
			var defender = Card(battle, false, 100000002, 1, 3);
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
			var battle = InTurn();
			var choice = Card(battle, true, 100000003, 1, 1);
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
			var battle = InTurn();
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
			var battle = InTurn();
			battle.BattlePlayer.SetPpTotal(5);
			var ignored = Card(battle, true, 100000004, 1, 1);
			battle.OperateMgr.PlayCard(ignored, true);
			battle.StartRecoveryRecording();
			var attacker = Card(battle, true, 100000001, 3, 4, "quick");
			var defender = Card(battle, false, 100000002, 1, 3);
			battle.BattleEnemy.CardManagement(defender, new SkillProcessor(), BattlePlayerBase.CARD_MANAGEMENT.SUMMON, false);

			battle.OperateMgr.PlayCard(attacker, true);
			battle.OperateMgr.Attack(attacker, defender, true);
			battle.OperateMgr.PlayerTurnEnd(false);

			var operations = RecoveryOperationInfo.ReadRecoveryFile(OperationRecorderBase.RecordDirectoryPath + RecoveryRecordManagerBase.NETWORK_RECOVERY_FILE_NAME)["operations"];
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
			var battle = InTurn();
			// With the agent the server's result goes on to the game server, whose finish needs the
			// battle's views (StopNetworkBattle); without it the result ends the battle here.
			ToolboxGame.SetRealTimeNetworkBattle(null);
			int ended = 0;
			battle.OnWin += () => ended++;
			battle.BattleEnemy.Class.Damage(25, true);
			battle.VfxMgr.RegisterSequentialVfx(battle.JudgeBattleResult());
			for (int i = 0; i < 5; i++) battle.VfxMgr.Update(1f / 60f);
			Assert.Equal(BattleMgrBase.BATTLE_RESULT_TYPE.WIN, battle.BattleResult);
			Assert.Equal("Judge", battle.NetworkSender.SentData.Single().Uri);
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

		[Fact]
		public void TheUsersTurnStartPlayAndAttackGoOutWithTheServersCardNumbersAndAreReplayedOnTheOpponentsSide()
		{
			RecoveryRecordManagerBase.DeleteRecoveryFile();
			var user = Client(UserViewerId, OpponentViewerId);
			var agent = ToolboxGame.RealTimeNetworkBattle;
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

			// The opponent's client, from the same match's message to it, with the same board; the
			// server passes the user's messages on.
			var opponent = Client(OpponentViewerId, UserViewerId);
			var agentThere = ToolboxGame.RealTimeNetworkBattle;
			var playedThere = opponent.BattleEnemy.DeckCardList[0];
			var attackerThere = opponent.BattleEnemy.DeckCardList[1];
			var defenderThere = opponent.BattlePlayer.DeckCardList[0];
			opponent.BattleEnemy.MoveToHand(new List<BattleCardBase> { playedThere });
			opponent.BattleEnemy.CardManagement(attackerThere, new SkillProcessor(), BattlePlayerBase.CARD_MANAGEMENT.SUMMON, false);
			opponent.BattlePlayer.CardManagement(defenderThere, new SkillProcessor(), BattlePlayerBase.CARD_MANAGEMENT.SUMMON, false);
			agentThere.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Prepared);
			foreach (var message in sent)
			{
				agentThere.PlayReceiveData(new Dictionary<string, object>(message.Data) { ["uri"] = message.Uri });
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

		[Fact]
		public void ACardMadeOnOneClientOnlyToStandForAnotherLeavesTheNextCardsNumberAlikeOnBoth()
		{
			// The user's client shows the buff of an opponent's card that changed, standing in the
			// card it was before, as the detail panel does; then each client makes the same token.
			var user = Client(UserViewerId, OpponentViewerId);
			var changed = user.BattleEnemy.DeckCardList[0];
			var standIn = user.CreateTransformCardRegisterVfx(changed, 102011010, false);
			var token = Card(user, true, 100000001, 1, 1);
			var opponent = Client(OpponentViewerId, UserViewerId);
			var tokenThere = Card(opponent, false, 100000001, 1, 1);

			Assert.Equal(102011010, standIn.CardId);
			Assert.Equal(token.Index, tokenThere.Index);
		}

		[Fact]
		public void TheUsersTurnEndIsSent()
		{
			var user = InTurn();
			var agent = ToolboxGame.RealTimeNetworkBattle;
			int next = agent.GetCurrentSequenceNumber() + 1;
			user.VfxMgr.RegisterSequentialVfx(user.OperateMgr.PlayerTurnEnd(true));

			var sent = user.NetworkSender.SentData.Single();
			Assert.Equal("TurnEnd", sent.Uri);
			Assert.Equal(true, sent.Data[NetworkBattleDefine.NetworkParameter.isTimeOut]);
			Assert.Equal(next, agent.LastEmitSeqNumber);
			Assert.False(user.BattlePlayer.IsSelfTurn);
		}

		[Fact]
		public void TheOpponentsAimArrivingAsHandDataShowsInItsSequence()
		{
			var battle = InTurn(false);
			var aiming = Card(battle, false, 100000001, 3, 4, "", 40);
			var agent = ToolboxGame.RealTimeNetworkBattle;
			agent.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Prepared);

			// As the opponent's client sends it: hand uri, vid, udid, its own emit number, slide type, its card, the target.
			agent.PlayHandData(new List<object> { 5, OpponentViewerId, "udid", 7, (int)NetworkBattleSender.SLIDE_OBJECT_TYPE.Play, "p40", "" });
			EngineLoop.Step();

			Assert.Same(aiming, battle.SlideObjectReceiveCtrl.SlidingCard);
			Assert.Equal(1, agent.MaxMessageSequenceNumber);
		}

		[Fact]
		public void TheDealtCardsComeFirstAndAfterTheExchangesBothClientsHoldTheServersHands()
		{
			// Each client as the opening hands it to the mulligan, which asks for the deal.
			var clients = new List<NetworkStandardBattleMgr>();
			foreach (var (self, opponent, returned) in new[] { (UserViewerId, OpponentViewerId, 13), (OpponentViewerId, UserViewerId, 23) })
			{
				var battle = Client(self, opponent);
				var agent = ToolboxGame.RealTimeNetworkBattle;
				agent.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Prepared);
				battle.VfxMgr.RegisterSequentialVfx(battle.ChangePhase(battle.PhaseCreator.CreateMulliganPhase()));
				Assert.IsType<NetworkMulliganPhase>(battle.GetCurrentPhase());
				Assert.Equal("Deal", battle.NetworkSender.SentData.Single().Uri);

				// The deal of both sides in one message, as the watch handler reads it.
				agent.PlayReceiveData(new Dictionary<string, object> { { "uri", "Deal" }, { "cards", DealtCards(UserViewerId, 11, 13, 14).Concat(DealtCards(OpponentViewerId, 21, 23, 24)).ToList() } });
				for (int i = 0; i < 5; i++) battle.Update(1f / 60f);
				Assert.Equal(new[] { 11, 13, 14 }, battle.GetBattlePlayer(self == UserViewerId).HandCardList.Select(c => c.Index).OrderBy(i => i));
				Assert.Equal(new[] { 21, 23, 24 }, battle.GetBattlePlayer(self == OpponentViewerId).HandCardList.Select(c => c.Index).OrderBy(i => i));

				// Each returns a card (dropped on the return zone, then the submit button): it goes out in the deal's shape.
				var card = battle.BattlePlayer.HandCardList.Single(c => c.Index == returned);
				battle.MulliganMgr.PlayerMlgCtrl.RegisterAbandonCard(card);
				battle.MulliganSubmit();
				for (int i = 0; i < 5; i++) battle.Update(1f / 60f);
				var exchange = (List<object>)battle.NetworkSender.SentData.Last().Data["cards"];
				Assert.Equal(new Dictionary<string, object> { { "vid", self }, { "idx", returned }, { "cardId", card.CardId } }, exchange.Single());

				// The hands after the exchanges, as the server answers them, the other side's first.
				foreach (var vid in new[] { opponent, self })
				{
					agent.PlayReceiveData(new Dictionary<string, object> { { "uri", "Deal" }, { "vid", vid }, { "cards", vid == UserViewerId ? DealtCards(UserViewerId, 11, 14, 15) : DealtCards(OpponentViewerId, 21, 22, 24) } });
				}
				for (int i = 0; i < 5; i++) battle.Update(1f / 60f);
				// The mulligan over, the battle is in play (a server's error is then a battle's, not the matching's).
				Assert.Equal(RealTimeNetworkBattleAgent.MatchingStatus.Play, agent.CurrentMatchingStatus);
				clients.Add(battle);
			}

			// Both clients hold each side's hand as the server gave it (the kept cards, then the new one)
			// and its deck in one order, the returned card last.
			var (user, opponentClient) = (clients[0], clients[1]);
			foreach (var (side, sideThere, hand, deck) in new (BattlePlayerBase, BattlePlayerBase, int[], int[])[] { (user.BattlePlayer, opponentClient.BattleEnemy, new[] { 11, 14, 15 }, new[] { 12, 13 }), (user.BattleEnemy, opponentClient.BattlePlayer, new[] { 21, 24, 22 }, new[] { 25, 23 }) })
			{
				Assert.Equal(hand, side.HandCardList.Select(c => c.Index));
				Assert.Equal(hand, sideThere.HandCardList.Select(c => c.Index));
				Assert.Equal(deck, side.DeckCardList.Select(c => c.Index));
				Assert.Equal(deck, sideThere.DeckCardList.Select(c => c.Index));
			}
		}

		static List<object> DealtCards(int viewerId, params int[] indexes)
		{
			return indexes.Select(idx => (object)new Dictionary<string, object> { { "vid", viewerId }, { "idx", idx }, { "cardId", ServerDecks[viewerId].Cast<Dictionary<string, object>>().Single(e => (int)e["idx"] == idx)["cardId"] } }).ToList();
		}
	}
}
