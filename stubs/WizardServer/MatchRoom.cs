// Stand-in for the game's real-time battle server (not rebuilt): a room of the room match, by its room
// id, which the owner, the guest and the watchers connect to. It plays no rule that the clients play
// themselves. It answers a client's first message, passes each room message of a player on to the
// other (unnumbered, as the room reads it) and answers what the player waits for: the room made
// (RoomCreate) and entered (RoomEntry, to the owner with the guest's profile), a leave, release or kick
// taken, the first turn's choice echoed to the owner, and, once both are ready, the room ready
// (RoomReady). The room's battle then runs on the same connections in a BattleRoom under the room id,
// opened at the first player's InitRoomBattle with each side's deck as set in the room
// (open_room_battle/set_deck) and the first player as the owner chose (its TurnSelect; a random one
// by default), and logged for its players' replays (Answers.Logged). Watchers are answered by the
// room's RoomWatch. The HTTP answers of the rooms (Answers.Room.cs) make, enter, watch and match the
// rooms kept here.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace WizardServer
{
    public sealed class MatchRoom
    {
        /// <summary>
        /// A player in the room: the viewer, the deck number it set, its connection and its state.
        /// </summary>
        public sealed class Member
        {
            public readonly int ViewerId;
            public int DeckNo = Answers.DefaultDeckNo + 1;
            internal SocketIOConnection Connection;
            internal int PubSeq;
            internal bool IsReady;

            public Member(int viewerId)
            {
                ViewerId = viewerId;
            }
        }

        const int TurnSelectRandom = 1, TurnSelectOwnerFirst = 2, TurnSelectOwnerSecond = 3;

        // The room messages that a player sends and the other side only hears of.
        static readonly HashSet<string> roomUris = new HashSet<string> { "Reenter", "RoomCreate", "RoomEntry", "SetupComplete", "SetupCancel",
            "Kick", "Leave", "Release", "ForceRelease", "DeckSelect", "DeckConfirm", "BeginCreateDeck", "SelectClass", "SelectCardSet", "DeckEntry",
            "Rematch", "TurnSelect", "DeckNotify", "RoomNotify", "ChatStamp" };

        static readonly ConcurrentDictionary<string, MatchRoom> rooms = new ConcurrentDictionary<string, MatchRoom>();
        // The room that each player has made or entered last.
        static readonly ConcurrentDictionary<int, MatchRoom> roomOf = new ConcurrentDictionary<int, MatchRoom>();

        public readonly string Id;
        public readonly int RoomType, DeckFormat;
        public readonly Member Owner;
        public Member Guest { get; private set; }
        public BattleRoom Battle { get; private set; }
        public bool IsRoomReady { get; private set; }
        readonly RoomWatch _watch;
        int _turnSelect = TurnSelectRandom;

        MatchRoom(string id, int ownerId, int roomType, int deckFormat)
        {
            Id = id;
            Owner = new Member(ownerId);
            RoomType = roomType;
            DeckFormat = deckFormat;
            _watch = new RoomWatch(this);
        }

        public static MatchRoom Create(string id, int ownerId, int roomType, int deckFormat)
        {
            return rooms[id] = roomOf[ownerId] = new MatchRoom(id, ownerId, roomType, deckFormat);
        }

        public static MatchRoom Find(string id)
        {
            return id != null && rooms.TryGetValue(id, out MatchRoom room) ? room : null;
        }

        /// <summary>
        /// The room that the viewer has made or entered last.
        /// </summary>
        public static MatchRoom Of(int viewerId)
        {
            return roomOf.TryGetValue(viewerId, out MatchRoom room) ? room : null;
        }

        /// <summary>
        /// The viewer enters the room as its guest; false if the room has one already.
        /// </summary>
        public bool Enter(int viewerId)
        {
            lock (this)
            {
                if (Guest != null && Guest.ViewerId != viewerId)
                {
                    return false;
                }
                Guest = new Member(viewerId);
                roomOf[viewerId] = this;
                return true;
            }
        }

        public Member MemberOf(int viewerId)
        {
            return Owner.ViewerId == viewerId ? Owner : Guest?.ViewerId == viewerId ? Guest : null;
        }

        /// <summary>
        /// An event of a client of this room: its one attachment and the id of the ack it asks for (-1: none).
        /// </summary>
        public void Receive(SocketIOConnection connection, string eventName, byte[] body, int ackId)
        {
            lock (this)
            {
                Dictionary<string, object> message = eventName == "msg" ? BattleRoom.Read(body) : null;
                Member member = message != null ? MemberOf(Convert.ToInt32(message["viewerId"])) : null;
                string uri = message?["uri"].ToString();
                if (member != null && (Battle != null || uri == "InitRoomBattle"))
                {
                    // The room's battle, from its first message on.
                    if (Battle == null) OpenBattle();
                    Battle.Receive(connection, eventName, body, ackId);
                    return;
                }
                if (eventName == "hand" && Battle != null)
                {
                    Battle.Receive(connection, eventName, body, ackId);
                    return;
                }
                if (ackId >= 0)
                {
                    if (message != null && message.TryGetValue("pubSeq", out object pubSeq)) connection.Ack(ackId, pubSeq);
                    else connection.Ack(ackId);
                }
                if (message == null)
                {
                    return;
                }
                if (uri == "InitNetwork")
                {
                    BattleRoom.Send(connection, new Dictionary<string, object> { { "uri", uri } });
                }
                else if (member == null)
                {
                    _watch.Receive(connection, message);
                }
                else if (roomUris.Contains(uri) && IsNew(member, connection, message))
                {
                    ReceiveRoomMessage(member, uri, message);
                }
            }
        }

        // True unless the message was sent again under a number already taken.
        static bool IsNew(Member member, SocketIOConnection connection, Dictionary<string, object> message)
        {
            member.Connection = connection;
            return BattleRoom.IsNewNumber(ref member.PubSeq, message.TryGetValue("pubSeq", out object pubSeq) ? pubSeq : null);
        }

        void ReceiveRoomMessage(Member member, string uri, Dictionary<string, object> message)
        {
            Member other = member == Owner ? Guest : Owner;
            switch (uri)
            {
                case "RoomCreate":
                    Reply(member, uri);
                    return;
                case "RoomEntry":
                    Reply(member, uri);
                    // The owner learns who entered: the guest's profile, as the load's player has it.
                    message["oppoId"] = member.ViewerId;
                    foreach (var pair in Answers.Profile()) message[pair.Key] = pair.Value;
                    break;
                case "SetupComplete":
                case "SetupCancel":
                    member.IsReady = uri == "SetupComplete";
                    break;
                case "TurnSelect":
                    _turnSelect = Convert.ToInt32(message["turnSelect"]);
                    BattleRoom.Send(member.Connection, message);
                    break;
                case "Leave":
                case "Kick":
                case "Release":
                case "ForceRelease":
                    Reply(member, uri, message.ContainsKey("isForce") ? message["isForce"] : null);
                    if (uri == "Release") rooms.TryRemove(Id, out _);
                    else if (uri != "ForceRelease") Guest = null;
                    break;
            }
            if (other?.Connection != null) BattleRoom.Send(other.Connection, message);
            if (uri == "SetupComplete" && other != null && other.IsReady)
            {
                IsRoomReady = true;
                foreach (Member side in new[] { Owner, Guest }) BattleRoom.Send(side.Connection, new Dictionary<string, object> { { "uri", "RoomReady" } });
            }
        }

        // The sender's answer that what it asked for was done.
        static void Reply(Member member, string uri, object isForce = null)
        {
            var reply = new Dictionary<string, object> { { "uri", uri }, { "isSuccess", true } };
            if (isForce != null) reply["isForce"] = isForce;
            BattleRoom.Send(member.Connection, reply);
        }

        // The room's battle: each side plays the deck it set, the first player as the owner chose; it is logged for its replay.
        void OpenBattle()
        {
            BattleRoom.Player owner = Answers.Player(Owner.ViewerId, Owner.DeckNo), guest = Answers.Player(Guest.ViewerId, Guest.DeckNo);
            bool isOwnerFirst = _turnSelect == TurnSelectOwnerFirst || (_turnSelect != TurnSelectOwnerSecond && Random.Shared.Next(2) == 0);
            Battle = isOwnerFirst ? BattleRoom.Open(Id, owner, guest) : BattleRoom.Open(Id, guest, owner);
            Answers.Logged(Battle, Id, DataMgr.BattleType.ROOMBATTLE, DeckFormat);
        }
    }
}
