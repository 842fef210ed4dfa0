/*
 * Starts a story chapter by id and records any special battle rules for it in the data manager.
 * CheckSpecialTitleTask, in the same file, asks whether the title screen should switch to its
 * special art and its special BGM. StoryStartTask.Parse clears the special battle setting before
 * checking the result. It then builds a new SpecialBattleSetting from data.special_battle_setting
 * only when data is non-empty.
 */
using System;
using Type = ApiType.Type;
using LitJson;

namespace Wizard
{
    public class StoryStartTask : BaseTask
    {
        public StoryStartTask()
        {
            type = Type.StoryStart;
        }

        public void SetParameter(int story_id)
        {
            var temp = new StoryStartTaskParam();
            temp.story_id = story_id;
            Params = temp;
        }

        protected override int Parse()
        {
            var ret = base.Parse();
            var dataMgr = GameMgr.GetIns().GetDataMgr();
            // The setting is cleared before the result check, so even a failed request leaves no
            // special setting from an earlier story.
            dataMgr.ClearSpecialBattleSettingInfo();

            if (ret != ResultNo.Normal)
            {
                return ret;
            }

            // An empty data object means there are no special rules, and the cleared state stays.
            if (ResponseData["data"].Count != 0)
            {
                var specialBattleSettingJson = ResponseData["data"]["special_battle_setting"];

                //先攻フラグは0ならnull、1ならtrue、それ以外はfalse
                var playerFirstTurnInt = specialBattleSettingJson["player_first_turn"].ToInt();
                bool? playerFirstTurn = playerFirstTurnInt == 0 ? (bool?)null : playerFirstTurnInt == 1;
                var playerStartPp = specialBattleSettingJson["player_start_pp"].ToInt();
                var enemyStartPp = specialBattleSettingJson["enemy_start_pp"].ToInt();
                // The arguments are positional: the first-turn flag, the player and enemy attached
                // skills, the player and enemy start PP, the player and enemy start life, and then
                // the battle-log id override. Swapping any pair mixes up player and enemy.
                dataMgr.SpecialBattleSettingInfo = new DataMgr.SpecialBattleSetting(playerFirstTurn, specialBattleSettingJson["player_attach_skill"].ToString(),
                    specialBattleSettingJson["enemy_attach_skill"].ToString(),
                    playerStartPp, enemyStartPp,
                    specialBattleSettingJson["player_start_life"].ToInt(), specialBattleSettingJson["enemy_start_life"].ToInt(),
                    specialBattleSettingJson["id_override_in_battle_log"].ToString());
            }

            return ret;
        }


        public class StoryStartTaskParam : BaseParam
        {
            public int story_id;
        }
    }

    /// <summary>
    /// Sets no parameters, and on a Normal result it changes only TitleUI.
    /// </summary>
    public class CheckSpecialTitleTask : BaseTask
    {
        public CheckSpecialTitleTask()
        {
            type = Type.CheckSpecialTitle;
        }

        /// <summary>
        /// The title switch and the BGM switch are independent, and either, both or neither may
        /// apply.
        /// </summary>
        protected override int Parse()
        {
            var ret = base.Parse();

            if (ret != ResultNo.Normal)
            {
                return ret;
            }

            if (ResponseData["data"]["is_display_special_title"].ToBoolean())
            {
                TitleUI.ChangeToSpecialTitle();
            }
            if (ResponseData["data"]["is_special_bgm"].ToBoolean())
            {
                TitleUI.ChangeToSpecialTitleBgm();
            }

            return ret;
        }
    }
}
