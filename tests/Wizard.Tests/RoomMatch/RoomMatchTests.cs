using System.Linq;
using Wizard.Tests.Battle;
using Xunit;

namespace Wizard.Tests.RoomMatch
{
	/// <summary>
	/// A room of the room match on the server stand-in, started here: made by one client and entered
	/// by another, each the program loaded apart, and their battle once both have chosen a deck and
	/// are ready; and a third client that watches it.
	/// </summary>
	[Collection("Engine")]
	public class RoomMatchTests
	{
		// The owner (of class 1's deck) makes the room, the guest (of class 2's) enters it, and the watcher, if any, watches it.
		static (dynamic owner, dynamic guest) EnterRoom(RealTimeClients clients, object watcher = null)
		{
			dynamic owner = clients.Start(typeof(RoomClient), 1001, 1), guest = clients.Start(typeof(RoomClient), 1002, 2);
			owner.Join("OWNER", string.Empty);
			clients.Run(() => owner.IsInRoom);
			guest.Join("VISITOR", (string)owner.RoomId);
			((dynamic)watcher)?.Join("WATCHER", (string)owner.RoomId);
			clients.Run(() => guest.IsInRoom && owner.Opponent == 1002 && (watcher == null || ((dynamic)watcher).IsInRoom));
			return (owner, guest);
		}

		// Both choose their decks and are ready, return a dealt card each, and play to the first turn.
		static void PlayToTheFirstTurn(RealTimeClients clients, dynamic owner, dynamic guest)
		{
			owner.ChooseDeck(1);
			guest.ChooseDeck(2);
			owner.Ready();
			clients.Run(() => guest.IsOpponentReady);
			guest.Ready();
			clients.Run(() => owner.IsDealt && guest.IsDealt);
			owner.ReturnFirstCard();
			guest.ReturnFirstCard();
			clients.Run(() => owner.Turn == 1 && guest.Turn == 1);
		}

		[Fact]
		public void TwoClientsMakeAndEnterARoomAndTheirBattleReachesTheFirstTurnOnTheDecksTheyChose()
		{
			using var clients = new RealTimeClients();
			var (owner, guest) = EnterRoom(clients);
			Assert.Equal(1001, (int)guest.Opponent);
			// A chat stamp of the owner's shows on the guest's side.
			owner.Emote(3);
			clients.Run(() => guest.OpponentEmote == 3);

			PlayToTheFirstTurn(clients, owner, guest);

			// One goes first; each holds both decks, its own of the class it chose.
			Assert.NotEqual((bool)owner.IsSelfTurn, (bool)guest.IsSelfTurn);
			Assert.Equal(new[] { 1 }, (int[])owner.DeckClasses(true));
			Assert.Equal(new[] { 2 }, (int[])guest.DeckClasses(true));
			Assert.Equal((int[])owner.Deck(true), (int[])guest.Deck(false));
			Assert.Equal((int[])owner.Deck(false), (int[])guest.Deck(true));
		}

		[Fact]
		public void AWatcherOfTheRoomHoldsBothDecksAndBothSidesAsTheOwnerAfterTheExchangeAndTheGuestsFirstPlay()
		{
			using var clients = new RealTimeClients();
			dynamic watcher = clients.Start(typeof(RoomClient), 1003, 1);
			var (owner, guest) = EnterRoom(clients, (object)watcher);
			PlayToTheFirstTurn(clients, owner, guest);

			// The watcher's own side is the owner's: its hands, boards and decks are the owner's.
			clients.Run(() => watcher.Turn == 1);
			Assert.Equal((int[])owner.Deck(true), (int[])watcher.Deck(true));
			Assert.Equal((int[])guest.Deck(true), (int[])watcher.Deck(false));
			Assert.Equal((string)owner.Side(true) + (string)owner.Side(false), (string)watcher.Side(true) + (string)watcher.Side(false));

			// The first player's play, then (if the owner went first) the guest's.
			bool isOwnerFirst = owner.IsSelfTurn;
			int played = (isOwnerFirst ? owner : guest).PlayAndEndTurn();
			clients.Run(() => ((int[])watcher.InPlay(isOwnerFirst)).Contains(played));
			if (isOwnerFirst)
			{
				clients.Run(() => guest.Turn == 2);
				played = guest.PlayAndEndTurn();
				clients.Run(() => ((int[])watcher.InPlay(false)).Contains(played));
			}
			clients.Run(() => ((int[])owner.InPlay(false)).Contains(played) && watcher.Turn == owner.Turn);
			Assert.Equal((string)owner.Side(true) + (string)owner.Side(false), (string)watcher.Side(true) + (string)watcher.Side(false));
		}

		[Fact]
		public void AWatcherOfARoomThatIsNotKeptIsRefused()
		{
			using var clients = new RealTimeClients();
			dynamic watcher = clients.Start(typeof(RoomClient), 1003, 1);
			watcher.Join("WATCHER", "999");
			clients.Run(() => (int)watcher.JoinResult != -1);
			Assert.Equal(1, (int)watcher.JoinResult);
		}
	}
}
