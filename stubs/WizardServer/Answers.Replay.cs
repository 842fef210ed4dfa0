// Stand-in for the game's server (not rebuilt): the replays of the network battles. Each battle of the
// real-time server (BattleRoom), free, ranked, arena or a room's, keeps its messages as its watchers play them
// (BattleRoom.Playlist) and, once it has finished (its BattleFinish), is kept for each of its players,
// the newest first. replay/info answers the asker's kept battles as ReplayInfoTask reads them: the
// opponent's profile is the load's player's, and is_win is from the asker's side (a win when the other
// side retired; a battle that the clients judged on their boards, which this stand-in does not play, is
// no win). replay/detail answers the asked one of the asker's battles, and guild_chat/replay_detail
// the one that a guild chat post (guild_chat/add_replay, numbered from 1) shared, from its sharer's
// side, as ReplayDetailInfo reads them: both players' infos and decks, the seed, the first player and
// the play_list, a watch's answer of the whole battle as Matching_RoomWatch's handler plays it, with the
// replay's own side as the watch's owner.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace WizardServer
{
    public static partial class Answers
    {
        static readonly Dictionary<string, Func<JsonData, JsonData, JsonData>> replayRows = new Dictionary<string, Func<JsonData, JsonData, JsonData>>
        {
            ["replay/info"] = ReplayList,
            ["replay/detail"] = (request, headers) => ReplayDetail((int)headers["viewer_id"], request["battle_id"].ToString()),
            ["guild_chat/add_replay"] = ShareReplay,
            ["guild_chat/replay_detail"] = SharedReplay,
        };

        // A battle as its replay keeps it: its room (its players, decks, seed and first player, and the messages that its watchers play).
        sealed class Replay
        {
            public string BattleId;
            public int BattleType, DeckFormat;
            public DateTime StartTime = DateTime.UtcNow;
            public BattleRoom Room;
        }

        // Each player's finished battles, the newest first, and the replays shared in the guild chat (the sharer, the battle id).
        static readonly Dictionary<int, List<Replay>> replays = new Dictionary<int, List<Replay>>();
        static readonly List<(int, string)> sharedReplays = new List<(int, string)>();

        // The battle type of each kind of matching that is not a free or ranked battle's.
        static readonly Dictionary<string, DataMgr.BattleType> arenaTypes = new Dictionary<string, DataMgr.BattleType>
        {
            ["arena_two_pick_battle"] = DataMgr.BattleType.TWO_PICK,
            ["arena_sealed_battle"] = DataMgr.BattleType.SEALED,
            ["colosseum_battle"] = DataMgr.BattleType.COLOSSEUM_NORMAL,
            ["colosseum_rank_battle"] = DataMgr.BattleType.COLOSSEUM_NORMAL,
        };

        /// <summary>
        /// A matched battle of that kind (its matching's API) is logged for its replay under its battle
        /// type (an arena kind's, else ranked or free); an unlimited kind's in format 2.
        /// </summary>
        internal static BattleRoom Logged(BattleRoom room, string battleId, string kind)
        {
            DataMgr.BattleType type = arenaTypes.TryGetValue(kind, out DataMgr.BattleType arena) ? arena : kind.Contains("rank") ? DataMgr.BattleType.RANKBATTLE : DataMgr.BattleType.FREEBATTLE;
            return Logged(room, battleId, type, kind.StartsWith("unlimited") ? 2 : 1);
        }

        /// <summary>
        /// The battle is logged for its replay, and kept for its players once it has finished.
        /// </summary>
        internal static BattleRoom Logged(BattleRoom room, string battleId, DataMgr.BattleType battleType, int deckFormat)
        {
            var replay = new Replay { BattleId = battleId, BattleType = (int)battleType, DeckFormat = deckFormat, Room = room };
            room.Watched += message =>
            {
                if (UriOf(message) != "BattleFinish")
                {
                    return;
                }
                lock (replays)
                {
                    foreach (var info in room.Infos)
                    {
                        int viewerId = (int)info["viewerId"];
                        if (!replays.ContainsKey(viewerId)) replays[viewerId] = new List<Replay>();
                        replays[viewerId].Insert(0, replay);
                    }
                }
            };
            return room;
        }

        static JsonData ReplayList(JsonData request, JsonData headers)
        {
            int viewerId = (int)headers["viewer_id"];
            lock (replays)
            {
                var items = replays.TryGetValue(viewerId, out List<Replay> kept) ? kept.Select(replay => (object)ReplayItem(replay, viewerId)).ToList() : new List<object>();
                return JsonMapper.ToObject(JsonMapper.ToJson(items));
            }
        }

        // The battle as the player's replay list shows it.
        static Dictionary<string, object> ReplayItem(Replay replay, int viewerId)
        {
            Dictionary<string, object> self = InfoOf(replay, viewerId, true), other = InfoOf(replay, viewerId, false), profile = Profile();
            return new Dictionary<string, object>
            {
                { "battle_type", replay.BattleType }, { "battle_id", long.Parse(replay.BattleId) }, { "opponent_name", other["userName"] },
                { "class_id", self["classId"] }, { "opponent_class_id", other["classId"] }, { "opponent_country_code", profile["countryCode"] },
                { "opponent_emblem_id", profile["emblemId"].ToString() }, { "opponent_degree_id", profile["degreeId"].ToString() },
                { "is_win", IsWin(replay, viewerId) ? 1 : 0 }, { "battle_start_time", replay.StartTime.ToString("yyyy-MM-dd HH:mm:ss") }, { "deck_format", replay.DeckFormat },
            };
        }

        static Dictionary<string, object> InfoOf(Replay replay, int viewerId, bool isSelf)
        {
            return replay.Room.Infos.First(info => ((int)info["viewerId"] == viewerId) == isSelf);
        }

        static int VidOf(Dictionary<string, object> message) => Convert.ToInt32(message["vid"]);

        // A logged message's uri (none: both new hands, as they are logged at once).
        static string UriOf(Dictionary<string, object> message) => message.TryGetValue("uri", out object uri) ? uri.ToString() : null;

        // The other side retired.
        static bool IsWin(Replay replay, int viewerId)
        {
            return replay.Room.Playlist(viewerId).Any(message => UriOf(message) == "Retire" && VidOf(message) != viewerId);
        }

        // The viewer's kept battle of that id, from its side; a battle not kept gets empty data.
        static JsonData ReplayDetail(int viewerId, string battleId)
        {
            lock (replays)
            {
                Replay replay = replays.TryGetValue(viewerId, out List<Replay> kept) ? kept.FirstOrDefault(battle => battle.BattleId == battleId) : null;
                if (replay == null)
                {
                    return JsonMapper.ToObject("{}");
                }
                var data = new Dictionary<string, object>
                {
                    { "seed", replay.Room.Seed }, { "field_id", 0 }, { "first_turn", replay.Room.FirstViewerId }, { "is_win", IsWin(replay, viewerId) ? 1 : 0 },
                    { "battle_type", replay.BattleType }, { "play_list", new Dictionary<string, object> { { "uri", "Watch" }, { "playlist", replay.Room.Playlist(viewerId) } } },
                };
                Dictionary<string, object> profile = Profile();
                foreach (var (prefix, isSelf) in new[] { ("", true), ("opponent_", false) })
                {
                    Dictionary<string, object> info = InfoOf(replay, viewerId, isSelf);
                    data[prefix + "viewer_id"] = info["viewerId"];
                    data[prefix + "name"] = info["userName"];
                    data[prefix + "class_id"] = info["classId"];
                    data[prefix + "chara_id"] = info["classId"];
                    data[prefix + "emblem_id"] = profile["emblemId"];
                    data[prefix + "degree_id"] = profile["degreeId"];
                    data[prefix + "country_code"] = profile["countryCode"];
                    data[prefix + "deck"] = replay.Room.DeckOf((int)info["viewerId"]);
                }
                return JsonMapper.ToObject(JsonMapper.ToJson(data));
            }
        }

        // The user shares one of its replays in the guild chat.
        static JsonData ShareReplay(JsonData request, JsonData headers)
        {
            lock (replays) sharedReplays.Add(((int)headers["viewer_id"], request["battle_id"].ToString()));
            return JsonMapper.ToObject("{}");
        }

        static JsonData SharedReplay(JsonData request, JsonData headers)
        {
            int messageId = int.Parse(request["message_id"].ToString());
            lock (replays)
            {
                (int sharer, string battleId) = messageId >= 1 && messageId <= sharedReplays.Count ? sharedReplays[messageId - 1] : (0, null);
                return ReplayDetail(sharer, battleId);
            }
        }
    }
}
