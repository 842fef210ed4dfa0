/*
 * Fetches one page of the invited-guild list, pairing each invite id with guild details. Both come
 * from the same list element: invite_id is read directly and GuildDetailInfo is built from the
 * whole element, not from a nested detail object as in GuildOthersInfoTask.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Wizard;
using System.Xml.Serialization;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	/// <summary>
	/// 招待済みギルドリスト
	/// </summary>
	public class GuildInvitedListTask : BaseTask
	{
		public List<GuildInviteInfo> _InvitedGuildList;

		public class GuildInviteInfo
		{
			public int _inviteId;
			public GuildDetailInfo _guildInfo;
		}

		public GuildInvitedListTask() : base()
		{
			type = ApiType.Type.GuildInvitedList;
		}

		public void SetParameter(int page)
		{
			var param = new GuildInvitedListTaskParam();
			param.page = page;
			Params = param;
		}

		protected override int Parse()
		{
			var response = base.Parse();

			if (response != (int)eResponse.DATA_OK)
			{
				return response;
			}

			// A new list is made on each DATA_OK parse; an empty list array gives an empty list.
			_InvitedGuildList = new List<GuildInviteInfo>();

			var folderList = ResponseData["data"]["list"];
			for (var i = 0; i < folderList.Count; i++)
			{
				var info = new GuildInviteInfo();
				info._inviteId = folderList[i]["invite_id"].ToInt();
				info._guildInfo = new GuildDetailInfo(folderList[i]);
				_InvitedGuildList.Add(info);
			}

			return response;
		}

		public class GuildInvitedListTaskParam : BaseParam
		{
			public int page;
		}
	}
}
