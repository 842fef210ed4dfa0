/*
 * Updates a guild's name, activity and join condition. On success it exposes the guild returned by
 * the server through DetailInfo, which is built from data.guild.
 */
using System;
using LitJson;


namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
    public class GuildUpdateTask : BaseTask
    {
        /// <summary>
        /// Null until a successful Parse; only Parse sets it, and a failed result leaves it
        /// unchanged.
        /// </summary>
        public GuildDetailInfo DetailInfo
        {
            get;
            private set;
        }

        public class GuildUpdateTaskParam : BaseParam
        {
            public string guild_name;
            public int activity;
            public int join_condition;
        }

        public GuildUpdateTask()
        {
            this.type = ApiType.Type.GuildUpdate;
        }

        /// <summary>
        /// Unlike GuildSearchTask, no member range is sent.
        /// </summary>
        public void SetParameter(string name, int activity, int condition)
        {
            GuildUpdateTaskParam param = new GuildUpdateTaskParam();
            param.guild_name = name;
            param.activity = activity;
            param.join_condition = condition;

            this.Params = param;
        }

        protected override int Parse()
        {
            var ret = base.Parse();

            if (ret != RESULT_OK)
            {
                return ret;
            }
            this.DetailInfo = new GuildDetailInfo(ResponseData["data"]["guild"]);
            return ret;
        }
    }
}
