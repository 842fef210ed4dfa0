// Stand-in for the game's real-time battle server (not rebuilt): the battle's log and the recovery
// of a battle whose player was cut off. The room keeps the battle so far as its watchers play it
// (Watched), which the room's watch (RoomWatch), a replay (Answers.Replay.cs) and a recovery read
// from a side (Playlist). When a player's connection goes once the battle has started, the room
// keeps the battle and that side and tells the other side (OppoDisconnect); the game server's
// answers then offer the battle to that viewer (RecoveryParams). The player comes back under the
// battle id with RecoveryStart: what the room sends it is numbered on from where it stood when it
// dropped, and the other side is told (Resume). A battle that both players have left is forgotten.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace WizardServer
{
    public sealed partial class BattleRoom
    {
        // The battle's log: each message that Watched gave.
        readonly List<Dictionary<string, object>> _kept = new List<Dictionary<string, object>>();
        // Each cut-off player, with the number of the last message it was sent before it dropped.
        readonly Dictionary<Player, int> _dropped = new Dictionary<Player, int>();

        void Keep(Dictionary<string, object> message)
        {
            lock (_kept) _kept.Add(message);
        }

        /// <summary>
        /// The battle so far as a watcher whose own side is the viewer's plays it (both new hands,
        /// kept at once, the viewer's last; a retire as the viewer's win or loss), numbered from 1 (seq).
        /// </summary>
        public List<Dictionary<string, object>> Playlist(int viewerId)
        {
            lock (_kept)
            {
                var log = _kept.SelectMany(message => message.TryGetValue("hands", out object hands)
                    ? ((IEnumerable<Dictionary<string, object>>)hands).OrderBy(hand => Convert.ToInt32(hand["vid"]) == viewerId) : Enumerable.Repeat(message, 1))
                    .Select(message => new Dictionary<string, object>(message)).ToList();
                foreach (var retire in log.Where(message => message.TryGetValue("uri", out object uri) && uri.ToString() == "Retire"))
                {
                    retire["isWin"] = Convert.ToInt32(retire["vid"]) == viewerId ? 0 : 1;
                }
                for (int i = 0; i < log.Count; i++) log[i]["seq"] = i + 1;
                return log;
            }
        }

        /// <summary>
        /// The latest battle that the viewer was cut off from, null when there is none.
        /// </summary>
        public static BattleRoom OfDropped(int viewerId)
        {
            return rooms.Values.Where(room => { lock (room) return room._dropped.Keys.Any(player => player.ViewerId == viewerId); })
                .OrderByDescending(room => int.Parse(room._battleId)).FirstOrDefault();
        }

        /// <summary>
        /// A client's connection to this battle went.
        /// </summary>
        public void Leave(SocketIOConnection connection)
        {
            lock (this)
            {
                Player player = _players.FirstOrDefault(side => side.Connection == connection);
                if (player == null || !_isStarted)
                {
                    return;
                }
                player.Connection = null;
                _dropped[player] = player.PlaySeq;
                if (_dropped.Count == _players.Length)
                {
                    rooms.TryRemove(_battleId, out _);
                    return;
                }
                Send(Other(player), new Dictionary<string, object> { { "uri", "OppoDisconnect" }, { "vid", player.ViewerId } });
            }
        }

        // The cut-off player is back: numbered on from where it stood, and the other side told.
        void Resume(Player player)
        {
            if (!_dropped.Remove(player, out int playSeq))
            {
                return;
            }
            player.PlaySeq = playSeq;
            Player other = Other(player);
            var resume = new Dictionary<string, object> { { "uri", "Resume" }, { "vid", player.ViewerId }, { "playSeq", ++other.PlaySeq } };
            Send(other.Connection, new Dictionary<string, object> { { "uri", "Resume" }, { "resume", new List<object> { resume } } });
        }

        /// <summary>
        /// The battle as the cut-off viewer takes it back, in the fields that the client's recovery
        /// info reads: the battle, both players and decks, the numbers it stood at, and the battle
        /// so far (play_list), its own new hand after the other's as it was sent them.
        /// </summary>
        public JsonData RecoveryParams(int viewerId)
        {
            lock (this)
            {
                Player player = PlayerOf(viewerId), other = Other(player);
                var data = new Dictionary<string, object>
                {
                    { "battle_id", long.Parse(_battleId) }, { "seed", _seed }, { "first_turn", FirstViewerId }, { "node_server_url", "" },
                    { "play_seq", _dropped.TryGetValue(player, out int playSeq) ? playSeq : player.PlaySeq }, { "pub_seq", player.PubSeq },
                    { "is_mulligan_end", player.Returned != null && other.Returned != null }, { "is_received_deal", player.IsDealAsked },
                    { "viewer_id", player.ViewerId }, { "name", "Player" }, { "chara_id", player.ClassId }, { "class_id", player.ClassId }, { "deck", DeckOf(player.ViewerId) },
                    { "opponent_viewer_id", other.ViewerId }, { "opponent_name", "Player" }, { "opponent_chara_id", other.ClassId }, { "opponent_class_id", other.ClassId },
                    { "opponent_deck", DeckOf(other.ViewerId) },
                    { "play_list", new Dictionary<string, object> { { "uri", "Watch" }, { "playlist", Playlist(viewerId).ToList<object>() } } },
                };
                return JsonMapper.ToObject(JsonMapper.ToJson(data));
            }
        }
    }
}
