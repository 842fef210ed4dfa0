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

			static Contents NewContents(IRecoveryRecordManager recoveryRecordManager)
			{
				GameMgr.CreateIns();
				return new Contents { RecoveryRecordManager = recoveryRecordManager ?? new NullRecoveryRecordManager() };
			}

			public TestNetworkBattleMgr(IRecoveryRecordManager recoveryRecordManager = null, bool isPlayerTurn = true) : base(NewContents(recoveryRecordManager))
			{
				IsVirtualBattle = true;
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
		public void AJudgeResultOfZeroGoesOnAndABattleFinishKeepsTheJudgedResult()
		{
			var battle = new TestNetworkBattleMgr();
			var receiver = battle.GetNetworkBattleReceiver();
			receiver.ReceivedMessage(NetworkBattleDefine.NetworkBattleURI.JudgeResult, true, new Dictionary<string, object> { { "result", 0 } });
			Assert.False(battle.IsStopIntervalCheck);

			receiver.ReceivedMessage(NetworkBattleDefine.NetworkBattleURI.JudgeResult, true, new Dictionary<string, object> { { "result", (int)NetworkBattleReceiver.RESULT_CODE.LifeWin } });
			receiver.ReceivedMessage(NetworkBattleDefine.NetworkBattleURI.BattleFinish, true, new Dictionary<string, object>());
			Assert.True(battle.IsStopIntervalCheck);
			Assert.Equal(NetworkBattleReceiver.RESULT_CODE.LifeWin, battle.JudgeResultReceiveCode);
		}

		[Fact]
		public void TheLocalJudgeOnlyJudgesAndTheServersResultEndsTheBattleOnce()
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
			receiver.ReceivedMessage(NetworkBattleDefine.NetworkBattleURI.JudgeResult, true, new Dictionary<string, object> { { "result", (int)NetworkBattleReceiver.RESULT_CODE.LifeWin } });
			receiver.ReceivedMessage(NetworkBattleDefine.NetworkBattleURI.BattleFinish, true, new Dictionary<string, object>());
			for (int i = 0; i < 5; i++) battle.VfxMgr.Update(1f / 60f);
			Assert.Equal(1, ended);
		}

		/// <summary>
		/// The battle server's agent, without a connection: it numbers and keeps what is sent.
		/// </summary>
		static RealTimeNetworkBattleAgent StartAgent()
		{
			EngineLoop.Reset();
			// The program's task manager, as its _Game scene holds it.
			new GameObject("_Game").AddComponent(System.Array.Find(WizardBoot.Program.Scenes["_Game"][0].components, type => type == typeof(TaskManager)));
			return new GameObject("RealTimeNetworkBattle").AddComponent<RealTimeNetworkBattleAgent>();
		}

		static void StopAgent()
		{
			ToolboxGame.SetRealTimeNetworkBattle(null);
			EngineLoop.Reset();
		}

		[Fact]
		public void TheUsersPlayAndAttackGoOutWithTheNextNumbersAndAreReplayedOnTheOpponentsSide()
		{
			RecoveryRecordManagerBase.DeleteRecoveryFile();
			var user = new TestNetworkBattleMgr(new NetworkBattleRecoveryRecordManager());
			var agent = StartAgent();
			try
			{
				user.StartRecoveryRecording();
				user.BattlePlayer.SetPpTotal(5);
				var attacker = user.Card(true, 100000001, 3, 4, "quick", 40);
				var defender = user.Card(false, 100000002, 1, 3, "", 41);
				user.BattleEnemy.CardManagement(defender, new SkillProcessor(), BattlePlayerBase.CARD_MANAGEMENT.SUMMON, false);
				int next = agent.GetCurrentSequenceNumber() + 1;

				user.OperateMgr.PlayCard(attacker, true);
				user.OperateMgr.Attack(attacker, defender, true);

				// One message each, under the number the recovery record was stamped with.
				var sent = user.NetworkSender.SentData.ToList();
				Assert.Equal(new[] { "PlayCard", "Attack" }, sent.Select(e => e.Uri));
				Assert.Equal(next + 1, agent.LastEmitSeqNumber);
				var operations = RecoveryOperationInfo.ReadRecoveryFile(OperationRecorderBase.RecordDirectoryPath + RecoveryRecordManagerBase.NETWORK_RECOVERY_FILE_NAME)["operations"];
				Assert.Equal(next, (int)operations[0]["seq"]);
				Assert.Equal(next + 1, (int)operations[1]["seq"]);

				// The opponent's client has the same cards, the user's being its opponent's.
				var opponent = new TestNetworkBattleMgr(null, false);
				opponent.BattleEnemy.SetPpTotal(5);
				var played = opponent.Card(false, 100000001, 3, 4, "quick", 40);
				var target = opponent.Card(true, 100000002, 1, 3, "", 41);
				opponent.BattlePlayer.CardManagement(target, new SkillProcessor(), BattlePlayerBase.CARD_MANAGEMENT.SUMMON, false);
				foreach (var message in sent)
				{
					opponent.GetNetworkBattleReceiver().ReceivedMessage((NetworkBattleDefine.NetworkBattleURI)System.Enum.Parse(typeof(NetworkBattleDefine.NetworkBattleURI), message.Uri), true, message.Data);
				}

				Assert.True(played.IsInplay);
				Assert.Equal(4, opponent.BattleEnemy.Pp);
				Assert.Equal(3, played.Life);
				Assert.Contains(target, opponent.BattlePlayer.CemeteryList);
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

				// As the opponent's client sends it: hand uri, vid, udid, sequence number, slide type, its card, the target.
				agent.PlayHandData(new List<object> { 5, opponent, "udid", 1, (int)NetworkBattleSender.SLIDE_OBJECT_TYPE.Play, "p40", "" });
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
		public void TheUsersFirstCardsAreTheDealtOnesAndTheOpponentsMulliganReachesItsSide()
		{
			var battle = new TestNetworkBattleMgr();
			var deck = Enumerable.Range(50, 5).Select(i => battle.Card(false, 100000010 + i, 1, 1, "", i)).ToList();
			battle.BattleEnemy.MoveToDeck(deck);
			battle.BattlePlayer.MoveToDeck(Enumerable.Range(59, 5).Select(i => battle.Card(true, 100000010 + i, 1, 1, "", i)).ToList());
			var agent = StartAgent();
			try
			{
				agent.SetNetworkBattleMgr(battle);
				agent.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Prepared);
				// The game managers as SetUp makes them (no UI container prefab ships); the phase joins
				// the mulligan messages, and the first cards are drawn once dealt.
				try { GameMgr.GetIns().CreateMgrIns(new GameObject("_Game")); } catch (System.NullReferenceException) { }
				new NetworkMulliganPhase(battle, battle.NetworkSender);
				int self = GameMgr.GetIns().GetNetworkUserInfoData().GetSelfViewerId();

				// The deal, the opponent's hand after its exchange and the user's, as the agent receives them.
				agent.PlayReceiveData(new Dictionary<string, object> { { "uri", "Deal" }, { "vid", self }, { "dealIndexes", new List<object> { 60, 62, 63 } } });
				Assert.Equal(new[] { 60, 62, 63 }, battle.BattlePlayer.HandCardList.Select(c => c.Index).OrderBy(i => i));
				agent.PlayReceiveData(new Dictionary<string, object> { { "uri", "Deal" }, { "vid", self + 1 }, { "dealIndexes", new List<object> { 50, 52, 53 } } });
				agent.PlayReceiveData(new Dictionary<string, object> { { "uri", "Deal" }, { "vid", self }, { "dealIndexes", new List<object> { 60, 61, 63 } } });

				Assert.Equal(new[] { 50, 52, 53 }, battle.BattleEnemy.HandCardList.Select(c => c.Index).OrderBy(i => i));
				Assert.Contains(deck[1], battle.BattleEnemy.DeckCardList);
				// The mulligan over, the battle is in play (a server's error is then a battle's, not the matching's).
				Assert.Equal(RealTimeNetworkBattleAgent.MatchingStatus.Play, agent.CurrentMatchingStatus);
			}
			finally
			{
				StopAgent();
			}
		}
	}
}
