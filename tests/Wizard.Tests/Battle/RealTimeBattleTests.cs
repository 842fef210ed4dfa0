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
			// Each matches on the default deck of a class, is dealt and returns a card.
			dynamic a = clients.Start(typeof(RealTimeClients.Client), 1001, 1), b = clients.Start(typeof(RealTimeClients.Client), 1002, 2);
			a.MatchFree(1);
			b.MatchFree(2);
			clients.Run(() => a.IsDealt && b.IsDealt);
			int returnedByA = a.ReturnFirstCard(), returnedByB = b.ReturnFirstCard();
			clients.Run(() => a.Turn == 1 && b.Turn == 1);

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
		public void ARetireEndsAsAWinByRetireOnTheOtherClientWhichSendsItsFinish()
		{
			using var clients = new RealTimeClients();
			dynamic a = clients.Start(typeof(RealTimeClients.Client), 1001, 1), b = clients.Start(typeof(RealTimeClients.Client), 1002, 2);
			a.MatchFree(1);
			b.MatchFree(2);
			clients.Run(() => a.IsDealt && b.IsDealt);
			a.ReturnFirstCard();
			b.ReturnFirstCard();
			clients.Run(() => a.Turn == 1 && b.Turn == 1);

			// A retires: each side's finish request is answered, A lost by its retire and B won by it.
			a.Retire();
			clients.Run(() => a.IsFinishAnswered && b.IsFinishAnswered && a.Result != null && b.Result != null);
			Assert.Equal("LOSE (RETIRE)", (string)a.Result);
			Assert.Equal("WIN (RETIRE)", (string)b.Result);
		}
	}
}
