/*
 * Sends a new guild description; with no Parse override, the response is handled only by BaseTask.
 */
using System;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
    public class GuildUpdateDescriptionTask : BaseTask
    {
        public class GuildUpdateDescriptionTaskParam : BaseParam
        {
            public string description;
        }

        public GuildUpdateDescriptionTask()
        {
            this.type = ApiType.Type.GuildUpdateDescription;
        }

        /// <summary>
        /// The description is sent as given, with no length check or trimming here.
        /// </summary>
        public void SetParameter(string description)
        {
            GuildUpdateDescriptionTaskParam param = new GuildUpdateDescriptionTaskParam();
            param.description = description;

            this.Params = param;
        }
    }
}
