// Stand-in for the game's real-time battle server (not rebuilt): the room of one battle, by its battle
// id, and its two players. It plays no rule that the clients play themselves: it answers a client's
// first message, matches the two once both have entered, starts the battle once both have loaded,
// deals each deck's first three cards (once the battle has started) and, once both exchanges are in,
// both new hands (the kept cards, then the cards after the dealt ones), passes each operation and each hand message on to the other
// side unchanged, tells a side that its turn starts (the first player after the exchanges, the other
// after each turn end), and ends the battle after a retire (each side's finish with its result) or once
// both have asked for the judge.
// What it sends a side in the battle is numbered for that side (playSeq); each message of a client
// that asks for an ack is acked with its number (pubSeq), and one sent again under a number already
// taken is not handled again. The bodies are the client's own encoding: a "msg", "synchronize" or
// "alive" body is MessagePack of the text that Cute.CryptAES.encryptForNode makes of the message's
// JSON, a "hand" body MessagePack of a plain JSON array. The battle also keeps a log of what a
// watcher plays (Watched), which a room's watchers, a replay and a recovery read from a side, and
// keeps the side of a player cut off until it comes back (both in BattleRoom.Recovery.cs).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Cute;
using LitJson;
using MessagePack;

namespace WizardServer
{
    public sealed partial class BattleRoom
    {
        /// <summary>
        /// A player of the battle: the viewer, the class and the deck's card ids in the server's order.
        /// </summary>
        public sealed class Player
        {
            public readonly int ViewerId;
            public readonly int ClassId;
            public readonly List<int> Deck;
            internal SocketIOConnection Connection;
            internal int FirstIdx, PlaySeq, PubSeq;
            internal bool IsEntered, IsLoaded, IsDealAsked, IsJudged;
            internal List<long> Returned;

            public Player(int viewerId, int classId, IEnumerable<int> deck)
            {
                ViewerId = viewerId;
                ClassId = classId;
                Deck = deck.ToList();
            }
        }

        const int FirstHand = 3;

        // The results of a retire, as the client numbers them (NetworkBattleReceiver.RESULT_CODE).
        const int RetireWin = 5, RetireLose = 6;

        // The operations of a side that the other side plays too.
        static readonly HashSet<string> relayed = new HashSet<string> { "TurnStart", "Touch", "SelectObject", "PlayCard", "Attack", "Evolve",
            "TurnEndReady", "TurnEndActions", "TurnEnd", "TurnEndFinal", "ChatStamp" };

        static readonly ConcurrentDictionary<string, BattleRoom> rooms = new ConcurrentDictionary<string, BattleRoom>();

        readonly string _battleId;
        readonly Player[] _players;
        readonly int _seed = Random.Shared.Next();
        bool _isMatched, _isStarted;

        /// <summary>
        /// What a watcher of the battle plays, in order: the first deal, both new hands (one entry,
        /// "hands", which Playlist orders for a side), each turn's start, each operation and hand
        /// message of a side, a retire and the finish, each (each hand) with its side's viewer id
        /// (vid). The battle's log keeps each (Keep); a replay waits on it for the finish (Answers.Logged).
        /// </summary>
        public Action<Dictionary<string, object>> Watched;

        /// <summary>
        /// Whether the player has loaded the battle, and whether the battle has started.
        /// </summary>
        public bool IsLoaded(int viewerId) => PlayerOf(viewerId)?.IsLoaded == true;

        public bool IsStarted => _isStarted;

        /// <summary>
        /// The players' infos (one seed for both), and a player's deck, as the match's data gives them.
        /// </summary>
        public IEnumerable<Dictionary<string, object>> Infos => _players.Select(Info);

        public int Seed => _seed;

        public List<object> DeckOf(int viewerId)
        {
            Player player = PlayerOf(viewerId);
            return Cards(player, player.Deck);
        }

        public int FirstViewerId => _players[0].ViewerId;

        BattleRoom(string battleId, Player first, Player second)
        {
            _battleId = battleId;
            _players = new[] { first, second };
            first.FirstIdx = 1;
            second.FirstIdx = 1 + first.Deck.Count;
            Watched = Keep;
        }

        /// <summary>
        /// Opens the room of the battle; the first player goes first. Its cards are numbered from 1 in
        /// the server's order, the second player's after them.
        /// </summary>
        public static BattleRoom Open(string battleId, Player first, Player second)
        {
            return rooms[battleId] = new BattleRoom(battleId, first, second);
        }

        public static BattleRoom Find(string battleId)
        {
            return rooms.TryGetValue(battleId, out BattleRoom room) ? room : null;
        }

