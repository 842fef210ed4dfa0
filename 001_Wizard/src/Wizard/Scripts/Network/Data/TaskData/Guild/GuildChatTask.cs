/*
 * Sends a guild chat message with an integer message type; Parse returns the base response code.
 */
using System;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	//チャット送信
	public class GuildChatTask : BaseTask
	{
		public GuildChatTask() : base()
		{
			type = ApiType.Type.GuildChat;
		}

		/// <summary>
		/// The type parameter hides the inherited type member inside this method, so only
		/// param.type is set here and the task's ApiType stays as the constructor set it.
		/// </summary>
		public void SetParameter(int type, string message)
		{
			var param = new GuildChatTaskParam();
			param.type = type;
			param.message = message;

			Params = param;
		}

		protected override int Parse()
		{
			var response = base.Parse();

			if (response != (int)eResponse.DATA_OK)
			{
				return response;
			}

			return response;
		}

		public class GuildChatTaskParam : BaseParam
		{
			public GuildChatTaskParam()
			{
			}

			public int type { get; set; }

			public string message { get; set; }
		}
	}
}
