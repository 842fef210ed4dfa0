// Stand-in for the game's server (not rebuilt): its answers, a table of API path -> answer builder,
// each giving the "data" that the client's own parsing reads (SignUpTask, GameStartCheckTask,
// LoadTask, CheckSpecialTitleTask: no special title), and for the tasks of the my page, profile,
// friends, guild, mail, mission, shop and deck screens the plainest data that their parsing reads:
// empty lists, zero counts, no guild, the player and ids of the load's answer. It keeps no state but
// the matching's (Answers.Matching.cs) and the replays' (Answers.Replay.cs).
// Every answer carries data_headers with result_code 1 (success), the server time, the
// caller's udid and viewer id and a session id; a path the table doesn't hold gets that success
// with empty data. The player is one who has finished the tutorial, with no cards, decks or items, and
// the 100 rupies that a pack costs; the shipped card set 10001 is in rotation. The other screens' rows
// are in the files beside this one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using LitJson;
using Wizard.Scripts.UI.Maintenance;

namespace WizardServer
{
    public static partial class Answers
    {
        static readonly Dictionary<string, Func<JsonData, JsonData, JsonData>> table = new Dictionary<string, Func<JsonData, JsonData, JsonData>>
        {
            ["tool/signup"] = SignUp,
            ["check/game_start"] = (request, headers) => JsonMapper.ToObject(GameStartCheck),
            ["load/index"] = Load,
            ["check/special_title"] = Plain(@"{ ""is_display_special_title"": false, ""is_special_bgm"": false }"),
            ["mypage/index"] = MyPage,
            ["mypage/refresh"] = Plain(@"{ ""friend_battle_invite_count"": 0 }"),
            ["rank_battle/get_latest_master_point"] = Plain(@"{ ""master_point"": {} }"),
            ["gift/top"] = Plain(@"{ ""present_list"": [], ""present_history_list"": [] }"),
            ["gift/receive_gift"] = Plain(@"{ ""mail_result_list"": [], ""total_recieve_count_list"": [], ""is_unreceived_present"": false, ""reward_list"": [] }"),
            ["friend/info"] = Plain(@"{ ""friends"": [], ""friend_count"": 0, ""friend_max_count"": 0 }"),
            ["friend/played_together_info"] = Plain(@"{ ""histories"": [] }"),
            ["friend/receive_apply_info"] = Plain(@"{ ""receive_applies"": [], ""approve_apply_count"": 0 }"),
            ["friend/send_apply_info"] = Plain(@"{ ""send_applies"": [], ""remaining_apply_count"": 0, ""send_apply_max_count"": 0 }"),
            ["friend/search_user"] = Plain(@"{ ""user_info"": {} }"),
            ["emblem/emblem_list"] = Plain(@"{ ""user_emblem_list"": [{ ""emblem_id"": 100000000 }] }"),
            ["degree/degree_list"] = Plain(@"{ ""user_degree_list"": [{ ""degree_id"": 1 }] }"),
            ["mission/receive_reward"] = Plain(@"{ ""reward_list"": [] }"),
            ["achievement/receive_reward"] = Plain(@"{ ""reward_list"": [] }"),
            ["card/create"] = Plain(@"{ ""reward_list"": [] }"),
            ["card/destruct"] = Plain(@"{ ""reward_list"": [] }"),
            ["card/create_foil_card"] = Plain(@"{ ""reward_list"": [] }"),
            ["deck/get_empty_deck_number"] = Plain(@"{ ""empty_deck_num"": 1 }"),
            ["build_deck/buy"] = Plain(@"{ ""reward_list"": [] }"),
            ["build_deck/get_purchase_count"] = Plain(@"{ ""purchase_num_current"": 0, ""purchase_num_max"": 0 }"),
            ["beginner_mission/info"] = Plain(@"{ ""schedule"": { ""id"": 0, ""begin_time"": """", ""end_time"": """" }, ""friend_mission_info"": { ""description"": """", ""mission_list"": [] } }"),
            ["deck/info"] = Plain(@"{ ""user_deck_rotation"": { ""user_deck"": [] }, ""user_deck_unlimited"": { ""user_deck"": [] }, ""user_deck"": [], ""maintenance_card_list"": [] }"),
            ["offline_event/deck_info"] = Plain(@"{ ""user_deck_list"": [] }"),
            ["deck/update"] = Plain(@"{ ""user_deck"": [], ""achieved_info"": {}, ""reward_list"": [] }"),
            ["introduce_deck/info"] = Plain(@"{ ""series_id"": 0, ""display_format"": 1, ""display_deck_list"": [], ""series_list"": [] }"),
            ["leader_skin/ids"] = Plain(@"{ ""user_leader_skin_ids"": [] }"),
            ["guild/info"] = Plain(@"{ ""guild_status"": 0, ""max_member_num"": 0, ""max_sub_leader_num"": 0, ""usable_stamp_list"": [] }"),
            ["guild/search_guild"] = Plain(@"{ ""list"": [] }"),
            ["guild/invited_guild_list"] = Plain(@"{ ""list"": [] }"),
            ["guild/invite_user_list"] = Plain(@"{ ""list"": [] }"),
            ["guild/join_request_list"] = Plain(@"{ ""list"": [] }"),
            ["guild/join"] = Plain(@"{ ""guild_status"": 1 }"),
            ["guild/emblem_list"] = Plain(@"{ ""guild_emblem_list"": [] }"),
            ["guild/update"] = Plain(@"{ ""guild"": " + GuildDetail + " }"),
            ["guild/update_emblem"] = Plain(@"{ ""guild"": { ""detail"": " + GuildDetail + " } }"),
            ["guild/others_info"] = Plain(@"{ ""guild"": { ""detail"": " + GuildDetail + " } }"),
            ["guild/change_role"] = Plain(@"{ ""members"": [] }"),
            ["guild_chat/messages"] = Plain(@"{ ""users"": [], ""guild_chat_message"": [], ""wait_interval"": 0, ""maintenance_card_list"": [] }"),
            ["guild_chat/deck_log"] = Plain(@"{ ""deck_log"": { ""1"": [], ""2"": [], ""3"": [] }, ""maintenance_card_list"": [] }"),
            ["guild_chat/delete_guild_deck"] = Plain(@"{ ""deck_log"": { ""1"": [], ""2"": [], ""3"": [] }, ""maintenance_card_list"": [] }"),
            ["item_purchase/info"] = Plain(@"{ ""item_purchase_info"": [], ""user_card_pack_ticket_list"": [] }"),
            ["item_purchase/purchase"] = Plain(@"{ ""reward_list"": [] }"),
            ["leader_skin/buy"] = Plain(@"{ ""reward_list"": [] }"),
            ["leader_skin/buy_set"] = Plain(@"{ ""reward_list"": [] }"),
            ["leader_skin/buy_set_item"] = Plain(@"{ ""reward_list"": [] }"),
            ["sleeve/buy"] = Plain(@"{ ""reward_list"": [] }"),
            ["pack/get_gacha_point_rewards"] = Plain(@"{ ""gacha_point_rewards"": [[], [], [], [], [], [], [], [], []] }"),
            ["pack/exchange_gacha_point"] = Plain(@"{ ""reward_list"": [] }"),
            ["spot_card_exchange/top"] = Plain(@"{ ""spot_point"": 0, ""exchangeable_card_list"": [{}, {}, {}, {}, {}, {}, {}, {}, {}], ""soon_cycle_out_card_set_id"": 0 }"),
            ["spot_card_exchange/exchange"] = Plain(@"{ ""reward_list"": [] }"),
            ["total_bp_reward/period_info"] = Plain(@"{ ""period"": null, ""is_notified"": true }"),
            ["total_bp_reward/receive"] = Plain(@"{ ""total_bp_reward"": { ""period"": null, ""rewards"": [], ""total_bp"": 0 }, ""reward_list"": [] }"),
            ["total_bp_reward/receive_all"] = Plain(@"{ ""total_bp_reward"": { ""period"": null, ""rewards"": [], ""total_bp"": 0 }, ""reward_list"": [] }"),
            ["vote/info"] = Plain(@"{ ""is_vote"": false, ""vote_info"": { ""title_text"": """", ""before_content_text"": """", ""after_content_text"": """",
                ""tweet_text"": """", ""tweet_tag"": """", ""tweet_url"": """", ""tweet_image"": """" }, ""vote_list"": [] }"),
            ["item_acquire_history/info"] = Plain(@"{ ""histories"": [] }"),
        };

