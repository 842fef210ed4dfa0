/*
 * Loads the story section list and rebuilds Data.StorySection.DataList from data.section_list. On
 * a Normal result, each section becomes a StorySectionData carrying its state flags, character
 * counts and background id. It also holds two display strings looked up in the master text table:
 * the section name and its number label.
 */
using System;
using Type = ApiType.Type;
using LitJson;

namespace Wizard
{
    public class StorySectionTask : BaseTask
    {
        /// <summary>
        /// D2 pads the section id to at least two digits. Section 3 gives story_section_no_03, 12
        /// gives story_section_no_12, and 123 gives story_section_no_123.
        /// </summary>
        private const string FORMAT_STORY_SECTION_NO = "story_section_no_{0:D2}";

        public StorySectionTask()
        {
            type = Type.StorySection;
        }

        protected override int Parse()
        {
            var ret = base.Parse();
            if (ret != ResultNo.Normal)
            {
                return ret;
            }

            // The old list is cleared only after a Normal result.
            Data.StorySection.DataList.Clear();
            var data = ResponseData["data"]["section_list"];
            
            for (var i = 0; i < data.Count; i++)
            {
                var storySection = new StorySectionData();
                storySection.Id = data[i]["section_id"].ToInt();
                storySection.ImageName = data[i]["image_name"].ToString();
                storySection.IsLeaderSelect = data[i]["is_leader_select"].ToBoolean();
                storySection.IsFinish = data[i]["is_finished"].ToBoolean();
                storySection.IsUnderMaintenance = data[i]["is_under_maintenance"].ToBoolean();
                storySection.ReleasedCharaCount = data[i]["released_chara_count"].ToInt();
                storySection.FinishedCharaCount = data[i]["finished_chara_count"].ToInt();
                storySection.BackGroundId = data[i]["back_ground_id"].ToInt();
                storySection.IsEnableSkip = data[i]["is_skip_enabled"].ToBoolean();

                // name holds a text id, not display text, and it is resolved through the same
                // lookup as the number label.
                var stringId = data[i]["name"].ToString();
                storySection.Name = Data.Master.GetStorySectionTitleText(stringId);
                // 板の番号の表示をstringTableから引いて取得する
                // 板ごとの名称の表示を行うためにsectionIdを引いて対象のStringTableIdにセットする
                var stringIdNo = string.Format(FORMAT_STORY_SECTION_NO, storySection.Id);
                storySection.NameNo = Data.Master.GetStorySectionTitleText(stringIdNo);
                Data.StorySection.DataList.Add(storySection);
            }

            return ret;
        }
    }
}
