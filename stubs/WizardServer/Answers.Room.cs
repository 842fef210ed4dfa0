// Stand-in for the game's server (not rebuilt): the answers of the room match, convention room, friend battle invite and battle recovery.
// A made room is kept (MatchRoom) under the next id of the battles' count, with its maker as the owner, its room type and format:
// it can be entered once (its owner the opponent), watched (its players seated) and matched (the owner as the battle's owner),
// and each player's deck is the one it set. A convention room and an accepted invite get room id 1, with no room kept;
// the real-time server is this machine's (an empty node_server_url), the room recovery finds nothing to recover,
// and the two-pick rooms offer the first three classes and the shipped neutral cards.
using System;
using System.Collections.Generic;
using System.Threading;
using LitJson;

namespace WizardServer
{
    public static partial class Answers
    {
        static readonly Dictionary<string, Func<JsonData, JsonData, JsonData>> roomRows = new Dictionary<string, Func<JsonData, JsonData, JsonData>>
        {
            ["open_room/get_recovery_params"] = Plain(@"{ ""result_reason"": 1 }"),
            ["open_room/create_room"] = NewRoom,
            ["open_room/enter_room"] = EnterKeptRoom,
            ["open_room/force_kick_room"] = Plain(RoomResult),
            ["open_room/force_release_room"] = Plain(RoomResult),
            ["open_room/kick_room"] = Plain(RoomResult),
            ["open_room/watch_room"] = WatchKeptRoom,
            ["open_room_battle/do_matching"] = RoomMatching,
            ["open_room_battle/set_deck"] = SetDeck,
            ["open_room_hof_battle/do_matching"] = RoomMatching,
            ["open_room_hof_battle/set_deck"] = SetDeck,
            ["open_room_offline_event/create_room"] = Plain(CreateRoom),
            ["open_room_offline_event/enter_room"] = Plain(@"{ ""room_id"": ""1"", ""display_room_id"": ""1"", " + EnterRoom + " }"),
            ["open_room_offline_event/force_kick_room"] = Plain(RoomResult),
            ["open_room_offline_event/force_release_room"] = Plain(RoomResult),
            ["open_room_offline_event/kick_room"] = Plain(RoomResult),
            ["open_room_offline_event/watch_room"] = Plain(@"{ ""tournament"": { ""tournament_id"": 0 }, " + WatchRoom + " }"),
            ["open_room_offline_event_battle/do_matching"] = RoomMatching,
            ["open_room_two_pick_backdraft_battle/begin_create_deck"] = Plain(CandidateClasses),
            ["open_room_two_pick_backdraft_battle/do_matching"] = RoomMatching,
            ["open_room_two_pick_backdraft_battle/select_card_set"] = Plain(SelectedCards),
            ["open_room_two_pick_backdraft_battle/select_class"] = Plain(CandidateCards),
            ["open_room_two_pick_battle/begin_create_deck"] = Plain(CandidateClasses),
            ["open_room_two_pick_battle/do_matching"] = RoomMatching,
            ["open_room_two_pick_battle/select_card_set"] = Plain(SelectedCards),
            ["open_room_two_pick_battle/select_class"] = Plain(CandidateCards),
            ["friend_battle/accept"] = Plain(@"{ ""room_id"": ""1"", ""room_type"": 1 }"),
            ["friend_battle/friend_list"] = Plain(@"{ ""friends"": [] }"),
            ["offline_event/info"] = Plain(@"{ ""tournament_list"": [] }"),
        };

        const string CreateRoom = @"{ ""room_id"": ""1"", ""is_invitation_user"": false, ""node_server_url"": """" }";

        // Entered with no guild on either side: a normal room (room_type 1) of the rotation format (deck_format 1), as a convention
        // room is; a kept room gives its own type, format and owner.
        const string EnterRoom = @"""result_reason"": 0, ""is_friend"": 0, ""guild_id"": 0, ""oppo_guild_id"": 0, ""node_server_url"": """",
            ""deck_format"": 1, ""room_type"": 1, ""oppo_info"": { ""oppoId"": 0, ""userName"": ""Player"", ""emblemId"": 100000000, ""degreeId"": 1,
                ""country_code"": """", ""rank"": 0, ""max_rank"": 0, ""battlePoint"": 0, ""isOfficial"": 0 }";

        // Watched with no player seated (a convention room).
        const string WatchRoom = @"""result_reason"": 0, ""node_server_url"": """", ""room_type"": 1, ""deck_format"": 1";

        // The kick or release took effect.
        const string RoomResult = @"{ ""room_result"": 1 }";

