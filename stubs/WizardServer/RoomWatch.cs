// Stand-in for the game's real-time battle server (not rebuilt): the watching of a room of the room
// match. A watcher connects to the room by its id, and asks (InitWatch, then a Watch every few
// seconds) for the room's state; it is answered with each player's state (in the room, ready,
// loading, loaded, in battle), the guest's profile once the guest has newly entered, and, once the
// room's battle is matched, both players' infos and decks (the owner's as the watcher's own side)
// and who goes first. Once the watcher plays the battle, each Watch names the last message it holds
// (wSeq) and is answered with the messages after it of the battle's log (BattleRoom.Playlist) from
// the owner's side, numbered from 1 (seq) in the order that a watcher plays them: the first deal,
// both new hands (the owner's last), then each turn's start and the operations and hand messages of
// both sides as they were sent, a retire as the owner's win or loss, and the finish.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace WizardServer
{
    public sealed class RoomWatch
    {
        // A player's state, as the watcher reads it.
        const int InRoom = 200, Ready = 201, Loading = 202, Loaded = 310, InBattle = 400;

        readonly MatchRoom _room;
        // The guest whose profile each watcher was given: a watcher takes each profile as the guest entering.
        readonly ConcurrentDictionary<SocketIOConnection, MatchRoom.Member> _shownGuests = new ConcurrentDictionary<SocketIOConnection, MatchRoom.Member>();

        public RoomWatch(MatchRoom room)
        {
            _room = room;
        }

        /// <summary>
        /// A watcher's InitWatch or Watch.
        /// </summary>
        public void Receive(SocketIOConnection connection, Dictionary<string, object> message)
        {
            switch (message["uri"].ToString())
            {
                case "InitWatch":
                    BattleRoom.Send(connection, new Dictionary<string, object> { { "uri", "InitWatch" }, { "leaveCount", 0 } });
                    break;
                case "Watch":
                    BattleRoom.Send(connection, message.TryGetValue("wSeq", out object wSeq) ? Playlist(Convert.ToInt32(wSeq)) : State(connection));
                    break;
            }
        }

        // The battle's messages after the last one the watcher holds, the owner's as the watcher's own side.
        Dictionary<string, object> Playlist(int last)
        {
            List<object> entries = _room.Battle?.Playlist(_room.Owner.ViewerId).Skip(last).ToList<object>() ?? new List<object>();
            return new Dictionary<string, object> { { "uri", "Watch" }, { "playlist", entries } };
        }

        // The room's state: each player's, the guest's profile if the watcher has not had it, and once matched both players and decks.
        Dictionary<string, object> State(SocketIOConnection connection)
        {
            var roomInfo = new Dictionary<string, object> { { _room.Owner.ViewerId.ToString(), StateOf(_room.Owner) } };
            var watch = new Dictionary<string, object> { { "uri", "Watch" }, { "leaveCount", 0 }, { "roomInfo", roomInfo } };
            MatchRoom.Member guest = _room.Guest;
            if (guest == null)
            {
                return watch;
            }
            roomInfo[guest.ViewerId.ToString()] = StateOf(guest);
            if (!_shownGuests.TryGetValue(connection, out MatchRoom.Member shown) || shown != guest)
            {
                _shownGuests[connection] = guest;
                var userInfo = new Dictionary<string, object> { { "viewerId", guest.ViewerId }, { "battlePoint", 0 } };
                foreach (var pair in Answers.Profile()) userInfo[pair.Key == "countryCode" ? "country_code" : pair.Key] = pair.Value;
                watch["userInfo"] = userInfo;
            }
            BattleRoom battle = _room.Battle;
            if (battle != null)
            {
                watch["uinfoList"] = battle.Infos.ToList<object>();
                watch["seed"] = battle.Seed;
                watch["firstTurn"] = battle.FirstViewerId;
                watch["selfDeck"] = battle.DeckOf(_room.Owner.ViewerId);
                watch["oppoDeckList"] = battle.DeckOf(guest.ViewerId);
            }
            return watch;
        }

        int StateOf(MatchRoom.Member member)
        {
            BattleRoom battle = _room.Battle;
            if (battle != null && battle.IsStarted) return InBattle;
            if (battle != null && battle.IsLoaded(member.ViewerId)) return Loaded;
            if (_room.IsRoomReady) return Loading;
            return member.IsReady ? Ready : InRoom;
        }
    }
}
