/*
 * Creates an event room battle for a tournament. SetParameter packs the tournament ID, room type,
 * watch setting and rematch flag. Parse writes the returned room IDs into the
 * RoomConnectController given to the constructor and stores the node server URL in preferences.
 */
using System;
using LitJson;
using UnityEngine;
using Cute;

using Wizard.Scripts.Network.Task;

using Wizard;
using Wizard.RoomMatch;

namespace Wizard
{
    public class ConventionRoomBattleCreateRoomTask : BaseTask
    {
        /// <summary>
        /// タスクのパラメータ群
        /// </summary>
		public class ConvantionRoomBattleCreateRoomTaskParam : BaseParam
        {
			public int room_type;
			public int can_friend_watch;
			public int is_retry_battle;
			public string tournament_id;
        }

		/// <summary>
		/// Controller that receives the room IDs in Parse.
		/// </summary>
		protected RoomConnectController		_room;			//!< 操作対象

		public ConventionRoomBattleCreateRoomTask(RoomConnectController room)
		{
			type = ApiType.Type.EventRoomBattleCreateRoom;
			_room = room;
		}

        public void SetParameter(string conventionId, int roomType, int can_friend_watch, bool enableRematch)
        {
            var param = new ConvantionRoomBattleCreateRoomTaskParam();
			param.tournament_id = conventionId;
            param.room_type = roomType;
			param.can_friend_watch = can_friend_watch;
			// The request sends 1 or 0 rather than a bool.
			param.is_retry_battle = enableRematch ? 1 : 0;
			Params = param;
        }


		protected override int Parse()
		{
			int result = base.Parse();
			if (result != 1) { return result; }

			_room.RoomID = ResponseData["data"]["room_id"].ToString();
			// display_room_id is optional; without it, DisplayRoomID keeps its previous value.
			if (ResponseData["data"].Keys.Contains("display_room_id"))
			{
				_room.DisplayRoomID		= ResponseData["data"]["display_room_id"].ToString();
			}
			// Stored so later code can reach the node server.
			CustomPreference.SetNodeServerURL(ResponseData["data"]["node_server_url"].ToString());

			return result;
		}
	}
}