        /// <summary>
        /// An event of a client of this battle: its one attachment and the id of the ack it asks for (-1: none).
        /// </summary>
        public void Receive(SocketIOConnection connection, string eventName, byte[] body, int ackId)
        {
            lock (this)
            {
                if (eventName == "msg")
                {
                    var message = Read(body);
                    message.TryGetValue("pubSeq", out object pubSeq);
                    if (Acked(connection, message["viewerId"], pubSeq, ackId)) ReceiveMessage(PlayerOf(message["viewerId"]), message);
                }
                else if (eventName == "hand")
                {
                    // As the client sends it: hand uri, vid, udid, the sender's number (if it asks for an ack), the operation's values.
                    var hand = MiniJSON.Json.Deserialize(MessagePackSerializer.Deserialize<string>(body)) as List<object>;
                    if (Acked(connection, hand[1], ackId >= 0 ? hand[3] : null, ackId))
                    {
                        // It takes its place among the other side's numbered messages, as that client numbers it.
                        Player other = Other(PlayerOf(hand[1]));
                        other.PlaySeq++;
                        other.Connection?.Emit("hand", body);
                        // Watched as the client reads it: a skill selection (hand uri 2) or a slide, and the operation's values.
                        Watched?.Invoke(new Dictionary<string, object> { { "uri", Convert.ToInt32(hand[0]) == 2 ? "SelectSkill" : "SlideObject" }, { "vid", hand[1] }, { "value", hand.Skip(4).ToList() } });
                    }
                }
                else if (ackId >= 0)
                {
                    connection.Ack(ackId);
                }
            }
        }

        // Acks the event; true when it is a player's and not one already handled.
        bool Acked(SocketIOConnection connection, object viewerId, object pubSeq, int ackId)
        {
            if (ackId >= 0)
            {
                if (pubSeq != null) connection.Ack(ackId, pubSeq);
                else connection.Ack(ackId);
            }
            Player player = PlayerOf(viewerId);
            if (player == null)
            {
                return false;
            }
            player.Connection = connection;
            return IsNewNumber(ref player.PubSeq, pubSeq);
        }

        // True unless the message's number (pubSeq) was taken already; the last number taken moves on to it.
        internal static bool IsNewNumber(ref int last, object pubSeq)
        {
            if (pubSeq == null)
            {
                return true;
            }
            int number = Convert.ToInt32(pubSeq);
            if (number <= last)
            {
                return false;
            }
            last = number;
            return true;
        }

        void ReceiveMessage(Player player, Dictionary<string, object> message)
        {
            Player other = Other(player);
            string uri = message["uri"].ToString();
            switch (uri)
            {
                case "InitNetwork":
                    Send(player, new Dictionary<string, object> { { "uri", uri } }, false);
                    break;
                case "InitBattle":
                case "InitRoomBattle":
                    player.IsEntered = true;
                    if (!_isMatched && other.IsEntered)
                    {
                        _isMatched = true;
                        foreach (Player side in _players) Send(side, Matched(side), false);
                    }
                    break;
                case "Loaded":
                    player.IsLoaded = true;
                    if (!_isStarted && other.IsLoaded)
                    {
                        _isStarted = true;
                        foreach (Player side in _players) Send(side, new Dictionary<string, object> { { "uri", "BattleStart" }, { "selfInfo", Info(side) }, { "oppoInfo", Info(Other(side)) } });
                        Dictionary<string, object> deal = Deal(_players[0]);
                        deal["vid"] = _players[0].ViewerId;
                        Watched?.Invoke(deal);
                        foreach (Player side in _players.Where(side => side.IsDealAsked)) Send(side, Deal(side));
                    }
                    break;
                case "Deal":
                    if (!message.TryGetValue("cards", out object cards))
                    {
                        // Asked for by the mulligan, which may begin before the other side has loaded: dealt once the battle has started.
                        player.IsDealAsked = true;
                        if (_isStarted) Send(player, Deal(player));
                        break;
                    }
                    player.Returned = ((List<object>)cards).Select(card => Convert.ToInt64(((Dictionary<string, object>)card)["idx"])).ToList();
                    if (other.Returned != null)
                    {
                        // Each side's new hand, the other side's first.
                        foreach (Player side in _players) Send(side, NewHand(Other(side)));
                        foreach (Player side in _players) Send(side, NewHand(side));
                        Watched?.Invoke(new Dictionary<string, object> { { "hands", _players.Select(NewHand).ToList() } });
                        StartTurn(_players[0]);
                    }
                    break;
                case "Retire":
                    message["isWin"] = 1;
                    Send(other, message);
                    Watched?.Invoke(new Dictionary<string, object>(message) { ["vid"] = player.ViewerId });
                    Finish(player);
                    break;
                case "RecoveryStart":
                    Resume(player);
                    break;
                case "Judge":
                    player.IsJudged = true;
                    if (other.IsJudged) Finish();
                    break;
                default:
                    if (relayed.Contains(uri))
                    {
                        Send(other, message);
                        if (uri != "TurnStart") Watched?.Invoke(new Dictionary<string, object>(message) { ["vid"] = player.ViewerId });
                        if (uri == "TurnEnd") StartTurn(other);
                    }
                    break;
            }
        }

