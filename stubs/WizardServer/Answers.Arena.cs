// Stand-in for the game's server (not rebuilt): the answers of the arena screens (colosseum, two pick, sealed),
// and the deck builder's deck code. No colosseum is running (its format rotation, its times a fixed
// past date) and nothing is entered: no rewards, no candidate cards, no maintenance cards, an empty
// deck code; the class of a pick is class 1 of class_character.csv, with its skin and character, and
// the classes offered are its classes 1 to 3.
using System;
using System.Collections.Generic;
using LitJson;

namespace WizardServer
{
    public static partial class Answers
    {
        static readonly Dictionary<string, Func<JsonData, JsonData, JsonData>> arenaRows = new Dictionary<string, Func<JsonData, JsonData, JsonData>>
        {
            ["arena_colosseum/top"] = Plain(@"{ ""entry_info"": { ""id"": 0 }, ""colosseum_info"": { ""is_colosseum_period"": false }, ""now_round_id"": 0,
                ""user_deck"": [{ ""deck_no"": 1, ""class_id"": 1, ""leader_skin_id"": 1, ""card_id_array"": [] }], ""max_battle_count"": 0, ""is_finish"": false,
                ""battle_results"": { ""result_list"": [], ""win_count"": 0 }, ""final_round_eliminate_count"": 0, ""end_time"": " + ArenaTime + @", ""colosseum_status"": {} }"),
            ["arena_colosseum/get_fee_info"] = Plain(@"{ ""colosseum_status"": {}, ""colosseum_info"": { ""is_colosseum_period"": false } }"),
            ["arena_colosseum/event_info"] = Plain(@"{ ""colosseum_status"": {}, ""colosseum_info"": { ""format"": 1, ""start_time"": " + ArenaTime + @", ""end_time"": " + ArenaTime + @",
                ""announce_id"": 0, ""final_round_eliminate_count"": 0 }, ""1"": " + ColosseumStage + @", ""2"": " + ColosseumStage + @", ""3"": " + ColosseumStage + " }"),
            ["arena_colosseum/entry"] = Plain(@"{ ""reward_list"": [], ""entry_info"": { ""deck_format"": 1 } }"),
            ["arena_colosseum/retire"] = Plain(ColosseumRewards),
            ["arena_colosseum/finish"] = Plain(ColosseumRewards),
            ["arena_colosseum/get_candidate_classes"] = Plain(@"{ ""class_id_1"": 1, ""class_id_2"": 2, ""class_id_3"": 3 }"),
            ["arena_colosseum/class_choose"] = Plain(TwoPickClassChoice),
            ["arena_colosseum/get_candidate_cards"] = Plain(TwoPickCardChoice),
            ["arena_colosseum/card_choose"] = Plain(TwoPickCardChoice),
            ["arena_two_pick/entry"] = Plain(@"{ ""reward_list"": [], ""candidate_class_list"": [1, 2, 3] }"),
            ["arena_two_pick/class_choose"] = Plain(TwoPickClassChoice),
            ["arena_two_pick/card_choose"] = Plain(TwoPickCardChoice),
            ["arena_two_pick/retire"] = Plain(@"{ ""rewards"": [], ""reward_list"": [] }"),
            ["arena_two_pick/finish"] = Plain(@"{ ""rewards"": [], ""reward_list"": [] }"),
            ["arena_sealed/get_card_maintenance_list"] = Plain(@"{ ""maintenance_card_list"": [] }"),
            ["deck_code"] = Plain(@"{ ""deck_code"": """" }"),
        };

        const string ArenaTime = @"""2000-01-01 00:00:00""";

        // A stage of the colosseum's schedule, with no round groups.
        const string ColosseumStage = @"{ ""start_time"": " + ArenaTime + @", ""end_time"": " + ArenaTime + @", ""is_now_round"": false, ""round_detail"": [] }";

        const string ColosseumRewards = @"{ ""rewards"": [], ""reward_list"": [], ""colosseum_status"": {} }";

        // A pick's deck (two pick and colosseum): class 1 with its skin, no cards yet, no candidates.
        const string TwoPickDeck = @"{ ""class_id"": 1, ""leader_skin_id"": 1, ""card_id_list"": [] }";

        const string TwoPickCardChoice = @"{ ""deck_info"": " + TwoPickDeck + @", ""candidate_card_list"": [] }";

        const string TwoPickClassChoice = @"{ ""class_info"": { ""selected_class_id"": 1, ""selected_chara_id"": 1 }, ""deck_info"": " + TwoPickDeck + @", ""candidate_card_list"": [] }";
    }
}
