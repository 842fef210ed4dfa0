/*
 * Loads the story chapters of one section and rebuilds Data.StoryInfo.DataList from
 * data.story_master_list. SetParameter sends a section id and a character id, using 0 for the
 * character when only the section is given. On a Normal result, Parse clears the list and turns
 * each entry into a StoryInfoData. Each one holds map, battle, presentation, release and
 * clear-state fields, plus its rewards and its per-deck-class battle overrides. Parse then passes
 * any maintenance_card_list to the data manager.
 */
using System;
using Type = ApiType.Type;
using LitJson;

namespace Wizard
{
    public class StoryInfoTask : BaseTask
    {
        public StoryInfoTask()
        {
            type = Type.StoryInfo;
        }


        public void SetParameter(int sectionId, int charaId)
        {
            var temp = new StoryInfoTaskParam();
            temp.section_id = sectionId;
            temp.chara_id = charaId;
            Params = temp;
        }

        /// <summary>
        /// パラメーターをセットする(キャラ指定はしない：主にチュートリアルで使用)
        /// </summary>
        public void SetParameter(int sectionId)
        {
            SetParameter(sectionId, 0);
        }

        protected override int Parse()
        {
            var ret = base.Parse();

            if (ret != ResultNo.Normal)
            {
                return ret;
            }
            
            // The list is cleared only after a Normal result, so a failed request leaves the
            // previous chapters in place.
            Data.StoryInfo.DataList.Clear();

            var dataList = ResponseData["data"]["story_master_list"];
            for (var i = 0; i < dataList.Count; i++)
            {
                var data = new StoryInfoData();
                data.story_id = dataList[i]["story_id"].ToInt();
                data.chara_id = dataList[i]["chara_id"].ToInt();
                data.chapter_id = dataList[i]["chapter_id"].ToInt();
                data.next_chapter_id = dataList[i]["next_chapter_id"].ToInt();
                data.x_coordinate = dataList[i]["x_coordinate"].ToString();
                data.y_coordinate = dataList[i]["y_coordinate"].ToString();
                // Integer flags count as true only when they equal exactly 1, so a value such as 2
                // gives false.
                data.ShowCoordinate = (dataList[i]["show_coordinate"].ToInt() == 1) ? true : false;
                data.ShowSubitles = (dataList[i]["show_subtitles"].ToInt() == 1) ? true : false;
                // The key string contains a space before movable and must match the response key
                // exactly.
                data.IsEnableDragMapBG = (dataList[i]["is_camera_ movable"].ToInt() == 1) ? true : false;
                data._isExistBattle = dataList[i]["battle_exists"].ToBoolean();
                data._enemyCharaId = dataList[i]["enemy_chara_id"].ToInt();
                data._enemyClassId = dataList[i]["enemy_class"].ToInt();
                data.enemy_ai_id = dataList[i]["enemy_ai_id"].ToInt();
                data.bg_file_name = dataList[i]["bg_file_name"].ToString();
                data.battle3dfield_id = dataList[i]["battle3dfield_id"].ToInt();
                data.bgm_id = dataList[i]["bgm_id"].ToInt();
                data.IsMaintenanceChapter = dataList[i]["is_maintenance_chapter"].ToBoolean();
                data.is_released = dataList[i]["is_released"].ToBoolean();
                // Clear state is chosen in priority order. is_finish wins over is_skipped, so a
                // chapter that is both finished and skipped becomes Cleared. A chapter that is
                // neither gives NotCleared.
                if (dataList[i]["is_finish"].ToBoolean())
                {
                    data.ClearStatus = AreaSelectUI.ChapterClearStatus.Cleared;
                }
                else if (dataList[i]["is_skipped"].ToBoolean())
                {
                    data.ClearStatus = AreaSelectUI.ChapterClearStatus.AlreadyRead;
                }
                else
                {
                    data.ClearStatus = AreaSelectUI.ChapterClearStatus.NotCleared;
                }
                // These two optional keys default to an empty string when absent, instead of
                // throwing.
                data.chapter_effect_path = !dataList[i].Keys.Contains("chapter_effect_path") ? string.Empty : dataList[i]["chapter_effect_path"].ToString();
                data.chapter_clear_text_id = !dataList[i].Keys.Contains("chapter_clear_text_id") ? string.Empty : dataList[i]["chapter_clear_text_id"].ToString();

                // The reward array is sized from the count of story_reward, so an empty array
                // gives zero rewards.
                data.reward = new StoryInfoData.StoryReward[dataList[i]["story_reward"].Count];
                for (var j = 0; j < data.reward.Length; j++)
                {
                    var rewardData = dataList[i]["story_reward"][j];
                    data.reward[j] = new StoryInfoData.StoryReward();
                    data.reward[j].reward_type = rewardData["reward_type"].ToInt();
                    data.reward[j].RewardUserGoodsId = rewardData["reward_detail_id"].ToLong();
                    data.reward[j].reward_number = rewardData["reward_number"].ToInt();
                }

                var battleSettings = dataList[i]["battle_settings"];
                for (var j = 0; j < battleSettings.Count; j++)
                {
                    var battleSetting = battleSettings[j];
                    // The deck class id is both appended to AvailableDeckClassList and used as the
                    // key for all five override maps below. One battle_settings entry therefore
                    // supplies one value to each map.
                    var deckClassId = battleSetting["deck_class_id"].ToInt(); // 解放クラスIDが得られる

                    data.AvailableDeckClassList.Add(deckClassId);
                    data.player_emotion_override.Add(deckClassId, battleSetting["player_emotion_override"].ToInt());
                    data.enemy_emotion_override.Add(deckClassId, battleSetting["enemy_emotion_override"].ToInt());
                    // The skin_id_override value is stored under chara_id_override.
                    data.chara_id_override.Add(deckClassId, battleSetting["skin_id_override"].ToInt());
                    data.battle3dfield_id_override.Add(deckClassId, battleSetting["battle3dfield_id_override"].ToInt());
                    data.bgm_id_override.Add(deckClassId, battleSetting["bgm_id_override"].ToInt());
                }

                Data.StoryInfo.DataList.Add(data);
            }

            // maintenance_card_list is optional. When the key is absent, SetMaintenanceCardIds is
            // not called and the data manager keeps what it already had.
            if (ResponseData["data"].Keys.Contains("maintenance_card_list"))
            {
                GameMgr.GetIns().GetDataMgr().SetMaintenanceCardIds(ResponseData["data"]["maintenance_card_list"]);
            }

            return ret;
        }


        public class StoryInfoTaskParam : BaseParam
        {
            public int section_id;
            public int chara_id;
        }
    }
}
