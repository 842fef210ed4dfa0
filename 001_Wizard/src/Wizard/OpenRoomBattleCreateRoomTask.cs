/*
 * Creates an open room. SetParameter packs the room type, watch permissions, guild-chat flag and
 * deck format. Parse then writes the returned room data into the RoomConnectController given at
 * construction and saves the node server URL in preferences.
 */
using UnityEngine;
using LitJson;
using Wizard.RoomMatch;

namespace Wizard
{
	public class OpenRoomBattleCreateRoomTask : BaseTask
	{
		/// <summary>
		/// Parse writes its results into this shared controller and does not expose them on the
		/// task.
		/// </summary>
		protected RoomConnectController _room;

		public OpenRoomBattleCreateRoomTask(RoomConnectController room)
		{
			type = ApiType.Type.OpenRoomBattleCreateRoom;
			_room = room;
		}
        
        public void SetParameter(int roomType, int can_friend_watch,int can_guild_watch, Wizard.Format format, bool isGuildChat = false)
        {
            var param = new OpenRoomBattleCreateRoomTaskParam();
            param.room_type = roomType;
            param.can_friend_watch = can_friend_watch;
            param.can_guild_watch = can_guild_watch;
            param.is_guild_chat = isGuildChat ? 1 : 0;
            // Room types 2, 3 and 6 always send deck_format 0 and ignore the format argument;
            // every other type converts the argument with Data.FormatConvertApi.
            switch (roomType)
            {
                case 2:
                case 3:
                case 6:
                    param.deck_format = 0;
                    break;
                default:
                    param.deck_format = Data.FormatConvertApi(format);
                    break;
            }

            this.Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if(result != ApiResponse.SUCCESS)
            {
                return result;
            }
			
			_room.RoomID = ResponseData["data"]["room_id"].ToString();

            // display_room_id is optional, and without it the controller keeps its earlier
            // DisplayRoomID. room_id, is_invitation_user and node_server_url are read without any
            // check.
            if(ResponseData["data"].Keys.Contains("display_room_id"))
            {
                _room.DisplayRoomID = ResponseData["data"]["display_room_id"].ToString();
            }
            _room.IsEnableGuildInviteButton = ResponseData["data"]["is_invitation_user"].ToBoolean();


            Cute.CustomPreference.SetNodeServerURL(ResponseData["data"]["node_server_url"].ToString());
            return result;
        }

		public class OpenRoomBattleCreateRoomTaskParam : BaseParam
		{

            public int room_type;
            public int can_friend_watch;
            public int can_guild_watch;
            public int deck_format;
            public int is_guild_chat;
        }
	}
}