        Dictionary<string, object> Matched(Player player)
        {
            Player other = Other(player);
            return new Dictionary<string, object>
            {
                { "uri", "Matched" }, { "bid", _battleId }, { "selfInfo", Info(player) }, { "oppoInfo", Info(other) },
                { "selfDeck", Cards(player, player.Deck) }, { "oppoDeckList", Cards(other, other.Deck) }, { "turnState", player == _players[0] ? 0 : 1 },
            };
        }

        Dictionary<string, object> Info(Player player)
        {
            return new Dictionary<string, object> { { "viewerId", player.ViewerId }, { "userName", "Player" }, { "classId", player.ClassId }, { "seed", _seed } };
        }

        // The first cards of both decks.
        Dictionary<string, object> Deal(Player player)
        {
            Player other = Other(player);
            return new Dictionary<string, object> { { "uri", "Deal" }, { "cards", Cards(player, player.Deck.Take(FirstHand)).Concat(Cards(other, other.Deck.Take(FirstHand))).ToList() } };
        }

        // The cards of the player's deck, each {vid, idx, cardId}.
        static List<object> Cards(Player player, IEnumerable<int> cardIds)
        {
            return cardIds.Select((cardId, i) => (object)new Dictionary<string, object> { { "vid", player.ViewerId }, { "idx", player.FirstIdx + i }, { "cardId", cardId } }).ToList();
        }

        // The dealt cards that the player kept, then as many as it returned from the cards after the dealt ones.
        Dictionary<string, object> NewHand(Player player)
        {
            List<object> deck = Cards(player, player.Deck);
            var kept = deck.Take(FirstHand).Where(card => !player.Returned.Contains(Convert.ToInt64(((Dictionary<string, object>)card)["idx"])));
            int returned = FirstHand - kept.Count();
            return new Dictionary<string, object> { { "uri", "Deal" }, { "vid", player.ViewerId }, { "cards", kept.Concat(deck.Skip(FirstHand).Take(returned)).ToList() } };
        }

        // The player's turn starts, as its watchers see it too.
        void StartTurn(Player player)
        {
            Send(player, new Dictionary<string, object> { { "uri", "TurnStart" }, { "vid", player.ViewerId } });
            // A side that is away cannot tell the other that its turn starts (its client's TurnStart): the room does.
            if (player.Connection == null) Send(Other(player), new Dictionary<string, object> { { "uri", "TurnStart" }, { "vid", player.ViewerId } });
            Watched?.Invoke(new Dictionary<string, object> { { "uri", "TurnStart" }, { "vid", player.ViewerId } });
        }

        // The battle ends; after a retire each side's finish holds its result (the client plays a finish
        // at once, before the Retire it stocks): the retired side's RetireLose, the other's RetireWin.
        void Finish(Player retired = null)
        {
            foreach (Player side in _players)
            {
                var finish = new Dictionary<string, object> { { "uri", "BattleFinish" } };
                if (retired != null) finish["result"] = side == retired ? RetireLose : RetireWin;
                Send(side, finish);
            }
            Watched?.Invoke(new Dictionary<string, object> { { "uri", "BattleFinish" }, { "vid", _players[0].ViewerId } });
            rooms.TryRemove(_battleId, out _);
        }

        Player PlayerOf(object viewerId)
        {
            return _players.FirstOrDefault(player => player.ViewerId.ToString() == viewerId?.ToString());
        }

        Player Other(Player player)
        {
            return player == _players[0] ? _players[1] : _players[0];
        }

        // A message of the battle, numbered for the player unless it belongs to the matching.
        void Send(Player player, Dictionary<string, object> message, bool isNumbered = true)
        {
            if (isNumbered) message["playSeq"] = ++player.PlaySeq;
            Send(player.Connection, message);
        }

        /// <summary>
        /// A "msg" body of a client: its message.
        /// </summary>
        internal static Dictionary<string, object> Read(byte[] body)
        {
            return MiniJSON.Json.Deserialize(CryptAES.decryptForNode(MessagePackSerializer.Deserialize<string>(body))) as Dictionary<string, object>;
        }

        /// <summary>
        /// Sends the message as it stands (a room's or a watch's message is unnumbered: the client plays it at once).
        /// </summary>
        internal static void Send(SocketIOConnection connection, Dictionary<string, object> message)
        {
            connection?.Emit("synchronize", MessagePackSerializer.Serialize(CryptAES.encryptForNode(JsonMapper.ToJson(message))));
        }
    }
}
