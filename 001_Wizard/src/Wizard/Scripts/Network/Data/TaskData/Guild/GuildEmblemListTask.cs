/*
 * Fetches the guild emblems on offer and keeps only their ids.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	/// <summary>
	/// ギルドエンブレムリスト取得
	/// </summary>
	public class GuildEmblemListTask : BaseTask
	{
		public List<long> GuildEmblemIdList { get; private set; }

		public GuildEmblemListTask() : base()
		{
			type = ApiType.Type.GuildEmblemList;
		}

		protected override int Parse()
		{
			var response = base.Parse();

			if (response != (int)eResponse.DATA_OK)
			{
				return response;
			}

			// A new list is made on each DATA_OK parse, so an empty guild_emblem_list yields an
			// empty list rather than null; the property stays null if the first call fails.
			GuildEmblemIdList = new List<long>();

			var folderList = ResponseData["data"]["guild_emblem_list"];
			for (var i = 0; i < folderList.Count; i++)
			{
				GuildEmblemIdList.Add(folderList[i]["emblem_id"].ToLong());
			}

			return response;
		}
	}
}
