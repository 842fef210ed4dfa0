/*
 * Searches guilds by name, activity, join condition and member count range. The results are
 * collected as GuildDetailInfo objects in the public _searchGuildList field, which the caller
 * reads after Parse.
 */
using System;
using System.Collections.Generic;
using LitJson;


namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
    public class GuildSearchTask : BaseTask
    {
        /// <summary>
        /// Null until a successful Parse; a failed result leaves the list from an earlier
        /// successful parse on this task, if there was one.
        /// </summary>
        public List<GuildDetailInfo> _searchGuildList;

        public class GuildSearchTaskParam : BaseParam
        {
            public string guild_name;
            public int activity;
            public int join_condition;
            public int member_condition_range;
        }

        public GuildSearchTask()
        {
            this.type = ApiType.Type.GuildSearch;
        }

        public void SetParameter(string name, int activity, int condition, int member_range)
        {
            GuildSearchTaskParam param = new GuildSearchTaskParam();
            param.guild_name = name;
            param.activity = activity;
            param.join_condition = condition;
            param.member_condition_range = member_range;

            this.Params = param;
        }

        protected override int Parse()
        {
            var ret = base.Parse();

            if (ret != RESULT_OK)
            {
                return ret;
            }
            // A new list is created on each successful parse, so an empty data.list yields an
            // empty list rather than null.
            this._searchGuildList = new List<GuildDetailInfo>();
            var listData = ResponseData["data"]["list"];
            for (int i = 0; i < listData.Count; i++)
            {
                this._searchGuildList.Add(new GuildDetailInfo(listData[i]));
            }
            return ret;
        }
    }
}