        // The rows of the other screens, kept in the files beside this one.
        static Answers()
        {
            foreach (var rows in new[] { storyRows, arenaRows, roomRows, shopRows, matchingRows, recoveryRows, replayRows })
            {
                foreach (var row in rows) table.Add(row.Key, row.Value);
            }
        }

        // A guild's detail as the guild screens read it: no guild of the player's.
        const string GuildDetail = @"{ ""guild_id"": 0, ""guild_name"": """", ""guild_emblem_id"": 0, ""description"": """", ""join_condition"": 0,
            ""activity"": 0, ""member_num"": 0, ""leader_name"": """", ""leader_viewer_id"": 0 }";

        static Func<JsonData, JsonData, JsonData> Plain(string json) => (request, headers) => JsonMapper.ToObject(json);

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
            data["battle_recovery_status"] = RecoveryStatus((int)headers["viewer_id"]);
            return data;
        }

        // The my page: nothing unread or unreceived, no event running; the master point ranking period ends with the month.
        static JsonData MyPage(JsonData request, JsonData headers)
        {
            JsonData data = JsonMapper.ToObject(MyPageData);
            DateTime now = DateTime.UtcNow;
            data["master_point_ranking_period"]["end_time"] = new DateTime(now.Year, now.Month, 1).AddMonths(1).ToString("yyyy-MM-dd HH:mm:ss");
            return data;
        }

        const string MyPageData = @"{
            ""user_info"": { ""name"": ""Player"" }, ""unreceived_mission_reward_count"": 0, ""receive_friend_apply_count"": 0,
            ""guild_notification"": { ""guild_id"": null, ""guild_room_message_id"": null, ""is_join_request"": false, ""is_invited"": false },
            ""unread_present_count"": 0, ""last_announce_id"": 0, ""feature_maintenance_list"": [], ""arena_info"": {},
            ""convention"": { ""is_join_tournament"": false, ""recent_start_date"": null, ""is_admin_watch_user"": false },
            ""total_bp_period"": null,
            ""user_config"": { ""receive_invitation"": 0, ""receive_invitation_in_battle"": 0, ""receive_invitation_in_offline"": 0 },
            ""friend_battle_invite_count"": 0, ""colosseum_info"": { ""is_colosseum_period"": false }, ""is_available_colosseum_free_entry"": false,
            ""master_point_ranking_period"": { ""end_time"": """" }, ""pre_release_status"": 0
        }";

        const string LoadData = @"{
            ""maintenance_card_list"": [], ""unlimited_restricted_base_card_id_list"": [], ""rotation_card_set_id_list"": [{ ""card_set_id"": 10001 }],
            ""red_ether_overwrite_list"": [],
            ""user_info"": { ""name"": ""Player"", ""birth"": """", ""selected_emblem_id"": 100000000, ""selected_degree_id"": 1,
                ""country_code"": null, ""is_official"": 0, ""is_official_mark_displayed"": 0 },
            ""loot_box_regulation"": {},
            ""user_crystal_count"": { ""total_crystal"": 0, ""free_crystal"": 0, ""crystal"": 0, ""red_ether"": 0, ""rupy"": 100 },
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
