/*
 * Fetches the user's emblems and, on a normal return code, marks each emblem_id as acquired in the
 * emblem master, reading the id as a long.
 */
using LitJson;
using System;

namespace Wizard
{
    public class EmblemInfoTask : BaseTask
    {
        public EmblemInfoTask()
        {
            type = ApiType.Type.EmblemInfo;
        }

        protected override int Parse()
        {
            ReturnCode returnCode = (ReturnCode)base.Parse();
            if (returnCode != ReturnCode.Code_Nomal)
            {
                return (int)returnCode;
            }

            JsonData user_emblem_list = ResponseData["data"]["user_emblem_list"];
            // An empty user_emblem_list marks nothing.
            for (int i = 0; i < user_emblem_list.Count; i++)
            {
                Data.Master.EmblemMgr.Acquired(user_emblem_list[i]["emblem_id"].ToLong());
            }

            return (int)returnCode;
        }
    }
}
