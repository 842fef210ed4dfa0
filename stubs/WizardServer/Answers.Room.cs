// Stand-in for the game's server (not rebuilt): the answers of the room match, convention room, friend battle invite and battle recovery.
// No room is kept: a made room and an accepted invite get room id 1, an entered room holds the load's player as the opponent,
// the real-time server is this machine's (an empty node_server_url), the room recovery finds nothing to recover,
// and the two-pick rooms offer the first three classes and the shipped neutral cards.
using System;
using System.Collections.Generic;
using LitJson;

namespace WizardServer
{
    public static partial class Answers
    {
        static readonly Dictionary<string, Func<JsonData, JsonData, JsonData>> roomRows = new Dictionary<string, Func<JsonData, JsonData, JsonData>>
        {
            ["open_room/get_recovery_params"] = Plain(@"{ ""result_reason"": 1 }"),
            ["open_room/create_room"] = Plain(CreateRoom),
            ["open_room/enter_room"] = Plain("{ " + EnterRoom + " }"),
            ["open_room/force_kick_room"] = Plain(RoomResult),
            ["open_room/force_release_room"] = Plain(RoomResult),
            ["open_room/kick_room"] = Plain(RoomResult),
            ["open_room/watch_room"] = Plain("{ " + WatchRoom + " }"),
            ["open_room_battle/do_matching"] = Plain(DoMatching),
            ["open_room_hof_battle/do_matching"] = Plain(DoMatching),
            ["open_room_offline_event/create_room"] = Plain(CreateRoom),
            ["open_room_offline_event/enter_room"] = Plain(@"{ ""room_id"": ""1"", ""display_room_id"": ""1"", " + EnterRoom + " }"),
            ["open_room_offline_event/force_kick_room"] = Plain(RoomResult),
            ["open_room_offline_event/force_release_room"] = Plain(RoomResult),
            ["open_room_offline_event/kick_room"] = Plain(RoomResult),
            ["open_room_offline_event/watch_room"] = Plain(@"{ ""tournament"": { ""tournament_id"": 0 }, " + WatchRoom + " }"),
            ["open_room_offline_event_battle/do_matching"] = Plain(DoMatching),
            ["open_room_two_pick_backdraft_battle/begin_create_deck"] = Plain(CandidateClasses),
            ["open_room_two_pick_backdraft_battle/do_matching"] = Plain(DoMatching),
            ["open_room_two_pick_backdraft_battle/select_card_set"] = Plain(SelectedCards),
            ["open_room_two_pick_backdraft_battle/select_class"] = Plain(CandidateCards),
            ["open_room_two_pick_battle/begin_create_deck"] = Plain(CandidateClasses),
            ["open_room_two_pick_battle/do_matching"] = Plain(DoMatching),
            ["open_room_two_pick_battle/select_card_set"] = Plain(SelectedCards),
            ["open_room_two_pick_battle/select_class"] = Plain(CandidateCards),
            ["friend_battle/accept"] = Plain(@"{ ""room_id"": ""1"", ""room_type"": 1 }"),
            ["friend_battle/friend_list"] = Plain(@"{ ""friends"": [] }"),
            ["offline_event/info"] = Plain(@"{ ""tournament_list"": [] }"),
        };

        const string CreateRoom = @"{ ""room_id"": ""1"", ""is_invitation_user"": false, ""node_server_url"": """" }";

        // Entered with no guild on either side: a normal room (room_type 1) of the rotation format (deck_format 1).
        const string EnterRoom = @"""result_reason"": 0, ""is_friend"": 0, ""guild_id"": 0, ""oppo_guild_id"": 0, ""node_server_url"": """",
            ""deck_format"": 1, ""room_type"": 1, ""oppo_info"": { ""oppoId"": 0, ""userName"": ""Player"", ""emblemId"": 100000000, ""degreeId"": 1,
                ""country_code"": """", ""rank"": 0, ""max_rank"": 0, ""battlePoint"": 0, ""isOfficial"": 0 }";

        // Watched with no player seated.
        const string WatchRoom = @"""result_reason"": 0, ""node_server_url"": """", ""room_type"": 1, ""deck_format"": 1";

        // The kick or release took effect.
        const string RoomResult = @"{ ""room_result"": 1 }";

        // The room's battle waits (battle_state 0) with this player as its owner (matching_state 3007).
        const string DoMatching = @"{ ""battle_state"": 0, ""matching_state"": 3007 }";

        const string CandidateClasses = @"{ ""candidate_class_ids"": [1, 2, 3] }";

        const string CandidateCards = @"{ ""candidate_card_list"": [{ ""id"": 1, ""card_id_1"": 100011010, ""card_id_2"": 100012010 },
            { ""id"": 2, ""card_id_1"": 100014010, ""card_id_2"": 100011010 }] }";

        // The deck of the first candidate class; the client counts the cards picked, and the candidates stay.
        const string SelectedCards = @"{ ""deck_info"": { ""class_id"": 1 } }";
    }
}