        // A room, made by the viewer: its type is the one asked for (its room_type + 1), and so is its format.
        static JsonData NewRoom(JsonData request, JsonData headers)
        {
            string id = Interlocked.Increment(ref lastBattleId).ToString();
            MatchRoom.Create(id, (int)headers["viewer_id"], int.Parse(request["room_type"].ToString()) + 1, int.Parse(request["deck_format"].ToString()));
            JsonData data = JsonMapper.ToObject(CreateRoom);
            data["room_id"] = id;
            return data;
        }

        // The viewer enters the kept room as its guest, the owner being the opponent; a room that is not kept, or full, is not entered.
        static JsonData EnterKeptRoom(JsonData request, JsonData headers)
        {
            MatchRoom room = KeptRoom(request);
            if (room == null || !room.Enter((int)headers["viewer_id"]))
            {
                return JsonMapper.ToObject(NotKept);
            }
            JsonData data = JsonMapper.ToObject("{ " + EnterRoom + " }");
            data["room_type"] = room.RoomType;
            data["deck_format"] = room.DeckFormat;
            data["oppo_info"]["oppoId"] = room.Owner.ViewerId;
            return data;
        }

        // The kept room's players, seated; a room that is not kept is not watched.
        static JsonData WatchKeptRoom(JsonData request, JsonData headers)
        {
            MatchRoom room = KeptRoom(request);
            if (room == null)
            {
                return JsonMapper.ToObject(NotKept);
            }
            JsonData data = JsonMapper.ToObject("{ " + WatchRoom + " }");
            data["room_type"] = room.RoomType;
            data["deck_format"] = room.DeckFormat;
            data["owner_info"] = SeatOf(room.Owner);
            if (room.Guest != null) data["visitor_info"] = SeatOf(room.Guest);
            return data;
        }

        // The room that the request names, and the answer when it is not kept (with a room type and format, which a watcher reads whatever the result).
        static MatchRoom KeptRoom(JsonData request) => MatchRoom.Find(request.Keys.Contains("room_id") ? request["room_id"].ToString() : null);

        const string NotKept = @"{ ""result_reason"": 1, ""room_type"": 1, ""deck_format"": 1 }";

        static JsonData SeatOf(MatchRoom.Member member)
        {
            JsonData seat = JsonMapper.ToObject(@"{ ""userName"": ""Player"", ""emblemId"": 100000000, ""degreeId"": 1, ""country_code"": """", ""rank"": 0, ""battlePoint"": 0, ""isOfficial"": 0 }");
            seat["viewer_id"] = member.ViewerId;
            return seat;
        }

        /// <summary>
        /// A player's profile as a room's messages give it: the load's player's.
        /// </summary>
        internal static Dictionary<string, object> Profile()
        {
            return new Dictionary<string, object> { { "userName", "Player" }, { "emblemId", 100000000 }, { "degreeId", 1 }, { "countryCode", "" }, { "rank", 0 }, { "maxRank", 0 }, { "isOfficial", 0 } };
        }

        // The player's deck for the room's battle.
        static JsonData SetDeck(JsonData request, JsonData headers)
        {
            MatchRoom.Member member = MatchRoom.Of((int)headers["viewer_id"])?.MemberOf((int)headers["viewer_id"]);
            if (member != null) member.DeckNo = int.Parse(request["deck_no"].ToString());
            return JsonMapper.ToObject("{}");
        }

        // The room's battle waits (battle_state 0) with the room's owner as its owner (matching_state 3007) and the guest matched (3004).
        static JsonData RoomMatching(JsonData request, JsonData headers)
        {
            MatchRoom room = MatchRoom.Of((int)headers["viewer_id"]);
            bool isGuest = room != null && room.Owner.ViewerId != (int)headers["viewer_id"];
            return JsonMapper.ToObject(isGuest ? @"{ ""battle_state"": 0, ""matching_state"": 3004 }" : @"{ ""battle_state"": 0, ""matching_state"": 3007 }");
        }

        const string CandidateClasses = @"{ ""candidate_class_ids"": [1, 2, 3] }";

        const string CandidateCards = @"{ ""candidate_card_list"": [{ ""id"": 1, ""card_id_1"": 100011010, ""card_id_2"": 100012010 },
            { ""id"": 2, ""card_id_1"": 100014010, ""card_id_2"": 100011010 }] }";

        // The deck of the first candidate class; the client counts the cards picked, and the candidates stay.
        const string SelectedCards = @"{ ""deck_info"": { ""class_id"": 1 } }";
    }
}
