// Stand-in for the game's server (not rebuilt): the answers of the story screens. No story decks
// and one open section (1); a section's chapters are one open chapter of the character that the request
// names, with a battle for a deck of class 1 against the Knight (chara 2, class 2) on the shipped
// story AI setting 1.
using System;
using System.Collections.Generic;
using LitJson;

namespace WizardServer
{
    public static partial class Answers
    {
        static readonly Dictionary<string, Func<JsonData, JsonData, JsonData>> storyRows = new Dictionary<string, Func<JsonData, JsonData, JsonData>>
        {
            ["story/get_deck_list"] = Plain(@"{ ""user_deck_rotation"": [], ""user_deck_unlimited"": [], ""build_deck_list"": [], ""maintenance_card_list"": [] }"),
            ["story/info"] = StoryInfo,
            ["story/section"] = Plain(@"{ ""section_list"": [{ ""section_id"": 1, ""name"": """", ""image_name"": """", ""is_leader_select"": false, ""is_finished"": false,
                ""is_under_maintenance"": false, ""released_chara_count"": 1, ""finished_chara_count"": 0, ""back_ground_id"": 0, ""is_skip_enabled"": false }] }"),
        };

        // The area select keeps only the chapters of the character it asked for (0: any).
        static JsonData StoryInfo(JsonData request, JsonData headers)
        {
            JsonData data = JsonMapper.ToObject(StoryInfoData);
            data["story_master_list"][0]["chara_id"] = request.Keys.Contains("chara_id") ? request["chara_id"].ToInt() : 0;
            return data;
        }

        const string StoryInfoData = @"{ ""story_master_list"": [{
            ""story_id"": 1, ""chara_id"": 0, ""chapter_id"": 1, ""next_chapter_id"": 0, ""x_coordinate"": ""0"", ""y_coordinate"": ""0"",
            ""show_coordinate"": 0, ""show_subtitles"": 0, ""is_camera_ movable"": 0,
            ""battle_exists"": true, ""enemy_chara_id"": 2, ""enemy_class"": 2, ""enemy_ai_id"": 1,
            ""bg_file_name"": ""1"", ""battle3dfield_id"": 0, ""bgm_id"": 0, ""is_maintenance_chapter"": false, ""is_released"": true,
            ""is_finish"": false, ""is_skipped"": false, ""story_reward"": [],
            ""battle_settings"": [{ ""deck_class_id"": 1, ""player_emotion_override"": 0, ""enemy_emotion_override"": 0,
                ""skin_id_override"": 0, ""battle3dfield_id_override"": 0, ""bgm_id_override"": 0 }]
        }] }";
    }
}
