using Xunit;

namespace Wizard.Tests.Battle
{
	/// <summary>
	/// A network battle between two clients through the server stand-in, started here: its matching
	/// and, on the same port, its real-time battle server.
	/// </summary>
	[Collection("Engine")]
	public class RealTimeBattleTests
	{
		[Fact]
		public void TwoMatchedClientsHoldTheSameHandsAndThePlayAndTurnEndOfTheFirstLandOnTheOther()
		{
			using var clients = new RealTimeClients();
			var (a, b, returnedByA, returnedByB) = AtFirstTurn(clients, (client, classId) => client.MatchFree(classId));

			// The first turn, of the side the server put first: both clients hold both hands alike,
			// each the server's new one.
			var (first, second) = (bool)a.IsSelfTurn ? (a, b) : (b, a);
			Assert.False((bool)second.IsSelfTurn);
			Assert.Equal((int[])first.Hand(true), (int[])second.Hand(false));
			Assert.Equal((int[])first.Hand(false), (int[])second.Hand(true));
			Assert.DoesNotContain(returnedByA, (int[])a.Hand(true));
			Assert.DoesNotContain(returnedByB, (int[])b.Hand(true));

			// The first player plays and ends the turn: the card is in play on the other client, whose turn starts.
			int played = first.PlayAndEndTurn();
			clients.Run(() => second.Turn == 2);
			Assert.Contains(played, (int[])second.InPlay(false));
			Assert.True((bool)second.IsSelfTurn);
		}

		[Fact]
		public void TwoClientsAskingForATwoPickBattleAreMatchedToTheirFirstTurn()
		{
			using var clients = new RealTimeClients();
			var (a, b, _, _) = AtFirstTurn(clients, (client, classId) => client.MatchTwoPick(classId));
			Assert.NotEqual((bool)a.IsSelfTurn, (bool)b.IsSelfTurn);
		}

		[Fact]
		public void ARetireEndsAsAWinByRetireOnTheOtherClientWhichSendsItsFinish()
		{
			using var clients = new RealTimeClients();
			var (a, b, _, _) = AtFirstTurn(clients, (client, classId) => client.MatchFree(classId));

			// A retires: each side's finish request is answered, A lost by its retire and B won by it.
			a.Retire();
			clients.Run(() => a.IsFinishAnswered && b.IsFinishAnswered && a.Result != null && b.Result != null);
			Assert.Equal("LOSE (RETIRE)", (string)a.Result);
			Assert.Equal("WIN (RETIRE)", (string)b.Result);
		}

		[Fact]
		public void AClientDroppedInTheBattleComesBackThroughTheTitleHoldingItsBoardAndTheOtherSidesPlaysLandOnItAndItsOnTheOther()
		{
			using var clients = new RealTimeClients();
			var (a, b, _, _) = AtFirstTurn(clients, (client, classId) => client.MatchFree(classId));
			bool isAFirst = a.IsSelfTurn;
			var (first, second) = isAFirst ? (a, b) : (b, a);
			int played = first.PlayAndEndTurn();
			clients.Run(() => second.Turn == 2);

			// The first player's process ends in the other's turn; the other side plays and ends its
			// turn, and sees the away side's turn start. Started again (the same viewer and save
			// folder), the first player's title takes it back to the battle, as the other side holds it.
			clients.Drop(first);
			int answered = second.PlayAndEndTurn();
			clients.Run(() => second.Turn == 3);
			dynamic back = clients.Start(typeof(RealTimeClients.Client), isAFirst ? 1001 : 1002, isAFirst ? 1 : 2);
			back.Recover();
			clients.Run(() => back.Turn == 3);
			Assert.Equal((int[])second.Hand(false), (int[])back.Hand(true));
			Assert.Equal((int[])second.InPlay(false), (int[])back.InPlay(true));
			Assert.Equal((int[])second.Hand(true), (int[])back.Hand(false));
			Assert.Contains(played, (int[])back.InPlay(true));
			Assert.Contains(answered, (int[])back.InPlay(false));
			Assert.True((bool)back.IsSelfTurn);

			// The recovered client plays and ends its turn: the card is in play on the other side, whose turn starts.
			int next = back.PlayAndEndTurn();
			clients.Run(() => second.Turn == 4);
			Assert.Contains(next, (int[])second.InPlay(false));
			Assert.True((bool)second.IsSelfTurn);
		}

		[Fact]
		public void AClientDroppedInTheBattleThatGivesItsRecoveryUpRetiresAsTheOtherSidesWin()
		{
			using var clients = new RealTimeClients();
			var (a, b, _, _) = AtFirstTurn(clients, (client, classId) => client.MatchFree(classId));

			// A's process ends; started again, its title's recovery dialog gives the battle up.
			clients.Drop(a);
			dynamic back = clients.Start(typeof(RealTimeClients.Client), 1001, 1);
			back.Recover(true);
			clients.Run(() => b.IsFinishAnswered && b.Result != null);
			Assert.Equal("WIN (RETIRE)", (string)b.Result);
		}

		/// <summary>
		/// A client whose battle agent was made earlier and kept, so the matching finds it and registers its events on it.
		/// </summary>
		public class KeptAgentClient : RealTimeClients.Client
		{
			public KeptAgentClient(int viewerId, int classId) : base(viewerId, classId)
			{
				new UnityEngine.GameObject("RealTimeNetworkBattle").AddComponent<RealTimeNetworkBattleAgent>();
			}
		}

		[Fact]
		public void ClientsHoldingAnAgentMadeEarlierAreMatchedOnAFreshOneToTheirFirstTurn()
		{
			using var clients = new RealTimeClients();
			var (a, b, _, _) = AtFirstTurn(clients, (client, classId) => client.MatchFree(classId), typeof(KeptAgentClient));
			Assert.NotEqual((bool)a.IsSelfTurn, (bool)b.IsSelfTurn);
		}

		// Two clients (of the client type given, else the plain one), of classes 1 and 2, each starting the
		// matching on the default deck of its class, dealt and returning a card, at their first turn; with
		// the card each returned.
		internal static (dynamic, dynamic, int, int) AtFirstTurn(RealTimeClients clients, System.Action<dynamic, int> match, System.Type client = null)
		{
			client ??= typeof(RealTimeClients.Client);
			dynamic a = clients.Start(client, 1001, 1), b = clients.Start(client, 1002, 2);
			match(a, 1);
			match(b, 2);
			clients.Run(() => a.IsDealt && b.IsDealt);
			int returnedByA = a.ReturnFirstCard(), returnedByB = b.ReturnFirstCard();
			clients.Run(() => a.Turn == 1 && b.Turn == 1);
			return (a, b, returnedByA, returnedByB);
		}
	}
}
