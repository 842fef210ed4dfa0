// Stand-in for the game's server (not rebuilt): its answers, a table of API path -> answer builder,
// each giving the "data" that the client's own parsing reads (SignUpTask, GameStartCheckTask,
// LoadTask, CheckSpecialTitleTask: no special title). Every answer carries data_headers with result_code 1 (success), the server time, the
// caller's udid and viewer id and a session id; a path the table doesn't hold gets that success
// with empty data. The player is one who has finished the tutorial, with no cards, decks or items.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using LitJson;
using Wizard.Scripts.UI.Maintenance;

namespace WizardServer
{
    static class Answers
    {
        static readonly Dictionary<string, Func<JsonData, JsonData, JsonData>> table = new Dictionary<string, Func<JsonData, JsonData, JsonData>>
        {
            ["tool/signup"] = SignUp,
            ["check/game_start"] = (request, headers) => JsonMapper.ToObject(GameStartCheck),
            ["load/index"] = Load,
            ["check/special_title"] = (request, headers) => JsonMapper.ToObject(@"{ ""is_display_special_title"": false, ""is_special_bgm"": false }"),
        };

        // The card master the program ships with, served to a client that holds another one.
        static readonly JsonData cardMaster = JsonMapper.ToObject(File.ReadAllText(CardMasterLocalFileUtility.BundledCardMasterPath));

        static int lastViewerId;

        public static JsonData For(string path, JsonData request, string udid)
        {
            var headers = new JsonData();
            headers["result_code"] = 1;
            headers["servertime"] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            headers["udid"] = udid ?? string.Empty;
            headers["viewer_id"] = request.Keys.Contains("viewer_id") && int.TryParse(request["viewer_id"].ToString(), out int viewerId) ? viewerId : 0;
            headers["sid"] = Guid.NewGuid().ToString("N");
            string api = table.Keys.FirstOrDefault(key => path.EndsWith("/" + key, StringComparison.Ordinal));
            var answer = new JsonData();
            answer["data_headers"] = headers;
            answer["data"] = api == null ? JsonMapper.ToObject("{}") : table[api](request, headers);
            return answer;
        }

        // A new player: the viewer id and short udid are handed out in the headers.
        static JsonData SignUp(JsonData request, JsonData headers)
        {
            int viewerId = Interlocked.Increment(ref lastViewerId);
            headers["viewer_id"] = viewerId;
            headers["short_udid"] = viewerId;
            return JsonMapper.ToObject("{}");
        }

        // The terms of service and the privacy policy are not agreed yet (state 0), as for a new player.
        const string GameStartCheck = @"{
            ""transition_account_data"": [], ""now_tutorial_step"": 100, ""is_set_transition_password"": false,
            ""tos_state"": 0, ""policy_state"": 0, ""tos_id"": 1, ""policy_id"": 1
        }";

        static JsonData Load(JsonData request, JsonData headers)
        {
            JsonData data = JsonMapper.ToObject(LoadData);
            string hash = cardMaster["card_master_hash"].ToString();
            data["card_master_hash"] = hash;
            if (!request.Keys.Contains("card_master_hash") || request["card_master_hash"].ToString() != hash)
            {
                data["card_master"] = cardMaster["card_master"];
            }
            return data;
        }

        const string LoadData = @"{
            ""maintenance_card_list"": [], ""unlimited_restricted_base_card_id_list"": [], ""rotation_card_set_id_list"": [],
            ""red_ether_overwrite_list"": [],
            ""user_info"": { ""name"": ""Player"", ""birth"": """", ""selected_emblem_id"": 100000000, ""selected_degree_id"": 1,
                ""country_code"": null, ""is_official"": 0, ""is_official_mark_displayed"": 0 },
            ""loot_box_regulation"": {},
            ""user_crystal_count"": { ""total_crystal"": 0, ""free_crystal"": 0, ""crystal"": 0, ""red_ether"": 0, ""rupy"": 0 },
            ""user_item_list"": [], ""spot_point"": 0, ""friend_battle_invite_count"": 0,
            ""user_tutorial"": { ""tutorial_step"": 100 },
            ""user_deck_rotation"": { ""user_deck"": [] }, ""user_deck_unlimited"": { ""user_deck"": [] },
            ""default_setting"": { ""default_emblem_id"": 100000000, ""default_degree_id"": 1 },
            ""user_emblem_list"": [{ ""emblem_id"": 100000000 }], ""user_degree_list"": [{ ""degree_id"": 1 }], ""user_leader_skin_list"": [], ""user_sleeve_list"": [],
            ""user_card_list"": [], ""user_class_list"": [], ""user_rank_match_list"": [], ""default_deck_list"": [],
            ""user_rank_match_total_win"": 0, ""user_rank"": { ""1"": {}, ""2"": {} },
            ""rank_info"": [], ""class_exp"": [], ""loading_exclusion_card_list"": [],
            ""battle_recovery_status"": 0, ""room_recovery_status"": 0, ""reprinted_base_card_ids"": []
        }";
    }
}
